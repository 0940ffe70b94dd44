/*
 * Exposes the most recently awoken panel through the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatingAddPanel : MonoBehaviour {
	public static RatingAddPanel Instance;
	void Awake () {
		Instance = this;
	}
	void Update () {
	}
}
