/*
 * A serializable event record that holds its type id, difficulty, rewards, state flags and the
 * NPCs attached to the event.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class GameEvent {
	
	public int ID;
	public int DynamicID;
	public int EventTypeID;
	public int EventDataID;
	public int EventGenerationTime;
	public int Difficulty;
	public int ExchangeLimit;
	public string EventName;
	public string EventDesc;
	
	public int GoldReward;
	public int CrystalReward;

	public bool Active;
	public bool Performed;
	public List<NPCStat> NPCList = new List<NPCStat>();
	
	/// <summary>
	/// Only ID and Difficulty are set here. The other fields keep their defaults until assigned,
	/// and NPCList starts empty.
	/// </summary>
	public GameEvent(int static_id, int difficulty) {
		ID = static_id;
		Difficulty = difficulty;
	}
	
	/// <summary>
	/// Casts EventTypeID without checking that it is a defined TypeOfEvent value.
	/// </summary>
	public TypeOfEvent GetEventType() {
		return (TypeOfEvent)EventTypeID;
	}

	public void AddNPC(NPCStat npc) {
		NPCList.Add (npc);
	
	}

}
