using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

// A hero (own, enemy or NPC unit). The server gives its class, rarity, level and base stats;
// the shown stats, health, attack and the battle bonuses are computed here from them,
// the balance tables (sciences, class bonuses, class tree, rarities) and the worn items.
public class Hero
{
	public enum HeroGender
	{
		Male = 1,
		Female = 2
	}

	// what GetBasicClass returns: the basic class and the text key of its name
	public class BasicClassInfo
	{
		public string Name;
	}

	#region --- Formula constants ---

	public static int HealthBase = 50;
	public static int HealthPerStrength = 10;
	public static int AttackBase = 5;
	public static float AttackPerStat = 1f;
	public static float CritMultiplier = 2f;
	public static float CritBase = 0.5f;
	public static float DodgeBase = 0.5f;
	public static float DodgeLimit = 0.5f;
	// level from which a hero without a class must choose one
	public static int SubclassLevel = 10;

	// item stat ids (Item.ItemStatID) that change the hero's stats here; HeroAI applies the others in battle
	public const int ClothAllStats = 3;
	public const int ClothStatCount = 12;

	#endregion

	public static ComparerForStars StarsComparer = new ComparerForStars();

	#region --- Server data ---

	public int ID;
	// text key of the hero's name (empty for NPC units)
	public string Name;
	public int BasicClass;
	public int HeroSubClass;
	// 1 sword, 2 axe, 3 dagger ... (HeroAttackType), also the unit picture
	public int BasicType;
	public HeroGender Gender;
	// id of the hero's rarity row (BalanceController.RarityBonuses)
	public int RarityID;
	// rarity grade 1..7 (4 and more is gold)
	public int RareLevel;
	public int Level;
	public int baseStr;
	public int baseAgil;
	public int baseInt;
	public bool isChoosen;
	public ObscuredInt RaidWave;

	#endregion

	#region --- Items ---

	// bonuses of the worn items by item stat id (InventoryItems.SetClothBonuses)
	public Dictionary<int, List<ClothBonus>> ClothBonuses = new Dictionary<int, List<ClothBonus>>();
	public List<int> MyItemIDs = new List<int>();

	#endregion

	#region --- Bonuses (UpdateBonuses) ---

	// stat sciences
	public float StrengthBonus;
	public float AgilityBonus;
	public float IntellectBonus;
	// skill sciences and class bonuses, fractions (0.1 = 10 %)
	public float DamageBonus;
	public float HealthBonus;
	public float CritChanceBonus;
	public float CritDamageBonus;
	public float Vampirism;
	public float DefCloseBonus;
	public float DefFarBonus;
	public float DodgeBonus;
	public float AtkSpeedBonus;
	public float EnemyStunBonus;
	// no table gives these; they stay as set
	public float SpeedBonus;
	public float AttackRangeBonus;
	public float AbsoluteDamageBonus;
	public float AbsoluteShieldBonus;
	public float MortalHitChance;

	// battle coefficients (UpdateKooficients)
	public float CritKooficient;
	public float DodgeKooficient;

	#endregion

	private string fullName;

	#region --- Shown values ---

	// the hero's name in the current language; null for a unit without a name
	public string FullName
	{
		get
		{
			if (fullName == null && !string.IsNullOrEmpty(Name))
			{
				UpdateName();
			}
			return fullName;
		}
	}

	public int Strength
	{
		get { return StatValue(baseStr, StrengthBonus); }
	}

	public int Agility
	{
		get { return StatValue(baseAgil, AgilityBonus); }
	}

	public int Intellect
	{
		get { return StatValue(baseInt, IntellectBonus); }
	}

	// 1 strength, 2 agility, 3 intellect: from the class tree, else by class (melee strength, assassin and archer agility, casters intellect)
	public int PrimaryStatID
	{
		get
		{
			if (BalanceController.Instance != null)
			{
				Branch branch = BalanceController.Instance.getBranch(BasicClass);
				if (branch != null && branch.primaryStatID > 0)
				{
					return branch.primaryStatID;
				}
			}
			if (BasicClass <= 2)
			{
				return 1;
			}
			return BasicClass <= 4 ? 2 : 3;
		}
	}

	// health grows with strength
	public int Health
	{
		get { return Mathf.RoundToInt((HealthBase + Strength * HealthPerStrength) * (1f + HealthBonus)); }
	}

	// attack grows with the primary stat
	public int AttackPower
	{
		get { return Mathf.RoundToInt((AttackBase + GetParameter(PrimaryStatID) * AttackPerStat) * (1f + DamageBonus)); }
	}

	// damage of a critical hit
	public float CritPower
	{
		get { return AttackPower * (CritMultiplier + CritDamageBonus); }
	}

	public int Speed
	{
		get { return Mathf.RoundToInt(BalanceController.BasicSpeed * (1f + SpeedBonus)); }
	}

	public RareBonus RarityStats
	{
		get { return BalanceController.Instance.GetRarityBonus(RarityID); }
	}

	#endregion

	public float GetParameter(int id)
	{
		switch (id)
		{
			case 1:
				return Strength;
			case 2:
				return Agility;
			case 3:
				return Intellect;
		}
		return 0;
	}

	public int GetStatSum()
	{
		return Strength + Agility + Intellect;
	}

	// the hero's weight for the battle stars: damage times durability
	public float GetPowerHero()
	{
		return (float)AttackPower * Health;
	}

	public BasicClassInfo GetBasicClass()
	{
		BasicClassInfo info = new BasicClassInfo();
		SubClass basic = BalanceController.Instance.getSubClass(BasicClass, 0);
		info.Name = basic != null ? basic.BasicName : "Unit" + BasicType + ".Name";
		return info;
	}

	#region --- Level, rarity, class ---

	// the current rarity still lets the hero rise above this level
	public bool HasRarityToUpgrade(int level)
	{
		RareBonus rarity = RarityStats;
		return rarity == null || level < rarity.MaxLevel;
	}

	public bool IsMaxLevel()
	{
		if (Level >= BalanceController.MaxLevel)
		{
			return true;
		}
		RareBonus rarity = RarityStats;
		return rarity != null && (bool)rarity.MaxRarity && Level >= rarity.MaxLevel;
	}

	// the hero has no class yet, has reached the class level, and its class tree offers classes
	public bool IsNeedSubclass()
	{
		if (HeroSubClass != 0 || Level < SubclassLevel)
		{
			return false;
		}
		Branch branch = BalanceController.Instance.getBranch(BasicClass);
		return branch != null && branch.Classes.Count > 0;
	}

	public RareBonus GetNextRarity()
	{
		return BalanceController.Instance.GetNextRarity(RarityID);
	}

	// the level is bought on the server (the caller checked the gold); the new hero arrives with the user data
	public void BuyLevel()
	{
		ServerController.Instance.HeroLevelUp(ID);
	}

	#endregion

	#region --- Updates ---

	public void UpdateName()
	{
		fullName = string.IsNullOrEmpty(Name) ? null : TextController.Instance.getText(Name);
	}

	// takes the server's new values of the same hero; worn items stay
	public void UpdateHero(Hero h)
	{
		ID = h.ID;
		Name = h.Name;
		BasicClass = h.BasicClass;
		HeroSubClass = h.HeroSubClass;
		BasicType = h.BasicType;
		Gender = h.Gender;
		RarityID = h.RarityID;
		RareLevel = h.RareLevel;
		Level = h.Level;
		baseStr = h.baseStr;
		baseAgil = h.baseAgil;
		baseInt = h.baseInt;
		isChoosen = h.isChoosen;
		fullName = null;
		UpdateBonuses();
	}

	// the player's sciences and the class bonus of the hero's class
	public void UpdateBonuses()
	{
		DamageBonus = 0;
		HealthBonus = 0;
		CritChanceBonus = 0;
		CritDamageBonus = 0;
		Vampirism = 0;
		DefCloseBonus = 0;
		DefFarBonus = 0;
		DodgeBonus = 0;
		AtkSpeedBonus = 0;
		EnemyStunBonus = 0;

		BalanceController balance = BalanceController.Instance;

		// stat science branch 1..3 raises the stat of the same id
		StrengthBonus = StatScience(balance, 1);
		AgilityBonus = StatScience(balance, 2);
		IntellectBonus = StatScience(balance, 3);

		// skill sciences of the hero's unit group (group 0 = every unit)
		int group;
		balance.UnitGroups.TryGetValue(BasicClass, out group);
		foreach (SkillBranch branch in balance.SkillScience.Values)
		{
			if ((int)branch.GroupID == 0 || (int)branch.GroupID == group)
			{
				AddEffect(branch.TotalEffect);
			}
		}

		if (HeroSubClass != 0)
		{
			AddEffect(balance.GetClassBonus(HeroSubClass));
		}

		UpdateKooficients();
	}

	public void UpdateKooficients()
	{
		CritKooficient = CritBase;
		DodgeKooficient = DodgeBase * (1f + DodgeBonus);
	}

	public float getDodgeLimit()
	{
		return DodgeLimit * (1f + DodgeBonus);
	}

	#endregion

	#region --- Items ---

	// per item stat id 1..12: the sum of the worn items' values (SkillFilter shows ids above 7 as percents)
	public string[] GetFilterInfo()
	{
		string[] info = new string[ClothStatCount];
		for (int i = 0; i < ClothStatCount; i++)
		{
			float sum = 0;
			List<ClothBonus> list;
			if (ClothBonuses.TryGetValue(i + 1, out list))
			{
				foreach (ClothBonus bonus in list)
				{
					sum += bonus.BonusValue;
				}
			}
			info[i] = sum.ToString();
		}
		return info;
	}

	#endregion

	private int StatValue(int baseValue, float scienceBonus)
	{
		float value = baseValue + scienceBonus;
		List<ClothBonus> list;
		if (ClothBonuses.TryGetValue(ClothAllStats, out list))
		{
			foreach (ClothBonus bonus in list)
			{
				value += bonus.InPersent ? baseValue * bonus.BonusValue : bonus.BonusValue;
			}
		}
		return Mathf.RoundToInt(value);
	}

	private float StatScience(BalanceController balance, int id)
	{
		StatBranch branch = balance.GetStatBranch(id);
		return branch != null ? branch.TotalBonus : 0;
	}

	private void AddEffect(BonusEffect effect)
	{
		if (effect == null)
		{
			return;
		}
		for (int i = 0; i < effect.GetCount(); i++)
		{
			StatNode node = effect.GetEffectAtIndex(i);
			float value = node.Value;
			switch ((Enums.BonusList)(int)node.ID)
			{
				case Enums.BonusList.damage:
					DamageBonus += value;
					break;
				case Enums.BonusList.hp:
					HealthBonus += value;
					break;
				case Enums.BonusList.crit_chance_add:
					CritChanceBonus += value;
					break;
				case Enums.BonusList.crit_dmg_add:
					CritDamageBonus += value;
					break;
				case Enums.BonusList.hp_from_dmg:
					Vampirism += value;
					break;
				case Enums.BonusList.armor:
					DefFarBonus += value;
					break;
				case Enums.BonusList.shield_buff:
					DefCloseBonus += value;
					break;
				case Enums.BonusList.dodge:
					DodgeBonus += value;
					break;
				case Enums.BonusList.attack_speed:
					AtkSpeedBonus += value;
					break;
				case Enums.BonusList.thor:
					EnemyStunBonus += value;
					break;
			}
		}
	}
}
