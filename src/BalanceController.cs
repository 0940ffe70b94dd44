/*
 * Stores the game's balance data and answers lookups on it. A set of public static tuning values
 * is filled from the server's named constants by ParseConstants. Per-instance dictionaries and
 * lists of balance records (classes, training, leagues, sciences, quests, tasks, buildings, clan
 * regions, raids, tutorials) are filled by the Add and Parse methods and read by the Get methods.
 * Most lookups return null or 0 on a missing key, while several Add methods call Dictionary.Add
 * directly and throw on a duplicate key. Awake publishes the first instance through the static
 * Instance. Start subscribes UpdateAllSciences to ServerController.OnScienceUpdate so that cached
 * science totals are recomputed from progress, and OnDestroy removes the subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BalanceController : MonoBehaviour
{
	public static readonly int DAY_HOURS = 24;
	public static readonly int DAY_MINS_SECONS = 60;

	#region --- Static stats ---

	/// <summary>
	/// ParseConstants does not assign BasicSpeed, MaxLevel, TaxPeriod, MaxTeamSize or
	/// TempMaxIslands, so these keep the values written here.
	/// </summary>
	public static int BasicSpeed = 100;
	public static int MaxLevel = 100;
	public static int TaxPeriod = 3600; //1 hour
	public static int MaxTeamSize = 8;
	public static int TempMaxIslands = 19;
	/// <summary>
	/// ParseConstants assigns every field from here through RaidMemberMaximum except FreeTrainCount
	/// and ClanRaidMembersMinimum. A constant missing from the server list becomes 0 because
	/// GetConstant returns 0 for unknown names.
	/// </summary>
	public static int TournamentPhase1Cooldown;
	public static int TournamentPhase2Cooldown;
	public static int TaxesCooldown;
	public static int QuestPointCooldown;
	public static int ClanCreatePrice;
	public static int TeamSlotMinimum;
	public static float Tax_5_8;
	public static float Tax_9_16;
	public static float Tax_17_24;
	public static float Tax_25_48;
	public static float Tax_49_96;
	public static float Tax_97_240;
	public static int LeaguePvpExp;
	public static int LeagueExpPlace1;
	public static int LeagueExpPlace2_3;
	public static int MaxClanList;
	public static int FreeTrainCount;
	public static int MaxFreeTraining;
	public static int MaxBuilding1_3;
	public static int MaxBuilding4_5;
	public static int MaxBuilding6;
	public static int ClanWarWinPlayerExp;
	public static int ClanWarFightClanExp;
	public static int ClanWarWinClanExp;
	public static int ClanWarFightWinExp;
	public static int LeaguePvpClanExp;
	public static int LeaguePlace1ClanExp;
	public static int LeaguePlace2_3ClanExp;
	public static int RushShieldCooldown;
	public static int RushResearchPrice;
	public static int MaxPersonalRaidPoints;
	public static int MaxClanRaidPoints;
	public static int PersonalRaidCooldown;
	public static int ClanRaidCooldown;
	public static int RaidMemberMaximum;
	public static int ClanRaidMembersMinimum;
	/// <summary>
	/// Holds 100 only until ParseConstants runs. After that it takes USER_LEADERBOARDS_LIMIT, or 0
	/// if the list lacks that name.
	/// </summary>
	public static int UserLeaderLimit = 100;

	#endregion

	#region --- Dynamic content ---

	/// <summary>
	/// Keyed by basic class id. getBranch reads it, and getSubClass reads it through getBranch.
	/// </summary>
	public Dictionary<int, Branch> ClassTree = new Dictionary<int, Branch> ();
	public Dictionary<int, BonusEffect> ClassBonuses = new Dictionary<int, BonusEffect> ();
	/// <summary>
	/// Keys are strings of the form basic class id, underscore, level, for example "2_15".
	/// AddLevelBonus and GetLevelBonus must build them the same way.
	/// </summary>
	public Dictionary<string, LevelBonus> LevelBonuses = new Dictionary<string, LevelBonus> ();
	/// <summary>
	/// Keyed by the rarity id written as a decimal string. GetNextRarity scans all values to find
	/// the next rarity type.
	/// </summary>
	public Dictionary<string, RareBonus> RarityBonuses = new Dictionary<string, RareBonus> ();

	public Dictionary<int, TrainingStats> TrainingList = new Dictionary<int, TrainingStats> ();
	public Dictionary<int, BasicStat> BasicStats = new Dictionary<int, BasicStat> ();
	/// <summary>
	/// Scanned in list order by GetAdditionalLimit, which returns at the first threshold that fits.
	/// The order of insertion therefore decides the result.
	/// </summary>
	public List<TrainLimits> TrainingLimits = new List<TrainLimits> ();
	/// <summary>
	/// Scanned in order by GetConsumeEfficiency, and the first matching entry wins.
	/// </summary>
	public List<HeroUseStat> UseBalance = new List<HeroUseStat> ();
	/// <summary>
	/// Read both by id (GetHire) and by position (GetHireByIndex).
	/// </summary>
	public IndexedDictionary HireStats = new IndexedDictionary ();

	public Dictionary<int, HeroShopStat> HeroShopBalance = new Dictionary<int, HeroShopStat> ();
	public Dictionary<int, FactionStat> FactionList = new Dictionary<int, FactionStat> ();

	public Dictionary<int, LevelStat> LevelStats = new Dictionary<int, LevelStat> ();

	/// <summary>
	/// Read both by id (GetLeague) and by position (GetLeagueByIndex).
	/// </summary>
	public IndexedDictionary LeagueList = new IndexedDictionary ();
	public Dictionary<int, QuestGroup> QuestGroupList = new Dictionary<int, QuestGroup> ();
	public Dictionary<int, GeneralScienceBranch> GeneralScience = new Dictionary<int, GeneralScienceBranch> ();
	public Dictionary<int, StatBranch> StatsScience = new Dictionary<int, StatBranch> ();
	public Dictionary<int, SkillBranch> SkillScience = new Dictionary<int, SkillBranch> ();
	public Dictionary<int, GameEvent> AllEventsList = new Dictionary<int, GameEvent> ();
	/// <summary>
	/// Static, so every BalanceController and the static helpers below share this one table. The
	/// same holds for EnemyMagicSkills.
	/// </summary>
	public static Dictionary<int, MagicSkillStat> MagicSkills = new Dictionary<int, MagicSkillStat> ();
	public static Dictionary<int, MagicSkillStat> EnemyMagicSkills = new Dictionary<int, MagicSkillStat> ();
	/// <summary>
	/// Maps a constant name to its value. ParseConstants keeps the first value seen for each name.
	/// </summary>
	public Dictionary<string, float> ConstantList = new Dictionary<string, float> ();
	public Dictionary<int, BattleScienceBranch> BattleScience = new Dictionary<int, BattleScienceBranch> ();
	/// <summary>
	/// Records each general branch's upgrade count at the moment AddGeneralBranch adds it. Later
	/// changes to the branch are not reflected here.
	/// </summary>
	public Dictionary<int, int> GeneralScienceSize = new Dictionary<int, int> ();

	/// <summary>
	/// GetMaxQuestPoints stops at the first entry whose level is above the player's level. It
	/// therefore gives the right limit only when entries are in ascending level order, and
	/// ParseQuestPointLimits keeps the order it receives.
	/// </summary>
	public List<PointLimit> QuestPointLimits = new List<PointLimit> ();
	public Dictionary<int, TeamSlot> SlotList = new Dictionary<int, TeamSlot> ();

	public Dictionary<int, LevelPrice> LevelPriceList = new Dictionary<int, LevelPrice> ();
	public Dictionary<int, RarePrice> RarePriceList = new Dictionary<int, RarePrice> ();
	public List<StatPrice> StatPriceList = new List<StatPrice> ();
	public Dictionary<int, TrainingPointPack> TrainingPackList = new Dictionary<int, TrainingPointPack> ();
	public Dictionary<int, QuestPointPack> QuestPackList = new Dictionary<int, QuestPointPack> ();

	public Dictionary<int, TaskInfo> TaskDictionary = new Dictionary<int, TaskInfo> ();
	public Dictionary<int, TaskType> TaskTypes = new Dictionary<int, TaskType> ();
	public Dictionary<int, BuildingInfo> CityBuildingList = new Dictionary<int, BuildingInfo> ();
	public Dictionary<int, ClanWarRegion> ClanWarRegions = new Dictionary<int, ClanWarRegion> ();
	/// <summary>
	/// Working list of current tasks, separate from the TaskDictionary catalog. AddCurrentTask
	/// fills it, CleanTasks empties it, and UpdateTaskList filters and sorts it.
	/// </summary>
	public List<TaskInfo> SortedTasks = new List<TaskInfo> ();
	/// <summary>
	/// Kept in parse order. Each entry's ID is its position plus one, which is what GetTaxModelByID
	/// relies on.
	/// </summary>
	public List<TaxModel> TaxList = new List<TaxModel> ();
	/// <summary>
	/// Maps a unit id to its group id, and the first group seen for a unit is kept.
	/// </summary>
	public Dictionary<int, int> UnitGroups = new Dictionary<int, int> ();
	public List<ChestShopStat> ChestShopInfo = new List<ChestShopStat>();
	public Dictionary<int, RaidsInfo> RaidsBalance = new Dictionary<int, RaidsInfo> ();

	#endregion

	/// <summary>
	/// Has no initializer, so it stays null until something assigns it.
	/// </summary>
	public List<Tutorial> stdTutorial;
	/// <summary>
	/// Searched by tutorial ID through linear scans in getTutorByID, deleteByID and setAsWaiting.
	/// </summary>
	public List<Tutorial> advTutorial = new List<Tutorial>();

	#region --- Sorting tasks ---

	/// <summary>
	/// Comparer that UpdateTaskList uses to order SortedTasks.
	/// </summary>
	TaskComparer ComparerTask = new TaskComparer ();

	#endregion

	/// <summary>
	/// Set by the first instance to run Awake. Any later instance leaves it unchanged.
	/// </summary>
	public static BalanceController Instance;

	void Awake ()
	{
		// Only the first instance is published. A second BalanceController still runs Start,
		// subscribes its own UpdateAllSciences, and keeps its own dynamic collections.
		if (Instance == null) {
			Instance = this;
		}
	}

	void Start ()
	{
		// Each science update from the server recomputes the cached totals. OnDestroy removes this
		// handler so a destroyed object is no longer called.
		ServerController.OnScienceUpdate += UpdateAllSciences;
	}

	void OnDestroy ()
	{
		ServerController.OnScienceUpdate -= UpdateAllSciences;
	}

	/// <summary>
	/// The stat loop reads branches through Instance, while the skill loop reads this object's own
	/// SkillScience. The two are the same only when this object is the Instance. Both loops walk
	/// ids 1 through Count, so they expect branch ids to run consecutively from 1.
	/// </summary>
	public void UpdateAllSciences ()
	{
		//Update all stat sciences
		for (int i = 1; i <= Instance.StatsScience.Count; i++) {
			StatBranch branch = Instance.GetStatBranch (i);
			// Progress is the number of studied upgrades. TotalBonus becomes the sum of BonusValue
			// over upgrades 0 to Progress-1. Example: Progress 3 with bonuses 2, 3 and 5 gives 10.
			int studyedLvl = (int)branch.Progress;
			if (studyedLvl > 0) {
				float sum = 0;
				for (int j = 0; j < studyedLvl; j++) {
					StatUpgrade upg = branch.GetUpgrade (j);
					sum += upg.BonusValue;
				}
				branch.TotalBonus = sum;
			} else {
				branch.TotalBonus = 0;
			}
		}

		//Update all skill sciences
		int branchCount = GetSkillScienceCount ();
		for (int i = 1; i <= branchCount; i++) {
			SkillBranch branch = GetSkillBranch (i);
			// Clearing first keeps effects from the previous recalculation from being counted
			// twice.
			branch.ResetTotalEffect ();
			// A skill branch looks at two upgrade slots per progress step, capped by the branch
			// size. Progress 2 checks indices 0–3, and only those marked Upgraded add their
			// effects.
			int max = (int)branch.Progress * 2;
			for (int j = 0; j < branch.GetCount () && j < max; j++) {
				SkillUpgrade upgrade = branch.getSkillOfIndex (j);
				if (upgrade.Upgraded) {
					BonusEffect eff = upgrade.GetEffect ();
					for (int k = 0; k < eff.GetCount (); k++) {
						StatNode node = eff.GetEffectAtIndex (k);
						// Each effect node is added into the branch total under its effect id, so
						// effects of the same kind from several upgrades accumulate.
						branch.TotalEffect.SummEffect ((int)node.ID, node.Value);
					}
				}
			}
		}
	}

	/// <summary>
	/// Appends to TaxList without clearing it, assigning IDs 1, 2, 3 in node order. A second call
	/// would add another set whose IDs start again at 1.
	/// </summary>
	public void ParseTaxNode (JSONNode tax_node)
	{
		for (int i=0; i<tax_node.Count; i++) {
			JSONNode node = tax_node [i];
			int hfrom = node ["hour_from"].AsInt;
			int hto = node ["hour_to"].AsInt;
			float k = node ["koeff"].AsFloat;
			TaxModel model = new TaxModel ();
			model.MinHours = hfrom;
			model.MaxHours = hto;
			model.K = k;
			model.ID = i + 1;
			TaxList.Add (model);
		}
	}

	/// <summary>
	/// Needs at least one parsed tax entry, since an empty list makes the index -1.
	/// </summary>
	public TaxModel GetLastTaxModel ()
	{
		return TaxList [TaxList.Count - 1];
	}

	public TaxModel GetTaxModelByID (int id)
	{
		// IDs are positions plus one, so they map back by subtracting one. Zero or negative IDs
		// clamp to the first entry, and IDs past the end throw.
		int search = id - 1;
		if (search < 0) {
			search = 0;
		}
		return TaxList [search];
	}

	/// <summary>
	/// Returns the first entry whose MaxHours is at least hours and does not check MinHours, so the
	/// list must be in ascending hour order. Example: with ranges 5–8 and 9–16, hours 12 gives the
	/// second entry, hours 2 the first, and hours 300 falls through to the last. An empty list
	/// gives null.
	/// </summary>
	public TaxModel SearchTaxModel (int hours)
	{
		if (TaxList.Count > 0) {
			foreach (TaxModel model in TaxList) {
				if (hours <= (int)model.MaxHours) {
					return model;
				}
			}
			return TaxList [TaxList.Count - 1];
		} else
			return null;
	}

	public void UpdateAllIndicators ()
	{
		//check quests
		bool questREady = false;
		// The quest flag is set when any active group still has at least one quest to show. The
		// scan stops at the first such group.
		foreach (var pair in QuestGroupList) {
			if (pair.Value.Active == true) {
				int activeCount = pair.Value.GetQuestCount ();
				if (activeCount > 0) {
					questREady = true;
					break;
				}
			}
		}
		MainController.QuestAvaliable = questREady;

		//check league
		if (LeagueController.TournamentState == (int)Enums.TournamentState.started) {
			MainController.LeagueAvaliable = true;
		} else {
			MainController.LeagueAvaliable = false;
		}

		//check clanWars
		if (ClanWarController.Instance.IsHasClanWarNow ()) {
			MainController.ClanWarAvaliable = true;
		} else {
			MainController.ClanWarAvaliable = false;
		}
	}

	#region --- Battle science ---

	public void AddBattleBranch (BattleScienceBranch branch)
	{
		// A duplicate branch ID is ignored, so the first branch registered under an ID stays.
		if (!BattleScience.ContainsKey ((int)branch.BranchID)) {
			BattleScience.Add ((int)branch.BranchID, branch);
		}
	}

	public BattleScienceBranch GetBattleBranch (int id)
	{
		if (BattleScience.ContainsKey (id))
			return BattleScience [id];
		else
			return null;
	}

	public BattleScienceSkill GetBattleSkill (int branch, int id)
	{
		BattleScienceBranch b = GetBattleBranch (branch);
		if (b != null) {
			return b.GetSkill (id);
		} else
			return null;
	}

	/// <summary>
	/// Searches every branch for the skill ID and returns it from the first branch that has it, in
	/// dictionary enumeration order.
	/// </summary>
	public BattleScienceSkill GetBattleSkill (int id)
	{
		foreach (var b in BattleScience) {
			if (b.Value.HasSkill (id))
				return b.Value.GetSkill (id);
		}
		return null;
	}

	#endregion

	#region --- Constants data ---

	/// <summary>
	/// The first value for each name wins, so parsing again does not change names already present.
	/// The static fields are then copied from the table, and any missing name gives 0. Call this
	/// before reading those statics.
	/// </summary>
	public void ParseConstants (JSONNode constantList)
	{
		for (int i = 0; i < constantList.Count; i++) {
			JSONNode node = constantList [i];
			string name = node ["name"];
			float value = node ["value"].AsFloat;
			if (!ConstantList.ContainsKey (name)) {
				ConstantList.Add (name, value);
			}
		}
		TournamentPhase1Cooldown = (int)GetConstant ("TOURNAMENT_FIRST_PHASE_COOLDOWN");
		TournamentPhase2Cooldown = (int)GetConstant ("TOURNAMENT_SECOND_PHASE_COOLDOWN");
		TaxesCooldown = (int)GetConstant ("TAX_MIN_TIME_PAST");
		QuestPointCooldown = (int)GetConstant ("QUEST_POINTS_GENERATION_PERIOD");
		Tax_5_8 = GetConstant ("TAX_5_8_HOURS");
		Tax_9_16 = GetConstant ("TAX_9_16_HOURS");
		Tax_17_24 = GetConstant ("TAX_17_24_HOURS");
		Tax_25_48 = GetConstant ("TAX_25_48_HOURS");
		Tax_49_96 = GetConstant ("TAX_49_96_HOURS");
		Tax_97_240 = GetConstant ("TAX_97_240_HOURS");
		ClanCreatePrice = (int)GetConstant ("CLAN_CREATE_GOLD_PRICE");
		TeamSlotMinimum = (int)GetConstant ("TEAM_SLOTS_DEFAULT");
		LeagueExpPlace1 = (int)GetConstant ("TOURNAMENT_PLACE_1_EXP_REWARD");
		LeagueExpPlace2_3 = (int)GetConstant ("TOURNAMENT_PLACE_2_3_EXP_REWARD");
		LeaguePvpExp = (int)GetConstant ("TOURNAMENT_FIGHT_WIN_EXP_REWARD");
		MaxFreeTraining = (int)GetConstant ("MAX_FREE_DAILY_TRAINING_POINTS_AMOUNT");
		MaxBuilding1_3 = (int)GetConstant ("BUILDING_COUNT_LIMIT_TYPE_1_3");
		MaxBuilding4_5 = (int)GetConstant ("BUILDING_COUNT_LIMIT_TYPE_4_5");
		MaxBuilding6 = (int)GetConstant ("BUILDING_COUNT_LIMIT_TYPE_6");
		ClanWarFightClanExp = (int)GetConstant ("CLAN_WAR_FIGHT_WIN_CLAN_EXP_REWARD");
		ClanWarWinPlayerExp = (int)GetConstant ("CLAN_WAR_WIN_PLAYER_EXP_REWARD");
		ClanWarWinClanExp = (int)GetConstant ("CLAN_WAR_WIN_CLAN_EXP_REWARD");
		ClanWarFightWinExp = (int)GetConstant ("CLAN_WAR_FIGHT_WIN_PLAYER_EXP_REWARD");
		LeaguePlace1ClanExp = (int)GetConstant ("TOURNAMENT_PLACE_1_CLAN_EXP_REWARD");
		LeaguePlace2_3ClanExp = (int)GetConstant ("TOURNAMENT_PLACE_2_3_CLAN_EXP_REWARD");
		LeaguePvpClanExp = (int)GetConstant ("TOURNAMENT_FIGHT_WIN_CLAN_EXP_REWARD");
		MaxClanList = (int)GetConstant ("CLANS_IN_TOP_COUNT");
		UserLeaderLimit = (int)GetConstant ("USER_LEADERBOARDS_LIMIT");
		RushShieldCooldown = (int)GetConstant ("RUSH_SHIELD_COOLDOWN");
		RushResearchPrice = (int)GetConstant ("RUSH_SEARCH_COOLDOWN_RESET_GEMS_PRICE");
		MaxPersonalRaidPoints = (int)GetConstant ("RAID_PERSONAL_POINTS_MAX_COUNT");
		MaxClanRaidPoints = (int)GetConstant ("RAID_CLAN_POINTS_MAX_COUNT");
		PersonalRaidCooldown = (int)GetConstant ("RAID_PERSONAL_TIMER");
		ClanRaidCooldown = (int)GetConstant ("RAID_CLAN_POINTS_REGEN_RATE");
		RaidMemberMaximum = (int)GetConstant ("RAID_MAX_ALLIES_COUNT");
	}

	/// <summary>
	/// A malformed entry stops the loop. The exception is only logged, and entries parsed before it
	/// stay in QuestPointLimits.
	/// </summary>
	public void ParseQuestPointLimits (JSONNode pointList)
	{
		try {
			for (int i = 0; i < pointList.Count; i++) {
				JSONNode node = pointList [i];
				int level = node ["user_level"].AsInt;
				int limit = node ["quest_points_limit"].AsInt;
				PointLimit pl = new PointLimit ();
				pl.Level = level;
				pl.Limit = limit;
				QuestPointLimits.Add (pl);
			}
		} catch (Exception) {
			Debug.Log ("Exception when loading quest points");
		}
	}

	/// <summary>
	/// Keeps the limit of the last entry at or below the player's level. Example: entries (1,10),
	/// (5,20) and (10,30) with level 7 give 20. A level below the first entry gives 0.
	/// </summary>
	public int GetMaxQuestPoints ()
	{
		int level = (int)Player.Instance.Level;
		int value = 0;
		foreach (PointLimit p in QuestPointLimits) {
			if (level >= p.Level) {
				value = p.Limit;
			} else {
				break;
			}
		}

		return value;
	}

	#endregion

	#region --- Training pack ---

	/// <summary>
	/// Pack contents are fixed in code here. Calling this a second time throws, because
	/// Dictionary.Add rejects the repeated IDs.
	/// </summary>
	public void LoadTrainingPacks ()
	{
		TrainingPointPack p = new TrainingPointPack ();
		p.ID = 1;
		p.Points = 10;
		p.Price = 10;
		TrainingPackList.Add (p.ID, p);

		p = new TrainingPointPack ();
		p.ID = 2;
		p.Points = 50;
		p.Price = 50;
		TrainingPackList.Add (p.ID, p);

		p = new TrainingPointPack ();
		p.ID = 3;
		p.Points = 250;
		p.Price = 250;
		TrainingPackList.Add (p.ID, p);
	}

	/// <summary>
	/// Fixed packs where each unit of price buys four points (20 for 5, 40 for 10, 80 for 20). Like
	/// the training packs, a second call throws on the repeated IDs.
	/// </summary>
	public void LoadQuestPointPacks ()
	{
		QuestPointPack p = new QuestPointPack ();
		p.ID = 1;
		p.Points = 20;
		p.Price = 5;
		QuestPackList.Add (p.ID, p);

		p = new QuestPointPack ();
		p.ID = 2;
		p.Points = 40;
		p.Price = 10;
		QuestPackList.Add (p.ID, p);

		p = new QuestPointPack ();
		p.ID = 3;
		p.Points = 80;
		p.Price = 20;
		QuestPackList.Add (p.ID, p);

	}

	public QuestPointPack getQuestPack (int id)
	{
		if (QuestPackList.ContainsKey (id)) {
			return QuestPackList [id];
		}
		return null;
	}

	#endregion

	public TrainingPointPack getTrainingPack (int key)
	{
		if (TrainingPackList.ContainsKey (key)) {
			return TrainingPackList [key];
		}
		return null;
	}

	//Return count of new quest points, 0 if there are no new quest points 
	public int HasNewQuestPoints (int level)
	{
		for (int i = 0; i < QuestPointLimits.Count; i++) {
			PointLimit pl = QuestPointLimits [i];
			if (level == pl.Level) {
				return pl.Limit;
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns the coefficient of the first UseBalance entry whose rarity matches and whose stat
	/// and level ranges, both inclusive, contain the hero's primary stat and level. If no entry
	/// matches it returns 0.
	/// </summary>
	public float GetConsumeEfficiency (Hero h)
	{
		float res = 0;
		float stat = h.GetParameter (h.PrimaryStatID);
		foreach (HeroUseStat use in UseBalance) {
			if (h.RareLevel == (int)use.RarityID) {
				if (stat >= (int)use.StatMin && stat <= (int)use.StatMax) {
					if (h.Level >= (int)use.MinLevel && h.Level <= (int)use.MaxLevel) {
						res = use.Coefficient;
						return res;
					}
				}
			}
		}
		return res;
	}

	#region --- Team slot ---

	public void AddSlotInfo (TeamSlot slot)
	{
		// A repeated slot index is ignored, and the first registered slot stays.
		if (!SlotList.ContainsKey ((int)slot.Index)) {
			SlotList.Add ((int)slot.Index, slot);
		}
	}

	public TeamSlot GetSlot (int index)
	{
		if (SlotList.ContainsKey (index)) {
			return SlotList [index];
		}
		return null;
	}

	#endregion

	/// <summary>
	/// TryGetValue sets value to 0 when the name is absent, so an unknown constant reads as 0f.
	/// </summary>
	public float GetConstant (string n)
	{
		float value = 0f;
		ConstantList.TryGetValue (n, out value);
		return value;
	}

	public static void AddMagicStat (MagicSkillStat stat)
	{
		// Null stats and IDs already present are ignored. Use UpdateMagicStat to replace an entry.
		if (stat != null && !MagicSkills.ContainsKey ((int)stat.ID)) {
			MagicSkills.Add ((int)stat.ID, stat);
		}
	}

	public static void AddEnemyMagicStat (MagicSkillStat stat)
	{
		if (stat != null && !EnemyMagicSkills.ContainsKey ((int)stat.ID)) {
			EnemyMagicSkills.Add ((int)stat.ID, stat);
		}
	}

	public void AddEvent (GameEvent newEvent)
	{
		// Dictionary.Add throws if an event with the same ID was already added.
		AllEventsList.Add (newEvent.ID, newEvent);
	}

	public GameEvent GetEvent (int event_id)
	{
		if (AllEventsList.ContainsKey (event_id)) {
			return AllEventsList [event_id];
		}
		return null;
	}
		
	public Branch getBranch (int basic)
	{
		if (ClassTree.ContainsKey (basic)) {
			return ClassTree [basic];
		}
		return null;
	}

	public SubClass getSubClass (int basic, int classID)
	{
		Branch b = getBranch (basic);
		if (b != null) {
			// A classID of 0 selects the branch's basic subclass. Any other value is looked up by
			// class ID within the branch.
			if (classID == 0) {
				return b.getBasicSubClass ();
			} else {
				return b.GetClass (classID);
			}
		}
		return null;
	}

	public static MagicSkillStat GetMagicStat (int id)
	{
		if (MagicSkills.ContainsKey (id)) {
			return MagicSkills [id];
		}
		return null;
	}

	public static MagicSkillStat GetEnemyMagicStat (int id)
	{
		if (EnemyMagicSkills.ContainsKey (id)) {
			return EnemyMagicSkills [id];
		}
		return null;
	}

	public static void UpdateMagicStat (int id, MagicSkillStat stat)
	{
		// Only replaces an existing entry, so an unknown ID is silently ignored rather than added.
		if (MagicSkills.ContainsKey (id)) {
			MagicSkills [id] = stat;
		}
	}

	public static void UpdateEnemyMagicStat (int id, MagicSkillStat stat)
	{
		if (EnemyMagicSkills.ContainsKey (id)) {
			EnemyMagicSkills [id] = stat;
		}
	}

	public void AddLeagueStats (LeagueStat stat)
	{
		if (stat != null) {
			LeagueList.Add ((int)stat.ID, stat);
		}
	}

	public LeagueStat GetLeagueByIndex (int index)
	{
		return (LeagueStat)LeagueList.ElementAtIndex (index);
	}

	public LeagueStat GetLeague (int ID)
	{
		if (LeagueList.ContainsKey (ID)) {
			return (LeagueStat)LeagueList [ID];
		}
		return null;
	}

	public int GetLeaguesCount ()
	{
		return LeagueList.Count;
	}

	public void AddLevelStats (LevelStat stat)
	{
		if (stat != null) {
			// Throws on a repeated level. LevelStats is read back by GetLevelInfo with the same
			// level key.
			LevelStats.Add ((int)stat.Level, stat);
		}
	}

	public LevelStat GetLevelInfo (int level)
	{
		if (LevelStats.ContainsKey (level)) {
			return LevelStats [level];
		}
		return null;
	}

	public void AddFactionStat (FactionStat stat)
	{
		if (stat != null) {
			FactionList.Add ((int)stat.ID, stat);
		}
	}

	public void AddHeroShopStat (HeroShopStat stat)
	{
		if (stat != null) {
			HeroShopBalance.Add ((int)stat.ID, stat);
		}
	}

	public HeroShopStat GetPremiumHire (int id)
	{
		if (HeroShopBalance.ContainsKey (id)) {
			return HeroShopBalance [id];
		}
		return null;
	}

	public void AddHeroUseStat (HeroUseStat stat)
	{
		if (stat != null) {
			UseBalance.Add (stat);
		}
	}

	public void AddHireStat (HireStat hire)
	{
		if (hire != null) {
			HireStats.Add ((int)hire.ID, hire);
		}
	}

	public void AddStat (BasicStat stat)
	{
		if (stat != null) {
			BasicStats.Add ((int)stat.ID, stat);
		}
	}

	public BasicStat GetStat (int ID)
	{
		if (BasicStats.ContainsKey (ID)) {
			return BasicStats [ID];
		}
		return null;
	}

	public void AddClassBonus (int id, BonusEffect bonus)
	{
		if (bonus != null) {
			ClassBonuses.Add (id, bonus);
		}
	}

	public TrainingStats GetTrainingStats (int id)
	{
		if (TrainingList.ContainsKey (id)) {
			return TrainingList [id];
		}
		return null;
	}

	public void AddTraining (TrainingStats train)
	{
		if (train != null) {
			TrainingList.Add ((int)train.TrainingID, train);
		}
	}

	public BonusEffect GetClassBonus (int id)
	{
		if (ClassBonuses.ContainsKey (id)) {
			return ClassBonuses [id];
		}
		return null;
	}

	public void AddLevelBonus (LevelBonus bonus)
	{
		if (bonus != null) {
			// Produces keys such as "2_15" for class 2 at level 15. GetLevelBonus builds the
			// identical string to find it.
			string key = string.Empty + bonus.BasicClassID + "_" + bonus.Level;
			LevelBonuses.Add (key, bonus);
		}
	}

	public void AddRarityBonus (RareBonus bonus)
	{
		if (bonus != null) {
			string key = bonus.RariryID.ToString ();
			RarityBonuses.Add (key, bonus);
		}
	}

	public void AddTrainLimit (TrainLimits limits)
	{
		if (limits != null) {
			TrainingLimits.Add (limits);
		}
	}

	public void ResetQuests ()
	{
		// Refreshes only active groups. An exception is logged and ends the loop, so groups after
		// the failing one are not refreshed.
		try {
			foreach (var pair in QuestGroupList) {
				if (pair.Value.Active == true) {
					pair.Value.RefreshActive ();
				}
			}
		} catch (Exception) {
			LogController.Log ("Exception in reset quests", LogController.LogType.Error);
		}
	}

	/// <summary>
	/// Returns basic_parameter of the first entry whose other_parameters is at least min_stat,
	/// which needs ascending thresholds. Example: thresholds 50→1 and 100→2 with min_stat 70 give
	/// 2. A value above every threshold gives 0.
	/// </summary>
	public int GetAdditionalLimit (int min_stat)
	{
		for (int i = 0; i < TrainingLimits.Count; i++) {
			TrainLimits limits = TrainingLimits [i];
			if (min_stat <= (int)limits.other_parameters) {
				return (int)limits.basic_parameter;
			}
		}
		return 0;
	}

	public int GetSkillScienceCount ()
	{
		return SkillScience.Count;
	}

	public HireStat GetHireByIndex (int index)
	{
		// Reads by position, not by hire ID.
		return (HireStat)HireStats.ElementAtIndex (index);
	}

	public HireStat GetHire (int ID)
	{
		if (HireStats.ContainsKey (ID)) {
			return (HireStat)HireStats [ID];
		}
		return null;
	}

	public int GetHireCount ()
	{
		return HireStats.Count;
	}

	public GeneralUpgrade GetGeneralUpgrade (int branch_id, int ID)
	{
		GeneralScienceBranch branch = GetGeneralBranch (branch_id);
		if (branch != null) {
			return branch.GetUpgrade (ID);
		}
		return null;
	}

	/// <summary>
	/// Tries every general branch in enumeration order and returns the first upgrade with this ID.
	/// </summary>
	public GeneralUpgrade GetGeneralUpgrade (int ID)
	{
		foreach (var pair in GeneralScience) {
			GeneralUpgrade gu = pair.Value.GetUpgrade (ID);
			if (gu != null) {
				return gu;
			}
		}
		return null;
	}

	public GeneralScienceBranch GetGeneralBranch (int ID)
	{
		if (GeneralScience.ContainsKey (ID)) {
			return GeneralScience [ID];
		}
		return null;
	}

	public int GetGeneralBranchCount ()
	{
		return GeneralScience.Count;
	}

	public SkillBranch GetSkillBranch (int ID)
	{
		if (SkillScience.ContainsKey (ID)) {
			return SkillScience [ID];
		}
		return null;
	}

	/// <summary>
	/// Walks skill branch ids 1 through the branch count. It returns the ID of the first branch
	/// containing the skill, or 0 if none does.
	/// </summary>
	public int GetBranchID (int skill_id)
	{
		int sciCount = GetSkillScienceCount ();
		for (int i = 1; i <= sciCount; i++) {
			SkillBranch branch = GetSkillBranch (i);
			if (branch.HasSkill (skill_id)) {
				return (int)branch.ID;
			}
		}
		return 0;
	}

	public int GetSkillBranchSize (int id)
	{
		if (SkillScience.ContainsKey (id)) {
			return SkillScience [id].GetCount ();
		}
		return 0;
	}

	public QuestGroup GetQuestGroup (int group_id)
	{
		return (QuestGroupList.ContainsKey (group_id)) ? QuestGroupList [group_id] : null;
	}

	public Quest GetAvaliableQuest (int quest_id)
	{
		foreach (var pair in QuestGroupList) {
			Quest q = pair.Value.getQuest (quest_id);
			if (q != null) {
				return q;
			}
		}
		return null;
	}

	public RareBonus GetRarityBonus (int rareID)
	{
		string key = rareID.ToString ();
		if (RarityBonuses.ContainsKey (key)) {
			return RarityBonuses [key];
		}
		return null;
	}

	/// <summary>
	/// Looks for the entry with the same basic class whose RarityType is one higher. Example: type
	/// 2 searches for type 3. At max rarity, or when no next entry exists, it returns the current
	/// bonus. rareID must be present, since cRare is used without a null check.
	/// </summary>
	public RareBonus GetNextRarity (int rareID)
	{
		RareBonus cRare = GetRarityBonus (rareID);
		int basicID = (int)cRare.BasicClassID;
		int type = (int)cRare.RarityType;
		int toSearch = type + 1;
		if (!(bool)cRare.MaxRarity) {
			foreach (var pair in RarityBonuses) {
				RareBonus next = pair.Value;
				if ((int)next.BasicClassID == basicID && (int)next.RarityType == toSearch) {
					return next;
				}
			}
		} else {
			return cRare;
		}
		return cRare;
	}

	public int GetLevelPrice (int basic_id, int level)
	{
		LevelBonus lev = GetLevelBonus (basic_id, level);
		if (lev != null) {
			return (int)lev.Price;
		}
		return 0;
	}

	/// <summary>
	/// Result order is training points, gold price, crystal price. The training ID must exist,
	/// because s is used without a null check.
	/// </summary>
	public int[] GetTrainingPrice (int training)
	{
		TrainingStats s = GetTrainingStats (training);
		return new int[]{ (int)s.TrainingPoints, (int)s.GoldPrice, (int)s.CrystalPrice };
	}

	public LevelBonus GetLevelBonus (int basic_id, int level)
	{
		string search = string.Empty + basic_id + "_" + level;
		if (LevelBonuses.ContainsKey (search)) {
			return LevelBonuses [search];
		}
		return null;
	}

	public void AddQuestGroup (QuestGroup group)
	{
		if (group != null) {
			QuestGroupList.Add ((int)group.ID, group);
		}
	}

	public void AddGeneralBranch (GeneralScienceBranch branch)
	{
		if (branch != null) {
			GeneralScience.Add ((int)branch.ID, branch);
			GeneralScienceSize.Add ((int)branch.ID, branch.GetCount ());
		}
	}

	public void AddStatBranch (StatBranch branch)
	{
		if (branch != null) {
			StatsScience.Add ((int)branch.ID, branch);
		}
	}

	/// <summary>
	/// Offers the upgrade to stat branches 1 through Count in turn. It stops at the first branch
	/// whose UpdateBranchProgress accepts it and returns false if none does.
	/// </summary>
	public bool UpdateStatProgress (int upgrade_id)
	{
		for (int i = 1; i <= StatsScience.Count; i++) {
			StatBranch branch = GetStatBranch (i);
			if (branch != null) {
				if (branch.UpdateBranchProgress (upgrade_id)) {
					return true;
				}
			}
		}
		return false;
	}

	public StatBranch GetStatBranch (int id)
	{
		if (StatsScience.ContainsKey (id)) {
			return StatsScience [id];
		}
		return null;
	}

	public void AddSkillBranch (SkillBranch branch)
	{
		if (branch != null) {
			SkillScience.Add ((int)branch.ID, branch);
		}
	}

	/// <summary>
	/// Clears opponent bonuses on stat and skill branches, then clears enemy battle science held by
	/// OnlineBuffer. Both kinds of enemy data are reset together.
	/// </summary>
	public void ResetEnemyScience ()
	{
		//Reset main science
		foreach (var branch in StatsScience) {
			branch.Value.OpponentBonus = 0f;
		}
		//Reset skill science
		foreach (var branch in SkillScience) {
			branch.Value.ResetOpponentEffect ();
		}
		OnlineBuffer.Instance.ResetEnemyBattleScience ();
	}

	/// <summary>
	/// Collects at most one upgrade per general branch: the first one, in index order, whose
	/// ReqLevel equals the level exactly. Branch ids are walked from 1 to the branch count.
	/// </summary>
	public List<GeneralUpgrade> GetUpgradesForLevel (int level)
	{
		List<GeneralUpgrade> result = new List<GeneralUpgrade> ();
		for (int i = 1; i <= GetGeneralBranchCount (); i++) {
			GeneralScienceBranch branch = GetGeneralBranch (i);
			for (int j = 0; j < branch.GetCount (); j++) {
				GeneralUpgrade upgrade = branch.GetUpgradeByIndex (j);
				if ((int)upgrade.ReqLevel == level) {
					result.Add (upgrade);
					break;
				}
			}
		}

		return result;
	}

	public void AddLevelPrice (LevelPrice price)
	{
		// Keyed by hero level, and the first price registered for a level stays.
		if (!LevelPriceList.ContainsKey ((int)price.level)) {
			LevelPriceList.Add ((int)price.level, price);
		}
	}

	public void AddStatPrice (StatPrice price)
	{
		StatPriceList.Add (price);
	}

	public void AddRarePrice (RarePrice price)
	{
		if (!RarePriceList.ContainsKey ((int)price.rarity)) {
			RarePriceList.Add ((int)price.rarity, price);
		}
	}

	/// <summary>
	/// Adds the level bonus, the rarity bonus and the bonus of the first stat-sum range that
	/// contains the hero's stat total. Example: level bonus 100, rarity bonus 50 and a stat sum of
	/// 230 in range 200–299 worth 30 give 180. Missing entries add nothing.
	/// </summary>
	public int GetHeroSellPrice (Hero h)
	{
		int price = 0;
		if (LevelPriceList.ContainsKey ((int)h.Level)) {
			LevelPrice lp = LevelPriceList [h.Level];
			price += lp.bonus_sell;
		}
		if (RarePriceList.ContainsKey ((int)h.RareLevel)) {
			RarePrice rp = RarePriceList [h.RareLevel];
			price += rp.bonus_sell;
		}
		int stats = (int)h.GetStatSum ();
		int addition = 0;

		foreach (StatPrice statPrice in StatPriceList) {
			if (stats >= statPrice.stat_sum_min && stats <= statPrice.stat_sum_max) {
				addition = statPrice.bonus_sell;
				break;
			}
		}
		price += addition;
		return price;
	}

	public void AddTaskInfo (TaskInfo task)
	{
		if (!TaskDictionary.ContainsKey ((int)task.ID)) {
			TaskDictionary.Add ((int)task.ID, task);
		}
	}

	public void UpdateTaskList ()
	{
		//remove rewarded
		for (int i = SortedTasks.Count, j = 0; j < i; j++) {
			TaskInfo task = SortedTasks [j];
			// Drops tasks already rewarded and tasks whose required level is above the player's
			// current level.
			if (task.IsRewarded == true || (int)task.ConditionLevel > (int)Player.Instance.Level) {
				SortedTasks.Remove (task);
				i--;
				j--;
			}
		}
		//sort tasks
		if (SortedTasks.Count > 1) {
			SortedTasks.Sort (ComparerTask);
		}
	}

	public TaskInfo GetSortedTask (int index)
	{
		if (index >= 0 && index < SortedTasks.Count) {
			return SortedTasks [index];
		}
		return null;
	}

	public TaskInfo IsHaveCompleteTask ()
	{
		foreach (TaskInfo task in SortedTasks) {
			if (task.IsRewarded == false) {
				// A progress of 1f means the task is complete, and the first unrewarded complete
				// task in list order is returned.
				if ((float)task.ProgressProcent >= 1f) {
					return task;
				}
			}
		}
		return null;
	}

	public TaskInfo GetTopTask ()
	{
		// The first entry is the highest-ranked task only after UpdateTaskList has sorted the
		// list.
		if (SortedTasks.Count > 0) {
			return SortedTasks [0];
		}
		return null;
	}

	public int GetActiveTaskCount ()
	{
		return SortedTasks.Count;
	}

	public void AddCurrentTask (TaskInfo current)
	{
		// Has no duplicate check, so adding the same task twice lists it twice.
		SortedTasks.Add (current);
	}

	public void CleanTasks ()
	{
		SortedTasks.Clear ();
	}

	public TaskInfo GetTaskInfo (int ID)
	{
		if (TaskDictionary.ContainsKey (ID)) {
			return TaskDictionary [ID];
		}
		return null;
	}

	public void AddTaskType (TaskType task_type)
	{
		if (!TaskTypes.ContainsKey ((int)task_type.ID)) {
			TaskTypes.Add ((int)task_type.ID, task_type);
		}
	}

	public TaskType GetTaskType (int ID)
	{
		if (TaskTypes.ContainsKey (ID)) {
			return TaskTypes [ID];
		}
		return null;
	}

	public void AddCityBuilding (BuildingInfo info)
	{
		if (!CityBuildingList.ContainsKey (info.ID)) {
			CityBuildingList.Add (info.ID, info);
		}
	}

	public BuildingInfo GetBuildingInfo (int building_id)
	{
		if (CityBuildingList.ContainsKey (building_id)) {
			return CityBuildingList [building_id];
		}
		return null;
	}

	/// <summary>
	/// Counts building types whose HasBuildingInCity accepts this city ID, not individual building
	/// instances.
	/// </summary>
	public int GetBuildingCount (int city_dynamic_id)
	{
		int count = 0;
		foreach (var pair in CityBuildingList) {
			BuildingInfo b = pair.Value;
			if (b.HasBuildingInCity (city_dynamic_id)) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Sums GetTotalIncome over every building type in the catalog.
	/// </summary>
	public int GetBuildingGoldBonus ()
	{
		int result = 0;
		foreach (var pair in CityBuildingList) {
			BuildingInfo b = pair.Value;
			result += b.GetTotalIncome ();
		}
		return result;
	}

	public BuildingPrice GetBuildingPrice (int build_type)
	{
		BuildingInfo building = GetBuildingInfo (build_type);
		if (building != null) {
			return building.GetPrice ();
		}
		return null;
	}

	public void AddClanWarRegion (ClanWarRegion region)
	{
		// Dictionary.Add throws if a region with the same ID is already present.
		ClanWarRegions.Add (region.ID, region);
	}

	public ClanWarRegion GetClanWarRegion (int regionID)
	{
		if (ClanWarRegions.ContainsKey (regionID)) {
			return ClanWarRegions [regionID];
		}
		return null;
	}

	/// <summary>
	/// Sums the real gold and crystal income of every region. The totals are written to
	/// ClanController as hourly clan income.
	/// </summary>
	public void UpdateClanIncome ()
	{
		int gold = 0;
		int crystal = 0;
		foreach (var pair in ClanWarRegions) {
			gold += pair.Value.RealGoldIncome;
			crystal += pair.Value.RealCrystalIncome;
		}
		ClanController.Instance.IncomeHourGold = gold;
		ClanController.Instance.IncomeHourCrystal = crystal;
	}

	public void ParseUnitGroups (JSONNode group)
	{
		for (int i = 0; i < group.Count; i++) {
			JSONNode node = group [i];
			int groupID = node ["group_id"].AsInt;
			int unitID = node ["unit_id"].AsInt;
			// A unit listed twice keeps the group from its first appearance.
			if (!UnitGroups.ContainsKey (unitID))
				UnitGroups.Add (unitID, groupID);
		}
	}

	#region --- Raids ---

	/// <summary>
	/// Builds one RaidsInfo per node from its level range and difficulty, fills its personal and
	/// clan reward lists, and stores it under the node's id. A repeated raid id throws on
	/// Dictionary.Add.
	/// </summary>
	public void ParseRaids (JSONNode raids)
	{
		for (int q = 0; q < raids.Count; q++) {
			JSONNode raidNode = raids [q];
			RaidsInfo raid = new RaidsInfo (raidNode ["user_level_from"].AsInt, raidNode ["user_level_to"].AsInt, raidNode ["difficulty"].AsInt);
			JSONNode personalNode = raidNode ["personal_reward"];
			//case for personal raid rewards
			for (int i = 0; i < personalNode.Count; i++) {
				JSONNode node = personalNode [i];
				raid.personalRaidRevard.Add (new RaidsInfo.PersonalRaidRevard () {
					dynamicID = node ["id"].AsInt,
					raidID = node ["raid_id"].AsInt,
					reward_hp_package = node ["reward_hp_package"].AsInt,
					goldTaxPecent = node ["gold_tax_percent"].AsFloat,
					userExp = node ["user_exp"].AsInt,
					magicDust = node ["magic_dust"].AsInt
				});
			}
			JSONNode clanNode = raidNode ["clan_reward"];
			//clan raid rewards
			for (int i = 0; i < clanNode.Count; i++) {
				JSONNode node = clanNode [i];
				raid.clanRaidRevard.Add (new RaidsInfo.ClanRaidRevard () {
					dynamicID = node ["id"].AsInt,
					raidID = node ["raid_id"].AsInt,
					reward_hp_package = node ["reward_hp_package"].AsInt,
					item_count = node ["item_count"].AsFloat,
					item_level = node ["item_level"].AsInt
				});
			}
			RaidsBalance.Add (raidNode ["id"].AsInt, raid);
		}
	}

	/// <summary>
	/// Returns the first raid, in dictionary enumeration order, whose checkUserRaid accepts the
	/// given difficulty. It returns null if none does.
	/// </summary>
	public RaidsInfo GetRaidByPlayerLevel (int difficulty)
	{
		foreach (var pair in RaidsBalance) {
			if (pair.Value.checkUserRaid (difficulty)) {
				return pair.Value;
			}
		}
		return null;
	}

	#endregion

	public Tutorial getTutorByID (int id)
	{
		for (int i = 0; i < advTutorial.Count; i++) {
			if (advTutorial [i].ID == id) {
				return advTutorial [i];
			}
		}
		return null;
	}

	public void deleteByID (int id)
	{
		// Removes only the first tutorial with this ID and then stops.
		for (int i = 0; i < advTutorial.Count; i++) {
			if (advTutorial [i].ID == id) {
				advTutorial.RemoveAt (i);
				break;
			}
		}
	}

	public void setAsWaiting (int id)
	{
		// Flags only the first tutorial with this ID as waiting for its reward.
		for (int i = 0; i < advTutorial.Count; i++) {
			if (advTutorial [i].ID == id) {
				advTutorial [i].isWaitForReward = true;
				break;
			}
		}
	}

	/// <summary>
	/// Returns the static dictionary itself, so changes made through the result change
	/// EnemyMagicSkills for all callers.
	/// </summary>
	public Dictionary<int, MagicSkillStat> getEnemyMagic ()
	{
		return EnemyMagicSkills;
	}
}
