/*
 * Puts a map event on screen and, when it is pressed, passes that event to the matching window.
 * SetEvent stores the event data and takes its DynamicID as EventID. OnPress publishes both
 * through MainController statics.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
using CodeStage.AntiCheat.ObscuredTypes;

public class EventObject : MapObject {
	public TypeOfEvent Type;
	public int EventID;
	GameEvent CurrentEvent;
	public SkeletonAnimation EventAnimation;
	public override void OnPress()
	{
		// Only Exchange and Siege react to a press. The selected id and event are stored before
		// the window opens, and any other type does nothing.
		if(Type == TypeOfEvent.Exchange)
		{
			MainController.SelectedEventID = EventID;
			MainController.CurrentEvent = CurrentEvent;
			Interface.Instance.OpenTradeWindow();
		}
		else if(Type == TypeOfEvent.Siege)
		{
			MainController.SelectedEventID = EventID;
			MainController.CurrentEvent = CurrentEvent;
			Interface.Instance.OpenBattleEventWindow();
		}
	}

	public void SetEvent(GameEvent data){
		CurrentEvent = data;
		EventID = data.DynamicID;
	}

	public void Remove()
	{
		gameObject.SetActive(false);
		// The object is deactivated first, so it disappears at once, and then it is passed to
		// Storage.DestroyThis.
		Storage.DestroyThis(gameObject);
	}

	public void SetSortingLayer(int id)
	{
		// With a Spine animation assigned, sorting goes to the animation's MeshRenderer. Otherwise
		// it goes to the SpriteRenderer on this object, which must then exist.
		if(EventAnimation != null)
		{
			MeshRenderer meshRender = EventAnimation.gameObject.GetComponent<MeshRenderer>();
			meshRender.sortingLayerID = id;
		}
		else
		{
			SpriteRenderer spriteRender = gameObject.GetComponent<SpriteRenderer>();
			spriteRender.sortingLayerID = id;
		}
	}

	public void SetSortingOrder(int id)
	{
		if(EventAnimation != null)
		{
			MeshRenderer meshRender = EventAnimation.gameObject.GetComponent<MeshRenderer>();
			meshRender.sortingOrder = id;
		}
		else
		{
			SpriteRenderer spriteRender = gameObject.GetComponent<SpriteRenderer>();
			spriteRender.sortingOrder = id;
		}
	}



}
