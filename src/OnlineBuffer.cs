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
	private static System.Diagnostics.Stopwatch sinceReply = System.Diagnostics.Stopwatch.StartNew();

	private static City cityUnderSiege;
	private static Quest activeQuest;

	public UserData CurrentUserData = new UserData();
	public List<Hero> EnemyTeam = new List<Hero>();
	public PublicUser CurrentEnemy;
	public Dictionary<int, Item> ClothAtEnemyUnit = new Dictionary<int, Item>();
	public Dictionary<int, Item> ClothAtUnit = new Dictionary<int, Item>();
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
	public RushStaticData RushStatic = new RushStaticData();
	public stockInfo LastStock;
	public List<stockInfo> StockInfo = new List<stockInfo>();
	public Player.QuestsPurchasing BuyQuestPoints;

	private Dictionary<int, BattleScienceInfo> EnemyBattleScience = new Dictionary<int, BattleScienceInfo>();

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	public static int ServerTime
	{
		get { return (int)(serverTimeAtReply + (long)sinceReply.Elapsed.TotalSeconds); }
	}

	// sets the server clock from a reply
	public static void SetServerTime(long time)
	{
		serverTimeAtReply = time;
		sinceReply.Restart();
	}

	public static DateTime toDateTime(int timestamp)
	{
		return DateTimeOffset.FromUnixTimeSeconds(timestamp).UtcDateTime;
	}

	public int LastTaxTime
	{
		get { return (int)CurrentUserData.last_tax_timestamp; }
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
			OnUserDataUpdate(1);
		}
	}

	public void LoadNPCHeroes(List<NPCStat> npcs, bool isRaid)
	{
		throw new NotImplementedException();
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
		return new BattleScienceInfo();
	}

	public int GetPrimSecondStats(bool primary)
	{
		throw new NotImplementedException();
	}

	public int GetRushStarsValue(float percent)
	{
		throw new NotImplementedException();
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
		public int NextFightTime;

		public RaidErrorStatus isCanBePlayedPersonal()
		{
			return Check((int)Player.Instance.MyData.personalRaidPoints, OnlineBuffer.Instance.RaidsPersonalMembers.Count, BalanceController.RaidMemberMaximum);
		}

		public RaidErrorStatus isCanBePlayedClan()
		{
			return Check((int)Player.Instance.MyData.clanRaidPoints, OnlineBuffer.Instance.RaidsClanMembers.Count, BalanceController.ClanRaidMembersMinimum);
		}

		private RaidErrorStatus Check(int points, int members, int needMembers)
		{
			if (points <= 0)
			{
				return RaidErrorStatus.NOT_ENOUGHT_POINTS;
			}
			if (OnlineBuffer.ServerTime < NextFightTime)
			{
				return RaidErrorStatus.COOLDOWN;
			}
			if (members < needMembers)
			{
				return RaidErrorStatus.NOT_ENOUGHT_MATES;
			}
			return RaidErrorStatus.RAID_READY;
		}
	}
}
