using System.Collections.Generic;
using UnityEngine;

// The world of the map: the player's island, its cities, the chosen city and the map events.
public class WorldController : MonoBehaviour
{
	public static WorldController Instance;

	// the island the player is on: the same value as MapController.IslandID (set from the user data)
	public static int IslandID
	{
		get { return MapController.IslandID; }
		set { MapController.IslandID = value; }
	}

	// the city the player tapped last (before a tap, the player's city that the map was built with)
	public City CurrentCity { get; private set; }

	// the map events the server sent
	public List<GameEvent> Events = new List<GameEvent>();

	void Awake()
	{
		Instance = this;
	}

	public void SetCurrentCity(City city)
	{
		CurrentCity = city;
	}

	// a city of any island by its ID
	public City GetCity(int id)
	{
		foreach (Island island in Storage.Instance.IslandList)
		{
			if (island.CityList.ContainsKey(id))
			{
				return (City)island.CityList[id];
			}
		}
		return null;
	}

	// the ID of the last city of the player's island (capturing it finishes the island)
	public int GetLastIslandID()
	{
		Island island = Storage.Instance.GetIsland(IslandID);
		if (island == null || island.CityList.Count == 0)
		{
			return 0;
		}
		return ((City)island.CityList.ElementAtIndex(island.CityList.Count - 1)).ID;
	}

	public int GetIslandCityCount()
	{
		Island island = Storage.Instance.GetIsland(IslandID);
		return island != null ? island.CityList.Count : 0;
	}

	// islands shown in the island list
	public int GetActiveIslandsCount()
	{
		return Mathf.Min(Storage.Instance.IslandList.Count, BalanceController.TempMaxIslands);
	}

	public bool IsEventActive(int dynamicId)
	{
		foreach (GameEvent ev in Events)
		{
			if (ev.DynamicID == dynamicId)
			{
				return ev.Active;
			}
		}
		return false;
	}

	// the event of this type that began at this time (a city's revolt)
	public GameEvent GetEventWithTime(TypeOfEvent type, int time)
	{
		foreach (GameEvent ev in Events)
		{
			if (ev.GetEventType() == type && ev.EventGenerationTime == time)
			{
				return ev;
			}
		}
		return null;
	}

	// the active event of this type
	public GameEvent GetEventWithType(TypeOfEvent type)
	{
		foreach (GameEvent ev in Events)
		{
			if (ev.GetEventType() == type && ev.Active)
			{
				return ev;
			}
		}
		return null;
	}
}
