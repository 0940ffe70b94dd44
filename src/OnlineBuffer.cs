using System;
using System.Collections.Generic;
using UnityEngine;

// The client's store of what the game server sent (filled by ServerController on the main thread).
public class OnlineBuffer : MonoBehaviour
{
	public static OnlineBuffer Instance;

	// user data came in: 0 = login / first load, 1 = a later update
	public static Action<int> OnUserDataUpdate;
	public static Action OnProfileLoaded;
	public static Action<Resource> OnResourceLoaded;
	public static Action OnItemCrafted;
	public static Action<Item[]> OnItemsBought;
	public static Action OnClanMembersUpdate;
	public static Action<Hero> OnPremiumHeroGetInfo;

	public static bool LevelChanged = false;
	public static bool StockAvaliable = false;

	// server clock: the time of the last reply, advanced by a real clock until the next reply
	private static long serverTimeAtReply;
	/// <summary>
	/// A Stopwatch is not moved by the device clock; before the first reply ServerTime counts from
	/// 0.
	/// </summary>
	private static System.Diagnostics.Stopwatch sinceReply = System.Diagnostics.Stopwatch.StartNew();

	private static City cityUnderSiege;
	private static Quest activeQuest;

	public UserData CurrentUserData = new UserData();
	public List<Hero> EnemyTeam = new List<Hero>();
	public PublicUser CurrentEnemy;
	// the worn item copies by server id: the enemy's (ServerController.ApplyEnemyItems) and the player's
	public Dictionary<int, Item> ClothAtEnemyUnit = new Dictionary<int, Item>();
	public Dictionary<int, Item> ClothAtUnit = new Dictionary<int, Item>();
	// every item, itemsDB[k].itemID == k, with the player's copies of it
	public List<Item> itemsDB = new List<Item>();
	public Dictionary<int, PersonalRaidUser> RaidsPersonalMembers = new Dictionary<int, PersonalRaidUser>();
	public Dictionary<int, PersonalRaidUser> RaidsClanMembers = new Dictionary<int, PersonalRaidUser>();
	public RaidModel CurrentPersonalRaid = new RaidModel();
	public RaidModel CurrentClanRaid = new RaidModel();
	public int RaidUnitPerCount = 1;
	public List<List<Hero>> NPCWaves = new List<List<Hero>>();
	public List<Hero> RaidNPCList = new List<Hero>();
	public Dictionary<int, Member> LeagueMembers = new Dictionary<int, Member>();
	public Dictionary<int, int> MyTutorials = new Dictionary<int, int>();
	// the heroes of the last hire (the hire result window)
	public List<Hero> HiredHeroes = new List<Hero>();
	public RushStaticData RushStatic = new RushStaticData();
	public stockInfo LastStock;
	// the profile of the player last looked at (Player.OpenMemberProfile)
	public UserData ProfileData = new UserData();
	public List<stockInfo> StockInfo = new List<stockInfo>();
	public Player.QuestsPurchasing BuyQuestPoints;

	private Dictionary<int, BattleScienceInfo> EnemyBattleScience = new Dictionary<int, BattleScienceInfo>();

	void Awake()
	{
		// The first instance stays; later ones do not replace it.
		if (Instance == null)
		{
			Instance = this;
		}
	}

	public static int ServerTime
	{
		// Whole seconds are added, e.g. reply 1000 and 42.7 s later gives 1042.
		get { return (int)(serverTimeAtReply + (long)sinceReply.Elapsed.TotalSeconds); }
	}

	// sets the server clock from a reply
	public static void SetServerTime(long time)
	{
		serverTimeAtReply = time;
		// Restart zeroes the elapsed time and keeps it running.
		sinceReply.Restart();
	}

	public static DateTime toDateTime(int timestamp)
	{
		// The value is read as Unix seconds and given in UTC.
		return DateTimeOffset.FromUnixTimeSeconds(timestamp).UtcDateTime;
	}

	public int LastTaxTime
	{
		get { return CurrentUserData.last_tax_timestamp; }
	}

	public static void SetCityUnderSiege(City city)
	{
		cityUnderSiege = city;
	}

	public static City GetCityUnderSiege()
	{
		return cityUnderSiege;
	}

	public static void SetActiveQuest(Quest quest)
	{
		activeQuest = quest;
	}

	public static Quest GetActiveQuest()
	{
		return activeQuest;
	}

	// fires the user data again, for whoever shows it
	public void InvokeUpdate()
	{
		if (OnUserDataUpdate != null)
		{
			// Status 1 so listeners treat it as a later update, not a login.
			OnUserDataUpdate(1);
		}
	}

	// The enemy team of a city, quest, event or raid: Count units of each NPC row, numbered 1, 2, ...; in a raid they
	// also come in waves of RaidUnitPerCount (RaidNPCList, NPCWaves, Hero.RaidWave).
	public void LoadNPCHeroes(List<NPCStat> npcs, bool isRaid)
	{
		// A new list rather than Clear, so a list handed out before keeps the old units.
		EnemyTeam = new List<Hero>();
		// NPCs wear no items (what a player enemy wore before must not go onto them)
		ClothAtEnemyUnit.Clear();
		foreach (NPCStat npc in npcs)
		{
			// A Count of zero or less adds no unit.
			for (int i = 0; i < (int)npc.Count; i++)
			{
				// IDs run on across rows, e.g. counts 2 and 3 give 1 to 5.
				EnemyTeam.Add(NPCHero(npc, EnemyTeam.Count + 1));
			}
		}
		if (isRaid)
		{
			// A copy of the list; the Hero objects are shared with EnemyTeam.
			RaidNPCList = new List<Hero>(EnemyTeam);
			NPCWaves = new List<List<Hero>>();
			// At least 1, since i % 0 would throw DivideByZeroException.
			int perWave = Mathf.Max(1, RaidUnitPerCount);
			for (int i = 0; i < EnemyTeam.Count; i++)
			{
				// E.g. 7 units at 3 per wave give waves 0, 0, 0, 1, 1, 1, 2.
				if (i % perWave == 0)
				{
					NPCWaves.Add(new List<Hero>());
				}
				EnemyTeam[i].RaidWave = NPCWaves.Count - 1;
				NPCWaves[NPCWaves.Count - 1].Add(EnemyTeam[i]);
			}
		}
	}

	// a unit of the NPC row's class (UnitID): its primary stat from the row's primary, the other two from the secondary
	private static Hero NPCHero(NPCStat npc, int id)
	{
		Hero hero = new Hero();
		hero.ID = id;
		hero.BasicClass = npc.UnitID;
		hero.Level = npc.Level;
		hero.RareLevel = npc.Rarity;
		Branch branch = BalanceController.Instance.getBranch(hero.BasicClass);
		// Without a branch, type and gender keep their defaults.
		if (branch != null)
		{
			hero.BasicType = branch.BasicType;
			hero.Gender = (Hero.HeroGender)branch.Gender;
		}
		int primary = hero.PrimaryStatID;
		// The base stat whose number (1, 2 or 3) equals PrimaryStatID gets PrimaryStat, the others
		// SecondaryStat; any other ID gives all three SecondaryStat.
		hero.baseStr = primary == 1 ? (int)npc.PrimaryStat : (int)npc.SecondaryStat;
		hero.baseAgil = primary == 2 ? (int)npc.PrimaryStat : (int)npc.SecondaryStat;
		hero.baseInt = primary == 3 ? (int)npc.PrimaryStat : (int)npc.SecondaryStat;
		hero.isChoosen = true;
		// Called after every base value is set.
		hero.UpdateKooficients();
		return hero;
	}

	public void ResetEnemyBattleScience()
	{
		EnemyBattleScience.Clear();
	}

	public void SetEnemyBattleBranch(int branch, BattleScienceInfo info)
	{
		EnemyBattleScience[branch] = info;
	}

	public BattleScienceInfo GetEnemyBattleBranch(int branch)
	{
		BattleScienceInfo info;
		if (EnemyBattleScience.TryGetValue(branch, out info))
		{
			return info;
		}
		// An unknown branch gets a new empty info, never null; it is not stored.
		return new BattleScienceInfo();
	}

	// the sum of the primary stats (false: of the two other stats) of the player's team, sent with a city capture
	public int GetPrimSecondStats(bool primary)
	{
		int sum = 0;
		foreach (Hero hero in Player.Instance.GetBattleHeroes())
		{
			int prim = (int)hero.GetParameter(hero.PrimaryStatID);
			// The other stats are the total minus the primary, e.g. 30, 20, 10 with primary 30 add
			// 30 either way.
			sum += primary ? prim : hero.GetStatSum() - prim;
		}
		return sum;
	}

	// the stars of a rush fight by the share of the enemy's units killed: one per full third
	public int GetRushStarsValue(float percent)
	{
		// The small add keeps an exact third from rounding down, e.g. 0.3333333 * 3 = 0.99999994
		// still gives 1; over 1 gives 3.
		return Mathf.Clamp((int)(percent * 3f + 0.0001f), 0, 3);
	}

	public Player.QuestsPurchasing GetBuyQuestPoints()
	{
		return BuyQuestPoints;
	}

	public void LoadResource(Resource res)
	{
		if (OnResourceLoaded != null)
		{
			OnResourceLoaded(res);
		}
	}

	// the rush settings the server sends
	[Serializable]
	public class RushStaticData
	{
		public int condition_gold_search;
		public int condition_gold_change;
	}

	// a raid the player is registered in (RaidID 0 = none)
	[Serializable]
	public class RaidModel
	{
		public enum RaidErrorStatus
		{
			NOT_ENOUGHT_MATES,
			COOLDOWN,
			NOT_ENOUGHT_POINTS,
			RAID_READY
		}

		public int RaidID;

		public RaidErrorStatus isCanBePlayedPersonal()
		{
			return Check(Player.Instance.MyData.personalRaidPoints, OnlineBuffer.Instance.RaidsPersonalMembers.Count, BalanceController.RaidMemberMaximum);
		}

		public RaidErrorStatus isCanBePlayedClan()
		{
			return Check(Player.Instance.MyData.clanRaidPoints, OnlineBuffer.Instance.RaidsClanMembers.Count, BalanceController.ClanRaidMembersMinimum);
		}

		private RaidErrorStatus Check(int points, int members, int needMembers)
		{
			// Points are checked first, so without points a lack of mates is not reported.
			if (points <= 0)
			{
				return RaidErrorStatus.NOT_ENOUGHT_POINTS;
			}
			// A member count equal to the needed one is enough.
			if (members < needMembers)
			{
				return RaidErrorStatus.NOT_ENOUGHT_MATES;
			}
			return RaidErrorStatus.RAID_READY;
		}
	}
}
