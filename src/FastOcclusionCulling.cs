/*
 * Turns the SpriteRenderer on or off as Unity reports that it has entered or left camera view.
 */
using UnityEngine;

public class FastOcclusionCulling : MonoBehaviour {

	private SpriteRenderer MyRenderer;
	void Awake () {
		MyRenderer = gameObject.GetComponent<SpriteRenderer>();
	}
	
	void OnBecameInvisible()
	{
		MyRenderer.enabled = false;
	}
	void OnBecameVisible()
	{
		MyRenderer.enabled = true;
	}
}
