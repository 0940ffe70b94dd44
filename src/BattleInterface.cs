/*
 * Drives the battle screen's presentation and spell flow on top of FightController. Awake
 * registers the object as the shared Instance, builds the hero-icon lookup and spawns a background
 * chosen by battle type or island parity. Start then loads the enemy's spell table, picks the
 * enemy's first spell and computes the first skill fills. UpdateSkills turns the two magic
 * counters into fill levels, fires the tutorial step once and lets the enemy cast when its chosen
 * spell is full; every cast runs RandomAttack, then InitSpell, then CastSpell with a delay per
 * target. Profile cards are placed by AddProfile with star ratings from GetPowerHeroes, and cards
 * queued in TempProfiles are slid out and replaced by reserves through a coroutine that
 * FixedUpdate starts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class BattleInterface : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; a later instance leaves it alone and skips all Awake
    /// setup, though its Start still runs.
    /// </summary>
    public static BattleInterface Instance;
    private AsyncOperation SceneLoadingProgress;

    public GameObject Background1Prefab;
    public GameObject Background2Prefab;
    public GameObject BackgroundWinterPrefab;
    public GameObject FriendProfilePrefab;
    public GameObject EnemyProfilePrefab;
    public GameObject CharacterPanel;

    public ColorBar HPBar1;
    public ColorBar HPBar2;

    /// <summary>
    /// Holds the prefab of the most recent cast; RandomAttack sets it for each target and copies it
    /// into that target's SpellInput.
    /// </summary>
    private GameObject SpellPrefab;
    public GameObject SpellHint;
    public GameObject HelpPoint;
    public GameObject TargetArea;

    MagicSkillStat CurrentMagic;
    MagicSkillStat EnemyMagic;

    /// <summary>
    /// Static, so both flags carry over from one battle to the next until Start resets them;
    /// UpdateSkills only ever sets HasFilledSkill to true.
    /// </summary>
    public static ObscuredBool HasFilledSkill = false;
    public static ObscuredBool EnemyCanCast = false;

    private GameObject CurrentSpell;
    private ObscuredVector2 SpellCastPosition;

    public HeroAI SelectedEnemy;
    public Text Hp1Status;
    public Text Hp2Status;
    public Text Player1Label;
    public Text Player2Label;

    public GameObject InfoLabelPrefab;
    public GameObject InfoLabel3D;
    public GameObject MissLabel;
    public GameObject MessageParent;
    public GameObject HealthLinePrefab;
    public Color CritColor1, CritColor2;
    public static ObscuredFloat BattleBeginTime;

    /// <summary>
    /// One queued cast: the prefab to spawn, its target, the seconds to wait before spawning, the
    /// price paid, and whether the player (true) or the enemy cast it, which decides whose stat
    /// CastSpell applies.
    /// </summary>
    public class SpellInput
    {
        public GameObject SpellPrefab;
        public HeroAI targetEnemy;
        public float delay;
        public int Cost;
        public bool PlayerAttack = true;
    }

    public List<BattleProfile> FriendlyProfiles = new List<BattleProfile>();
    public List<BattleProfile> EnemyProfiles = new List<BattleProfile>();
    public List<BattleIcon> HeroIcons = new List<BattleIcon>();
    public Dictionary<int, BattleIcon> IconsDictionary = new Dictionary<int, BattleIcon>();

    /// <summary>
    /// Start points of the two card rows inside CharacterPanel: friendly cards march right from the
    /// left point, enemy cards march left from the right one, ProfileOffset apart.
    /// </summary>
    private ObscuredVector2 LeftProfilePos = new Vector2(-8.5f, 5f);
    private ObscuredVector2 RightProfilePos = new Vector2(750, 5f);
    private ObscuredVector2 GroundPosition = new Vector2(0f, -2.78f);
    private float ProfileOffset = 50f;

    /// <summary>
    /// Shared by both slide coroutines: a slide runs until its counter, advanced by deltaTime times
    /// this speed, passes 5, so a speed of 15 gives about a third of a second of game time.
    /// </summary>
    public static float OffsetSpeed = 15f;
    public static Vector3 OffsetPosition = new Vector3(0f, -100f);
    public ObscuredFloat ButtonPressTime = 0f;

    private ObscuredFloat SpellDistance = 9f;
    private ObscuredBool SpellPrepared = false;

    private ObscuredBool SpellReady = false;
    private ObscuredBool FollowEnemy = false;

    private string LogText = string.Empty;

    public List<MagicSkill> SkillList = new List<MagicSkill>();


    //Enemy AI
    public Dictionary<int, SpellStatus> EnemySkills = new Dictionary<int, SpellStatus>();
    /// <summary>
    /// Key into EnemySkills of the spell the enemy is saving for; only this spell may fire, even
    /// when another is already full.
    /// </summary>
    private ObscuredInt NextEnemySkillID = 1;
    /// <summary>
    /// Fraction of a spell's price that the enemy counter must reach; 1 means the full price.
    /// </summary>
    private ObscuredFloat MinCastFill = 1f;
    public Transform BackgroundRoot;

    /// <summary>
    /// Only its y is read, by GetSpellSource, as the height spells start from.
    /// </summary>
    public Vector2 SpellPosition
    {
        get
        {
            return SpellCastPosition;
        }
        set
        {
            SpellCastPosition = value;
        }
    }

    public bool IsReady
    {
        get
        {
            return SpellReady;
        }

        set
        {
            SpellReady = value;
        }
    }
    /// <summary>
    /// Kept per instance, unlike HasFilledSkill, so the tutorial step fires at most once for each
    /// battle interface.
    /// </summary>
    private ObscuredBool TutorialPassed = false;

    //Flags
    public Image Flag1;
    public Image Flag2;
    public ObscuredInt MyAttacks;
    public ObscuredInt EnemyAttacks;
    public RaidDataPanel FriendsPanel;
    public RaidDataPanel EnemyPanel;
    public RaidData RaidController = new RaidData();
    /// <summary>
    /// Maps each hero to its power as a percentage of the strongest hero in the same group;
    /// GetPowerHeroes fills it and AddProfile reads it to pick star counts.
    /// </summary>
    private Dictionary<Hero, float> HeroesStarCount = new Dictionary<Hero, float>();
    private Dictionary<Hero, float> EnemyStarCount = new Dictionary<Hero, float>();
    /// <summary>
    /// Local positions of the first eight friendly cards placed; later cards are not recorded.
    /// </summary>
    public List<Vector3> InitCardPositions = new List<Vector3>();
    /// <summary>
    /// Cards waiting to be slid out and replaced; InterchangeIcons processes them front first.
    /// </summary>
    public List<BattleProfile> TempProfiles = new List<BattleProfile>();
    public List<HeroAI> FriendReserveProfiles = new List<HeroAI>();
    public List<HeroAI> EnemyReserveProfiles = new List<HeroAI>();
    /// <summary>
    /// Slots freed by removed cards; AddProfile removes a slot when it places a reserve hero there.
    /// </summary>
    public List<Vector3> EmptyFriendPos = new List<Vector3>();
    public List<Vector3> EmptyEnemyPos = new List<Vector3>();

    /// <summary>
    /// True while InterchangeIcons is draining TempProfiles, so FixedUpdate does not start a second
    /// copy.
    /// </summary>
    public bool InterchangeWork;
    /// <summary>
    /// Time of the last FixedUpdate poll, used to check TempProfiles at most every 0.1 seconds.
    /// </summary>
    private float lastTime;
    private int x;

    /// <summary>
    /// Backgrounds: PVPClan, PVPLeague and Rush battles get background 2; in any other battle an
    /// even IslandID gives 1 and an odd one gives 3, the winter prefab.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            BattleBeginTime = Time.time;
            if (StaticContent.Instance != null)
            {
                StaticContent.Instance.ShowInterface(false);
            }
            LoadBattleIcons();

            //Setup backgrounds
            if (MainController.CurrentBattle == BattleType.PVPClan || MainController.CurrentBattle == BattleType.PVPLeague || MainController.CurrentBattle == BattleType.Rush)
            {
                CreateBackground(2);
            }
            else
            {
                if (WorldController.IslandID % 2 == 0)
                {
                    CreateBackground(1);
                }
                else
                {
                    CreateBackground(3);
                }
            }
        }
    }

    /// <summary>
    /// LoadEnemySpells must run before DecideEnemySkill, which draws from the table it builds.
    /// UpdateSkills then computes the first fills and may let the enemy cast at once if its counter
    /// is already high enough.
    /// </summary>
    private void Start()
    {
        MainController.InBattle = true;
        HasFilledSkill = false;
        EnemyCanCast = false;
        LoadEnemySpells();
        DecideEnemySkill();
        LoadIcons();
        UpdateSkills();
        RaidController.RootEnemyTeam.SetActive(false);
    }

    /// <summary>
    /// A faction with no sprite in Storage leaves its flag image as it was.
    /// </summary>
    public void SetFlags(int faction1, int faction2)
    {
        var sprite1 = Storage.Instance.getProfile(faction1);
        if (sprite1 != null)
        {
            Flag1.sprite = sprite1;
            Flag1.SetNativeSize();
        }
        var sprite2 = Storage.Instance.getProfile(faction2);
        if (sprite2 != null)
        {
            Flag2.sprite = sprite2;
            Flag2.SetNativeSize();
        }
    }

    /// <summary>
    /// Any id other than 2 or 3 falls back to Background1Prefab. The copy is parented to
    /// BackgroundRoot and given the prefab's own scale again, because SetParent keeps world scale
    /// by default.
    /// </summary>
    public void CreateBackground(int id)
    {
        var prefab = Background1Prefab;
        if (id == 1)
        {
            prefab = Background1Prefab;
        }
        if (id == 2)
        {
            prefab = Background2Prefab;
        }
        if (id == 3)
        {
            prefab = BackgroundWinterPrefab;
        }
        var bg = Instantiate(prefab, Vector3.zero, Quaternion.identity);
        bg.transform.SetParent(BackgroundRoot);
        bg.transform.localScale = prefab.transform.localScale;
    }

    /// <summary>
    /// Polls at most every 0.1 seconds; together with the InterchangeWork check this keeps a single
    /// InterchangeIcons coroutine running while the queue has entries.
    /// </summary>
    private void FixedUpdate()
    {
        if (Time.time - lastTime >= 0.1f)
        {
            lastTime = Time.time;
            if (TempProfiles.Count > 0 && !InterchangeWork)
            {
                StartCoroutine(InterchangeIcons());
            }
        }
    }

    /// <summary>
    /// Rebuilds the enemy spell table with every fill at zero. PVP and Rush battles take
    /// BalanceController's enemy magic set; other battles mirror the player's own SkillList.
    /// Dictionary.Add throws if two spells share an ID. DecideEnemySkill looks spells up by a
    /// number from 1 to the table size, and InvokeEnemyMagic outside PVP reads SkillList[id - 1],
    /// so IDs must run 1, 2, 3 and so on, in list order.
    /// </summary>
    private void LoadEnemySpells()
    {
        EnemySkills = new Dictionary<int, SpellStatus>();
        if (MainController.CurrentBattle == BattleType.PVPClan || MainController.CurrentBattle == BattleType.PVPLeague || MainController.CurrentBattle == BattleType.Rush)
        {
            var ArenaSkillsStat = BalanceController.Instance.getEnemyMagic();
            foreach (KeyValuePair<int, MagicSkillStat> skill in ArenaSkillsStat)
            {
                SpellStatus tempSkill = new SpellStatus();
                tempSkill.ID = skill.Value.ID;
                tempSkill.SpellPrice = skill.Value.ActivationPrice;
                tempSkill.fill = 0f;
                EnemySkills.Add(tempSkill.ID, tempSkill);
            }
        }
        else
        {
            foreach (var skill in SkillList)
            {
                MagicSkillStat statSkill = skill.GetSkillStat();
                SpellStatus tempSkill = new SpellStatus();
                tempSkill.ID = statSkill.ID;
                tempSkill.SpellPrice = statSkill.ActivationPrice;
                tempSkill.fill = 0f;
                EnemySkills.Add(tempSkill.ID, tempSkill);
            }
        }
    }

    public void SetPlayerName(string n)
    {
        Player1Label.text = n;
    }
    public void SetEnemyName(string n)
    {
        Player2Label.text = n;
    }

    /// <summary>
    /// When two icons share a BasicClass, the earlier one in HeroIcons wins and the later one is
    /// ignored.
    /// </summary>
    private void LoadBattleIcons()
    {
        foreach (var icons in HeroIcons)
        {
            if (!IconsDictionary.ContainsKey(icons.BasicClass))
            {
                IconsDictionary.Add(icons.BasicClass, icons);
            }
        }
    }

    /// <summary>
    /// Returns null for a class with no icon.
    /// </summary>
    public BattleIcon GetHeroIcon(int basic_class)
    {
        if (IconsDictionary.ContainsKey(basic_class))
        {
            return IconsDictionary[basic_class];
        }
        return null;
    }

    /// <summary>
    /// Moves the origin from the bottom-left corner to the screen centre and keeps pixel units: on
    /// a 1920×1080 screen, (1200, 700) becomes (240, 160).
    /// </summary>
    private Vector2 ScreenPosToCanvas(Vector3 pos)
    {
        float posX = pos.x - Screen.width * 0.5f;
        float posY = pos.y - Screen.height * 0.5f;
        return new Vector2(posX, posY);
    }

    private Vector2 WorldPosToCanvas(Vector3 pos)
    {
        Vector3 hit_pos = FightController.CurrentCamera.WorldToScreenPoint(pos);
        return ScreenPosToCanvas(hit_pos);
    }

    /// <summary>
    /// Only MsgType.Crit uses InfoLabelPrefab, tinted by the hit hero's team; every other type uses
    /// MissLabel with its default colour. Parenting replaces the Instantiate position: the label
    /// sits under MessageParent at the hero's canvas point raised by 150 units.
    /// </summary>
    public void ShowDamageLabel(HeroAI hero, MsgType type, string text)
    {
        Vector2 screenPoint = WorldPosToCanvas(hero.transform.position);
        GameObject info = null;
        if (type == MsgType.Crit)
        {
            info = Instantiate(InfoLabelPrefab, screenPoint, Quaternion.identity);
            info.GetComponent<DamageLabel>().SetText(text);
            if (hero.TeamID == TeamType.Player)
            {
                info.GetComponent<DamageLabel>().SetColor(CritColor1);
            }
            else
            {
                info.GetComponent<DamageLabel>().SetColor(CritColor2);
            }
        }
        else
        {
            info = Instantiate(MissLabel, screenPoint, Quaternion.identity);
            info.GetComponent<DamageLabel>().SetText(text);
        }
        info.GetComponent<DamageLabel>().currentType = type;
        if (info != null)
        {
            info.transform.SetParent(MessageParent.transform);
            info.transform.localPosition = screenPoint + new Vector2(0f, 150f);
            info.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Builds a green label showing the hero's ID, with its motion turned off, parented to the hero
    /// 4 units above its origin so it follows the hero.
    /// </summary>
    public void ShowIDLabel(HeroAI hero)
    {
        Vector2 screenPoint = hero.transform.position;
        var info = Instantiate(InfoLabel3D, screenPoint, Quaternion.identity);
        info.GetComponent<DamageLabel>().SetText(hero.ID.ToString());
        info.GetComponent<DamageLabel>().dynamic = false;
        info.GetComponent<DamageLabel>().SetColor(Color.green);
        info.transform.SetParent(hero.transform);
        info.transform.localPosition = new Vector2(0f, 4f);
        info.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Attaches a health-bar object 3.5 units above the hero and returns it so the caller can keep
    /// and drive it.
    /// </summary>
    public GameObject ShowHPLine(HeroAI hero)
    {
        Vector2 screenPoint = hero.transform.position;
        var info = Instantiate(HealthLinePrefab, screenPoint, Quaternion.identity);
        info.transform.SetParent(hero.transform);
        info.transform.localPosition = new Vector2(0f, 3.5f);
        return info;
    }


    /// <summary>
    /// Raycasts the UI at the mouse position and returns the screen position of the first hit named
    /// CastArea. With no such hit it returns zero, which looks the same as a real hit at the
    /// bottom-left corner.
    /// </summary>
    private Vector3 GetPointOnScreen()
    {
        PointerEventData pointer = new PointerEventData(EventSystem.current);
        pointer.position = Input.mousePosition;
        List<RaycastResult> raycastResults = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointer, raycastResults);
        foreach (RaycastResult result in raycastResults)
        {
            if (result.gameObject.name == "CastArea")
            {
                return result.screenPosition;
            }
        }
        return Vector2.zero;
    }

    /// <summary>
    /// Single-target spells get sprite variant 0 and all others variant 1, each sized to the
    /// sprite's native size. The button for skill ID 3 also gets its x position set for the chosen
    /// variant.
    /// </summary>
    public void LoadIcons()
    {
        foreach (var skill in SkillList)
        {
            var stat = BalanceController.GetMagicStat(skill.ID);
            var sprite = BattleStorage.Instance.GetSkillSprite(stat.ID, stat.TargetNumber == 1 ? 0 : 1);
            var img = skill.gameObject.GetComponent<Image>();
            img.sprite = sprite;
            img.SetNativeSize();
            if (skill.ID == 3)
            {
                var pos = img.gameObject.transform.localPosition;
                pos.x = stat.TargetNumber == 1 ? -380.4f : -375.2f;
                img.gameObject.transform.localPosition = pos;
            }
        }
    }

    /// <summary>
    /// A player skill's fill is the counter-4 amount divided by its price: an amount of 30 against
    /// a price of 40 gives 0.75, and any value of 1 or more sets HasFilledSkill. Skills with a null
    /// stat are skipped. The division is in floats, so a price of 0 gives infinity, or NaN when the
    /// amount is also 0, and NaN fails the &gt;= test.
    /// </summary>
    public void UpdateSkills()
    {
        foreach (var skill in SkillList)
        {
            if (skill.GetSkillStat() != null)
            {
                var count = FightController.Instance.getCounter(4);
                var fill = (float)count.Amount / (int)skill.GetSkillStat().ActivationPrice;
                skill.SetFill(fill);
                if (fill >= 1f)
                {
                    HasFilledSkill = true;
                }
            }
        }

        // Runs the tutorial step only when a skill is full, the tutorial is in progress and at
        // least 3 seconds have passed since the battle began; TutorialPassed stops it from
        // repeating. PauseHeroes(true) is not undone in this class.
        if (HasFilledSkill && TutorialEngine.Instance.InProgress && !TutorialPassed && Time.time - BattleBeginTime >= 3f)
        {
            TutorialEngine.Instance.gameObject.GetComponent<Canvas>().worldCamera = FightController.Instance.BattleCamera;
            FightController.Instance.PauseHeroes(true);
            TutorialEngine.Instance.SwitchMethods(TutorialEngine.Instance.CurrentStep, false);
            TutorialPassed = true;
        }
        // Every enemy fill is recomputed from counter 1, but canCast only becomes true for the
        // spell NextEnemySkillID names, so the enemy waits for its chosen spell even when a
        // cheaper one is full.
        bool canCast = false;
        foreach (KeyValuePair<int, SpellStatus> entry in EnemySkills)
        {
            var count = FightController.Instance.getCounter(1);
            var fill = (float)count.Amount / (int)entry.Value.SpellPrice;
            entry.Value.fill = fill;
            if (fill >= MinCastFill && NextEnemySkillID == entry.Value.ID)
            {
                canCast = true;
            }
        }
        EnemyCanCast = canCast;
        if (EnemyCanCast)
        {
            InvokeEnemyMagic();
        }
    }

    /// <summary>
    /// Checks the chosen spell's fill again, then resolves its stat: the enemy magic table in PVP
    /// and Rush battles, otherwise the matching SkillList entry. It starts the cast, then at once
    /// draws the next spell to save for.
    /// </summary>
    public void InvokeEnemyMagic()
    {
        if (EnemySkills.ContainsKey(NextEnemySkillID))
        {
            var skill = EnemySkills[NextEnemySkillID];
            if (skill.fill >= MinCastFill)
            {
                int id = NextEnemySkillID;
                var c = FightController.Instance.getCounter(1);
                MagicSkillStat spell;
                if (MainController.CurrentBattle == BattleType.PVPClan || MainController.CurrentBattle == BattleType.PVPLeague || MainController.CurrentBattle == BattleType.Rush)
                {
                    spell = BalanceController.GetEnemyMagicStat(id);
                }
                else
                {
                    spell = SkillList[id - 1].GetSkillStat();
                }
                EnemySpellBegin(spell);
                DecideEnemySkill();
            }
        }
    }

    /// <summary>
    /// Random.Range with integer bounds leaves out the upper bound, so with three spells it draws
    /// 1, 2 or 3 and uses the number as a key. An empty table keeps the previous choice.
    /// </summary>
    public void DecideEnemySkill()
    {
        if (EnemySkills.Count > 0)
        {
            var next_id = UnityEngine.Random.Range(1, EnemySkills.Count + 1);
            var next = EnemySkills[next_id];
            NextEnemySkillID = next.ID;
        }
    }

    /// <summary>
    /// CurrentMagic is stored before the price check, so it changes even when the counter is too
    /// low and nothing is cast. On success the price comes out of counter 4 before any target is
    /// picked.
    /// </summary>
    public void SpellBegin(MagicSkillStat magic_stat)
    {
        CurrentMagic = magic_stat;
        var count = FightController.Instance.getCounter(4);
        if ((float)count.Amount >= (int)CurrentMagic.ActivationPrice)
        {
            FightController.Instance.SpendMagic(4, (int)CurrentMagic.ActivationPrice);
            RandomAttack(magic_stat, true);
        }
    }

    /// <summary>
    /// Enemy counterpart of SpellBegin: pays from counter 1 and stores EnemyMagic, which CastSpell
    /// reads for enemy casts.
    /// </summary>
    public void EnemySpellBegin(MagicSkillStat magic_stat)
    {
        EnemyMagic = magic_stat;
        var count = FightController.Instance.getCounter(1);
        if ((float)count.Amount >= (int)EnemyMagic.ActivationPrice)
        {
            FightController.Instance.SpendMagic(1, (int)EnemyMagic.ActivationPrice);
            RandomAttack(magic_stat, false);
        }
    }

    /// <summary>
    /// The target list depends on both the caster and the spell. A harmful player spell and a
    /// helpful enemy spell both call getRandomEnemy; the other two cases call GetFriendTargets,
    /// each asking for TargetNumber units. Every non-null target gets its own cast, 0.2 seconds
    /// after the one before, so three targets fire at 0, 0.2 and 0.4 seconds. Null entries are
    /// skipped and add no delay.
    /// </summary>
    public void RandomAttack(MagicSkillStat magic_stat, bool myattack)
    {
        var count = magic_stat.TargetNumber;
        List<HeroAI> all = new List<HeroAI>();
        if (myattack)
        {
            if (!magic_stat.Positive)
            {
                all = FightController.Instance.getRandomEnemy(count);
            }
            else
            {
                all = FightController.Instance.GetFriendTargets(count);
            }
        }
        else
        {
            if (!magic_stat.Positive)
            {
                all = FightController.Instance.GetFriendTargets(count);
            }
            else
            {
                all = FightController.Instance.getRandomEnemy(count);
            }
        }
        float delay = 0;
        foreach (var unit in all)
        {
            if (unit != null)
            {
                FollowEnemy = true;
                SpellPrefab = BattleStorage.Instance.GetSpell(magic_stat.ID);
                var info = new SpellInput()
                {
                    SpellPrefab = this.SpellPrefab,
                    targetEnemy = unit,
                    delay = delay,
                    Cost = (int)magic_stat.ActivationPrice,
                    PlayerAttack = myattack
                };
                LogController.Log(unit.name);
                LogController.Log(unit.HPLine.CurFill);
                delay += 0.2f;
                // The string form starts the coroutine by method name, with info as its single
                // argument.
                StartCoroutine("InitSpell", info);
            }
        }
    }


    /// <summary>
    /// Waits for this target's delay, casts, then clears both readiness flags. With several targets
    /// queued, the first cast to fire already clears them.
    /// </summary>
    public IEnumerator InitSpell(SpellInput SpellInfo)
    {
        yield return new WaitForSeconds(SpellInfo.delay);

        CastSpell(SpellInfo);

        SpellPrepared = false;
        SpellReady = false;
    }

    /// <summary>
    /// The spell spawns on the target, and its source and target points are that same position. Its
    /// stat is read when the cast fires, not when it was queued, so a delayed cast uses whatever
    /// CurrentMagic or EnemyMagic holds at that moment. If the prefab has an AudioSource, its
    /// volume follows MainController.SoundVolume.
    /// </summary>
    public void CastSpell(SpellInput SpellInfo)
    {
        Vector2 target = SpellInfo.targetEnemy.transform.position;
        Vector2 sp_target = target;
        Vector2 sp_source = target;
        CurrentSpell = Instantiate(SpellInfo.SpellPrefab, sp_source, Quaternion.identity);
        MagicSpell spell = CurrentSpell.GetComponent<MagicSpell>();
        LogController.Log(spell.SpellName + " " + target);
        spell.SetMagicStat(SpellInfo.PlayerAttack ? CurrentMagic : EnemyMagic);
        AudioSource ad = CurrentSpell.GetComponent<AudioSource>();
        if (ad != null)
        {
            ad.volume = MainController.SoundVolume;
        }
        spell.SetTarget(sp_target);
        spell.SetTargetHero(SpellInfo.targetEnemy);
    }

    /// <summary>
    /// Copies the hero's running combat counters and remaining health into one BattleStatistic and
    /// passes it to BattleController under the hero's team number.
    /// </summary>
    public void AddBattleLog(HeroAI hero)
    {
        Hero profile = hero.GetHeroProfile();
        BattleStatistic stat = new BattleStatistic();
        stat.hero = profile;
        stat.Hits = (int)hero.AttackCount;
        stat.Damage = (float)hero.DamageDeal;
        stat.MissDamage = (float)hero.MissDamageDeal;
        stat.FatDamage = (float)hero.FatDamageDeal;
        stat.DamageTaken = (float)hero.DamageTaken;
        stat.MyMiss = (float)hero.MyMiss;
        stat.HealthLeft = hero.Health;
        stat.TeamID = (int)hero.TeamID;
        BattleController.Instance.AddAnalytic(stat, (int)hero.TeamID);
    }

    /// <summary>
    /// Starts at the point straight above user_target at the spell height, then moves toward
    /// user_target for a length equal to that height above the ground. With a spell height of 6 and
    /// user_target (3, 0): source (3, 6), length 8.78, direction (0, -1), result (3, -2.78). If
    /// user_target equals the source, Normalize gives zero and the source itself is returned.
    /// </summary>
    private Vector2 GetSpellTarget(Vector2 user_target)
    {
        Vector2 from = GetSpellSource(user_target);
        float hyp = Mathf.Abs(from.y - GroundPosition.y);
        Vector2 result_target = (user_target - from);
        result_target.Normalize();
        return from + result_target * hyp;
    }

    private Vector2 GetSpellSource(Vector2 input)
    {
        return new Vector2(input.x, SpellPosition.y);
    }

    /// <summary>
    /// Drains TempProfiles one card at a time. A card still in FriendlyProfiles or EnemyProfiles
    /// slides down to y = -100, and that lowered position is saved as a free slot for its side; the
    /// card is then destroyed and dropped from its list. After each card, each side whose reserve
    /// list and free-slot list are both non-empty places its first reserve in its first free slot.
    /// A card found in neither list is just removed from the queue.
    /// </summary>
    public IEnumerator InterchangeIcons()
    {
        float timeOfTravel = 5f;
        float currentTime = 0;
        while (TempProfiles.Count > 0)
        {
            InterchangeWork = true;
            if (FriendlyProfiles.Contains(TempProfiles[0]))
            {
                var Profile = TempProfiles[0].gameObject.GetComponent<RectTransform>();
                var OldPosition = Profile.localPosition;
                var NewPosition = new Vector3(Profile.localPosition.x, -100f);
                // normalizedValue goes past 1 on the last step, but Vector3.Lerp clamps it, so the
                // card stops exactly at the target. The null check ends the slide if the card is
                // destroyed during it.
                while (currentTime <= timeOfTravel && Profile != null)
                {
                    currentTime += Time.deltaTime * OffsetSpeed;
                    float normalizedValue = currentTime / timeOfTravel;
                    Profile.anchoredPosition = Vector3.Lerp(OldPosition, NewPosition, normalizedValue);
                    yield return new WaitForSeconds(0.01f);
                }
                currentTime = 0;
                EmptyFriendPos.Add(TempProfiles[0].transform.localPosition);
                // Destroy takes effect at the end of the frame and the list removal works by
                // reference, so the next line can still use TempProfiles[0].
                Destroy(TempProfiles[0].gameObject);
                FriendlyProfiles.Remove(TempProfiles[0]);

            }
            else if (EnemyProfiles.Contains(TempProfiles[0]))
            {
                var Profile = TempProfiles[0].gameObject.GetComponent<RectTransform>();
                var OldPosition = Profile.localPosition;
                var NewPosition = new Vector3(Profile.localPosition.x, -100f);
                while (currentTime <= timeOfTravel && Profile != null)
                {
                    currentTime += Time.deltaTime * OffsetSpeed;
                    float normalizedValue = currentTime / timeOfTravel;
                    Profile.anchoredPosition = Vector3.Lerp(OldPosition, NewPosition, normalizedValue);
                    yield return new WaitForSeconds(0.01f);
                }
                currentTime = 0;
                EmptyEnemyPos.Add(TempProfiles[0].transform.localPosition);
                Destroy(TempProfiles[0].gameObject);
                EnemyProfiles.Remove(TempProfiles[0]);
            }
            if (FriendReserveProfiles.Count > 0 && EmptyFriendPos.Count > 0)
            {
                AddProfile(FriendReserveProfiles[0], EmptyFriendPos[0], true);
                FriendReserveProfiles.RemoveAt(0);
            }
            if (EnemyReserveProfiles.Count > 0 && EmptyEnemyPos.Count > 0)
            {
                AddProfile(EnemyReserveProfiles[0], EmptyEnemyPos[0], true);
                EnemyReserveProfiles.RemoveAt(0);
            }
            TempProfiles.RemoveAt(0);

        }
        InterchangeWork = false;
    }

    /// <summary>
    /// Rates heroes as a percentage of the strongest in their group. The team is copied into a new
    /// list, sorted with Hero.StarsComparer, and its last entry is taken as the maximum, so a hero
    /// with power 750 beside a maximum of 1000 scores 75. An empty group fails at that index.
    /// TempTeam and Team are the same list, so the sorted copy is what gets written back in place
    /// of the source list.
    /// </summary>
    public void GetPowerHeroes(bool Enemy, bool Raid = false)
    {
        // Only the friendly map is cleared; AddProfile asks for enemy ratings only while
        // EnemyStarCount is empty.
        HeroesStarCount.Clear();
        var Team = new List<Hero>();
        var TempTeam = new List<Hero>();
        if (Enemy)
        {
            Team.AddRange(OnlineBuffer.Instance.EnemyTeam);
        }
        else if (MainController.CurrentBattle == BattleType.PersonalRaid || MainController.CurrentBattle == BattleType.ClanRaid)
        {
            Team.AddRange(FightController.Instance.RaidHeroes);
        }
        else
        {
            Team.AddRange(Player.Instance.AllHeroes);
        }

        TempTeam = Team;

        // In raid mode the scores come from each raid member's units, each compared with that
        // member's strongest unit, and the team list itself is not rated. Dictionary.Add throws if
        // the same hero appears twice.
        if (Raid && !Enemy)
        {
            var members = MainController.CurrentBattle == BattleType.PersonalRaid ? OnlineBuffer.Instance.RaidsPersonalMembers : OnlineBuffer.Instance.RaidsClanMembers;
            foreach (var member in members)
            {
                var mems = new List<Hero>();
                mems.AddRange(member.Value.GetAllUnits());
                mems.Sort(Hero.StarsComparer);
                var maxPower = mems[mems.Count - 1].GetPowerHero();
                for (int i = mems.Count - 1; i >= 0; i--)
                {
                    var temppower = mems[i].GetPowerHero() / maxPower;
                    HeroesStarCount.Add(mems[i], temppower * 100f);
                }
            }
        }
        else
        {
            TempTeam.Sort(Hero.StarsComparer);
            var maxPower = TempTeam[TempTeam.Count - 1].GetPowerHero();
            for (int i = TempTeam.Count - 1; i >= 0; i--)
            {
                var temppower = TempTeam[i].GetPowerHero() / maxPower;
                if (Enemy)
                {
                    EnemyStarCount.Add(TempTeam[i], temppower * 100f);
                }
                else
                {
                    HeroesStarCount.Add(TempTeam[i], temppower * 100f);
                }
            }

        }

        if (Enemy)
        {
            OnlineBuffer.Instance.EnemyTeam = Team;
        }
        else if (MainController.CurrentBattle == BattleType.PersonalRaid || MainController.CurrentBattle == BattleType.ClanRaid)
        {
            FightController.Instance.RaidHeroes = Team;
        }
        else
        {
            Player.Instance.AllHeroes = Team;
        }
    }
    /// <summary>
    /// The enemy card uses the localized bandits label and the fixed clan text NPC. The player's
    /// card takes its names from UserData, with empty text for null names, so UserData must be
    /// given when Enemy is false.
    /// </summary>
    public void CreateAddRaidCard(bool Enemy, int AllWave, int CurrentWave, float Strength, float Damage, RushUser UserData = null)
    {
        if (Enemy)
        {
            RaidController.EnemyCard.SetInfo(AllWave, CurrentWave, TextController.Instance.getText("Label_Bandits"), "NPC", Strength, Damage);
        }
        else
        {
            RaidController.MyCard.SetInfo(AllWave, CurrentWave, UserData.UserName != null ? UserData.UserName : string.Empty,
                                            UserData.ClanName != null ? UserData.ClanName : string.Empty, Strength, Damage);
        }
    }

    /// <summary>
    /// Slides a card up to y = 5, the height of the card rows, with the same timing as the
    /// slide-out in InterchangeIcons.
    /// </summary>
    private IEnumerator WakeUpIcon(RectTransform TempProfile)
    {
        float timeOfTravel = 5f;
        float currentTime = 0;
        var Profile = TempProfile;
        var OldPosition = Profile.localPosition;
        var NewPosition = new Vector3(Profile.localPosition.x, 5f);
        while (currentTime <= timeOfTravel && Profile != null)
        {
            currentTime += Time.deltaTime * OffsetSpeed;
            float normalizedValue = currentTime / timeOfTravel;
            Profile.anchoredPosition = Vector3.Lerp(OldPosition, NewPosition, normalizedValue);
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Builds one hero's card, first rating that hero's side if its star map is empty; a null hero
    /// does nothing. A new card goes ProfileOffset beyond the last one: with three friendly cards
    /// already placed, x = -8.5 + 3 × 50 = 141.5. Enemy cards step left from 750 and are turned
    /// 180° about Y. A reserve hero takes the given free slot instead, that slot leaves the free
    /// list, and the card slides up with WakeUpIcon.
    /// </summary>
    public void AddProfile(HeroAI hero, Vector3 InitPosition, bool ReserveHero)
    {
        var index = 0;
        if (hero != null)
        {
            if (hero.TeamID == TeamType.Player)
            {
                if (HeroesStarCount.Count == 0)
                {
                    GetPowerHeroes(false, MainController.CurrentBattle == BattleType.PersonalRaid || MainController.CurrentBattle == BattleType.ClanRaid);
                }

                var pos = (Vector2)LeftProfilePos;
                pos.x += FriendlyProfiles.Count * ProfileOffset;
                GameObject profile = Instantiate(FriendProfilePrefab, pos, Quaternion.identity);
                profile.transform.SetParent(CharacterPanel.transform);
                // The Instantiate position is in world space and SetParent keeps it, so the local
                // position is set again after parenting.
                if (!ReserveHero)
                {
                    profile.transform.localPosition = pos;
                }
                else
                {
                    profile.transform.localPosition = InitPosition;
                    EmptyFriendPos.Remove(InitPosition);
                }
                profile.transform.localScale = FriendProfilePrefab.transform.localScale;

                BattleProfile icon = profile.GetComponent<BattleProfile>();
                icon.SetHero(hero);
                FriendlyProfiles.Add(icon);
                var Stars = 0;
                // Stars come from the power percentage: 92 or more gives 6, and 80, 70, 55, 40 and
                // 20 are the lower bounds for 5 down to 1; below 20 gives 0, so a hero at 75 gets
                // 4. A hero missing from the map throws KeyNotFoundException.
                if (HeroesStarCount[hero.CurrentHero] >= 92f)
                {
                    Stars = 6;
                }
                else if (HeroesStarCount[hero.CurrentHero] < 92f && HeroesStarCount[hero.CurrentHero] >= 80f)
                {
                    Stars = 5;
                }
                else if (HeroesStarCount[hero.CurrentHero] < 80f && HeroesStarCount[hero.CurrentHero] >= 70f)
                {
                    Stars = 4;
                }
                else if (HeroesStarCount[hero.CurrentHero] < 70f && HeroesStarCount[hero.CurrentHero] >= 55f)
                {
                    Stars = 3;
                }
                else if (HeroesStarCount[hero.CurrentHero] < 55f && HeroesStarCount[hero.CurrentHero] >= 40f)
                {
                    Stars = 2;
                }
                else if (HeroesStarCount[hero.CurrentHero] < 40f && HeroesStarCount[hero.CurrentHero] >= 20f)
                {
                    Stars = 1;
                }
                else
                {
                    Stars = 0;
                }
                icon.SetStars(Stars);
                // Only friendly cards are recorded here.
                if (InitCardPositions.Count < 8)
                {
                    InitCardPositions.Add(profile.transform.localPosition);
                }
                if (ReserveHero)
                {
                    StartCoroutine(WakeUpIcon(profile.GetComponent<RectTransform>()));
                }
            }
            else
            {
                if (EnemyStarCount.Count == 0)
                {
                    GetPowerHeroes(true);
                }
                var pos = (Vector2)RightProfilePos;
                pos.x -= EnemyProfiles.Count * ProfileOffset;
                Quaternion rotation = Quaternion.identity;
                rotation.eulerAngles = new Vector3(0f, 180f);
                GameObject profile = Instantiate(EnemyProfilePrefab, pos, rotation);
                profile.transform.SetParent(CharacterPanel.transform);
                if (!ReserveHero)
                {
                    profile.transform.localPosition = pos;
                }
                else
                {
                    profile.transform.localPosition = InitPosition;
                    EmptyEnemyPos.Remove(InitPosition);
                }
                profile.transform.localScale = EnemyProfilePrefab.transform.localScale;

                BattleProfile icon = profile.GetComponent<BattleProfile>();
                icon.SetHero(hero);
                EnemyProfiles.Add(icon);
                var Stars = 0;
                if (EnemyStarCount[hero.CurrentHero] >= 92f)
                {
                    Stars = 6;
                }
                else if (EnemyStarCount[hero.CurrentHero] < 92f && EnemyStarCount[hero.CurrentHero] >= 80f)
                {
                    Stars = 5;
                }
                else if (EnemyStarCount[hero.CurrentHero] < 80f && EnemyStarCount[hero.CurrentHero] >= 70f)
                {
                    Stars = 4;
                }
                else if (EnemyStarCount[hero.CurrentHero] < 70f && EnemyStarCount[hero.CurrentHero] >= 55f)
                {
                    Stars = 3;
                }
                else if (EnemyStarCount[hero.CurrentHero] < 55f && EnemyStarCount[hero.CurrentHero] >= 40f)
                {
                    Stars = 2;
                }
                else if (EnemyStarCount[hero.CurrentHero] < 40f && EnemyStarCount[hero.CurrentHero] >= 20f)
                {
                    Stars = 1;
                }
                else
                {
                    Stars = 0;
                }
                icon.SetStars(Stars);
                if (ReserveHero)
                {
                    StartCoroutine(WakeUpIcon(profile.GetComponent<RectTransform>()));
                }
            }
        }
    }

    /// <summary>
    /// The bar ratios are taken before HP is clamped at zero, so on the frame HP first goes
    /// negative the bar receives a negative ratio. The text is built after the clamp and shows
    /// whole numbers, such as 350/1000.
    /// </summary>
    public void UpdateUI()
    {

        float hp1 = FightController.FriendHP / FightController.FriendHPInitial;
        HPBar1.SetProgress(hp1);

        float hp2 = FightController.EnemyHP / FightController.EnemyHPInitial;
        HPBar2.SetProgress(hp2);
        if (FightController.FriendHP < 0f)
        {
            FightController.FriendHP = 0f;
        }
        if ((float)FightController.EnemyHP < 0f)
        {
            FightController.EnemyHP = 0f;
        }


        Hp1Status.text = string.Empty + (int)(float)FightController.FriendHP + "/" + (int)FightController.FriendHPInitial;
        Hp2Status.text = string.Empty + (int)(float)FightController.EnemyHP + "/" + (int)FightController.EnemyHPInitial;

        // Each card refreshes its own display.
        foreach (BattleProfile prof in FriendlyProfiles)
        {
            prof.UpdateInfo();
        }
        foreach (BattleProfile prof in EnemyProfiles)
        {
            prof.UpdateInfo();
        }
    }

    public void ToMainScene()
    {
        StartCoroutine(UnloadBattleScene());
    }

    /// <summary>
    /// Waits one frame, unloads the battle scene by name, then asks MainController to open the main
    /// scene.
    /// </summary>
    public IEnumerator UnloadBattleScene()
    {
        yield return null;
        SceneManager.UnloadScene("battle");
        MainController.Instance.OpenMainScene();
    }

    public void UpdateLoading()
    {
        if (SceneLoadingProgress != null && !SceneLoadingProgress.isDone)
        {
        }
    }

    /// <summary>
    /// Does nothing when no MainController exists.
    /// </summary>
    public void CloseBattle()
    {
        if (MainController.Instance != null)
        {
            ToMainScene();
        }
    }

    /// <summary>
    /// References set in the Inspector for raid battles: one draft card per side and the root
    /// objects of both teams; Start hides the enemy root.
    /// </summary>
    [System.Serializable]
    public struct RaidData
    {
        public DraftCard MyCard;
        public DraftCard EnemyCard;
        public GameObject RootMyTeam;
        public GameObject RootEnemyTeam;
    }
}
