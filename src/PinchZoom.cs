using UnityEngine;

// Zoom of the island map (on the MapController object)
public class PinchZoom : MonoBehaviour
{
	// scale of the map when an island opens (MapController.Scale starts with it)
	public float DefaultScale = 0.55f;

	// the scaled map
	public GameObject MapObject;

	public void SetDefautScale()
	{
		MapController.Instance.SetScale(DefaultScale);
		MapObject.transform.localScale = new Vector3(DefaultScale, DefaultScale, 1f);
	}
}
