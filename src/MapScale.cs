/*
 * Animates the map between three zoom levels. Each call sets the new scale on MapController,
 * blocks further scaling, and starts tweens on the map's scale and the scroll content's position,
 * using ScaleTime as the duration argument. EndScale lifts the block and re-enables the
 * ScrollRect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;

public class MapScale : MonoBehaviour {

	public GameObject MapObject;
	public GameObject ScrollObject;
	private ScrollRect ScrollArea;
	bool MiniMap = false;
	float lastPress = 0f;
	int PressCount = 0;
	int ScaleState = 0;
	private Vector3 Scale1 = new Vector3(0.6f,0.6f,1f);
	private Vector3 Scale2 = new Vector3(0.3f,0.3f,1f); 
	private bool AllowScale = true;
	float ScaleTime = 0.4f;
	
	void OnEnable () {
		ScrollArea = GetComponent<ScrollRect>();
	}
	public void CardPress()
	{
	}

	public void ToSuperMiniMap()
	{
		MapController.Instance.SetScale(Scale2.x);
		AllowScale = false;
		Vector3 point = GetPointOnMap();

		Vector3 dif = new Vector3();
		dif.x = ScrollObject.transform.localPosition.x;
		dif.y = ScrollObject.transform.localPosition.y;

		// Scaling the offset by the ratio of new to current scale keeps the same area in view. For
		// example, going from scale 1 to 0.3 turns (100,-50) into (30,-15).
		dif *= Scale2.x / MapObject.transform.localScale.x;
		Vector3 NewPosition = MapController.Instance.NormalizePosition(dif);
		
		MapObject.transform.scaleTo(ScaleTime,Scale2);
		ScrollObject.transform.localPositionTo(ScaleTime,NewPosition);
	}

	public void ToMiniMap()
	{
		MapController.Instance.SetScale(Scale1.x);
		AllowScale = false;
		Vector3 point = GetPointOnMap();		

		Vector3 dif = new Vector3();
		dif.x = ScrollObject.transform.localPosition.x;
		dif.y = ScrollObject.transform.localPosition.y;

		dif *= Scale1.x / MapObject.transform.localScale.x;
		Vector3 NewPosition = MapController.Instance.NormalizePosition(dif);
		
		MapObject.transform.scaleTo(ScaleTime,Scale1);
		ScrollObject.transform.localPositionTo(ScaleTime,NewPosition);
	}
	
	public void ToNormalMap()
	{
		MiniMap = false;
			MapController.Instance.SetScale(1f);
			AllowScale = false;
			Vector3 point = GetPointOnMap();		
			// The pointer's screen position is divided by the UI scale factor to get UI units,
			// then measured from the screen center.
			point /= Interface.Instance.ScaleFactor;

			Vector3 dif = new Vector3();
			dif.x = point.x - Interface.Instance.UIWidth / 2 ;
			dif.y = point.y - Interface.Instance.UIHeight / 2; 

			dif /= MapObject.transform.localScale.x;

			// The offset is removed from the position rescaled to 1, which brings the tapped point
			// toward the center. For example, at scale 0.5 with the content at (-200,100) and a
			// tap 40 units right of center, the offset is 80 and the result is (-480,200).
			Vector3 posTemp = new Vector3(ScrollObject.transform.localPosition.x / MapObject.transform.localScale.x - dif.x,ScrollObject.transform.localPosition.y / MapObject.transform.localScale.y - dif.y);

			Vector3 NewPosition = MapController.Instance.NormalizePosition(posTemp);
			ScrollObject.transform.localPositionTo(ScaleTime,NewPosition);
			MapObject.transform.scaleTo(ScaleTime,Vector3.one);
	}

	Vector3 GetPointOnMap()
	{
		// Returns the screen position of the first UI raycast hit named "Map" under the mouse, or
		// zero if there is none.
		PointerEventData pointer = new PointerEventData(EventSystem.current);
		pointer.position = Input.mousePosition;
		List<RaycastResult> raycastResults = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointer, raycastResults);
			
		foreach (RaycastResult result in raycastResults)
		{
			if (result.gameObject.name == "Map")
			{	 
				return result.screenPosition;
			}
		}
		return Vector3.zero;
	}

	public void EndScale()
	{
		AllowScale = true;
		ScrollArea.enabled = true;
	}
}
