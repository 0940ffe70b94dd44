/*
 * Runs one battle scene from setup to result. Start picks each side's active and reserve heroes
 * according to MainController.CurrentBattle, assigns them numbered slots in SortHeroes, spawns
 * animated HeroAI units at those slots, fills a crit and dodge table for every friend and enemy
 * pair, and then starts the fight. During the fight the units call back into the queries here
 * (closest enemy, friend on the same line, random or weakest targets, damage logging), and
 * CheckBattleFinish brings reserves in as waves. When one side has no living units, the result
 * goes to the server call for the battle type and the scene closes. Team HP totals are recomputed
 * once a second for the UI. The order inside Start matters: slots must exist before spawning, and
 * the table needs both pools.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;

public class FightController : MonoBehaviour
{
	/// <summary>
	/// Set only by the first instance's Awake; later instances leave it as it is.
	/// </summary>
	public static FightController Instance;
	public Transform AnimationParent;
	public List<GameObject> TestHeroes;
	public Action OnFightStarted = null;

	/// <summary>
	/// In normal battles this is the sum of spawned friend health, grown again as reserves spawn.
	/// In raids it is set once by the first UpdateTeamHP and never reset here.
	/// </summary>
	public static float FriendHPInitial = 0f;
	public static float EnemyHPInitial = 0f;

	/// <summary>
	/// Static totals written by UpdateTeamHP. Outside raids they are clamped to the matching
	/// *HPInitial value.
	/// </summary>
	public static ObscuredTypes.ObscuredFloat EnemyHP = 0;
	public static ObscuredTypes.ObscuredFloat FriendHP = 0;

	/// <summary>
	/// Only written in Rush battles, where it counts active plus reserve player heroes.
	/// </summary>
	public int PlayerHeroesCount = 0;

	private Hero DefaultHero;

	private bool FightFinished = false;

	public Camera BattleCamera;

	public static Camera CurrentCamera;

	public static ObscuredTypes.ObscuredBool TestFlag = false;
	/// <summary>
	/// Spacing step used by GetRandomPosition. Each drawn step index is multiplied by this to get
	/// an x offset from the first slot.
	/// </summary>
	public static ObscuredTypes.ObscuredFloat UnitDistances = 0.25f;

	public static ObscuredTypes.ObscuredFloat UnitsY = -3;

	public static ObscuredTypes.ObscuredBool FightStarted = false;

	public GameObject DebugConsole;
	public Transform EffectParent;

	/// <summary>
	/// Held in an obscured wrapper, like the other tuning statics. Reads and writes go through the
	/// wrapper's implicit conversions.
	/// </summary>
	public static ObscuredTypes.ObscuredVector2 SpellPosition = new Vector2(0, 6f);

	[HideInInspector]
	public ObscuredTypes.ObscuredInt gold = 0;

	[HideInInspector]
	public int friend_alive = 0;
	[HideInInspector]
	public int enemy_alive = 0;

	[HideInInspector]
	public int CurrentRushEnemyCount = 0;

    /// <summary>
    /// Size of the enemy list received from OnlineBuffer, counted before any active or reserve
    /// split.
    /// </summary>
    public int RaidAllHeroesCount = 0;

	/// <summary>
	/// Counts enemies placed as active, plus reserves in Rush. It is copied into
	/// CurrentRushEnemyCount.
	/// </summary>
	private int RushUnitCount = 0;

	public static ObscuredTypes.ObscuredInt TestTeamSize = 1;
	public static ObscuredTypes.ObscuredInt TestTeamPower = 30;
    public static ObscuredTypes.ObscuredInt MaxRushHeroes = 20;
	public static ObscuredTypes.ObscuredBool BattlePaused = false;

	/// <summary>
	/// Slot transforms for the left (friend) side. Slot number n maps to index n-1, and reserves
	/// spawn on the y and z of one of the first three entries.
	/// </summary>
	public List<BattlePosition> LeftPositions = new List<BattlePosition>();
	public List<BattlePosition> RightPositions = new List<BattlePosition>();

	/// <summary>
	/// Spawned friend units, including reserves added mid-fight. Dead units stay in the list and
	/// are filtered by Alive where it matters.
	/// </summary>
	public List<HeroAI> FriendsPool = new List<HeroAI>();
	/// <summary>
	/// Slot number (1..8) mapped to Hero.ID for the player side. SortHeroes rebuilds it, and
	/// GetPositionKey searches it by value.
	/// </summary>
	Dictionary<int, ObscuredTypes.ObscuredInt> FriendPositions = new Dictionary<int, ObscuredTypes.ObscuredInt>();
	Dictionary<int, ObscuredTypes.ObscuredInt> EnemyPositions = new Dictionary<int, ObscuredTypes.ObscuredInt>();

	public List<HeroAI> EnemyPool = new List<HeroAI>();

	/// <summary>
	/// Every spawned unit of both teams keyed by HeroAI.ID. The IDs come from HeroIDCounter, so
	/// they never collide between teams.
	/// </summary>
	public Dictionary<int, HeroAI> AllHeroesPool = new Dictionary<int, HeroAI>();

	/// <summary>
	/// Pools of step indices that GetRandomPosition draws from without replacement. An empty pool
	/// is refilled on the next call.
	/// </summary>
	List<ObscuredTypes.ObscuredInt> LeftRanges = new List<ObscuredTypes.ObscuredInt>();
	List<ObscuredTypes.ObscuredInt> RightRanges = new List<ObscuredTypes.ObscuredInt>();

	/// <summary>
	/// Counters with ids 1 to 7, created by LoadFightCounters. Their Amount is raised by
	/// IncreaseCounter and lowered by SpendMagic.
	/// </summary>
	Dictionary<int, FightCounter> CounterList = new Dictionary<int, FightCounter>();

	/// <summary>
	/// Keyed "attackerID.defenderID" from HeroAI.ID values. For example, unit 3 attacking unit 12
	/// is stored under "3.12".
	/// </summary>
	public Dictionary<string, ObscuredTypes.ObscuredFloat> CritTable = new Dictionary<string, ObscuredTypes.ObscuredFloat>();
	public Dictionary<string, ObscuredTypes.ObscuredFloat> DodgeTable = new Dictionary<string, ObscuredTypes.ObscuredFloat>();

	ObscuredTypes.ObscuredInt TeamSize1 = 5;
	ObscuredTypes.ObscuredInt TeamSize2 = 5;

	/// <summary>
	/// Last per-team number given out. Reserves continue from it, and the value also sets their
	/// animation layer.
	/// </summary>
	ObscuredTypes.ObscuredInt LastEnemyID = 1;
	ObscuredTypes.ObscuredInt LastFriendID = 1;

	public List<Hero> EnemyHeroes = new List<Hero>();
	public List<Hero> PlayerHeroes = new List<Hero>();

	[HideInInspector]
	public List<Hero> ReserveHeroes = new List<Hero>();

	[HideInInspector]
	public List<Hero> MyReserveHeroes = new List<Hero>();



	/// <summary>
	/// Y coordinate for each line index 0..2.
	/// </summary>
	ObscuredTypes.ObscuredFloat[] LinePos = new ObscuredTypes.ObscuredFloat[] { -3f, -1.5f, 0 };

	/// <summary>
	/// Starts at 1, so every unit ID is positive. LogDamage relies on that and routes IDs of 0 or
	/// less to the player totals.
	/// </summary>
	ObscuredTypes.ObscuredInt HeroIDCounter = 1;

	/// <summary>
	/// Damage credited to the player rather than a unit, from LogDamage calls whose heroID is 0 or
	/// less.
	/// </summary>
	public ObscuredTypes.ObscuredFloat PlayerDamageDeal = 0f;
    public ObscuredTypes.ObscuredFloat PlayerMissDamageDeal = 0f;
    public ObscuredTypes.ObscuredFloat PlayerFatDamageDeal = 0f;
    public ObscuredTypes.ObscuredFloat MyPlayerDamageDeal = 0f;

	[HideInInspector]
	public List<Hero> RaidHeroes = new List<Hero>();

	public static ComparerForStars StarsComparer = new ComparerForStars();

	/// <summary>
	/// Highest raid wave already announced with a card for the player side. Starting at -1 lets
	/// wave 0 show a card.
	/// </summary>
	private int LastMyWave = -1;

	/// <summary>
	/// Each reserve spawn moves the front entry of this list into BattleInterface.TempProfiles, if
	/// there is one.
	/// </summary>
	public List<BattleProfile> KickProfiles = new List<BattleProfile>();

	/// <summary>
	/// Enemy-side counterpart of LastMyWave.
	/// </summary>
	int LastEnemyWave=-1;

	/// <summary>
	/// Registers the singleton and prepares magic skills. Loading happens only once per run,
	/// guarded by MagicLoaded, while the update with true runs every time a first instance wakes.
	/// </summary>
	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;

			CurrentCamera = BattleCamera;

			if(!MagicController.MagicLoaded)
			{
				MagicController.LoadMagicSkills();
			}

			MagicController.UpdateMagicSkills(true);

			// PvP and Rush battles run the skill update a second time with false, after the true
			// pass.
			if (MainController.CurrentBattle == BattleType.PVPClan ||
				MainController.CurrentBattle == BattleType.PVPLeague ||
				MainController.CurrentBattle == BattleType.Rush)
			{
				MagicController.UpdateMagicSkills(false);
			}
		}
	}

	/// <summary>
	/// Builds both teams and starts the fight. Nearly every battle type runs LoadEnemyPlayer first,
	/// and the branches differ only in the enemy name and flags shown; Debug sets no flags.
	/// </summary>
	void Start()
	{
		MainController.LastBattleKills = 0;

		try
		{
			if (MainController.CurrentBattle == BattleType.War || MainController.CurrentBattle == BattleType.Riot)
			{
				City city = OnlineBuffer.GetCityUnderSiege();
				LoadEnemyPlayer();
				BattleInterface.Instance.SetEnemyName(TextController.Instance.getText("Label_Bandits"));
				BattleInterface.Instance.SetFlags((int)Player.FractionID, (int)FractionTypes.Bandits);
			}
			else
				if (MainController.CurrentBattle == BattleType.Quest)
				{
					Quest q = OnlineBuffer.GetActiveQuest();
					LoadEnemyPlayer();
					BattleInterface.Instance.SetEnemyName(TextController.Instance.getText("Label_Bandits"));
					BattleInterface.Instance.SetFlags((int)Player.FractionID, (int)FractionTypes.Players);
				}
				else
					if(MainController.CurrentBattle == BattleType.Event)
					{
						LoadEnemyPlayer();
						BattleInterface.Instance.SetEnemyName(TextController.Instance.getText("Label_Bandits"));
						BattleInterface.Instance.SetFlags((int)Player.FractionID, (int)FractionTypes.Players);
					}
						else
						if(MainController.CurrentBattle == BattleType.PersonalRaid || MainController.CurrentBattle == BattleType.ClanRaid)
						{
							LoadEnemyPlayer();
							BattleInterface.Instance.SetEnemyName(TextController.Instance.getText("Label_Bandits"));
							BattleInterface.Instance.SetFlags((int)Player.FractionID, (int)FractionTypes.Players);
						}
						else
							if (MainController.CurrentBattle == BattleType.PVPLeague ||
								MainController.CurrentBattle == BattleType.PVPClan ||
								MainController.CurrentBattle == BattleType.Rush)
							{
								LoadEnemyPlayer();
								BattleInterface.Instance.SetEnemyName(OnlineBuffer.Instance.CurrentEnemy.UserName);
								BattleInterface.Instance.SetFlags((int)Player.FractionID, OnlineBuffer.Instance.CurrentEnemy.FactionID);
							}
							else
								if (MainController.CurrentBattle == BattleType.Debug)
								{
									LoadEnemyPlayer();
									BattleInterface.Instance.SetEnemyName(TextController.Instance.getText("Label_Bandits"));
								}

			// From here the order is required. Hero parameters and coefficients are updated before
			// stats are read, slots are assigned before LoadEnemyTeam and LoadPlayerTeam spawn at
			// them, and the crit and dodge table is built once both pools exist.
			MainController.Instance.LoadEnemyBonusesItem();
			Player.Instance.UpdateHeroParameters();
			LoadPlayerHeroes();
			BattleInterface.Instance.SetPlayerName(Player.Instance.Name);
			LoadFightCounters();
			UpdateCooficients();
			SortHeroes(0);
			SortHeroes(1);
			LoadEnemyTeam();
			LoadPlayerTeam();
			CalculateDodgeCritTable();
			// A zero delay still defers StartFight until Unity processes invokes later, so
			// LoadProfiles and UpdateTeamHP below run first.
			Invoke("StartFight", 0);
			LoadProfiles();
			UpdateTeamHP();

			// During the tutorial, counter 4 begins with 25 already added.
			if (TutorialEngine.Instance.InProgress)
			{
				IncreaseCounter(4, 25);
			}
        }
        catch(Exception)
        {
            ServerController.Instance.SendLog(LogController.LogType.Error, "Exception loading battle", false);
        }

		// Refreshes team HP every second, starting one second after Start.
		InvokeRepeating("Plus", 1, 1);
	}

	public bool IsFinished()
	{
		return FightFinished;
	}

	public void EnterCommand(string command)
	{
	}

	/// <summary>
	/// Stores the pause state in the static flag and passes it to every unit of both pools,
	/// including dead ones, then refreshes the UI.
	/// </summary>
	public void PauseHeroes(bool value)
	{
		BattlePaused = value;

		if (value)
		{
			foreach (HeroAI hai in EnemyPool)
			{
				hai.SetPause(true);
			}

			foreach (HeroAI hai in FriendsPool)
			{
				hai.SetPause(true);
			}
		}
		else
		{
			foreach (HeroAI hai in EnemyPool)
			{
				hai.SetPause(false);
			}

			foreach (HeroAI hai in FriendsPool)
			{
				hai.SetPause(false);
			}
		}


		BattleInterface.Instance.UpdateUI();
	}

	/// <summary>
	/// Looks up the value that CalculateDodgeCritTable stored. A pair never stored returns 0, so
	/// that attack cannot crit.
	/// </summary>
	public float GetCritChance(int atacker, int defender)
	{
		string p = atacker + "." + defender;

		if (CritTable.ContainsKey(p))
		{
			return CritTable[p];
		}

		return 0;
	}

	/// <summary>
	/// Same lookup as GetCritChance, but in DodgeTable. A missing pair returns 0.
	/// </summary>
	public float GetDodgeChance(int atackerID, int defenderID)
	{
		string p = atackerID + "." + defenderID;

		if (DodgeTable.ContainsKey(p))
		{
			return DodgeTable[p];
		}

		return 0;
	}

	/// <summary>
	/// Refreshes the stat coefficients of both teams' Hero records. The first exception ends the
	/// loop, so the heroes after it keep their old values.
	/// </summary>
	void UpdateCooficients()
	{
		try
		{
			foreach (Hero h in PlayerHeroes)
			{
				h.UpdateKooficients();
			}

			foreach (Hero h in EnemyHeroes)
			{
				h.UpdateKooficients();
			}

		}
		catch (Exception)
		{
			Debug.Log("Exception when updating cooficients");
		}
	}

	/// <summary>
	/// Fills both tables for every friend and enemy pair, in both directions. Existing keys are
	/// kept, so a later call, for example after reserves spawn, adds only pairs that involve new
	/// units. An exception stops the remaining pairs and is logged.
	/// </summary>
	public void CalculateDodgeCritTable()
	{
		try
		{
			foreach (HeroAI p in FriendsPool)
			{
				foreach (HeroAI e in EnemyPool)
				{
					string pa1 = "" + p.ID + "." + e.ID;
					string pa2p = "" + e.ID + "." + p.ID;

					float cp = CalculateCritChance(p, e);
					float ce = CalculateCritChance(e, p);

					if (!CritTable.ContainsKey(pa1))
					{
						CritTable.Add(pa1, cp);
					}

					if (!CritTable.ContainsKey(pa2p))
					{
						CritTable.Add(pa2p, ce);
					}

					float dp = CalculateDodgeChance(p, e);
					float de = CalculateDodgeChance(e, p);

					if (!DodgeTable.ContainsKey(pa1))
					{
						DodgeTable.Add(pa1, dp);
					}

					if (!DodgeTable.ContainsKey(pa2p))
					{
						DodgeTable.Add(pa2p, de);
					}
				}
			}
		}
		catch(Exception)
		{
			ServerController.Instance.SendLog(LogController.LogType.Error, "Exception when calculate dodge-crit table", false);
		}
	}

	/// <summary>
	/// The chance grows with the attacker's relative Intellect lead and is capped at 0.7. Example:
	/// Intellect 100 against 60 gives (100-60)/100 = 0.4; with CritKooficient 0.5 and
	/// CritChanceBonus 0.2 the result is 0.5 × 0.4 × 1.2 = 0.24.
	/// </summary>
	public float CalculateCritChance(HeroAI atacker, HeroAI defender)
	{
		Hero heroAtacker = atacker.GetHeroProfile();
		Hero heroDefender = defender.GetHeroProfile();

		float specParam = (float)(heroAtacker.Intellect - heroDefender.Intellect) / (float)heroAtacker.Intellect;

		// An attacker with equal or lower Intellect than the defender gets 0 here, so no crit
		// chance.
		if (specParam < 0)
		{
			specParam = 0;
		}

		float preCrit = heroAtacker.CritKooficient * specParam * (1f + heroAtacker.CritChanceBonus);

		if (preCrit > 0.7f) //70%
		{
			preCrit = 0.7f;
		}
		else if (preCrit < 0)
		{
			preCrit = 0;
		}

		return preCrit;
	}

	/// <summary>
	/// The chance grows with the defender's relative Agility lead, scaled by the attacker's
	/// DodgeKooficient and by 1 plus the defender's DodgeKooficient. It is capped at the attacker's
	/// getDodgeLimit. Example: Agility 80 against 60 gives 0.25; coefficients 0.4 and 0.2 give 0.4
	/// × 0.25 × 1.2 = 0.12.
	/// </summary>
	public float CalculateDodgeChance(HeroAI atacker, HeroAI defender)
	{
		Hero heroAtacker = atacker.GetHeroProfile();
		Hero heroDefender = defender.GetHeroProfile();

		float specParam = (float)(heroDefender.Agility - heroAtacker.Agility) / (float)heroDefender.Agility;

		if (specParam < 0)
		{
			specParam = 0;
		}

		float preDodge = heroAtacker.DodgeKooficient * specParam * (1f + heroDefender.DodgeKooficient);

		if (preDodge > heroAtacker.getDodgeLimit())
		{
			preDodge = heroAtacker.getDodgeLimit();
		}
		else if (preDodge < 0)
		{
			preDodge = 0;
		}

		return preDodge;
	}

	public float GetLinePos(int line)
	{
		if (line >= 0 && line < LinePos.Length)
		{
			return LinePos[line];
		}

		return LinePos[0];
	}

	/// <summary>
	/// Fills PlayerHeroes, and MyReserveHeroes where the battle type uses reserves. All other
	/// battle types simply take the player's chosen battle heroes.
	/// </summary>
	void LoadPlayerHeroes()
    {
        // Rush: the first MaxTeamSize heroes fight and the rest wait, up to MaxRushHeroes in
        // total; anything beyond that is dropped. Example: 25 heroes with limits 5 and 20 give 5
        // active and 15 reserve.
        if (MainController.CurrentBattle == BattleType.Rush)
        {
            List<Hero> all_heroes = Player.Instance.GetAllHeroes();
            int counter = 0;
            foreach (Hero h in all_heroes)
            {
                if (counter < MaxRushHeroes)
                {
                    if (counter < BalanceController.MaxTeamSize)
                    {
                        PlayerHeroes.Add(h);
                    }
                    else
                    {
                        MyReserveHeroes.Add(h);
                    }
                }

                counter++;
            }

            PlayerHeroesCount = PlayerHeroes.Count + MyReserveHeroes.Count;
        }
        else if (MainController.CurrentBattle == BattleType.PersonalRaid || MainController.CurrentBattle == BattleType.ClanRaid)
        {
            // Raids pool every member's units and sort them with StarsComparer. Only the first
            // RaidUnitPerCount enter, and the rest become waves.
            Dictionary<int, PersonalRaidUser> RaidsMembers = (MainController.CurrentBattle == BattleType.PersonalRaid) ? OnlineBuffer.Instance.RaidsPersonalMembers : OnlineBuffer.Instance.RaidsClanMembers;

            RaidHeroes.Clear();

            foreach (KeyValuePair<int, PersonalRaidUser> member in RaidsMembers)
            {
                RaidHeroes.AddRange(member.Value.GetAllUnits());
            }

            RaidHeroes.Sort(StarsComparer);

            for (int i = 0; i < RaidHeroes.Count; i++)
            {
                if (i < OnlineBuffer.Instance.RaidUnitPerCount)
                {
                    PlayerHeroes.Add(RaidHeroes[i]);
                }
                else
                {
                    MyReserveHeroes.Add(RaidHeroes[i]);
                }
            }
        }
        else
        {
            PlayerHeroes = Player.Instance.GetBattleHeroes();
        }
    }

    /// <summary>
    /// Splits OnlineBuffer's enemy list into active EnemyHeroes and ReserveHeroes, keeping list
    /// order. An exception is logged and leaves whatever was added so far.
    /// </summary>
    void LoadEnemyPlayer()
    {
        try
        {
            List<Hero> preEnemyTeam = OnlineBuffer.Instance.EnemyTeam;
            int Counter = 0;
            RaidAllHeroesCount = preEnemyTeam.Count;
            foreach (Hero card in preEnemyTeam)
            {
                // Outside raids, only chosen heroes count, except in Rush, where every hero
                // counts. The continue keeps these heroes out of the raid block below.
                if ((card.isChoosen == true) || (MainController.CurrentBattle == BattleType.Rush))
                {
                    if (MainController.CurrentBattle != BattleType.PersonalRaid && MainController.CurrentBattle != BattleType.ClanRaid)
                    {
                        // Non-Rush: the first MaxTeamSize counted heroes fight and the rest go to
                        // reserve. Rush: the first 8 fight and the following ones wait until
                        // MaxRushHeroes in total. Example: 25 Rush enemies with a limit of 20 give
                        // 8 active, 12 reserve and RushUnitCount 20.
                        if ((Counter < BalanceController.MaxTeamSize && MainController.CurrentBattle != BattleType.Rush)
                            || (MainController.CurrentBattle == BattleType.Rush && Counter < 8))
                        {
                            EnemyHeroes.Add(card);
                            RushUnitCount++;
                        }
                        else if (MainController.CurrentBattle == BattleType.Rush)
                        {
                            if(Counter < (int)FightController.MaxRushHeroes)
                            {
                                ReserveHeroes.Add(card);
                                RushUnitCount++;
                            }
                        }
                        else
                        {
                            ReserveHeroes.Add(card);
                        }

                        Counter++;
                        continue;
                    }
                }

                // In raids isChoosen is ignored. The first RaidUnitPerCount heroes fight and all
                // later ones queue as reserve waves.
                if (MainController.CurrentBattle == BattleType.PersonalRaid || MainController.CurrentBattle == BattleType.ClanRaid)
                {
                    if (Counter < OnlineBuffer.Instance.RaidUnitPerCount)
                    {
                        EnemyHeroes.Add(card);
                        Counter++;
                    }
                    else
                    {
                        ReserveHeroes.Add(card);
                        Counter++;
                    }
                }
            }

            CurrentRushEnemyCount = RushUnitCount;

        }
        catch (Exception)
        {
            ServerController.Instance.SendLog(LogController.LogType.Error, "Exception: Enemy Team Loading", false);
        }
   }

	/// <summary>
	/// The Space key toggles the pause for every unit.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			PauseHeroes(!BattlePaused);
		}
	}

	/// <summary>
	/// Target of the once-per-second InvokeRepeating set up in Start.
	/// </summary>
	void Plus()
	{
		UpdateTeamHP();
	}

	/// <summary>
	/// Creates the seven counters with ids 1..7. Dictionary.Add throws on a repeated key, so a
	/// second call fails at id 1.
	/// </summary>
	public void LoadFightCounters()
	{
		FightCounter f1 = new FightCounter(1);
		CounterList.Add(1, f1);
		FightCounter f2 = new FightCounter(2);
		CounterList.Add(2, f2);
		FightCounter f3 = new FightCounter(3);
		CounterList.Add(3, f3);
		FightCounter f4 = new FightCounter(4);
		CounterList.Add(4, f4);
		FightCounter f5 = new FightCounter(5);
		CounterList.Add(5, f5);
		FightCounter f6 = new FightCounter(6);
		CounterList.Add(6, f6);
		FightCounter f7 = new FightCounter(7);
		CounterList.Add(7, f7);
	}

	/// <summary>
	/// An unknown id changes nothing, but the skill UI is refreshed either way.
	/// </summary>
	public void IncreaseCounter(int id, float value)
	{
		if (CounterList.ContainsKey(id))
		{
			FightCounter fc = CounterList[id];
			fc.Amount += value;
		}

		BattleInterface.Instance.UpdateSkills();
	}

	public void RefreshCounter(int id)
	{
		if (CounterList.ContainsKey(id))
		{
			CounterList[id].Amount = 0;
		}

		BattleInterface.Instance.UpdateSkills();
	}

	/// <summary>
	/// Lowers a counter and clamps it at zero; for example, 10 minus 15 leaves 0. Unlike
	/// IncreaseCounter and RefreshCounter, it does not refresh the skill UI.
	/// </summary>
	public void SpendMagic(int id, int amount)
	{
		if (CounterList.ContainsKey(id))
		{
			float prev = CounterList[id].Amount ;
			prev -= amount;

			if (prev < 0)
				prev = 0;

			CounterList[id].Amount = prev;
		}
	}

	/// <summary>
	/// Returns null for any id outside those LoadFightCounters created.
	/// </summary>
	public FightCounter getCounter(int id)
	{
		if (CounterList.ContainsKey(id))
		{
			return CounterList[id];
		}

		return null;
	}

	/// <summary>
	/// Adds UI profiles only for units spawned at setup. Reserves are registered with the interface
	/// when they spawn.
	/// </summary>
	public void LoadProfiles()
	{
		foreach (HeroAI a in FriendsPool)
		{
			BattleInterface.Instance.AddProfile(a, Vector3.zero, false);
		}

		foreach (HeroAI a in EnemyPool)
		{
			BattleInterface.Instance.AddProfile(a, Vector3.zero, false);
		}
	}

	/// <summary>
	/// Reached through the deferred Invoke in Start. It resets the kill count of the player's
	/// heroes and sets FightStarted, which CheckBattleFinish requires before it does anything.
	/// </summary>
	void StartFight()
	{
		MainController.KillsMyHeroes = 0;

		FightStarted = true;

		if (OnFightStarted != null)
		{
			OnFightStarted();
		}
	}

	/// <summary>
	/// Assigns slots 1..8 for team 0 (player) or any other value (enemy), replacing that team's
	/// slot dictionary. Stab and Slash heroes are placed first, then all others. A hero left
	/// without a slot later falls back to slot 1 through GetPositionKey.
	/// </summary>
	public void SortHeroes(int team)
	{	
		try
		{
			List<Hero> BattleTeam;

			if (team == 0)
			{
				BattleTeam = PlayerHeroes;
				FriendPositions = new Dictionary<int, ObscuredTypes.ObscuredInt>();
			}
			else
			{
				BattleTeam = EnemyHeroes;
				EnemyPositions = new Dictionary<int, ObscuredTypes.ObscuredInt>();
			}

			List<Hero> HeavyUnits = new List<Hero>();
			List<Hero> LightUnits = new List<Hero>();

			foreach (Hero hero in BattleTeam)
			{
				if (hero.BasicType == (int)HeroAttackType.Stab || hero.BasicType == (int)HeroAttackType.Slash)
				{
					HeavyUnits.Add(hero);
				}
				else
				{
					LightUnits.Add(hero);
				}
			}

			Dictionary<int, ObscuredTypes.ObscuredInt> currentHeroPositions;

			if (team == 0)
			{
				currentHeroPositions = FriendPositions;
			}
			else
			{
				currentHeroPositions = EnemyPositions;
			}

			//All Clear Position Array
			List<int> currentClearPositions = new List<int>();
			for (int k = 1; k <= 8; k++)
			{
				currentClearPositions.Add(k);
			}

			for (int i = 0; i < HeavyUnits.Count; i++)
			{
				Hero currentHero = HeavyUnits[i];
				int index = 0;

				// While more than three slots are free, a heavy unit draws from the first four
				// free slots. With 1..8 free it lands in 1..4, and after slot 2 is taken the next
				// draw is among 1, 3, 4 and 5.
				if (currentClearPositions.Count > 3)
				{
					index = UnityEngine.Random.Range(0, 4);
				}
				else
				{
					index = UnityEngine.Random.Range(0, currentClearPositions.Count);
				}

				int position = currentClearPositions[index];

				// Taken slots are removed from the free list, so the drawn slot is normally free
				// and this branch only logs.
				if (!currentHeroPositions.ContainsKey(position))
				{
					currentHeroPositions.Add(position, currentHero.ID);
					currentClearPositions.Remove(position);
				}
				else
				{
					Debug.Log("!This place ID not finded");
				}
			}

			for (int i = 0; i < LightUnits.Count; i++)
			{
				bool LightUnitPlaced = false;
				Hero currentHero = LightUnits[i];

				// A light unit first goes behind an occupied front slot: 1 pairs with 4, 2 with 5
				// and 3 with 6, tried in that order.
				if (currentHeroPositions.ContainsKey(1) && !currentHeroPositions.ContainsKey(4))
				{
					currentHeroPositions.Add(4, currentHero.ID);
					currentClearPositions.Remove(4);
					LightUnitPlaced = true;
				}
				else if (currentHeroPositions.ContainsKey(2) && !currentHeroPositions.ContainsKey(5))
				{
					currentHeroPositions.Add(5, currentHero.ID);
					currentClearPositions.Remove(5);
					LightUnitPlaced = true;
				}
				else if (currentHeroPositions.ContainsKey(3) && !currentHeroPositions.ContainsKey(6))
				{
					currentHeroPositions.Add(6, currentHero.ID);
					currentClearPositions.Remove(6);
					LightUnitPlaced = true;
				}

				// If no pair is open, it takes a random free slot among 4, 5 and 6.
				if (!LightUnitPlaced)
				{
					List<int> possibleChoises = new List<int>();

					if (!currentHeroPositions.ContainsKey(4))
					{
						possibleChoises.Add(4);
					}

					if (!currentHeroPositions.ContainsKey(5))
					{
						possibleChoises.Add(5);
					}

					if (!currentHeroPositions.ContainsKey(6))
					{
						possibleChoises.Add(6);
					}

					if (possibleChoises.Count > 0)
					{
						int position = possibleChoises[UnityEngine.Random.Range(0, possibleChoises.Count)];
						currentHeroPositions.Add(position, currentHero.ID);
						currentClearPositions.Remove(position);
						LightUnitPlaced = true;
					}
				}

				// As a last resort it takes any remaining free slot.
				if (!LightUnitPlaced)
				{
					if (currentClearPositions.Count > 0)
					{
						int index = UnityEngine.Random.Range(0, currentClearPositions.Count);

						if (index >= 0 && index < currentClearPositions.Count)
						{
							int position = currentClearPositions[index];

							currentHeroPositions.Add(position, currentHero.ID);
							LightUnitPlaced = true;
							currentClearPositions.Remove(position);
						}
					}
				}
			}
		}
		catch(Exception)
		{
			ServerController.Instance.SendLog(LogController.LogType.Error, "Exception: Team Sorting: " , false);
		}
	}

	/// <summary>
	/// Spawns a unit for each player hero at its assigned slot. The i+1 numbering is stored in
	/// LastFriendID so that reserves continue after it.
	/// </summary>
	void LoadPlayerTeam()
	{
		try
		{
			// In raids FriendHPInitial is left alone, because UpdateTeamHP sets it from the whole
			// roster.
			if (MainController.CurrentBattle != BattleType.ClanRaid && MainController.CurrentBattle != BattleType.PersonalRaid)
			{
				FriendHPInitial = 0;
			}

			int teamSize = 0;

			teamSize = PlayerHeroes.Count;

			for (int i = 0; i < teamSize; i++)
			{
				GameObject currentHero = null;
				Hero h = null;

				Hero hero = PlayerHeroes[i];

				h = hero;

				if (hero != null)
				{
					int basicClass = hero.BasicClass;
					int basicSubClass = hero.HeroSubClass;

					// Heroes with RareLevel 4 or higher use the gold animation prefab.
					if (hero.RareLevel < 4)
					{
						currentHero = GetHeroAnimation(basicClass, basicSubClass);
					}
					else
					{
						currentHero = GetHeroGoldAnimation(basicClass, basicSubClass);
					}
				}

				int heroID = 1 + i;
				LastFriendID = heroID;

				BattlePosition bppos = GetPosition(0, h);

				// A hero with no prefab or no slot is skipped: no unit is spawned and none is
				// added to the pools.
				if (currentHero != null && bppos != null)
				{
                        HeroAI hero_ai = GenerateHero(currentHero, bppos.transform.position, i, 0);
                        if (h != null)
                        {
                            hero_ai.SetHero(h);
                        }

                        FriendsPool.Add(hero_ai);
                        AllHeroesPool.Add(hero_ai.ID, hero_ai);

                        if (MainController.CurrentBattle != BattleType.ClanRaid && MainController.CurrentBattle != BattleType.PersonalRaid)
                        {
                            FriendHPInitial += hero_ai.Health;
                        }

                        hero_ai.LineID = bppos.Line;
				}

				gold = OnlineBuffer.Instance.CurrentUserData.gold;
			}
		}
		catch(Exception)
		{
			ServerController.Instance.SendLog(LogController.LogType.Error, "Exception: Player Team Loading:" , false);
		}
	}

	/// <summary>
	/// Returns the nearest teammate on the same line within detect_dist horizontally and
	/// detect_dist_Y vertically, or null. With only_front set, a team 0 unit only considers
	/// teammates at its x or to the right, and an enemy unit only those at its x or to the left.
	/// Ties keep the first one found.
	/// </summary>
	public HeroAI FindFriendOnLine(HeroAI current, float detect_dist, float detect_dist_Y, bool only_front)
	{
		HeroAI res = null;
		float MinDist = -1;

		List<HeroAI> team = FriendsPool;

		if (current.TeamID > 0)
		{
			team = EnemyPool;
		}

		foreach (HeroAI hai in team)
		{
			if (hai.LineID == current.LineID && hai.GetInstanceID() != current.GetInstanceID())
			{
				bool condition = true;

				float xDist = current.transform.localPosition.x - hai.transform.localPosition.x;
				float yDist = Mathf.Abs(current.transform.localPosition.y - hai.transform.localPosition.y);

				float aDist = Mathf.Abs(xDist);

				if (yDist > detect_dist_Y)
				{
					condition = false;
				}

				if (condition == true && only_front == true)
				{
					condition = false;

					if (current.TeamID == 0)
					{
						if (xDist <= 0)
						{
							condition = true;
						}
					}
					else
						if (current.TeamID > 0)
						{
							if (hai.transform.localPosition.x <= current.transform.localPosition.x)
							{
								condition = true;
							}
						}
				}

				if (condition == true)
				{
					if (aDist <= detect_dist)
					{
						if (MinDist < 0 || aDist < MinDist)
						{
							MinDist = aDist;

							res = hai;
						}
					}
				}
			}
		}

		return res;
	}

	public GameObject GetHeroAnimation(int basic_class, int sub_class)
	{
		return Storage.Instance.GetBattleAnimation(basic_class, sub_class);
	}

	public GameObject GetHeroGoldAnimation(int basic_class, int sub_class)
	{
		return Storage.Instance.GetBattleGoldAnimation(basic_class, sub_class);
	}

    /// <summary>
    /// Spawns a copy of the prefab under AnimationParent. Enemies are turned 180° around y and
    /// animate with direction -1. The unit takes the next HeroIDCounter value, unique across both
    /// teams.
    /// </summary>
    public HeroAI GenerateHero(GameObject NewHero, Vector2 init_position, int layer, int team)
    {
        Quaternion q = Quaternion.identity;
        int animDirector = 1;


        if (team > 0)
        {
            q.eulerAngles = new Vector2(0, 180);
            animDirector = -1;
        }

        // Vector2 drops z, so callers that pass a slot's world position lose its z.
        GameObject go = (GameObject)GameObject.Instantiate(NewHero, init_position, q);
        go.transform.SetParent(AnimationParent);

        go.GetComponent<AnimationContainer>().SetAnimLayer(animDirector, layer);
        // Placement is finally set in AnimationParent's local space, so the coordinates passed in
        // are used as local coordinates.
        go.transform.localPosition = init_position;
        go.GetComponent<AnimationContainer>().SetState(AnimationState.Wait);
        HeroAI hero_ai = go.GetComponent<HeroAI>();
        hero_ai.TeamID = team;
        hero_ai.ID = HeroIDCounter;
        HeroIDCounter++;

        return hero_ai;
    }

    /// <summary>
    /// Enemy counterpart of LoadPlayerTeam. Units get team 1 and layer -i, and a failure for one
    /// hero is logged without stopping the rest.
    /// </summary>
    void LoadEnemyTeam()
    {
        try
        {
            if (MainController.CurrentBattle != BattleType.ClanRaid && MainController.CurrentBattle != BattleType.PersonalRaid)
            {
                EnemyHPInitial = 0;
            }

            int teamSize = 0;

            teamSize = EnemyHeroes.Count;

            for (int i = 0; i < teamSize; i++)
            {
                GameObject currentHero = null;
                Hero h = null;

                Hero hero = EnemyHeroes[i];

                h = hero;

                if (hero != null)
                {
                    int basicClass = hero.BasicClass;
                    int basicSubClass = hero.HeroSubClass;

                    if (hero.RareLevel < 4)
                    {
                        currentHero = GetHeroAnimation(basicClass, basicSubClass);
                    }
                    else
                    {
                        currentHero = GetHeroGoldAnimation(basicClass, basicSubClass);
                    }
                }

                int heroID = 1 + i;
                LastEnemyID = heroID;

                BattlePosition bppos = GetPosition(1, h);


                // Unlike the player side, a missing slot is not checked here. The resulting
                // exception is caught by the inner handler and only that hero is skipped.
                if (currentHero != null)
                {
                    try
                    {
                        HeroAI hero_ai = GenerateHero(currentHero, bppos.transform.position, -i, 1);
                        if (h != null)
                        {
                            hero_ai.SetHero(h);
                        }

                        EnemyPool.Add(hero_ai);
                        AllHeroesPool.Add(hero_ai.ID, hero_ai);

                        if (MainController.CurrentBattle != BattleType.ClanRaid && MainController.CurrentBattle != BattleType.PersonalRaid)
                        {
                            EnemyHPInitial += hero_ai.Health;
                        }
                        hero_ai.LineID = bppos.Line;
                    }
                    catch (Exception)
                    {
                        ServerController.Instance.SendLog(LogController.LogType.Error, "Can't load hero: " + h.BasicClass + "id:" + heroID, false);
                    }
                }
            }
        }
        catch (Exception)
        {
            ServerController.Instance.SendLog(LogController.LogType.Error, "Exception: Loading enemy team", false);
        }
    }

	//Battle statistics//

	public void LogDamage(int heroID, float damage = 0, float MissDamage = 0, float FatDamage = 0, float MyDamage = 0)
	{
		if (heroID > 0)
		{
			if (AllHeroesPool.ContainsKey(heroID))
			{
				HeroAI h = AllHeroesPool[heroID];

				h.DamageDeal += damage;
                h.MissDamageDeal += MissDamage;
                h.FatDamageDeal += FatDamage;
                h.MyDamageDeal += MyDamage;
			}
		}
		else
		{
			PlayerDamageDeal += damage;
            PlayerMissDamageDeal += MissDamage;
            PlayerFatDamageDeal += FatDamage;
            MyPlayerDamageDeal += MyDamage;
		}
	}

	/// <summary>
	/// Returns up to Count distinct living enemies. If Count covers all living ones, all are
	/// returned in pool order; otherwise they are drawn at random without repeats. Count of 0 or
	/// less gives an empty list.
	/// </summary>
	public List<HeroAI> getRandomEnemy(int Count)
	{
		List<int> positions = new List<int>();

		for (int i = 0; i < EnemyPool.Count; i++)
		{
			HeroAI hai = EnemyPool[i];

			if (hai.Alive)
			{
				positions.Add(i);
			}
		}

		List<HeroAI> ret = new List<HeroAI>();

		if (Count >= positions.Count)
		{
			foreach (HeroAI hai in EnemyPool)
			{
				if (hai.Alive)
				{
					ret.Add(hai);
				}
			}

			return ret;
		}
		else
			if (Count > 0)
			{
				for (int i = 0; i < Count; i++)
				{
					int index = UnityEngine.Random.Range(0, positions.Count);
					int poolIndex = positions[index];

					HeroAI hai = EnemyPool[poolIndex];

					ret.Add(hai);

					// Remove works by value here, but each pool index appears once, so this
					// removes exactly the drawn entry.
					positions.Remove(poolIndex);
				}

				return ret;
			}

		return ret;
	}

	/// <summary>
	/// If Count covers every living friend, all of them are returned. Otherwise only the single
	/// friend with the lowest health percent is returned, whatever Count is; for example, Count 2
	/// with 4 alive gives one unit.
	/// </summary>
	public List<HeroAI> GetFriendTargets(int Count)
	{
		List<int> positions = new List<int>();
		float minHealth = -1;
		HeroAI weakest = null;

		for (int i = 0; i < FriendsPool.Count; i++)
		{
			HeroAI hai = FriendsPool[i];

			if (hai.Alive)
			{
				positions.Add(i);

				float hp = hai.GetHealthPercents();

				if (hp < minHealth || minHealth < 0)
				{
					minHealth = hp;
					weakest = hai;
				}
			}
		}

		List<HeroAI> ret = new List<HeroAI>();

        try
        {
            if (Count >= positions.Count)
            {
                foreach (HeroAI hai in FriendsPool)
                {
                    if (hai.Alive)
                    {
                        ret.Add(hai);
                    }
                }

                return ret;
            }
            else
                if (Count > 0)
                {
                    if (weakest != null)
                    {
                        ret.Add(weakest);
                    }

                    return ret;
                }
        }
        catch(Exception)
        {
            Debug.Log("Exception when searching heroes to heal");
        }

		return ret;
	}

	/// <summary>
	/// Recomputes both team totals and refreshes the UI. Normal battles sum the health of living
	/// units, clamped to the initial total. Raids sum the whole roster, active and reserve.
	/// </summary>
	public void UpdateTeamHP()
	{
		//friend hp
		FriendHP = 0;

		if (MainController.CurrentBattle != BattleType.ClanRaid && MainController.CurrentBattle != BattleType.PersonalRaid)
		{
			foreach (HeroAI hai in FriendsPool)
			{
				if (hai.Alive)
				{
					FriendHP += hai.Health;
				}
			}

			FriendHP = Mathf.Clamp(FriendHP, 0, FriendHPInitial);
		}
		else
		{
			List<Hero> Team = new List<Hero>();
			Team.AddRange(PlayerHeroes);
			Team.AddRange(MyReserveHeroes);

			bool find = false;

			// For raids, a hero with a spawned unit contributes that unit's live Health, matched
			// by reference, and the others contribute their stored Hero.Health.
			foreach (Hero h in Team)
			{
				find = false;

				foreach (HeroAI ha in FriendsPool)
				{
					if (ha.CurrentHero == h)
					{

						FriendHP += ha.Health;
						find = true;
						break;
					}
				}

				if (!find)
				{
					FriendHP += h.Health;
				}
			}

			// The first raid total becomes the initial value that the HP bar is measured against.
			if (!HPFriendsInit)
			{
				FriendHPInitial = FriendHP;
				HPFriendsInit = true;
			}
		}


		//enemy Hp
		EnemyHP = 0;

		if (MainController.CurrentBattle != BattleType.ClanRaid && MainController.CurrentBattle != BattleType.PersonalRaid)
		{
			foreach (HeroAI hai in EnemyPool)
			{
				if (hai.Alive)
				{
					EnemyHP += hai.Health;
				}
			}

			EnemyHP = Mathf.Clamp(EnemyHP, 0, EnemyHPInitial);
		}
		else
		{
			List<Hero> Team = new List<Hero>();
			Team.AddRange(EnemyHeroes);
			Team.AddRange(ReserveHeroes);

			bool find = false;

			foreach (Hero h in Team)
			{
				find = false;

				foreach (HeroAI ha in EnemyPool)
				{
					if (ha.CurrentHero == h)
					{
						EnemyHP += ha.Health;
						find = true;
						break;
					}
				}

				if (!find)
				{
					EnemyHP += h.Health;
				}
			}

			if (!HPEnemyInit)
			{
				EnemyHPInitial = EnemyHP;
				HPEnemyInit = true;
			}
		}
        

		if (BattleInterface.Instance != null)
		{
			BattleInterface.Instance.UpdateUI();
		}
	}

	private bool HPFriendsInit;
	private bool HPEnemyInit;

	/// <summary>
	/// Does nothing until the fight has started. It counts living units, brings in reserves
	/// depending on the battle type, and ends the battle when a side has no living units.
	/// </summary>
	public void CheckBattleFinish()
	{
		if (FightStarted == true)
		{
			friend_alive = 0;

			foreach (HeroAI hai in FriendsPool)
			{
				if (hai.Alive)
				{
					friend_alive++;
				}
			}

			enemy_alive = 0;

			foreach (HeroAI hai in EnemyPool)
			{
				if (hai.Alive)
				{
					enemy_alive++;
				}
			}

			if (MainController.CurrentBattle == BattleType.Event)
			{
				if (!BattleInterface.Instance.EnemyPanel.gameObject.activeSelf)
					BattleInterface.Instance.EnemyPanel.gameObject.SetActive(true);

				// Event battles call up enemy reserves once 4 or fewer enemies live. The return
				// skips the finish check until a later call.
				if (ReserveHeroes.Count > 0 && enemy_alive <= 4)
				{
					AddHeroesFromReserve();
					return;
				}
				else
				{
					BattleInterface.Instance.EnemyPanel.Set(enemy_alive, ReserveHeroes.Count, MainController.LastBattleKills);
				}
			}

			if (MainController.CurrentBattle == BattleType.PersonalRaid || MainController.CurrentBattle == BattleType.ClanRaid)
			{
				if (!BattleInterface.Instance.EnemyPanel.gameObject.activeSelf)
					BattleInterface.Instance.EnemyPanel.gameObject.SetActive(true);

				// Raids refill each side whenever its living count drops below RaidUnitPerCount.
				// They do not return early, so the finish check still runs this call.
				if (ReserveHeroes.Count > 0 && enemy_alive < OnlineBuffer.Instance.RaidUnitPerCount)
				{
					AddHeroesFromReserve();
				}

				BattleInterface.Instance.EnemyPanel.Set(enemy_alive, ReserveHeroes.Count, MainController.LastBattleKills);

				if (MyReserveHeroes.Count > 0 && friend_alive < OnlineBuffer.Instance.RaidUnitPerCount)
				{
					AddMyHeroesFromReserve();
				}

				if (!BattleInterface.Instance.FriendsPanel.gameObject.activeSelf)
					BattleInterface.Instance.FriendsPanel.gameObject.SetActive(true);

				BattleInterface.Instance.FriendsPanel.Set(friend_alive, MyReserveHeroes.Count, MainController.KillsMyHeroes);
			}

			if (MainController.CurrentBattle == BattleType.Rush)
			{
				if (!BattleInterface.Instance.EnemyPanel.gameObject.activeSelf)
					BattleInterface.Instance.EnemyPanel.gameObject.SetActive(true);

				bool made = false;

				// Rush refills either side once 4 or fewer of its units live. If anything was
				// added, the finish check waits for a later call.
				if (ReserveHeroes.Count > 0 && enemy_alive <= 4)
				{
					AddHeroesFromReserve();
					made = true;
				}

				BattleInterface.Instance.EnemyPanel.Set(enemy_alive, ReserveHeroes.Count, MainController.LastBattleKills);

				if (MyReserveHeroes.Count > 0 && friend_alive <= 4)
				{
					AddMyHeroesFromReserve();
					made = true;
				}

				if (made)
				{
					return;
				}
			}

			// Losing all friends is checked first, so if both sides are empty the result is a
			// defeat (0).
			if (friend_alive == 0 || enemy_alive == 0)
			{
				FightStarted = false;
				FightFinished = true;
				CancelInvoke("CheckBattleFinish");

				if (friend_alive == 0)
				{
					FinishBattle(0);
				}
				else
					if (enemy_alive == 0)
					{
						FinishBattle(1);
					}
			}
		}
	}

	/// <summary>
	/// Takes up to two heroes from the front of MyReserveHeroes and spawns them off-screen at x =
	/// -8. Each lands on the y and z of a random one of the first three left slots and starts
	/// fighting at once. Afterwards it rebuilds the crit and dodge table for the new pairs.
	/// </summary>
	public void AddMyHeroesFromReserve()
	{
		List<Hero> NewHeroes = new List<Hero>();

		if (MyReserveHeroes.Count > 0)
		{
			for (int i = 0; i < 2; i++)
			{
				if (MyReserveHeroes.Count > 0)
				{
					Hero NH = MyReserveHeroes[0];

					NewHeroes.Add(NH);

					NH.UpdateKooficients();

					MyReserveHeroes.RemoveAt(0);
				}
			}

			GameObject currentHero = null;
			Hero h = null;

			foreach (Hero hero in NewHeroes)
			{

				h = hero;

				if (hero != null)
				{
					int basicClass = hero.BasicClass;
					int basicSubClass = hero.HeroSubClass;

					if (hero.RareLevel < 4)
					{
						currentHero = GetHeroAnimation(basicClass, basicSubClass);
					}
					else
					{
						currentHero = GetHeroGoldAnimation(basicClass, basicSubClass);
					}
				}

				// Continues the numbering from LastFriendID, and the number also serves as the
				// animation layer.
				int heroID = (int)LastFriendID + 1;
				LastFriendID = heroID;

				int NewPos = UnityEngine.Random.Range(0, 3);

				BattlePosition bppos = LeftPositions[NewPos];

				Vector3 SpawnPos = new Vector3(-8, bppos.transform.position.y, bppos.transform.position.z);

				if (currentHero != null)
				{
					try
					{
                        HeroAI hero_ai = GenerateHero(currentHero, SpawnPos, heroID, 0);
                        if (h != null)
                        {
                            hero_ai.SetHero(h);
                        }

                        FriendsPool.Add(hero_ai);
                        AllHeroesPool.Add(hero_ai.ID, hero_ai);

                        if (MainController.CurrentBattle != BattleType.ClanRaid && MainController.CurrentBattle != BattleType.PersonalRaid)
                        {
                            FriendHPInitial += hero_ai.Health;
                        }
                        hero_ai.Alive = true;
                        hero_ai.LineID = bppos.Line;
                        hero_ai.StartBattle();

                        if (KickProfiles.Count > 0)
                        {
                            BattleInterface.Instance.TempProfiles.Add(KickProfiles[0]);
                            KickProfiles.RemoveAt(0);
                        }

                        BattleInterface.Instance.FriendReserveProfiles.Add(hero_ai);

                        if (MainController.CurrentBattle == BattleType.PersonalRaid || MainController.CurrentBattle == BattleType.ClanRaid)
                        {
                            // The first reserve from a newer raid wave shows a card for the member
                            // that ElementAt picks from the members dictionary. The card's health
                            // and attack figures are sums over that member's units.
                            if (LastMyWave < (int)h.RaidWave)
                            {
                                LastMyWave = (int)h.RaidWave;

                                BattleInterface.Instance.RaidController.RootMyTeam.SetActive(true);

                                Dictionary<int, PersonalRaidUser> RaidsMembers = (MainController.CurrentBattle == BattleType.PersonalRaid) ? OnlineBuffer.Instance.RaidsPersonalMembers : OnlineBuffer.Instance.RaidsClanMembers;

                                float AverHealth = 0;
                                float AverAttack = 0;


                                List<Hero> TeamM = new List<Hero>(RaidsMembers.ElementAt(LastMyWave).Value.GetAllUnits());
                                for (int i = 0; i < TeamM.Count; i++)
                                {
                                    AverHealth += TeamM[i].Health;
                                    AverAttack += TeamM[i].Strength;
                                }

                                int NumberOfUserCards = RaidsMembers.Count;

                                RushUser RUser = RaidsMembers.ElementAt(LastMyWave).Value.User;

                                BattleInterface.Instance.CreateAddRaidCard(false, NumberOfUserCards, LastMyWave, AverHealth, AverAttack, RUser);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        ServerController.Instance.SendLog(LogController.LogType.Error, "Can't load hero: " + h.BasicClass + "id:" + heroID, false);
                    }
				}
			}
		}

		CalculateDodgeCritTable();
	}

	/// <summary>
	/// Enemy mirror of AddMyHeroesFromReserve. Units spawn at x = 8 on one of the first three right
	/// slots, with layer -heroID.
	/// </summary>
	public void AddHeroesFromReserve()
	{
		List<Hero> NewHeroes = new List<Hero>();

		if (ReserveHeroes.Count > 0)
		{
			for (int i = 0; i < 2; i++)
			{
				if (ReserveHeroes.Count > 0)
				{
					Hero NH = ReserveHeroes[0];
					NewHeroes.Add(NH);

					NH.UpdateKooficients();

					ReserveHeroes.RemoveAt(0);
				}
			}

			GameObject currentHero = null;
			Hero h = null;

			foreach (Hero hero in NewHeroes)
			{
				h = hero;

				if (hero != null)
				{
					int basicClass = hero.BasicClass;
					int basicSubClass = hero.HeroSubClass;

					if (hero.RareLevel < 4)
					{
						currentHero = GetHeroAnimation(basicClass, basicSubClass);
					}
					else
					{
						currentHero = GetHeroGoldAnimation(basicClass, basicSubClass);
					}
				}

				int heroID = (int)LastEnemyID + 1;
				LastEnemyID = heroID;

				int NewPos = UnityEngine.Random.Range(0, 3);

				BattlePosition bppos = RightPositions[NewPos];

				Vector3 SpawnPos = new Vector3(8, bppos.transform.position.y, bppos.transform.position.z);

				if (currentHero != null)
				{
                        HeroAI hero_ai = GenerateHero(currentHero, SpawnPos, -heroID, 1);
                        if (h != null)
                        {
                            hero_ai.SetHero(h);
                        }

                        EnemyPool.Add(hero_ai);
                        AllHeroesPool.Add(hero_ai.ID, hero_ai);

                        if (MainController.CurrentBattle != BattleType.ClanRaid && MainController.CurrentBattle != BattleType.PersonalRaid)
                        {
                            EnemyHPInitial += hero_ai.Health;
                        }
                        hero_ai.Alive = true;
                        hero_ai.LineID = bppos.Line;
                        hero_ai.StartBattle();

                        if (KickProfiles.Count > 0)
                        {
                            BattleInterface.Instance.TempProfiles.Add(KickProfiles[0]);
                            KickProfiles.RemoveAt(0);
                        }

                        BattleInterface.Instance.EnemyReserveProfiles.Add(hero_ai);


                        if (MainController.CurrentBattle == BattleType.PersonalRaid || MainController.CurrentBattle == BattleType.ClanRaid)
                        {
                            // The card shows the summed health and strength of that NPC wave. The
                            // wave count uses integer division; for example, 23 NPCs with 5 per
                            // wave give 4.
                            if (LastEnemyWave < (int)h.RaidWave)
                            {
                                LastEnemyWave = (int)h.RaidWave;

                                BattleInterface.Instance.RaidController.RootEnemyTeam.SetActive(true);

                                float AverHealth = 0;
                                float AverAttack = 0;

                                List<Hero> Team = new List<Hero>(OnlineBuffer.Instance.NPCWaves[LastEnemyWave]);
                                for (int i = 0; i < Team.Count; i++)
                                {
                                    AverHealth += Team[i].Health;
                                    AverAttack += Team[i].Strength;
                                }

                                int NumberOfNPCWaves = OnlineBuffer.Instance.RaidNPCList.Count / OnlineBuffer.Instance.RaidUnitPerCount;

                                BattleInterface.Instance.CreateAddRaidCard(true, NumberOfNPCWaves, LastEnemyWave, AverHealth, AverAttack, null);
                            }
                        }
                    
                }
			}
		}

		CalculateDodgeCritTable();
	}

	/// <summary>
	/// Looks up a unit by HeroAI.ID and returns null if there is none.
	/// </summary>
	public HeroAI GetHero(int ID)
	{
		if (AllHeroesPool.ContainsKey(ID))
		{
			return AllHeroesPool[ID];
		}

		return null;
	}

	/// <summary>
	/// Marks the battle finished and records every unit into the battle log, stopping each one. It
	/// then sends the outcome through the server call for the current type and closes the scene
	/// after 1.5 seconds. Debug battles report nothing.
	/// </summary>
	void FinishBattle(int result)
	{
		//result 0 - defeat
		//result 1 - victory

        MainController.BattleFinished = true;
        MainController.BattleResult = result;

        BattleController.Instance.ResetAnalitics();

        foreach (KeyValuePair<int, HeroAI> hai in AllHeroesPool)
        {
            BattleInterface.Instance.AddBattleLog(hai.Value);
            hai.Value.StopOnBattleEnd();
        }

		BattleController.Instance.SortHeroes();

		if (MainController.CurrentBattle != BattleType.Debug)
		{
			if (MainController.CurrentBattle == BattleType.War)
			{
				City city = OnlineBuffer.GetCityUnderSiege();
				int PrimStat = OnlineBuffer.Instance.GetPrimSecondStats(true);

				ServerController.Instance.FinishCityCapture((int)city.UserCityID, result, PrimStat);
			}
			else
				if (MainController.CurrentBattle == BattleType.Riot)
				{
					City city = OnlineBuffer.GetCityUnderSiege();

					if (city.UnderRevolt && result== 1)
					{
						GameEvent ge = WorldController.Instance.GetEventWithTime(TypeOfEvent.Revolt, (int)city.RevoltTime);

						if (ge != null)
						{
							ServerController.Instance.FinishRevolt(ge.DynamicID);
						}
					}
				}
				else
					if (MainController.CurrentBattle == BattleType.Quest)
					{
						Quest q = OnlineBuffer.GetActiveQuest();
						ServerController.Instance.FinishQuest((int)q.DynamicID, result);
					}
					else
						if(MainController.CurrentBattle == BattleType.Event)
						{
							GameEvent ge = WorldController.Instance.GetEventWithType(TypeOfEvent.Siege);
							
							if(ge != null)
							{
								ServerController.Instance.FinishSiege(ge.DynamicID, result);
							}
						}
						else
							if(MainController.CurrentBattle == BattleType.PersonalRaid || MainController.CurrentBattle == BattleType.ClanRaid)
							{
								// Raids report the total damage taken by enemies, rounded per
								// analytics entry before summing.
								int Damage = 0;

								for (int i = 0; i < BattleController.Instance.EnemyAnalytics.Count; i++)
								{
									BattleStatistic PDamage = BattleController.Instance.GetAnalytic(i, 1);
                                    if (PDamage != null)
                                    {
                                        Damage += Mathf.RoundToInt(PDamage.DamageTaken);
                                    }
                                }

                                LogController.Log("Raids Damage:" + Damage, LogController.LogType.Info);

								if(MainController.CurrentBattle == BattleType.PersonalRaid)
								{
									ServerController.Instance.RaidPersonalFinish(Damage);
								}
								else
								{
									ServerController.Instance.RaidClanFinish(Damage);
								}

							} else
								if (MainController.CurrentBattle == BattleType.PVPLeague)
								{
									PublicUser enemy = OnlineBuffer.Instance.CurrentEnemy;

									if (enemy != null)
									{
										ServerController.Instance.FinishLeagueFight((int)enemy.UserID, result);
									}
								}
								else
									if (MainController.CurrentBattle == BattleType.Rush)
									{
										PublicUser enemy = OnlineBuffer.Instance.CurrentEnemy;

										if (enemy != null)
										{
											// Rush reports the share of planned enemies killed;
											// for example, 15 kills of 20 give 0.75. OnlineBuffer
											// turns that share into stars.
											float Percent = (int)MainController.LastBattleKills / (float)CurrentRushEnemyCount;
											int StarsCount = OnlineBuffer.Instance.GetRushStarsValue(Percent);
											ServerController.Instance.FinishRushFight((int)enemy.UserID, StarsCount, Percent);																				
										}
									}
									else
										if (MainController.CurrentBattle == BattleType.PVPClan)
										{
											PublicUser enemy = OnlineBuffer.Instance.CurrentEnemy;

											if (enemy != null)
											{
												ServerController.Instance.FinishClanFight((int)enemy.UserID, result);
											}
										}

			Invoke("CloseBattle", 1.5f);
		}
		else
		{
			Invoke("CloseBattle", 1.5f);
		}
	}

	public void CloseBattle()
	{
		GatePanel.Instance.startAnimation(false);
	}

	#region Positioning
	/// <summary>
	/// Turns a hero's slot number into a slot transform: team 0 uses the left side and team 1 the
	/// right, with slot n at index n-1. It returns null for other teams or a slot outside the list.
	/// </summary>
	public BattlePosition GetPosition(int team, Hero h)
	{
		if (team == 0)
		{
			int Slot = GetPositionKey(team, h.ID);

			if (Slot >= 1 && Slot <= LeftPositions.Count)
			{
				return LeftPositions[Slot - 1];
			}
		}
		else
			if (team == 1)
			{
				int Slot = GetPositionKey(team, h.ID);

				if (Slot >= 1 && Slot <= RightPositions.Count)
				{
					return RightPositions[Slot - 1];
				}
			}

		return null;
	}

	/// <summary>
	/// Finds the slot holding this Hero.ID by scanning values. A hero without a slot gets slot 1.
	/// </summary>
	int GetPositionKey(int team, int heroID)
	{
		if (team == 0)
		{
			foreach (KeyValuePair<int, ObscuredTypes.ObscuredInt> pair in FriendPositions)
			{
				if (pair.Value == heroID)
				{
					return pair.Key;
				}
			}
		}
		else
		{
			foreach (KeyValuePair<int, ObscuredTypes.ObscuredInt> pair in EnemyPositions)
			{
				if (pair.Value == heroID)
				{
					return pair.Key;
				}
			}
		}

		return 1;
	}
	#endregion

	#region Units
	/// <summary>
	/// Chooses in two passes among living opponents. The first finds the line closest to the unit's
	/// own line; ties go to the later unit in the pool, because of &lt;=. The second picks the unit
	/// on that line with the smallest x distance. It returns null when no opponent lives.
	/// </summary>
	public HeroAI FindClosestEnemy(HeroAI thisAI)
	{
		HeroAI ret = null;

		int MinLineDistance = 0;
		int MinDetectedLine = thisAI.LineID;

		List<HeroAI> currentHeroPool;

		if (thisAI.TeamID == 0)
		{
			currentHeroPool = EnemyPool;
		}
		else
		{
			currentHeroPool = FriendsPool;
		}

		foreach (HeroAI ai in currentHeroPool)
		{
			if (ai.Alive == true)
			{
				if (ret == null)
				{
					ret = ai;
					MinLineDistance = Mathf.Abs(ai.LineID - thisAI.LineID);
					MinDetectedLine = ai.LineID;
				}
				else
				{
					int d = Mathf.Abs(ai.LineID - thisAI.LineID);

					if (d <= MinLineDistance)
					{
						MinLineDistance = d;
						ret = ai;
						MinDetectedLine = ai.LineID;
					}
				}
			}
		}

		float MinDist = -1;

		if (ret != null)
		{
			foreach (HeroAI ai in currentHeroPool)
			{
				if (ai.Alive == true && ai.LineID == MinDetectedLine)
				{
					float dz = Mathf.Abs(ai.transform.localPosition.x - thisAI.transform.localPosition.x);

					if (dz < MinDist || MinDist < 0)
					{
						MinDist = dz;
						ret = ai;
					}
				}
			}
		}

		return ret;
	}
	#endregion

	/// <summary>
	/// Gives 3 for teams of 3 or fewer, 4 for 4, and 5 for 5 or more.
	/// </summary>
	private float GetMaxDist(int team_size)
	{
		if (team_size <= 2)
		{
			return 3.0f;
		}
		else if (team_size == 3)
		{
			return 3f;
		}
		else if (team_size == 4)
		{
			return 4f;
		}
		else if (team_size == 5)
		{
			return 5f;
		}

		return 5f;
	}

	/// <summary>
	/// Picks an unused x step for the team and pairs it with the line's y. Left x grows from the
	/// first left slot and right x shrinks from the first right slot. The line index has no range
	/// check, unlike GetLinePos.
	/// </summary>
	public Vector2 GetRandomPosition(int team, int line, int teamcount)
	{
		#region CreateRanges
		// Each pool is built only when empty, using the teamcount of that call. With 5 and a
		// spacing of 0.25 it holds steps 0..19; a spacing of 0.4 gives 12.5, so the loop creates
		// 13 steps.
		if (LeftRanges.Count == 0)
		{
			Vector3 dot_1 = LeftPositions[0].transform.position;
			Vector3 dot_2 = LeftPositions[1].transform.position;

			float maxDist = GetMaxDist(teamcount);

			float RangeCount = maxDist / UnitDistances;

			for (int i = 0; i < RangeCount; i++)
			{
				LeftRanges.Add(i);
			}
		}

		if (RightRanges.Count == 0)
		{
			Vector3 dot_1 = RightPositions[0].transform.position;
			Vector3 dot_2 = RightPositions[1].transform.position;

			float maxDist = GetMaxDist(teamcount);

			float RangeCount = maxDist / UnitDistances;

			for (int i = 0; i < RangeCount; i++)
			{
				RightRanges.Add(i);
			}
		}
		#endregion

		List<ObscuredTypes.ObscuredInt> RandomPositions = LeftRanges;

		if (team != 0)
			RandomPositions = RightRanges;

		int Slot = UnityEngine.Random.Range(0, RandomPositions.Count);
		int step = RandomPositions[Slot];

		// Drawing removes the step, so no two calls return the same offset until the pool empties
		// and is rebuilt.
		RandomPositions.RemoveAt(Slot);

		float xx = 0;

		if (team == 0)
		{
			xx = LeftPositions[0].transform.position.x + step * UnitDistances;
		}
		else
		{
			xx = RightPositions[0].transform.position.x - step * UnitDistances;
		}

		float yy = LinePos[line];

		return new Vector2(xx, yy);
	}
}
