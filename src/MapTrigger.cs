/*
 * Passes a press on this trigger to the Building on it or on its nearest parent.
 */
using UnityEngine;

public class MapTrigger : MapObject { 

	public override void OnPress()
	{
		Building BuildingCity = GetComponentInParent<Building>();
		if(BuildingCity != null)
			BuildingCity.OnPress();
	}
}
