/*
 * Controls one unit in a side-view auto battle: its movement, its choice of target, its attacks
 * and the hits it takes. Start reads CurrentHero and copies Health into MaxHP, so SetHero has to
 * run first. Start then subscribes to animation and fight events, and once the fight starts a
 * repeating timer calls MakeDecision. MakeDecision picks the closest enemy and steps CurrentState
 * through Wait, Run, Prepare, Shoot and Dying, and MakeAction mirrors each state onto the
 * animation. FixedUpdate moves the unit while it runs or is knocked back, and HitByWeapon resolves
 * dodge, shields, crits and mortal hits, then applies the damage and triggers stun and cloth
 * bonuses.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Start calls methods on the AnimationContainer without a null check, so these attributes make
/// Unity add both components.
/// </summary>
[RequireComponent(typeof(AnimationContainer))]
[RequireComponent(typeof(SpriteRenderer))]


public class HeroAI : MonoBehaviour {

    private System.Action<float> OnDamage;

    /// <summary>
    /// SetHero copies one of these per-weapon ranges into AttackRange, and scales the archer and
    /// wizard values by the hero's AttackRangeBonus.
    /// </summary>
    static public ObscuredFloat AttackRangeArcher = 8.0f;
    static public ObscuredFloat AttackRangeDagger = 2.5f;
    static public ObscuredFloat AttackRangeSword = 2.5f;
    static public ObscuredFloat AttackRangePike = 2.5f;
    static public ObscuredFloat AttackRangeWizard = 8.0f;
    /// <summary>
    /// Stun cancels a knockback that would push the unit past either of these x limits.
    /// </summary>
    static public ObscuredFloat LeftBound = -7.0f;
    static public ObscuredFloat RightBound = 7.0f;
    /// <summary>
    /// Interval in seconds between MakeDecision calls once the fight starts, which is about thirty
    /// decisions per second.
    /// </summary>
    static ObscuredFloat UpdateRate = 0.033f;

    private AnimationContainer CurrentAnimation;

    /// <summary>
    /// CurrentState is read by FixedUpdate, MakeAction and MakeDecision, and SetPause saves the
    /// state in PreviousState before it switches to Pause.
    /// </summary>
    public HeroState CurrentState;
    public HeroState PrevState;
    private HeroState PreviousState;

    public int ID;
    public int HeroID;
    public int LineID;
    private int teamID;
    /// <summary>
    /// The setter also fixes Direction: team 0 faces +x (1) and any other team faces -x (-1).
    /// HeroRun, UpdateLayer and the projectile attacks all read Direction.
    /// </summary>
    public ObscuredInt TeamID { 
        get {
            return (ObscuredInt)teamID;
        }
        set {
            teamID = (int) value;
            if (teamID == 0) {
                Direction = (ObscuredInt) 1;
            } else {
                Direction = (ObscuredInt) (-1);
            }
        }
    }

    /// <summary>
    /// Code that goes through Health makes FightController refresh the team HP totals.
    /// RepeatDamage, AddHealthBonus and ReturnDamage write HP directly and skip that refresh.
    /// </summary>
    private float HP = 500.0f;
    public float Health {
        get {
            return HP;
        }
        set {
            HP = value;
            if(FightController.Instance == null) {
                return;
            }
            FightController.Instance.UpdateTeamHP();
        }
    }
    
    /// <summary>
    /// Result is a fraction of the MaxHP captured in Start: for example, 250 out of 500 gives 0.5.
    /// </summary>
    public float GetHealthPercents() {
        return Health/(float)MaxHP;
    }

    public bool Alive = true;

    public ObscuredFloat AttackRange = 4.0f;
    /// <summary>
    /// HeroRun backs the unit off when an enemy ahead of it is closer than this on x.
    /// </summary>
    private ObscuredFloat MinAttackRange = 2.4f;
    public ObscuredFloat Speed = 0.3f;
    public ObscuredFloat DamageTaken;
    private ObscuredInt Direction = 1;
    private ObscuredFloat MaxHP = 500.0f;
    /// <summary>
    /// MissDamage adds up the damage this unit dodged, and FatDamage adds up damage it took back
    /// through ReturnDamage.
    /// </summary>
    private float MissDamage;
    private float FatDamage;
    private ObscuredFloat TestHP = 300f;
    private ObscuredFloat TestATK = 30;
    /// <summary>
    /// Start picks one of these as ShootTime, the delay between the start of the shoot animation
    /// and the actual attack.
    /// </summary>
    private ObscuredFloat ArcherShootTime = 2f/3f;
    private ObscuredFloat WizardShootTime = 2f/3f;
    private ObscuredFloat SpearShootTime = 0.16925f;
    private ObscuredFloat MeeleShootTime = 0.16925f;
    private ObscuredFloat ShootTime;
    /// <summary>
    /// State for the stun knockback arc: FixedUpdate places the unit relative to JumpInit as
    /// jump_lerp goes from 0 to 1.
    /// </summary>
    public Vector3 JumpInit = Vector3.zero;
    public ObscuredFloat jump_lerp = 0;
    private ObscuredFloat jump_height = 0;
    /// <summary>
    /// StunTime is both the length of a stun and the minimum gap between two stuns, measured from
    /// LastStunTime.
    /// </summary>
    private ObscuredFloat StunTime = 0.25f;
    private ObscuredFloat LastStunTime = 0f;
    public HeroAI CurrentEnemy;
    private ObscuredBool ReverseRun = false;
    public ObscuredFloat MyMiss;
    public ObscuredFloat DamageDeal;
    public ObscuredFloat MissDamageDeal;
    public ObscuredFloat FatDamageDeal;
    public ObscuredFloat MyDamageDeal;
    private ObscuredInt ShootType = 0;
    private ObscuredBool IsPrepared=false;
    /// <summary>
    /// Base knockback distance, which Stun multiplies by RejectionBonus.
    /// </summary>
    private ObscuredFloat RejectionRange = 2.0f;
    private Vector2 tempPosition = new Vector2();
    private WeaponPlace WeaponPlace;
    private GameObject WeaponObject;
    private AttachedWeapon PhysicalWeapon;
    public ObscuredInt AttackCount;
    /// <summary>
    /// Set to 2 when a target's EnemyStunBonus roll succeeds, so this unit's next stun pushes it
    /// twice as far. Stun then resets it to 1.
    /// </summary>
    public float RejectionBonus = 1.0f;
    public ObscuredBool ShiftLine = false;
    public AttackType TypeOfAttack;
    /// <summary>
    /// Random value in 0..1 that decides which side of the enemy's line the unit takes when both
    /// are on the same line.
    /// </summary>
    private ObscuredFloat decision = 1.0f;
    public Hero CurrentHero;
    private WeaponStat HeroWeaponStats;
    public bool IsFreezeing = false;
    /// <summary>
    /// MagicAttack adds this offset to the enemy position, aiming 1.8 units above the enemy's
    /// pivot.
    /// </summary>
    private Vector2 RangeTargetCorrection = new Vector2(0f,1.8f);
    public ObscuredFloat LayerZ = 0;
    public FillBar HPLine;
    /// <summary>
    /// Start replaces this with a random value in [0.3, 0.6). It is the vertical offset from the
    /// enemy's line that HeroRun uses when moving beside an engaged enemy.
    /// </summary>
    private ObscuredFloat sublineShift = 0.4f;
    private ObscuredFloat MinSublineShift = 0.3f;
    private ObscuredFloat MaxSubLineShift = 0.6f;
    private ObscuredFloat MinYDist = 0.5f;
    private ObscuredFloat RangeRandom = 0;
    private ObscuredFloat RangeShiftMin = -0.5f;
    private ObscuredFloat RangeShiftMax = 1f;
    public ObscuredInt TargetLine;
    private ObscuredFloat StunRange;
    private ObscuredFloat MortalHitDelay=0.5f;
    /// <summary>
    /// Number of incoming hits that are absorbed whole. HitByWeapon uses up one per hit.
    /// </summary>
    private int AdditionalShield;
    /// <summary>
    /// Sum of the flat per-second regeneration from cloth bonus entries with id 4.
    /// </summary>
    private float HealthValueAdd;

    private void Awake() {
           
    }

    /// <summary>
    /// Periodic damage this unit takes, keyed by the hero ID of the unit that applied it, so each
    /// source adds at most one entry. RepeatDamage subtracts every value once per second.
    /// </summary>
    public Dictionary<int, float> UnitKickDamage = new Dictionary<int, float>();

    void Start() {

        // MaxHP takes whatever Health holds at this point, which is why SetHero must already have
        // assigned it.
        MaxHP = Health;

        decision = UnityEngine.Random.value;
        sublineShift = UnityEngine.Random.Range(MinSublineShift, MaxSubLineShift);

        // RangeRandom is zeroed here, so the addition below leaves AttackRange unchanged.
        RangeRandom = 0f;

        AttackRange += RangeRandom;

        CurrentAnimation = this.GetComponent<AnimationContainer>();

        // The same WeaponStat is shared by the attached weapon and by every projectile this unit
        // spawns. UpdateLine writes LineID into it, so it must exist before UpdateLine is called.
        HeroWeaponStats = new WeaponStat(CurrentHero.AttackPower);

        WeaponPlace = this.GetComponentInChildren<WeaponPlace>();

        PhysicalWeapon = this.GetComponentInChildren<AttachedWeapon>();

        Hero profile = GetHeroProfile();

        if(PhysicalWeapon != null) {
            PhysicalWeapon.SetOwner((int)TeamID, ID);
            PhysicalWeapon.SetStats(HeroWeaponStats);
        }

        // Only ranged and magic units get a projectile prefab. For magic, only BasicClass 5 or 6
        // gets one, and with no prefab MagicAttack spawns nothing.
        if(TypeOfAttack == AttackType.Range) {
            WeaponObject = BattleStorage.Instance.GetWeapon("Arrow");
        }else if(TypeOfAttack == AttackType.Magic) {
            int ClassType = profile.BasicClass;
            if(ClassType == 5) {
                WeaponObject = BattleStorage.Instance.GetWeapon("MagicBall");
            } else if(ClassType == 6) {
                WeaponObject = BattleStorage.Instance.GetWeapon("GreenBall");
            }
        }

        // Shoot start schedules the attack, death end hides the body, and prepare-ready lets
        // MakeDecision move from Prepare to Shoot.
        CurrentAnimation.OnShootStart += AttackStart;
        CurrentAnimation.OnDeathEnd += HideBody;
        CurrentAnimation.OnPrepareReady += PrepareFinished;

        // MakeDecision is not scheduled until the fight starts, so the unit stays idle before
        // then.
        FightController.Instance.OnFightStarted += StartBattle;

        AdditionalShield = (int)profile.AbsoluteShieldBonus;
        // Speed example: a SpeedBonus of 0.2 turns 0.3 into 0.36.
        if(profile.SpeedBonus > 0) {
            Speed *= 1 + profile.SpeedBonus;
        }
        // Attack speed shortens the delay for ranged and magic units only: a bonus of 0.5 gives
        // (2/3)/1.5 ≈ 0.444 s.
        if(TypeOfAttack == AttackType.Range) {
            // hp atk speed
            float atkspeed = 1 + profile.AtkSpeedBonus;
            ShootTime = ArcherShootTime/atkspeed;
        }else if(TypeOfAttack == AttackType.Meele){
            ShootTime = MeeleShootTime;
        }else if(TypeOfAttack == AttackType.LongSword) {
            ShootTime = SpearShootTime;
        }else if(TypeOfAttack == AttackType.Magic) {
            float atkspeed = 1 + profile.AtkSpeedBonus;
            ShootTime = WizardShootTime / atkspeed;
        }

        UpdateLine();

        // The HP bar starts invisible, and UpdateHPLevel shows it after the first change.
        HPLine = BattleInterface.Instance.ShowHPLine(this).GetComponent<FillBar>();
        HPLine.SetOpacity(0f);
        if(TeamID == 0) {
            HPLine.SetColor(Color.green);
        } else {
            HPLine.SetColor(Color.red);
        }
        FightController.Instance.UpdateTeamHP();

        // StartHealth is the cap used by regeneration and vampirism. It is set from MaxHP only if
        // nothing has set it yet.
        if(StartHealth == 0)
        {
            StartHealth = MaxHP;
        }

        // Only flat cloth entries with id 4 are applied at start. They add up into HealthValueAdd,
        // and the IsInvoking check starts the regeneration timer only once.
        int[] clothesId = new int[] { 
            4
        };
        // HEALTH BUFF ACTIONS
        for(int y = 0; y < clothesId.Length; y++) {
            if(this.CurrentHero.ClothBonuses.ContainsKey(clothesId[y])) {
                for(int i = 0; i < this.CurrentHero.ClothBonuses[clothesId[y]].Count; i++) {
                    if(clothesId[y] == 4) {
                        if(CurrentHero.ClothBonuses[clothesId[y]][i].InPersent == false) {
                            HealthValueAdd += CurrentHero.ClothBonuses[clothesId[y]][i].BonusValue;
                            if(!IsInvoking("AddHealthBonus")) {
                                this.InvokeRepeating("AddHealthBonus", 1f, 1f);
                            }
                        }
                    }
                }
            }
        }
        

        // Starts the once-per-second tick for damage registered in UnitKickDamage.
        this.InvokeRepeating("RepeatDamage", 1f, 1f);
    }


    /// <summary>
    /// Writes HP directly, so health can drop below zero here. The death itself is handled by the
    /// next MakeDecision, which treats Health at or below 1 as dead.
    /// </summary>
    public void RepeatDamage() {
        if(Health > 0) {
            foreach(KeyValuePair<int, float> entry in UnitKickDamage) {
                this.HP -= entry.Value;
            }
        }
    }

    /// <summary>
    /// Example: HP 495 plus 10 regeneration is clamped to StartHealth 500.
    /// </summary>
    public void AddHealthBonus() {
        if(Health > 0) {
            this.HP += HealthValueAdd;
            this.HP = Mathf.Clamp(this.HP, 0, StartHealth);
        }
    }

    /// <summary>
    /// Only the flat branch changes HP. HitByWeapon calls this on the attacker for cloth entries
    /// with id 6 or 10 that are not in percent.
    /// </summary>
    public void MinusHealthBonus(float MinusValue, bool InPercent) {
        if(InPercent) {
            
        } else {
            this.HP -= MinusValue;
        }
    }

    /// <summary>
    /// Only the percent branch acts, healing by Damage times PlusValue: a vampirism of 0.1 on 120
    /// damage heals 12, clamped to [0, StartHealth].
    /// </summary>
    public void PlusHealthBonus(float PlusValue, bool InPercent, float Damage) {
        if(InPercent) {
            this.HP += Damage * PlusValue;
            this.HP = Mathf.Clamp(this.HP, 0, StartHealth);
        } else {

        }
    }

    /// <summary>
    /// Reflects a share of a hit back to this unit, for example 50 damage times 0.2 takes 10 HP.
    /// The amount is added to FatDamage and logged under the weapon's HeroID.
    /// </summary>
    public void ReturnDamage(Weapon w, float DamageValue, float Percent, bool InPercent) {
        if(InPercent) {
            this.HP -= DamageValue * Percent;
            this.FatDamage += DamageValue * Percent;
            FightController.Instance.LogDamage(w.HeroID, 0, 0,(DamageValue*Percent) , 0);
        } else {

        }
    }

    public float MaximumHP {
        get {
            return (float)this.MaxHP;
        }
    }

    public Hero GetHeroProfile() {
        return CurrentHero;
    }

    /// <summary>
    /// Goes through Health, so the team HP totals refresh. There is no clamp or death check here,
    /// because MakeDecision handles death.
    /// </summary>
    public void SpellDamage(float damage,float delay) {
        this.Health -= damage;
        UpdateHPLevel();
    }

    /// <summary>
    /// Heals only while below MaxHP and caps at MaxHP. The bar is refreshed either way.
    /// </summary>
    public void SpellHeal(float heal, float delay) {
        if(this.Health < this.MaxHP) {
            if(this.Health+heal > MaxHP) {
                this.Health = MaxHP;
            }else{
                this.Health += heal;
            }
        }
        UpdateHPLevel();
    }

    void UpdateLine() {
        HeroWeaponStats.LineID = (ObscuredInt)LineID;
        UpdateLayer();
    }

    /// <summary>
    /// Sort depth comes from screen position, y/50 plus x/10000: screen (800, 300) gives 6 + 0.08 =
    /// 6.08. Height decides the order, and x only breaks ties.
    /// </summary>
    void UpdateLayer() {
        Vector3 screenPos = FightController.CurrentCamera.WorldToScreenPoint(this.transform.position);
        float devide1 = screenPos.x/10000.0f;
        float devide2 = screenPos.y/50f;
        this.LayerZ = devide2+devide1;
        CurrentAnimation.SetAnimLayer(Direction, LayerZ);
    }



    /// <summary>
    /// AttackRange is chosen from TypeOfAttack, so TypeOfAttack must be set before this call.
    /// Example: an archer with an AttackRangeBonus of 0.25 gets 8 × 1.25 = 10. Assigning Health
    /// here also sets the MaxHP that Start reads later.
    /// </summary>
    public void SetHero(Hero h) {
        this.CurrentHero = h;
        this.HeroID = h.ID;
        if(TypeOfAttack == AttackType.Range) {
            float range = 1 + CurrentHero.AttackRangeBonus;
            AttackRange  = AttackRangeArcher * range;
        }else if(TypeOfAttack == AttackType.Meele) {
            AttackRange = AttackRangeDagger;
        }else if(TypeOfAttack == AttackType.Magic) {
            float range = 1 + CurrentHero.AttackRangeBonus;
            AttackRange = AttackRangeWizard * range;
        }else if(TypeOfAttack == AttackType.LongSword) {
            AttackRange = AttackRangePike;
        }

        this.Health = h.Health;
        return;
    }


    public void StartBattle() {
        // First decision runs immediately, then every UpdateRate seconds until the object is
        // destroyed or the invoke is cancelled.
        InvokeRepeating("MakeDecision", 0f, (float)UpdateRate);
    }

    /// <summary>
    /// Called from the animation's death-end event. It deactivates the animation object after the
    /// death clip.
    /// </summary>
    public void HideBody() {
        this.CurrentState = HeroState.Disappear;
        CurrentAnimation.gameObject.SetActive(false);        
    }

    /// <summary>
    /// Only living units are healed, and the result is capped at MaxHP.
    /// </summary>
    public void PositiveEffect(Weapon w) {
        if(this.Alive)
        {
            if(w.Heal > 0)
            {
                this.Health += w.Heal;
                if(Health > this.MaxHP) {
                    Health = (float)this.MaxHP;
                }
            }
        }
    }

    /// <summary>
    /// Zeroing Health makes the following MakeDecision take the death branch, because it requires
    /// Health above 1.
    /// </summary>
    public void MortalHit() {
        Health = 0f;
        if(HPLine != null) {
            HPLine.SetFill(0f);
            HPLine.SetOpacity(0.7f);
        }
        MakeDecision();
    }

    private float StartHealth;

    /// <summary>
    /// Resolves one incoming hit in a fixed order: dodge, shield, defence, crit, flat bonus,
    /// vampirism, mortal hit, then the damage itself. Stun, counters and cloth reflection run
    /// afterwards, even when the damage step was skipped.
    /// </summary>
    public void HitByWeapon(Weapon w) {


        if ((bool)FightController.BattlePaused) {
            return;
        }


        if (w != null) {
            // Once a delayed MortalHit is pending, later hits skip the damage step, so a doomed
            // unit cannot be killed twice or logged twice.
            if(Health>=0 && !IsInvoking("MortalHit")) {


                float CritCoef = FightController.Instance.GetCritChance(w.HeroID, ID);
                float EvadeCoef = FightController.Instance.GetDodgeChance(w.HeroID, ID);

                float rnd = UnityEngine.Random.Range(0,1f);
                float rnd1 = UnityEngine.Random.Range(0,1f);

                bool crit = false;
                bool miss = false;
                // Dodge example: with EvadeCoef 0.15, any roll below 0.15 is a miss. The arrow is
                // removed and the method returns before any stun or counter update.
                if(rnd1 < EvadeCoef) {
                    miss = true;

                    BattleInterface.Instance.ShowDamageLabel(this, MsgType.Miss,"miss");
                    MissDamage = MissDamage + w.Damage;
                    FightController.Instance.LogDamage(w.HeroID,0,w.Damage,0,0);
                    MyMiss = MyMiss + w.Damage;
                    if(w.Type == Weapon.WeaponType.Arrow) {
                        w.gameObject.SetActive(false);
                    }
                    return;
                }

                // A shield charge swallows the whole hit and returns early, so no stun or cloth
                // bonus follows it.
                if(AdditionalShield > 0) {
                    AdditionalShield -= 1;
                    return;
                }

                float damage = w.Damage;
                HeroAI AttackerAI = FightController.Instance.GetHero(w.HeroID);
                float def_close = CurrentHero.DefCloseBonus;
                float def_far = CurrentHero.DefFarBonus;

                // Defence divides damage according to the attacker's type. LongSword and Meele
                // attackers meet DefCloseBonus and all others meet DefFarBonus: 100 damage against
                // a DefCloseBonus of 0.25 becomes 100/1.25 = 80.
                float Coef = 1f;
                if(def_close>0 || def_far>0) {
                    if((AttackerAI.TypeOfAttack == AttackType.LongSword || AttackerAI.TypeOfAttack == AttackType.Meele)) {
                        Coef = 1 + def_close;
                    }else{
                        Coef = 1 + def_far;
                    }
                }

                
                // On a crit, the attacker's CritPower replaces the weapon damage before the
                // defence division.
                if(rnd < CritCoef) {
                    crit = true;
                    if(AttackerAI != null) {
                        Hero heroProfile = AttackerAI.GetHeroProfile();
                        damage = heroProfile.CritPower;
                    }
                    damage = damage/Coef;
                } else {
                    damage = damage/Coef;
                }

                // The flat bonus is added after the division, so defence does not reduce it.
                if(AttackerAI.CurrentHero.AbsoluteDamageBonus > 0) {
                    damage += AttackerAI.CurrentHero.AbsoluteDamageBonus;
                }

                // Vampirism heals the attacker by a percentage of the damage computed so far,
                // before the mortal-hit override and the integer truncation.
                if(AttackerAI.CurrentHero.Vampirism>0 && AttackerAI.CurrentHero.Health > 0) {
                    
                    AttackerAI.PlusHealthBonus(AttackerAI.CurrentHero.Vampirism, true, damage);

                }

                bool mh = false;
                // Setting damage to Health + 1 guarantees the lethal branch below.
                if(AttackerAI.CurrentHero.MortalHitChance > 0f && UnityEngine.Random.value <= AttackerAI.CurrentHero.MortalHitChance) {
                    damage = Health + 1;
                    mh = true;
                }

                // Damage is truncated toward zero: 79.9 becomes 79.
                int idmg = (int)damage;

                // On a lethal hit, Health is not lowered right away unless it is a mortal hit.
                // MortalHit runs after MortalHitDelay instead. Both the log and DamageTaken record
                // the health that was left, not the raw damage.
                if(Health - idmg <= 0) {
                    float left = Health;
                    if(!mh) {
                        Invoke("MortalHit", (float)MortalHitDelay);
                    }else{
                        Health = 0f;
                        MortalHit();
                    }
                    FightController.Instance.LogDamage(w.HeroID,left,0,0,0);
                    this.DamageTaken = this.DamageTaken + left;
                } else {
                    Health -= idmg;
                    FightController.Instance.LogDamage(w.HeroID,idmg,0,0,0);
                    DamageTaken = DamageTaken + idmg;
                }
                UpdateHPLevel();

                if(crit)
                {
                    BattleInterface.Instance.ShowDamageLabel(this,MsgType.Crit,"crit "+idmg);
                }

            }
            // Survivors that are not already stunned can be stunned 0.1 s later by stun, arrow and
            // long-sword weapons, while magic only writes a log line. Stun itself applies the
            // cooldown.
            if(Health > 0 && CurrentState != HeroState.Stun) {

                // The roll uses this unit's EnemyStunBonus but boosts the attacker's
                // RejectionBonus, which affects the attacker's own next knockback.
                if(CurrentHero.EnemyStunBonus > 0 && UnityEngine.Random.value <= CurrentHero.EnemyStunBonus) {
                    HeroAI AttackerAI = FightController.Instance.GetHero(w.HeroID);
                    AttackerAI.RejectionBonus = 2.0f;
                }

                if(w.Type == Weapon.WeaponType.Stun) {
                    Invoke("Stun", 0.1f);
                }
                else if(w.Type == Weapon.WeaponType.Arrow) {
                    Invoke("Stun", 0.1f);
                }else if(w.Type == Weapon.WeaponType.Magic) {
                    Debug.Log("Hit By Magic");
                }else if(w.Type == Weapon.WeaponType.LongSword) {
                    Invoke("Stun", 0.1f);
                }
            }

            // Counters are split by the weapon's OwnerID (0 or not) and by whether it is magic.
            // Non-magic hits from owner 0 add a hit count and the damage.
            if(w.OwnerID == 0) {
                if(w.Type != Weapon.WeaponType.Magic) {
                    FightController.Instance.IncreaseCounter(1, 1.0f);
                    FightController.Instance.IncreaseCounter(2, w.Damage);
                } else {
                    FightController.Instance.IncreaseCounter(3, w.Damage);
                }
            }

            if(w.OwnerID != 0) {
                if(w.Type != Weapon.WeaponType.Magic) {
                    FightController.Instance.IncreaseCounter(4, 1.0f);
                } else {
                    FightController.Instance.IncreaseCounter(5, w.Damage);
                }
            }
            // Arrows are single use, so each one is deactivated once it has hit.
            if(w.Type == Weapon.WeaponType.Arrow) {
                w.gameObject.SetActive(false);
            }

            // Bonus when hit a character
            if(Health > 0) {
                // Cloth bonuses of a surviving target act on the attacker. Percent entries with id
                // 6 or 10 reflect a share of w.Damage, and flat ones subtract HP. Flat entries
                // with id 2 register periodic damage on the attacker once per source hero.
                HeroAI attacker = FightController.Instance.GetHero(w.HeroID);
                int[] clothesId = new int[] { 
                    6,
                    10,
                    11,
                    2
                };
                for(int y = 0; y < clothesId.Length; y++) {
                    if(this.CurrentHero.ClothBonuses.ContainsKey(clothesId[y])) {
                        for(int i = 0; i < this.CurrentHero.ClothBonuses[clothesId[y]].Count; i++) {
                            if(clothesId[y] == 6 || clothesId[y] == 10) {
                                if(CurrentHero.ClothBonuses[clothesId[y]][i].InPersent == true) {
                                    attacker.ReturnDamage(w, w.Damage, this.CurrentHero.ClothBonuses[clothesId[y]][i].BonusValue, true);
                                } else {
                                    attacker.MinusHealthBonus(CurrentHero.ClothBonuses[clothesId[y]][i].BonusValue, false);
                                }
                            }
                            if(clothesId[y] == 2) {
                                if(CurrentHero.ClothBonuses[clothesId[y]][i].InPersent == false) {
                                    if(!attacker.UnitKickDamage.ContainsKey(this.CurrentHero.ID)) {
                                        attacker.UnitKickDamage.Add(this.CurrentHero.ID, CurrentHero.ClothBonuses[clothesId[y]][i].BonusValue);
                                    }
                                } 
                            }
                        }
                    }
                }
            }
        }
    }

    public void UpdateHPLevel() {
        // A fill of 1 means full health against MaxHP, and setting an opacity makes the bar
        // visible after its initial 0.
        float fill = Health/(float)MaxHP;
        if(HPLine != null) {
            HPLine.SetFill(fill);
            HPLine.SetOpacity(0.7f);
        }
    }

    /// <summary>
    /// Only the x axis counts. With no enemy the result is 10, which HeroRun compares against this
    /// unit's AttackRange.
    /// </summary>
    public float GetRangeToEnemy() {
        if(CurrentEnemy)  {
            return Mathf.Abs(transform.localPosition.x - CurrentEnemy.transform.localPosition.x);
        }
        return 10f;
    }

    private void HeroRun() {
        ShiftLine = false;
        tempPosition = transform.localPosition;
        
        float x = 0f;
        float y = 0f;

        // A unit facing +x advances only when the enemy is ahead and at least MinAttackRange away,
        // and otherwise retreats. Example: at x 0 with the enemy at 1.5 and MinAttackRange 2.4, it
        // runs toward -x.
        int runDirection = 1;
        bool reverse = false;
        if(Direction == 1) {
            
            bool pass = false;
            if(transform.localPosition.x < CurrentEnemy.transform.localPosition.x) {
                if(Mathf.Abs(transform.localPosition.x - CurrentEnemy.transform.localPosition.x)>=MinAttackRange) {
                    runDirection = 1;
                    pass = true;
                }
            }

            if(!pass) {
                runDirection = -1;
                reverse = true;
            }


        } else if(Direction == -1) {
            
            bool pass = false;
            if(transform.localPosition.x > CurrentEnemy.transform.localPosition.x) {
                if(Mathf.Abs(transform.localPosition.x - CurrentEnemy.transform.localPosition.x)>=MinAttackRange) {
                    pass = true;
                    runDirection = -1;
                }
            }

            if(!pass) {
                runDirection = 1;
                reverse = true;
            }

        }


        // While retreating, isInAtackRange returns false, so the unit keeps backing off instead of
        // preparing to attack.
        ReverseRun = reverse;


        float xdist = Mathf.Abs(CurrentEnemy.transform.localPosition.x - transform.localPosition.x);

        // An ally ahead on the same line that is preparing or shooting forces a line change, so
        // units do not stack on one spot.
        HeroAI Friend = FightController.Instance.FindFriendOnLine(this, 1f, this.MinYDist, true);
        bool ChangeLine = false;
        if(Friend != null) {
            if(Friend.CurrentState == HeroState.Prepare || Friend.CurrentState == HeroState.Shoot) {
                ChangeLine = true;
            }
        }

        // Horizontal step per FixedUpdate is 0.1 × Speed, so 0.03 units at Speed 0.3. The unit
        // moves only while out of range or retreating.
        if(xdist > (float)AttackRange || reverse) {
    	    x = 0.1f * (float)Speed * runDirection;
        }

        // Vertical target: the enemy's line height, or an offset of sublineShift on the near side
        // when the enemy is already engaged or a line change is forced. On the same line, decision
        // picks the side.
        if(!CanHitFromThisLine(CurrentEnemy.LineID) || ChangeLine) {

            float TargetHeight = FightController.Instance.GetLinePos(CurrentEnemy.LineID);
            if(CurrentEnemy.GetRangeToEnemy() < AttackRange || ChangeLine) {
                if(CurrentEnemy.LineID > LineID) {
                   TargetHeight = FightController.Instance.GetLinePos(CurrentEnemy.LineID) - sublineShift;
                } else if(CurrentEnemy.LineID < LineID) {
                   TargetHeight = FightController.Instance.GetLinePos(CurrentEnemy.LineID) + sublineShift;
                } else {
                    if((float)decision < 0.5f) {
                        TargetHeight = FightController.Instance.GetLinePos(CurrentEnemy.LineID) - sublineShift;
                    } else {
                       TargetHeight = FightController.Instance.GetLinePos(CurrentEnemy.LineID) + sublineShift;
                    }
                }
            }

            float curHeight = transform.localPosition.y;
            bool finish = false;


            // Vertical speed is half the horizontal speed, so 0.015 per step at Speed 0.3. The
            // last step is trimmed to land exactly on TargetHeight and sets finish.
            if(TargetHeight > curHeight) {
                y = 0.1f * (float)Speed * 0.5f;
                if(curHeight+y>= TargetHeight) {
                    y = TargetHeight - curHeight;
                    finish = true;
                }
            } else if(TargetHeight < curHeight) {
                y = -0.1f * (float)Speed * 0.5f;
                if(curHeight+y<= TargetHeight) {
                    y = TargetHeight - curHeight;
                    finish = true;
                }
            } 

            // Only on arrival does the unit adopt the enemy's LineID. Once on that line, the y
            // position snaps straight to TargetHeight.
            if(LineID != CurrentEnemy.LineID) {
                tempPosition.y += y;
                if(finish) {
                    LineID = CurrentEnemy.LineID;
                    UpdateLine();
                }
            } else {
                tempPosition.y = TargetHeight;
            }
            ShiftLine = true;
        }
        
        tempPosition.x += x;
        transform.localPosition = tempPosition;

        // Depth and the weapon's LineID are refreshed every step, because the screen position
        // changes as the unit moves.
        UpdateLine();
    }

    /// <summary>
    /// PreviousState is saved only when the unit is not already paused, so a second pause does not
    /// overwrite it. Unpausing returns to Wait, unless the unit is dying or gone, and then
    /// re-evaluates at once.
    /// </summary>
    public void SetPause(bool value) {
        if(value == true) {
            if(CurrentState != HeroState.Pause) {
                PreviousState = CurrentState;
            }
            CurrentState = HeroState.Pause;
            CurrentAnimation.PauseAnim();
        } else {
            if(PreviousState == HeroState.Pause) {
                PreviousState = HeroState.Wait;
            }
            if(CurrentState != HeroState.Dying && CurrentState != HeroState.Disappear) {
                CurrentState = HeroState.Wait;
            }
            CurrentAnimation.ResumeAnim();
            MakeDecision();
        }
    }

    void FixedUpdate() {
        if(this.CurrentState == HeroState.Pause) {
            return;
        }
        if ((bool)FightController.BattlePaused) {
            return;
        }
        if(CurrentState == HeroState.Run) {
           HeroRun();
        } else if(CurrentState == HeroState.Stun && StunRange != 0f && jump_lerp<=1f) {

            // Knockback arc: x = JumpInit.x + StunRange × t and y = JumpInit.y + sin(πt) ×
            // jump_height, with t going from 0 to 1. Example: StunRange -2 at t 0.5 gives an x
            // offset of -1.
            float t = (float)jump_lerp * Mathf.PI;
            float newV = (Mathf.Sin ( t ) * (float)jump_height);

            tempPosition = transform.localPosition;
            tempPosition.y = JumpInit.y + newV;

            tempPosition.x = JumpInit.x + StunRange*jump_lerp;

            transform.localPosition = tempPosition;
        }
    }

    /// <summary>
    /// If the animation was caught mid-attack, the unit returns to Prepare, so it can shoot without
    /// preparing again. While IsFreezeing is set, the animation stays frozen.
    /// </summary>
    public void EndStun() {
        if(CurrentState == HeroState.Stun) {
            if(!IsFreezeing) {
                CurrentAnimation.UnFreeze();
            }
            if(CurrentAnimation.State == AnimationState.Prepare || CurrentAnimation.State == AnimationState.Shoot || CurrentAnimation.State == AnimationState.Shoot2) {
                CurrentState = HeroState.Prepare;
            } else {
                CurrentState = HeroState.Wait;
            }
            MakeDecision();
        }
    }

    /// <summary>
    /// Stun's GoKit tween animates this property by the name "Jump", so both the name and its
    /// public access matter.
    /// </summary>
    public float Jump {
        get {
            return (float)jump_lerp;
        }
        set{
            jump_lerp = value;
        }
    }

    /// <summary>
    /// Fired by the animation's shoot start. The attack lands after ShootTime divided by the clip's
    /// timeScale: 0.444 s at a timeScale of 2 gives about 0.222 s.
    /// </summary>
    private void AttackStart() {
        AttackCount++;
        if(this.Alive) {
            if(CurrentState == HeroState.Shoot || CurrentState == HeroState.Prepare) {
                float delay = ShootTime/CurrentAnimation.HeroAnimation.timeScale;
                Invoke("Attack", delay);
            }
        }
    }


    /// <summary>
    /// Turns on the attached weapon for 0.1 s. Random.Range(1,4) on ints yields 1 to 3, which picks
    /// the sound variant by BasicType.
    /// </summary>
    private void MeeleAttack() {
        if(PhysicalWeapon != null) {
            PhysicalWeapon.EnableWeapon();
            Invoke("DisableWeapon", 0.1f);
            
            if(CurrentHero.BasicType == 3) {
                int rnd = UnityEngine.Random.Range(1,4);
                BattleStorage.Instance.PlaySound("DaggerSound"+rnd);
            } else if(CurrentHero.BasicType == 1) {
                int rnd = UnityEngine.Random.Range(1,4);
                BattleStorage.Instance.PlaySound("SwordSound" + rnd);
            } else if(CurrentHero.BasicType == 2) {
                int rnd = UnityEngine.Random.Range(1,4);
                BattleStorage.Instance.PlaySound("AxeSound" + rnd);
            }
        }
    }
    private void LongSwordAttack() {
        if(PhysicalWeapon != null) {
            PhysicalWeapon.EnableWeapon();
            Invoke("DisableWeapon", 0.1f);
        }
    }

    /// <summary>
    /// Attack runs after a delay, so alive status and fight end are checked again at the moment it
    /// fires.
    /// </summary>
    private void Attack() {
        if ((bool)FightController.BattlePaused) {
            return;
        }
        if(Alive && FightController.Instance.IsFinished() == false) {
            if(TypeOfAttack == AttackType.Range) {
                RangeAttack();
            } else if(TypeOfAttack == AttackType.Meele) {
                MeeleAttack();
            }else if(TypeOfAttack == AttackType.LongSword) {
                LongSwordAttack();
            } else if(TypeOfAttack == AttackType.Magic) {
                MagicAttack();
            }
        }
    }

    private void DisableWeapon() {
        if(PhysicalWeapon != null) {
            PhysicalWeapon.DisableWeapon();
        }
    }

    private void MagicAttack() {
        if(WeaponObject != null && WeaponPlace != null) {

            // The projectile is placed at WeaponPlace with z forced to 0, and it carries this
            // unit's shared WeaponStat.
            GameObject N = GameObject.Instantiate(WeaponObject, WeaponPlace.transform.position, WeaponObject.transform.localRotation);
            N.transform.position = new Vector3(WeaponPlace.transform.position.x, WeaponPlace.transform.position.y, 0f);
            N.transform.localScale = WeaponObject.transform.localScale;
            N.GetComponent<Weapon>().SetStats(HeroWeaponStats);

            Vector2 normal = Vector2.zero;
            float angle = 0f;

            if(CurrentEnemy != null) {
                // Aims from WeaponPlace to the enemy plus RangeTargetCorrection, then normalizes
                // the result, so only the direction is passed on. v is +1 for team 0 and -1
                // otherwise.
                Vector2 EnemyDir = new Vector2(CurrentEnemy.transform.position.x+RangeTargetCorrection.x - WeaponPlace.transform.position.x,CurrentEnemy.transform.position.y+RangeTargetCorrection.y - WeaponPlace.transform.position.y);
                EnemyDir.Normalize();
                normal = EnemyDir;
                if(Direction == 1) {
                    angle = Vector2.Angle(Vector2.down, EnemyDir);
                } else {
                    angle = Vector2.Angle(-EnemyDir, Vector2.down);
                    angle += 180;
                }
            }

            float v = 1f;
            if(TeamID == 0) {
                v = 1f;
            } else {
                v = -1f;
            }
                    
            N.GetComponent<MagicBall>().SetParameters(v,normal,2f);
            N.GetComponent<MagicBall>().SetOwner((int)TeamID, ID);

        }
    }

    private void RangeAttack() {
        if(WeaponObject != null && WeaponPlace != null) {
            // Random.Range(1,3) on ints yields 1 or 2.
            int rnd = UnityEngine.Random.Range(1,3);
            BattleStorage.Instance.PlaySound("ArcherSound"+rnd);
            GameObject N = GameObject.Instantiate(WeaponObject, WeaponPlace.transform.position, WeaponObject.transform.localRotation); 
            N.transform.position = new Vector3(WeaponPlace.transform.position.x, WeaponPlace.transform.position.y, 0f);
            N.transform.localScale = WeaponObject.transform.localScale;
            N.GetComponent<Weapon>().SetStats(HeroWeaponStats);
            Vector2 normal = Vector2.zero;    
            float angle = 0f;

            if(CurrentEnemy != null) {
                
                // Ranged aim goes from this unit's own position to the enemy's, with no height
                // correction. Vector2.Angle is unsigned (0 to 180°), and units facing -x add 180.
                // A target straight ahead of team 0, direction (1,0), gives 90°.
                Vector2 EnemyDir = new Vector2(CurrentEnemy.transform.position.x - transform.position.x,CurrentEnemy.transform.position.y - transform.position.y);
                EnemyDir.Normalize();
                normal = EnemyDir;
                if(Direction == 1) {
                    angle = Vector2.Angle(Vector2.down, EnemyDir);
                } else {
                    angle = Vector2.Angle(-EnemyDir, Vector2.down);
                    angle += 180;
                }
            }

            float v = 1f;
            if(TeamID == 0) {
                v = 1f;
                Quaternion targetRotation = Quaternion.identity;
                targetRotation.eulerAngles = new Vector3(0,0, angle);
                N.transform.localRotation = targetRotation;
            } else {
                v = -1f;
                Quaternion targetRotation = Quaternion.identity;
                targetRotation.eulerAngles = new Vector3(0,0, angle);
                N.transform.localRotation = targetRotation;
            }
                    
            N.GetComponent<Arrow>().SetParameters(v,normal,2f);
            N.GetComponent<Arrow>().SetOwner((int)TeamID, ID);

        }
    }


    /// <summary>
    /// Every unit except a dying one is put into Wait, both as a state and as an animation.
    /// </summary>
    public void StopOnBattleEnd() {
        if(CurrentState != HeroState.Dying) {
            CurrentState = HeroState.Wait;
            CurrentAnimation.SetState(AnimationState.Wait); 
        }
    }

    /// <summary>
    /// Maps CurrentState to an animation and calls SetState only when the two differ. In Shoot,
    /// ShootType 1 selects Shoot2, and Stun leaves the frozen animation as it is.
    /// </summary>
    private void MakeAction() {
        if(this.CurrentState == HeroState.Pause) {
            return;
        }
        if ((bool)FightController.BattlePaused) {
            return;
        }
        if(this.CurrentState == HeroState.Wait) {
            if(CurrentAnimation.State != AnimationState.Wait) {
                CurrentAnimation.SetState(AnimationState.Wait);
            }
            return;
        } else if(CurrentState == HeroState.Run) {
            if(CurrentAnimation.State != AnimationState.Run) {
                CurrentAnimation.SetState(AnimationState.Run);
            }
            return;
        }else if(CurrentState == HeroState.Shoot) {
            if(ShootType == 0) {
                if(CurrentAnimation.State != AnimationState.Shoot) {
                    CurrentAnimation.SetState(AnimationState.Shoot);
                }
            } else if(ShootType == 1) {
                if(CurrentAnimation.State != AnimationState.Shoot2) {
                    CurrentAnimation.SetState(AnimationState.Shoot2);
                }
            }
            return;
        } else if(CurrentState == HeroState.Prepare) {
            if(CurrentAnimation.State != AnimationState.Prepare) {
                CurrentAnimation.SetState(AnimationState.Prepare);
            }
            return;
        }else if(CurrentState == HeroState.Dying) {
            if(CurrentAnimation.State != AnimationState.Death) {
                CurrentAnimation.SetState(AnimationState.Death);
            }
            return;
        } else if(CurrentState == HeroState.Disappear) {
            if(CurrentAnimation.State != AnimationState.Disappear) {
                CurrentAnimation.SetState(AnimationState.Disappear);
            }
            return;
        } else if(CurrentState == HeroState.Stun) {
            return;
        }
    }



    /// <summary>
    /// Fired by the animation at the end of preparing. The next MakeDecision then moves Prepare to
    /// Shoot.
    /// </summary>
    private void PrepareFinished() {
        IsPrepared = true;
        MakeDecision();
    }

    private bool CanHitFromThisLine(int lineID) {
        if(TypeOfAttack == AttackType.Magic) {
            if(Mathf.Abs(LineID-lineID)<=1) {
                return true;
            }
        } else {
            if(lineID == LineID) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Called on a timer and after events. States move Run/Wait → Prepare → (once prepared) Shoot,
    /// and back to Run when the enemy is out of range or on the wrong line. A stunned unit keeps
    /// its state.
    /// </summary>
    private void MakeDecision() {
        if(FightController.FightStarted == false || CurrentState == HeroState.Pause || FightController.Instance.IsFinished() == true || (bool)FightController.BattlePaused) {
            return;
        }
        // A unit counts as alive only above 1 HP, so any Health at or below 1 leads to the death
        // branch.
        if(Health > 1) {

            if(CurrentState != HeroState.Stun) {
                if(LookForEnemy()) {


                    if(isInAtackRange(CurrentEnemy) && CanHitFromThisLine(CurrentEnemy.LineID)) {
                        

                        if(CurrentState == HeroState.Run || CurrentState == HeroState.Wait) {
                            if(CurrentState != HeroState.Prepare) 
                            {   
                                IsPrepared = false;
                            }
                            CurrentState = HeroState.Prepare;
                        } else if(CurrentState == HeroState.Prepare && IsPrepared == true) {
                            if(TypeOfAttack == AttackType.Range) {
                                ShootType = 1;
                            } else {
                                ShootType = 0;
                            }

                            CurrentState = HeroState.Shoot;
                        }


                    } else {
                        CurrentState = HeroState.Run;
                    }
                } else {
                    CurrentState = HeroState.Wait;                    
                }
            }
        } else if(CurrentState != HeroState.Stun && Alive == true) {
            

            // Alive makes the death branch run only once. A pending Attack is cancelled, and
            // disabling the collider stops further hits.
            Alive = false;
            CancelInvoke("Attack");
            CurrentState = HeroState.Dying;

            if(TeamID == 1) {
                MainController.LastBattleKills++;
            }else if(TeamID == 0) {
                MainController.KillsMyHeroes++;
            }

            if(CurrentHero.Gender == Hero.HeroGender.Female) {
                int rnd=UnityEngine.Random.Range(1,7);
                BattleStorage.Instance.PlaySound("DeathFemale"+rnd);
            }else{
                int rnd=UnityEngine.Random.Range(1,4);
                BattleStorage.Instance.PlaySound("DeathMale"+rnd);
            }

            BoxCollider2D box = GetComponentInChildren<BoxCollider2D>();
            if(box != null) {
                box.enabled = false;
            }

            FightController.Instance.CheckBattleFinish();
        }
        MakeAction();
    }

    

    private void Stun() {
        if(CurrentState != HeroState.Stun) {

            // Cooldown: a stun at time 10.0 blocks any new stun until after 10.25. LastStunTime is
            // updated even when the unit is dead.
            if(Time.time - LastStunTime <= StunTime) {
                return;
            }

            LastStunTime = Time.time;

            if(!Alive) {
                return;
            }

            if(CurrentAnimation.CurrentClass == 5) {
                Debug.Log("Start Stun" + Time.time);
            }

            // Knockback pushes team 0 toward -x and other teams toward +x by RejectionRange ×
            // RejectionBonus, so 2 × 2 = 4 when boosted. It is zeroed when it would cross a bound.
            float rangeIncrease = RejectionRange*RejectionBonus;
            if(RejectionBonus > 1) {
                RejectionBonus = 1;
            }
            if(this.TeamID == 0) {
                if(this.transform.localPosition.x - rangeIncrease > LeftBound) {
                    StunRange = -rangeIncrease;
                } else {
                    StunRange = 0f;
                }
            } else {
                if(this.transform.localPosition.x + rangeIncrease < RightBound) {
                    StunRange = rangeIncrease;
                } else {
                    StunRange = 0f;
                }
            }

            // Jump is reset before the tween starts, so FixedUpdate begins the arc at JumpInit.
            // With no knockback, the unit only freezes in place.
            Jump = 0f;
            CurrentState = HeroState.Stun;
            CurrentAnimation.FreezeAnim();
            JumpInit = this.gameObject.transform.localPosition;
            if(StunRange != 0f) {
                GoTweenConfig jumpconfig = new GoTweenConfig()
                                .floatProp("Jump", 1, false)
                                .setEaseType(GoEaseType.Linear);
                var tween = Go.to(this, StunTime, jumpconfig);
            }
            // EndStun restores a normal state after StunTime, the same time the tween takes.
            Invoke("EndStun", StunTime);
        }
    }

    /// <summary>
    /// These spell hooks only drive the animation, and each End call unfreezes it.
    /// </summary>
    public void StartLighting() {
        CurrentAnimation.LightingSpell();
    }

    public void EndLighting() {
        CurrentAnimation.UnFreeze();
    }

    public void StartArrowWall() {
        CurrentAnimation.ArrowSpell();
    }

    public void EndArrowWall() {
        CurrentAnimation.UnFreeze();
    }

    public void StartFreeze() {
        CurrentAnimation.FreezeSpell();
    }

    public void EndFreeze() {
        CurrentAnimation.UnFreeze();
    }

    public void AfterDeath() {
    }

    /// <summary>
    /// Only the x distance counts, and a retreating unit never reports the enemy as in range.
    /// </summary>
    public bool isInAtackRange(HeroAI hero) {
        float dist = Mathf.Abs(hero.transform.localPosition.x - transform.localPosition.x);
        if(!ReverseRun && dist <= AttackRange) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// FindClosestEnemy decides the target. A dead or missing result leaves CurrentEnemy unchanged
    /// and returns false, so MakeDecision sets Wait.
    /// </summary>
    private bool LookForEnemy() {
        HeroAI N = FightController.Instance.FindClosestEnemy(this);
        if(N != null && N.Alive) {
            CurrentEnemy = N;
            TargetLine = N.LineID;            
            return true;
        } else {
            return false;
        }
    }
}
