// An island of the map and its cities (CityList: City by City.ID, in the island's order).
public class Island
{
	public int ID;
	// text key of the island's name
	public string IslandName;
	public string ImageUrl;
	public IndexedDictionary CityList = new IndexedDictionary();

	// gold per hour of the island's captured cities
	public int GetIncome()
	{
		int income = 0;
		for (int i = 0; i < CityList.Count; i++)
		{
			City city = (City)CityList.ElementAtIndex(i);
			if (city.Owned)
			{
				income += city.GoldIncome;
			}
		}
		return income;
	}

	// the captured city that comes last in the island's order, null if none is captured
	public City GetLastCapturedCity()
	{
		for (int i = CityList.Count - 1; i >= 0; i--)
		{
			City city = (City)CityList.ElementAtIndex(i);
			if (city.Owned)
			{
				return city;
			}
		}
		return null;
	}

	public int GetCapturedCount()
	{
		int count = 0;
		for (int i = 0; i < CityList.Count; i++)
		{
			if (((City)CityList.ElementAtIndex(i)).Owned)
			{
				count++;
			}
		}
		return count;
	}

	// every city of the island is captured
	public bool IsCaptured()
	{
		return CityList.Count > 0 && GetCapturedCount() == CityList.Count;
	}

	// the first island, the player's island, or one whose previous island is finished (its last city captured)
	public bool IsOpenedIsland()
	{
		if (ID <= 1 || ID == WorldController.IslandID)
		{
			return true;
		}
		Island previous = Storage.Instance.GetIsland(ID - 1);
		if (previous == null || previous.CityList.Count == 0)
		{
			return false;
		}
		City last = (City)previous.CityList.ElementAtIndex(previous.CityList.Count - 1);
		return last.Owned;
	}
}
