using UnityEngine;

public class LoaderTrigger : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Skips the call when StaticContent is absent, so this can run before it exists.
		if (StaticContent.Instance != null) {
			StaticContent.Instance.ShowInterface (true);
		}
	}
}
