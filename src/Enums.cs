/*
 * Groups the game's enumerations as nested types of one class. They serve as typed ids for hero
 * classes and subclasses, trainings, statuses, text and label lookups, buttons, leagues, upgrades
 * and server-side numbering. Several enums start at 1 or use explicit values so their integers
 * match ids used elsewhere. CityStatus adds alias names that match the BuildingStatus spellings.
 */
using UnityEngine;

public class Enums {

	/// <summary>
	/// Numbered from 1, so 0 is not a valid branch.
	/// </summary>
	public enum ClassBranch
	{
		Swordsman = 1, //Меченосец
		Pikeman = 2, //Копейщик
		Assassin = 3, //Ассасин
		Archer = 4, // Лучник
		Wizard = 5, //Маг
	}
	
	/// <summary>
	/// Each branch has ten subclasses in one consecutive block, and branch b covers (b-1)*10+1 to
	/// b*10. For example, Archer (4) spans 31 to 40, so Archer3 is 33.
	/// </summary>
	public enum SubClassType
	{
		Swordsman1 = 1,
		Swordsman2 = 2,
		Swordsman3 = 3,
		Swordsman4 = 4,
		Swordsman5 = 5,
		Swordsman6 = 6,
		Swordsman7 = 7,
		Swordsman8 = 8,
		Swordsman9 = 9,
		Swordsman10 = 10,
		Pikeman1 = 11,
		Pikeman2 = 12,
		Pikeman3 = 13,
		Pikeman4 = 14,
		Pikeman5 = 15,
		Pikeman6 = 16,
		Pikeman7 = 17,
		Pikeman8 = 18,
		Pikeman9 = 19,
		Pikeman10 = 20,
		Assassin1 = 21,
		Assassin2 = 22,
		Assassin3 = 23,
		Assassin4 = 24,
		Assassin5 = 25,
		Assassin6 = 26,
		Assassin7 = 27,
		Assassin8 = 28,
		Assassin9 = 29,
		Assassin10 = 30,
		Archer1 = 31,
		Archer2 = 32,
		Archer3 = 33,
		Archer4 = 34,
		Archer5 = 35,
		Archer6 = 36,
		Archer7 = 37,
		Archer8 = 38,
		Archer9 = 39,
		Archer10 = 40,
		Wizard1 = 41,
		Wizard2 = 42,
		Wizard3 = 43,
		Wizard4 = 44,
		Wizard5 = 45,
		Wizard6 = 46,
		Wizard7 = 47,
		Wizard8 = 48,
		Wizard9 = 49,
		Wizard10 = 50
	}

	/// <summary>
	/// None is the last value, 19, not 0, so a zero-initialized TrainingType matches no member.
	/// </summary>
	public enum TrainingType
	{
		Gym = 1,
		Archer = 2,
		Dance = 3,
		Read = 4,
		Horse = 5,
		Travel = 6,
		Swordplay = 7,
		Debate = 8,
		Equestian = 9,
		Chess = 10,
		Wrestle = 11,
		Hunting = 12,
		Arena = 13,
		Sprint = 14,
		Meditation = 15,
		Jumping = 16,
		FireRings = 17,
		KungFu = 18,
		None = 19
	}

	public enum Status {
		Normal,
		Battle

	};

	/// <summary>
	/// AchievementName and AchievementDesc share one line but are separate, consecutive values.
	/// </summary>
	public enum TextType {
		Training,
		Fraction,
		Hire,
		HireQuality,
		RareLevel,
		HeroSubClass,
		Reputation,
		LeagueType,
		Description,
		Rank,
		SkillName,
		SkillBonus,
		UpgradeType,
		ScienceBranch,
		ClanType,
		Buttons,
		Labels,
		AchievementName, AchievementDesc,
		ClassBranch,
		Menu
		}

	/// <summary>
	/// Values are implicit from 0, so inserting a member in the middle shifts the value of every
	/// later member.
	/// </summary>
	public enum LabelType {
		Label_Profile,
		Label_Lvl,
		Label_Type,
		Label_Rarity,
		Label_Class,
		Label_Training,
		Label_Points,
		Label_ClassAdvance,
		Label_UnitManagement,
		Label_Team,
		Label_HealthPoints,
		Label_SelectHireLocation,
		Label_Science,
		Label_SelectUpgradeType,
		Label_GeneralUpgrades,
		Label_SkillUpgrades,
		Label_Quest,
		Label_QuestPoints,
		Label_QuestFaction,
		Label_Difficulty,
		Label_Rewards,
		Label_QuestProgress,
		Label_Clan,
		Label_TotalPoints,
		Label_Members,
		Label_RequiredTrophies,
		Label_Rank,
		Label_League,
		Label_Name,
		Label_Last,
		Label_Total,
		Label_Glory,
		Label_Country,
		Label_MinGlory,
		Label_ClanSearch,
		Label_ClanStatistics,
		Label_Regions,
		Label_Statistics,
		Label_Wins,
		Label_Losses,
		Label_Rating,
		Label_You,
		Label_LeagueRecord,
		Label_LastLeague,
		Label_YouRanked,
		Label_LeagueRewards,
		Label_YouMayCompeteIn,
		Label_LeagueRanking,
		Label_LeagueAnnocement,
		Label_Gold,
		Label_Crystals,
		Label_FinishIn,
		Label_LeagueInfo,
		Label_YourRating,
		Label_YourLeague,
		Label_TopReward,
		Label_CollectionOfTaxes,
		Label_IncomeHour,
		Label_TaxesAvaliable,
		Label_PremiumHire,
		Label_Recruit,
		Label_HeroRecruit,
		Label_ToBattle,
		Label_BattleReport,
		Label_RewardForBattle,
		Label_ChooseTeam,
		Label_CoatOfArms,
		Label_BattlesWon,
		Label_SiegesWon,
		Label_TroopsSacrificed,
		Label_HeroesHired,
		Label_Army,
		Label_BuySlot,
		Label_Bonus,
		Label_StatUpgrades,
		Label_Neutral,
		Label_Friendly,
		Label_Respect,
		Label_Honorable,
		Label_QuestsAvaliable,
		Label_MyClan,
		Label_ConfirmHire,
		Label_ClanName,
		Label_ClanDescription,
		Label_MinGloryJoin,
		Label_JoinType,
		Label_ClanEdit,
		Label_CaptureCity,
		Label_CollectTaxes,
		Label_Select,
		Label_JoinType1,
		Label_JoinType2,
		Label_JoinType3,
		Label_PremiumPack,
		Label_Member,
		Label_Leader,
		Label_Elder,
		Label_CoLeader,
		Label_Place1,
		Label_Place2,
		Label_Place3,
		Label_NextBattle,
		Label_Common,
		Label_Rare,
		Label_Epic,
		Label_Unique,
		Label_Legendary,
		Label_Victory,
		Label_Loose,
		Label_AttackPrice,
		Label_Exp,
		Label_JoinTournament,
		Label_TournamentStart,
		Label_TournamentEnd,
		Label_TournamentFinished,
		Label_BattlesLeft,
		Label_NeedLearn,
		Label_NeedLevel,
		Label_Learn,
		Label_Income,
		Label_Day,
		Label_Days,
		Label_WarFor,
		Label_PerDay,
		Label_ClanLoose,
		Label_Battle,
		Label_CurrentBonus,
		Label_PlusBonus,
		Label_None,
		Label_Buildings,
		Label_Builded,
		Label_Give,
		Label_Price,
		Label_Build,
		Label_Go,
		Label_Captured,
		Label_Ancient,
		Label_Immortal,
		Label_AddHero

		
		};
	
	public enum Description {
		Victory,
		Loose
		};

	/// <summary>
	/// Explicit values leave gaps. Button_Upgrade is 29 and Button_Replace is 34, so 30 to 33 have
	/// no member. Button_Unlock is 35 and Button_JoinTournament is 41, so 36 to 40 have no member
	/// either.
	/// </summary>
	public enum ButtonType {
		Button_Train,
		Button_LevelUp,
		Button_ClassUp,
		Button_MaxLevel,
		Button_UpRarity,
		Button_FromTeam,
		Button_ToTeam,
		Button_Training,
		Button_Easy,
		Button_Medium,
		Button_Hard,
		Button_ApplyTraining,
		Button_Profile,
		Button_Sell,
		Button_Use,
		Button_Search,
		Button_Statistics,
		Button_Clan,
		Button_Save,
		Button_Edit,
		Button_Promote,
		Button_Kick,
		Button_FindOpponent,
		Button_ClanWarMap,
		Button_Back,
		Button_Engage,
		Button_HeroUpgrade,
		Button_SkillUpgrade,
		Button_ScienceUpgrade,
		Button_Upgrade,
		Button_Replace = 34,
		Button_Unlock,
		Button_JoinTournament = 41,
		Button_Ok,
		Button_LeagueInfo,
		Button_AllLeagues,
		Button_FromTeam2,
		Button_ToTeam2,
		Button_Apply,
		Button_ToBattle,
		Button_AdvanceClass,
		Button_Leave,
		Button_BattleScience,
		Button_Ultra,
		Button_Collect,
		Button_MyProfile,
		Button_NewHire,
		Button_Cancel,
		Button_PremiumHeroes,
		Button_ResourceShop,
		Button_OffersShop,
		Button_GoldRecruit,
		Button_TitanRecruit,
		Button_Create,
		Button_Join,
		Button_StartSiege,
		Button_CollectBonus,
		Button_SendRequest,
		Button_AcceptInvite,
		Button_DeclineInvite,
		Button_SendInvite,
		Button_AcceptRequest,
		Button_DeclineRequest,
		Button_GeneralChat,
		Button_ClanChat,
		};

	public enum AchievementType {
		MonsterKiller,
		Landlord,
		MoneyMaker,
		GreatConquer
		};

	/// <summary>
	/// Starts at 1, so Friendly is 2 and Honorable is 4.
	/// </summary>
	public enum Reputation {
		Neutral = 1,
		Friendly,
		Respect,
		Honorable
		};

	public enum FractionType {
		/// <summary>
		/// Implicit from 0, running from Village 0 through DarkBrotherhood 4.
		/// </summary>
		Village,
		Forest,
		City,
		Capital,
		DarkBrotherhood
		};

	/// <summary>
	/// Values run from Bronze 0 to Titan 6 in declaration order.
	/// </summary>
	public enum LeagueType {
		Bronze,
		Silver,
		Golden,
		Crystal,
		Master,
		Champion,
		Titan
		};

	public enum ProfileType
	{
		Static,
		Dynamic,
		Hiden,
		Normal,
		Grey
	}

	public enum UpgradeType
	{
		Defence,
		GoldGeneration,
		Library,
		Catapult,
		PoisonArrows,
		Temple,
		Farming,
		Astrology
	}
	
	/// <summary>
	/// The four members have the same names and values as the first four FractionType members.
	/// </summary>
	public enum CityType
	{
		Village,
		Forest,
		City,
		Capital
	}

	
	/// <summary>
	/// NotAvaliable and Avaliable share the values of Disabled (0) and Available (1), so either
	/// spelling compares equal to the other.
	/// </summary>
	public enum CityStatus
	{
		Disabled,
		Available,
		Captured,
		Riot,
		// the spellings of the map code (BuildingStatus)
		NotAvaliable = Disabled,
		Avaliable = Available
	}
	
	/// <summary>
	/// Starts at 0, while SkillBonus below starts at 1.
	/// </summary>
	public enum SkillType
	{
		SkillSword = 0,
		SkillShield = 1
	}
	
	public enum SkillBonus
	{
		Damage = 1,
		MagicResist = 2
	}

	public enum HireQuality
	{
		Amator,
		SemiAmator,
		SemiPro,
		Pro
	}

	public enum ServerStatus
	{
		Connected,
		Disconnected,
		Registered,
		Logined
	}	



	/// <summary>
	/// Starts at 1, so Menu_SelectFlag is 13.
	/// </summary>
	public enum Menu {
		Menu_Button_Quest = 1,
		Menu_Button_Clan,
		Menu_Button_War,
		Menu_Button_Search,
		Menu_Button_Team,
		Menu_Button_Science,
		Menu_Button_Shop,
		Menu_Button_Profile,
		Menu_Volume,
		Menu_Music,
		Menu_Sounds,
		Menu_EnterName,
		Menu_SelectFlag
	}

	// LeagueController.TournamentState values (0 = none)
	public enum TournamentState
	{
		auth = 1,
		started = 2,
		question = 3
	}

	// ClanWarController.Phase values
	public enum WarState
	{
		Started = 1
	}

	// bonus ids of BonusEffect / StatNode (skill science and class bonuses), as the server numbers them
	public enum BonusList
	{
		/// <summary>
		/// Values run consecutively from 1, so shield_buff is 13. Reordering the members changes
		/// these ids.
		/// </summary>
		damage = 1,
		hp,
		crit_chance_add,
		crit_dmg_add,
		hp_from_dmg,
		armor,
		dodge,
		tripple,
		thor,
		reflect,
		attack_speed,
		sword_buff,
		shield_buff
	}

	// MagicSkillStat.CounterType: the fight counter that fills a spell (FightController counter 4)
	public enum MagicType
	{
		magic = 4
	}

	// BattleScienceBranch.Choice
	public enum SkillChoice
	{
		first = 1,
		second = 2
	}

	// log type ids sent with ServerController.SendLog (as LogController.LogType.Exception)
	public enum LogTypes
	{
		crash = 3
	}
}
