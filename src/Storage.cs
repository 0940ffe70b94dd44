using System.Collections.Generic;
using UnityEngine;

// The main scene's store of prefabs, icons and the map: lookups over what the scene gives it,
// and the islands with their cities that the server sends (IslandList).
public class Storage : MonoBehaviour
{
	// a unit prefab of the battle for a class and sub class (0 = the basic class), normal and gold look
	[System.Serializable]
	public class UnitAnimation
	{
		public int BasicClass;
		public int SubClass;
		public GameObject Normal;
		public GameObject Gold;
	}

	public static Storage Instance;

	public Camera mainCam;

	#region --- Map ---

	// islands by Island.ID (1, 2, ...), with their cities
	public List<Island> IslandList = new List<Island>();
	// the hex grid of the map (a hex not listed is plain land, type 0)
	public List<HexInfo> MapHexes = new List<HexInfo>();
	// where each city stands on the grid and its type (by CityInfo.CityID)
	public List<CityInfo> CityInfoList = new List<CityInfo>();
	// city prefabs by city type 1..6 (index type - 1)
	public GameObject[] CityPrefabs = new GameObject[0];
	// map event prefabs, found by their EventObject.Type
	public GameObject[] EventPrefabs = new GameObject[0];
	public Sprite[] IslandIcons = new Sprite[0];

	#endregion

	#region --- Units and icons (index id - 1) ---

	public List<UnitAnimation> BattleAnimations = new List<UnitAnimation>();
	public Sprite[] HeroMiniIcons = new Sprite[0];
	public Sprite[] ItemIcons = new Sprite[0];
	// flags by faction id
	public Sprite[] Profiles = new Sprite[0];
	public Sprite[] LeagueIcons = new Sprite[0];
	public Sprite[] CountryIcons = new Sprite[0];
	public Sprite[] QuestGroupIcons = new Sprite[0];
	public Sprite[] TaskIcons = new Sprite[0];
	public List<ClanLevelInfo> ClanLevels = new List<ClanLevelInfo>();

	#endregion

	// countries of the clans by id; the values are country codes and the text keys of their names
	public Dictionary<int, string> CountryDictionary = new Dictionary<int, string>()
	{
		{ 1, "RU" }, { 2, "GB" }, { 3, "DE" }, { 4, "FR" }, { 5, "ES" }, { 6, "KR" }, { 7, "CN" },
		{ 8, "JP" }, { 9, "IT" }, { 10, "UA" }, { 11, "PT" }, { 12, "PL" }, { 13, "NL" }, { 14, "IQ" }
	};

	// the interface languages by their code (MainController.CurrentLanguage)
	public Dictionary<int, LanguageType> LanguageDictionary = new Dictionary<int, LanguageType>();

	void Awake()
	{
		Instance = this;
		foreach (KeyValuePair<int, string> pair in CountryDictionary)
		{
			LanguageDictionary.Add(pair.Key, new LanguageType(pair.Key, pair.Value, ((LangNumbers)pair.Key).ToString()));
		}
	}

	public static void DestroyThis(GameObject ob)
	{
		Destroy(ob);
	}

	#region --- Map ---

	public Island GetIsland(int id)
	{
		foreach (Island island in IslandList)
		{
			if (island.ID == id)
			{
				return island;
			}
		}
		return null;
	}

	public HexInfo GetMapHex(int x, int y)
	{
		foreach (HexInfo hex in MapHexes)
		{
			if (hex.X == x && hex.Y == y)
			{
				return hex;
			}
		}
		HexInfo plain = new HexInfo();
		plain.X = x;
		plain.Y = y;
		return plain;
	}

	public CityInfo GetCityInfo(int cityId)
	{
		foreach (CityInfo info in CityInfoList)
		{
			if (info.CityID == cityId)
			{
				return info;
			}
		}
		return null;
	}

	public GameObject GetBuilding(int cityType)
	{
		return Get(CityPrefabs, cityType);
	}

	public GameObject GetEventObject(int type)
	{
		foreach (GameObject prefab in EventPrefabs)
		{
			EventObject ev = prefab != null ? prefab.GetComponent<EventObject>() : null;
			if (ev != null && (int)ev.Type == type)
			{
				return prefab;
			}
		}
		return null;
	}

	public Sprite GetIslandIcon(string name)
	{
		foreach (Sprite icon in IslandIcons)
		{
			if (icon != null && icon.name == name)
			{
				return icon;
			}
		}
		return null;
	}

	// every city of every island takes its state from its owner and its condition city
	public void UpdateAllCityStatus()
	{
		foreach (Island island in IslandList)
		{
			for (int i = 0; i < island.CityList.Count; i++)
			{
				((City)island.CityList.ElementAtIndex(i)).UpdateCity();
			}
		}
	}

	// gold per hour of the buildings in the player's cities
	public int GetTotalIncome()
	{
		return BalanceController.Instance.GetBuildingGoldBonus();
	}

	#endregion

	#region --- Units and icons ---

	public GameObject GetBattleAnimation(int basicClass, int subClass)
	{
		UnitAnimation unit = GetUnit(basicClass, subClass);
		return unit != null ? unit.Normal : null;
	}

	public GameObject GetBattleGoldAnimation(int basicClass, int subClass)
	{
		UnitAnimation unit = GetUnit(basicClass, subClass);
		return unit != null ? unit.Gold : null;
	}

	public Sprite GetHeroMiniIcon(int basicClass)
	{
		return Get(HeroMiniIcons, basicClass);
	}

	// item ids start at 0
	public Sprite GetItemIcon(int itemId)
	{
		return Get(ItemIcons, itemId + 1);
	}

	public Sprite getProfile(int factionId)
	{
		return Get(Profiles, factionId);
	}

	public Sprite GetLeagueIcon(int leagueId)
	{
		return Get(LeagueIcons, leagueId);
	}

	public Sprite GetCountryIcon(int countryId)
	{
		return Get(CountryIcons, countryId);
	}

	public Sprite GetQuestGroupIcon(int groupId)
	{
		return Get(QuestGroupIcons, groupId);
	}

	public Sprite GetTaskIcon(int typeId)
	{
		return Get(TaskIcons, typeId);
	}

	// the league's place icons of the reward table: places 1-3 and the other places (4)
	public Sprite getRankIcon(int rank)
	{
		return LeagueController.Instance.getRankIconBig(rank);
	}

	public ClanLevelInfo GetClanLevel(int level)
	{
		return level >= 1 && level <= ClanLevels.Count ? ClanLevels[level - 1] : null;
	}

	#endregion

	// the sub class's unit, else the basic class's one
	private UnitAnimation GetUnit(int basicClass, int subClass)
	{
		UnitAnimation basic = null;
		foreach (UnitAnimation unit in BattleAnimations)
		{
			if (unit.BasicClass == basicClass)
			{
				if (unit.SubClass == subClass)
				{
					return unit;
				}
				if (unit.SubClass == 0)
				{
					basic = unit;
				}
			}
		}
		return basic;
	}

	private static T Get<T>(T[] list, int id) where T : class
	{
		return id >= 1 && id <= list.Length ? list[id - 1] : null;
	}
}
