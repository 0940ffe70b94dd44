/*
 * Keeps the local player's profile in a Unity component: resources, level, heroes, team, faction
 * and achievements, with Instance pointing at the first Player to wake. Start subscribes LoadStats
 * to OnlineBuffer.OnUserDataUpdate. LoadStats copies the server UserData into properties and
 * merges its heroes into AllHeroes. After every sort of AllHeroes, BattleHeroes is rebuilt from
 * each hero's isChoosen flag. The Glory, Gold and Crystals setters ignore negative values and
 * raise OnResourcesChanged when they accept one, and MemberComparer ranks members by wins, losses,
 * rating and ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Ranks members best first: more wins, then fewer losses, then higher rating, then lower PlayerID.
/// A negative result puts m1 before m2. Example: m1 has 5 wins and 2 losses and m2 has 5 wins and 3
/// losses, so the win check falls through and the loss check returns -1, placing m1 first.
/// </summary>
public class MemberComparer : IComparer<Member>
{
    #region IComparer Members

    public int Compare(Member m1, Member m2)
    {
        // seek for a greater wins count
        if (m1.Wins > m2.Wins)
        {
            return -1;
        }
        if (m1.Wins < m2.Wins)
        {
            return 1;
        }

        // Wins counts are equal, seek for a lower losses
        if (m1.Losses < m2.Losses)
        {
            return -1;
        }
        if (m1.Losses > m2.Losses)
        {
            return 1;
        }

        // Wins and Losses are equal, seek for a greater rating
        if (m1.Rating > m2.Rating)
        {
            return -1;
        }
        if (m1.Rating < m2.Rating)
        {
            return 1;
        }

        // Everything is equal, the player with a lower ID is the best one...
        return m1.PlayerID.CompareTo(m2.PlayerID);
    }

    #endregion
}

public class Player : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake only while still null, so a second Player leaves it pointing at the first.
    /// </summary>
    public static Player Instance;
    /// <summary>
    /// Written by SetFaction together with IconID, and copied to PlayerPrefs under "FractionID".
    /// </summary>
    public static ObscuredInt FractionID = 0;
    public static ObscuredInt BeforeBattleGlory = 0;
    public static bool IsMyProfile = false;
    public static ObscuredBool HeroesChanged = true;
    /// <summary>
    /// When nonzero, LoadStats uses this value as Level in place of the server level.
    /// </summary>
    public static ObscuredInt DebugLevel = 0;

    /// <summary>
    /// Cap used by the QuestPoints getter, refreshed from BalanceController on every LoadStats.
    /// </summary>
    public static ObscuredInt MaxQuestPoints = 10;
    /// <summary>
    /// Raised by the Glory, Gold and Crystals setters after they accept a value.
    /// </summary>
    public static Action OnResourcesChanged;

    private HeroComparer HeroComparator;
    /// <summary>
    /// Backing fields for Level and Exp, kept outside PrivData and PubData, so CleanAll does not
    /// reset them.
    /// </summary>
    private ObscuredInt level, exp;

    /// <summary>
    /// Set true in Start, while the private Loaded is set only by the first LoadStats call with
    /// status 0.
    /// </summary>
    public ObscuredBool isLoaded = false;

    private bool Loaded;
    private PrivateData PrivData = new PrivateData();
    private PublicData PubData = new PublicData();
    public UserData MyData = new UserData();
    /// <summary>
    /// Every owned hero, kept sorted by HeroComparator; BattleHeroes holds the chosen subset and is
    /// rebuilt by CheckBattleHeroes.
    /// </summary>
    public List<Hero> AllHeroes = new List<Hero>();
    public List<Hero> BattleHeroes = new List<Hero>();
    public List<int> ItemsIDs = new List<int>();
    public List<Achievement> AchievementList = new List<Achievement>();
    public int rewardItem = -1;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public int GetRegisterTime()
    {
        return MyData.register_timestamp;
    }

    /// <summary>
    /// Subscribes the interface's profile handler before sending the request, so the loaded profile
    /// reaches it when OnlineBuffer raises OnProfileLoaded.
    /// </summary>
    public void OpenMemberProfile(int playerID)
    {
        OnlineBuffer.OnProfileLoaded += Interface.Instance.OpenOtherProfile;
        ServerController.Instance.RequestProfile(playerID);
    }

    public List<Hero> GetBattleHeroes()
    {
        return BattleHeroes;
    }

    public List<Hero> GetAllHeroes()
    {
        return AllHeroes;
    }

    /// <summary>
    /// Falls back to the current server time when MyData is null.
    /// </summary>
    public int GetRushShieldTime()
    {
        if (MyData != null)
        {
            return MyData.RushShieldTime;
        }

        return OnlineBuffer.ServerTime;
    }

    public int GetRushCooldownTime()
    {
        if (MyData != null)
        {
            // Returns the server cooldown plus 5, so a stored 100 reads as 105; RushServerCooldown
            // gives the unadjusted value.
            return MyData.RushCooldown + 5;
        }

        return OnlineBuffer.ServerTime;
    }

    public int RushServerCooldown
    {
        get { return MyData.RushCooldown; }
    }

    /// <summary>
    /// HeroComparator is created here, so sorting heroes depends on Start having run. The server
    /// events that affect bonuses all route to UpdateHeroParameters, and a language change goes to
    /// UpdateHeroNames.
    /// </summary>
    private void Start()
    {
        ServerController.OnScienceUpdate += UpdateHeroParameters;
        ServerController.OnClassUpdate += UpdateHeroParameters;
        ServerController.OnTeamChange += UpdateHeroParameters;
        ServerController.OnLanguageChange += UpdateHeroNames;
        OnlineBuffer.OnUserDataUpdate += LoadStats;
        HeroComparator = new HeroComparer();
        isLoaded = true;
        HeroPanel.Instance.UpdatePanel();
        LoadAchievements();
    }

    /// <summary>
    /// Removes the same handlers added in Start, so the static events stop calling this component
    /// once it is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        ServerController.OnScienceUpdate -= UpdateHeroParameters;
        ServerController.OnClassUpdate -= UpdateHeroParameters;
        ServerController.OnTeamChange -= UpdateHeroParameters;
        ServerController.OnLanguageChange -= UpdateHeroNames;
        OnlineBuffer.OnUserDataUpdate -= LoadStats;
    }

    /// <summary>
    /// Recomputes bonuses for team heroes only; heroes outside BattleHeroes are not touched.
    /// </summary>
    public void UpdateHeroParameters()
    {
        for (int i = 0; i < BattleHeroes.Count; i++)
        {
            BattleHeroes[i].UpdateBonuses();
        }
    }

    /// <summary>
    /// The Tab key forces the same bonus refresh that the server events trigger.
    /// </summary>
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            UpdateHeroParameters();
        }
    }

    public void UpdateHeroNames()
    {
        foreach (Hero hero in AllHeroes)
        {
            hero.UpdateName();
        }
    }

    public int PlayerID
    {
        get { return ServerController.UserID; }
    }

    /// <summary>
    /// Builds one achievement for each of the first four AchievementType values, each with a
    /// maximum of 50. Progress comes from the integer Random.Range, whose upper bound is exclusive,
    /// so each value falls between 10 and 39.
    /// </summary>
    private void LoadAchievements()
    {
        for (int i = 0; i < 4; i++)
        {
            Enums.AchievementType type = (Enums.AchievementType) i;
            Achievement achievement = new Achievement(type);
            achievement.maxProgress = 50;
            achievement.Progress = UnityEngine.Random.Range(10, 40);
            AchievementList.Add(achievement);
        }
    }

    public int GetCurrentIsland()
    {
        return MyData.island_id;
    }

    /// <summary>
    /// Called through OnUserDataUpdate with a status code. MyData must be replaced first because
    /// every later step reads from it. Level is assigned before the lock check runs, and heroes are
    /// merged after the league and quest-point cap are set. MainController.OnProfileChanged fires
    /// last, whatever the status.
    /// </summary>
    public void LoadStats(int status)
    {
        MyData = OnlineBuffer.Instance.CurrentUserData;
        Name = MyData.name;
        Gold = MyData.gold;
        TrainingPoints = MyData.training_points;
        MaxTrainPoints = MyData.maxTrainingPoints;
        Crystals = MyData.gems;
        QuestPoints = MyData.quest_points;
        MapController.IslandID = MyData.island_id;
        if ( DebugLevel == 0 )
        {
            Level = MyData.level;
        }
        else
        {
            Level = DebugLevel;
        }
        // Runs only after Level has been assigned, including any DebugLevel override.
        LockController.THIS.Get.CheckAllLocked();
        Exp = MyData.exp;
        Glory = MyData.trophies;
        SetFaction(MyData.faction_id);
        LeagueController.CurrentLeague = MyData.league_id;
        MaxQuestPoints = BalanceController.Instance.GetMaxQuestPoints();
        LoadHeroes();

        // Status 0 is the only path that may pick and send a faction and set Loaded.
        if (status == 0)
        {
            if (MyData.faction_id == 0)
            {
                // A player with faction 0 gets a random faction from 1 to 10 (the upper bound is
                // exclusive), which setHeroFlag also sends to the server.
                setHeroFlag(UnityEngine.Random.Range(1, 11));
            }
            else
            {
                SetFaction(MyData.faction_id);
            }

            if (!Loaded)
            {
                Loaded = true;
            }
        }

        if (MainController.OnProfileChanged != null)
        {
            MainController.OnProfileChanged();
        }
    }

    public int TeamPower
    {
        get { return MyData.TeamPower; }
    }

    public int TeamLevel
    {
        get { return MyData.TeamLevel; }
    }

    public int RushStatistic
    {
        get { return MyData.RushStatistic; }
    }

    public int SiegesWon
    {
        get { return MyData.SiegesWon; }
    }

    public int HeroesConsumed
    {
        get { return MyData.HeroesConsumed; }
    }

    public int GetRushWeek
    {
        get { return MyData.RushWeek; }
    }

    public int TeamSlots
    {
        get
        {
            return MyData.TeamSlots;
        }
    }

    /// <summary>
    /// Example: with TeamSlots 3 and a MaxTeamSize of 5, FirstSlotsCount is 4; with 10 heroes of
    /// which 3 are in the team, NotInTeamCount is 7, giving 11.
    /// </summary>
    public int GetActiveCardCount()
    {
        return FirstSlotsCount + NotInTeamCount;
    }

    public int FirstSlotsCount
    {
        // Adds one extra slot while TeamSlots is below MaxTeamSize, and none once it reaches the
        // maximum.
        get { return TeamSlots < BalanceController.MaxTeamSize ? TeamSlots + 1 : TeamSlots; }
    }

    public int NotInTeamCount
    {
        get { return AllHeroes.Count - BattleHeroes.Count; }
    }

    public int GetLastLoginTime()
    {
        return MyData.last_login_timestamp;
    }

    public int GetLastClanTaxTime()
    {
        return MyData.last_clan_tax_timestamp;
    }

    /// <summary>
    /// Returns null for any index outside the list instead of throwing.
    /// </summary>
    public Achievement getAchievement(int index)
    {
        if (index >= 0 && index < AchievementList.Count)
        {
            return AchievementList[index];
        }

        return null;
    }

    /// <summary>
    /// Walks AllHeroes in sorted order, appending newly chosen heroes to the end and removing
    /// unchosen ones. Heroes already in BattleHeroes keep their positions, so the team order can
    /// differ from the AllHeroes sort order.
    /// </summary>
    private void CheckBattleHeroes()
    {
        foreach (Hero hero in AllHeroes)
        {
            if (hero.isChoosen)
            {
                if (!BattleHeroes.Contains(hero))
                {
                    BattleHeroes.Add(hero);
                }
            }
            else
            {
                if (BattleHeroes.Contains(hero))
                {
                    BattleHeroes.Remove(hero);
                }
            }
        }
    }

    /// <summary>
    /// Merges the server list by hero ID: known heroes are updated in place and new ones are
    /// appended. Each of those calls sorts again, so loading n heroes performs n sorts.
    /// </summary>
    private void LoadHeroes()
    {
        foreach (Hero h in OnlineBuffer.Instance.CurrentUserData.HeroesList)
        {
            if (getHero(h.ID) != null)
            {
                UpdateHero(h);
            }
            else
            {
                AddHero(h);
            }
        }
    }

    /// <summary>
    /// Empties the hero, team and achievement lists and replaces the data objects. Static fields,
    /// level, exp and ItemsIDs keep their values.
    /// </summary>
    public void CleanAll()
    {
        BattleHeroes.Clear();
        AllHeroes.Clear();
        AchievementList.Clear();
        MyData = new UserData();
        PrivData = new PrivateData();
        PubData = new PublicData();
    }

    /// <summary>
    /// Sums AttackPower over team heroes only, so an empty team gives 0.
    /// </summary>
    public int GetTotalMight()
    {
        int might = 0;
        foreach (Hero hero in BattleHeroes)
        {
            might += hero.AttackPower;
        }

        return might;
    }

    /// <summary>
    /// Appends without a duplicate check; LoadHeroes looks the ID up first.
    /// </summary>
    public void AddHero(Hero h)
    {
        AllHeroes.Add(h);
        SortHeroes();
    }

    /// <summary>
    /// Copies the new data into the existing instance, so references already held in AllHeroes and
    /// BattleHeroes stay valid. An unknown ID is ignored.
    /// </summary>
    public void UpdateHero(Hero newHero)
    {
        Hero hero = getHero(newHero.ID);

        if (hero != null)
        {
            hero.UpdateHero(newHero);
            SortHeroes();
        }
    }

    /// <summary>
    /// Sorting must precede CheckBattleHeroes, which walks AllHeroes in order to append newly
    /// chosen heroes.
    /// </summary>
    public void SortHeroes()
    {
        AllHeroes.Sort(HeroComparator);
        CheckBattleHeroes();
    }

    /// <summary>
    /// Only sends a request to the server when a free slot exists; the local lists are not changed
    /// here.
    /// </summary>
    public void AddToTeam( Hero h )
    {
        if (getTeamCount() < TeamSlots)
        {
            ServerController.Instance.ToTeam( h.ID );
        }
        else
        {
            Interface.Instance.DebugOutToConsole( 0, "Need more slots" );
        }
    }

    /// <summary>
    /// Refuses to remove the last team member and shows a message instead, so the request goes out
    /// only while two or more heroes are in the team.
    /// </summary>
    public void RemoveFromTeam( Hero h )
    {
        if (getTeamCount() > 1)
        {
            ServerController.Instance.FromTeam( h.ID );
        }
        else
        {
            Interface.Instance.ShowMessageWindow(MessageType.Info, TextController.Instance.getText("msg.team.1"), string.Empty);
        }
    }

    /// <summary>
    /// A negative value is dropped silently and raises no event.
    /// </summary>
    public ObscuredInt Glory
    {
        get { return PrivData.GloryPoints; }
        set
        {
            if (value >= 0)
            {
                PrivData.GloryPoints = value;
                if (OnResourcesChanged != null)
                {
                    OnResourcesChanged();
                }
            }
        }
    }

    /// <summary>
    /// Reads and writes MyData directly, with no range check and no event.
    /// </summary>
    public ObscuredInt MagicDust
    {
        get { return MyData.magic_dust; }
        set { MyData.magic_dust = value; }
    }

    public Enums.Status PlayerStatus
    {
        get { return (Enums.Status)PubData.status; }
        set { PubData.status = (int)value; }
    }

    public ObscuredInt Gold
    {
        get { return PrivData.Gold; }
        set
        {
            if (value >= 0)
            {
                PrivData.Gold = value;
                if (OnResourcesChanged != null)
                {
                    OnResourcesChanged();
                }
            }
        }
    }

    public ObscuredInt IconID
    {
        get { return PubData.IconID; }
        set { PubData.IconID = value; }
    }

    public string Name
    {
        get { return PubData.Name; }
        set { PubData.Name = value; }
    }

    public ObscuredInt Level
    {
        get { return level; }
        set { level = value; }
    }

    public ObscuredInt Exp
    {
        get { return exp; }
        set { exp = value; }
    }

    /// <summary>
    /// Accepts only non-negative values and raises OnResourcesChanged, like Gold.
    /// </summary>
    public ObscuredInt Crystals
    {
        get { return PrivData.Crystals; }
        set
        {
            if (value >= 0)
            {
                PrivData.Crystals = value;
                if (PrivData.Crystals < 0)
                {
                    PrivData.Crystals = 0;
                }

                if (OnResourcesChanged != null)
                {
                    OnResourcesChanged();
                }
            }
        }
    }

    /// <summary>
    /// Returns the stored points plus one point for each full QuestPointCooldown since
    /// QuestPointTime, capped at MaxQuestPoints. Example: 3 stored, 250 elapsed and a cooldown of
    /// 100 give 2 generated, so the result is 5, or 4 if the cap is 4. The setter stores only the
    /// base value.
    /// </summary>
    public ObscuredInt QuestPoints
    {
        get
        {
            int points = PrivData.QuestPoints;
            int elapsed = OnlineBuffer.ServerTime - (int) QuestPointTime;
            int gen = 0;
            try
            {
                // If the cooldown is zero, the division throws, and the period is read from the
                // static parser constant instead.
                gen = elapsed / BalanceController.QuestPointCooldown;
            }
            catch (DivideByZeroException)
            {
                gen = elapsed / (int) ServerController.Instance.staticParser.GetConstant("QUEST_POINTS_GENERATION_PERIOD");
            }

            // A stored value already at or above the cap gets no regeneration, so 12 stored with a
            // cap of 10 reads as 12.
            if (points >= MaxQuestPoints)
            {
                gen = 0;
            }

            // A zero or negative gen, for example when the server time is earlier than the
            // timestamp, returns the stored points unchanged.
            return gen > 0 ? Math.Min(points + gen, (int)MaxQuestPoints) : points;
        }
        set
        {
            if (value >= 0)
            {
                PrivData.QuestPoints = value;
            }
        }
    }

    public ObscuredInt TrainingPoints
    {
        get { return PrivData.TrainingPoints; }
        set
        {
            if (value >= 0)
            {
                PrivData.TrainingPoints = value;
            }
        }
    }

    public ObscuredInt MaxTrainPoints
    {
        get { return PrivData.MaxTrainingPoints; }
        set
        {
            if (value >= 0)
            {
                PrivData.MaxTrainingPoints = value;
            }
        }
    }

    public ObscuredInt Progress
    {
        get { return PrivData.Progress; }
        set
        {
            if (value >= 0)
            {
                PrivData.Progress = value;
            }
        }
    }

    public ObscuredInt Losses
    {
        get { return PubData.Losses; }
        set
        {
            if (value >= 0)
            {
                PubData.Losses = value;
            }
        }
    }

    public ObscuredInt Wins
    {
        get { return PubData.Wins; }
        set
        {
            if (value >= 0)
            {
                PubData.Wins = value;
            }
        }
    }

    public ObscuredInt QuestTime
    {
        get { return MyData.last_quest_timestamp; }
    }

    public ObscuredInt EventTime
    {
        get { return MyData.last_event_timestamp; }
    }

    public ObscuredInt QuestPointTime
    {
        get { return MyData.last_quest_points_timestamp; }
    }

    public ObscuredInt TaxTime
    {
        get { return MyData.last_tax_timestamp; }
    }

    public ObscuredInt ClanWarTime
    {
        get { return MyData.clan_war_timestamp; }
    }

    /// <summary>
    /// Goes through the Crystals setter, so spending more than is held produces a negative value
    /// that is rejected. Example: with 5 crystals, spending 8 gives -3 and the balance stays at 5.
    /// </summary>
    public void SpendCrystals(int count)
    {
        Crystals -= count;
    }

    /// <summary>
    /// Same as SpendCrystals: an overspend leaves Gold unchanged.
    /// </summary>
    public void SpendGold(int count)
    {
        Gold -= count;
    }

    /// <summary>
    /// Wraps from the last team hero to the first. A hero not in the team gives IndexOf -1, so the
    /// first team hero is returned; an empty team gives null.
    /// </summary>
    public Hero getNextHero(Hero h)
    {
        int i = BattleHeroes.IndexOf(h);

        if (BattleHeroes.Count > 0)
        {
            if (i + 1 < BattleHeroes.Count)
            {
                return BattleHeroes[i + 1];
            }

            return BattleHeroes[0];
        }

        return null;
    }

    /// <summary>
    /// Wraps from the first team hero to the last. A hero not in the team gives -2 here, so the
    /// last team hero is returned.
    /// </summary>
    public Hero getPrevHero(Hero h)
    {
        int i = BattleHeroes.IndexOf(h);
        if (BattleHeroes.Count > 0)
        {
            if (i - 1 >= 0)
            {
                return BattleHeroes[i - 1];
            }

            return BattleHeroes[BattleHeroes.Count - 1];
        }

        return null;
    }

    /// <summary>
    /// Linear search that returns the first hero with a matching ID, or null.
    /// </summary>
    public Hero getHero(int id)
    {
        foreach (Hero hero in AllHeroes)
        {
            if (hero.ID == id)
            {
                return hero;
            }
        }

        return null;
    }

    /// <summary>
    /// Removes the hero from both lists, then sorts again.
    /// </summary>
    public void removeHero(int id)
    {
        Hero hero = getHero(id);
        if (hero != null)
        {
            AllHeroes.Remove(hero);
            BattleHeroes.Remove(hero);
            SortHeroes();
        }
    }

    public Hero getHeroAtIndex(int index)
    {
        return index >= 0 && index < AllHeroes.Count ? AllHeroes[index] : null;
    }

    public int getHeroesCount()
    {
        return AllHeroes.Count;
    }

    public int getTeamCount()
    {
        return BattleHeroes.Count;
    }

    public Hero getBattleHero(int index)
    {
        return index >= 0 && index < BattleHeroes.Count ? BattleHeroes[index] : null;
    }

    #region Player Icon

    /// <summary>
    /// Stores the same value as IconID and FractionID and persists it locally; nothing is sent to
    /// the server.
    /// </summary>
    public void SetFaction(int value)
    {
        IconID = value;
        FractionID = value;
        PlayerPrefs.SetInt("FractionID", FractionID);
    }

    /// <summary>
    /// Like SetFaction, but also sends the new faction to the server.
    /// </summary>
    public void setHeroFlag(int flag)
    {
        SetFaction(flag);
        ServerController.Instance.SetFractionID(FractionID);
    }

    #endregion

    public PublicData GetPublicData()
    {
        return PubData;
    }

    /// <summary>
    /// Resource values behind the Gold, Crystals, Glory, quest-point and training-point properties.
    /// </summary>
    public class PrivateData
    {
        public ObscuredInt GloryPoints;
        public ObscuredInt Gold;
        public ObscuredInt Crystals;
        public ObscuredInt TrainingPoints, MaxTrainingPoints, QuestPoints, Progress, MagicDust;
        public ObscuredInt personalRaidPoint, clanRaidPoint;
    }

    /// <summary>
    /// Profile values behind the Name, IconID, Wins, Losses and PlayerStatus properties.
    /// </summary>
    public class PublicData
    {
        public ObscuredInt ID;
        public string Name;
        public ObscuredInt IconID, Losses, Wins, Exp, TotalBattles, Rating, Sieges, HeroesUsed, RushRank, RushWeek, TeamPower, TeamLevel;

        public int status;
    }

    public struct QuestsPurchasing
    {
        public int ID;
        public int PurchasesAmount;
        public int Gems;
    }
}
