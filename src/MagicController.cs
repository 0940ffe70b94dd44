/*
 * Registers four spell definitions, IDs 1 to 4, in BalanceController's player and enemy tables,
 * then rewrites their targets, power, duration and price from the battle-science branch level and
 * choice of either the player or the enemy.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class MagicController : MonoBehaviour {


	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}



	public static bool MagicLoaded = false;

	public static void LoadMagicSkills () {
		MagicLoaded = true;
		MagicSkillStat MS = new MagicSkillStat (1, 10f);
		MS.Name = "Lighting";
		MS.Positive = false;
		MS.CounterType = (int)Enums.MagicType.magic;
		MS.ActiveTime = 0.6f;
		MS.CastTime = 0.1f;
		MS.TargetNumber = 1;
		BalanceController.AddMagicStat (MS);
		// The enemy table receives the result of MS.Copy() rather than MS itself.
		BalanceController.AddEnemyMagicStat (MS.Copy ());

		MS = new MagicSkillStat (2, 10f);
		MS.Name = "Arrows";
		MS.Positive = false;
		MS.CounterType = (int)Enums.MagicType.magic;
		MS.ActiveTime = 1f;
		MS.CastTime = 0.1f;
		MS.TargetNumber = 1;
		BalanceController.AddMagicStat (MS);
		BalanceController.AddEnemyMagicStat (MS.Copy ());

		MS = new MagicSkillStat (3, 10f);
		MS.Name = "Heal";
		MS.Positive = true;
		MS.CounterType = (int)Enums.MagicType.magic;
		MS.ActiveTime = 1.5f;
		MS.CastTime = 0.1f;
		MS.TargetNumber = 1;
		BalanceController.AddMagicStat (MS);
		BalanceController.AddEnemyMagicStat (MS.Copy ());

		MS = new MagicSkillStat (4, 10f);
		MS.Name = "IceSpell";
		MS.Positive = false;
		MS.CounterType = (int)Enums.MagicType.magic;
		MS.ActiveTime = 2f;
		MS.CastTime = 0.1f;
		MS.TargetNumber = 1;
		BalanceController.AddMagicStat (MS);
		BalanceController.AddEnemyMagicStat (MS.Copy ());
	}

	public static void UpdateMagicSkills (bool myskills) {
		int[] skillsArray = new int[]{1, 2, 3, 4};
		for( int i = 0; i<skillsArray.Length ; i++){
			try {
				int magicIndex = skillsArray[i];
				MagicSkillStat mstat;
				if (myskills)
					mstat = BalanceController.GetMagicStat (magicIndex);
				else
					mstat = BalanceController.GetEnemyMagicStat (magicIndex);

				// Branch i + 1 matches skill ID skillsArray[i].
				BattleScienceBranch bsb = BalanceController.Instance.GetBattleBranch(i+1);
				int level = 1;
				int choice = 1;

				if (myskills) {
					level = (int)bsb.Level;
					choice = (int)bsb.Choice;
				} else {
					BattleScienceInfo info = OnlineBuffer.Instance.GetEnemyBattleBranch (i + 1);
					level = info.Level;
					choice = info.Choose;
				}

				// Level 1 reads skill index 0. The skill table comes from the player's branch bsb
				// even when the level and choice are the enemy's.
				BattleScienceSkill bss = bsb.GetSkillByIndex ( level - 1 );
				// A choice at or below first uses Spell1 and second uses Spell2; any other choice
				// leaves the stat as it was before storing it back.
				if (choice <= (int)Enums.SkillChoice.first) {
					mstat.TargetNumber = bss.Spell1.TargetNumber;
					// The fourth skill, IceSpell, takes Damage as its ActiveTime and has Power set
					// to 0.
					if (i == 3) {
						mstat.Power = 0;
						mstat.ActiveTime = (int)bss.Spell1.Damage;
					}
					else
						mstat.Power = (int)bss.Spell1.Damage;
					mstat.ActivationPrice = bss.Spell1.ActivationPrice;
				} else if (choice == (int)Enums.SkillChoice.second) {
					mstat.TargetNumber = bss.Spell2.TargetNumber;
					if (i == 3) {
						mstat.Power = 0;
						mstat.ActiveTime = (int)bss.Spell2.Damage;
					}
					else
						mstat.Power = (int)bss.Spell2.Damage;
					mstat.ActivationPrice = bss.Spell2.ActivationPrice;
				}

				if (myskills)
					BalanceController.UpdateMagicStat (magicIndex, mstat);
				else
					BalanceController.UpdateEnemyMagicStat (magicIndex, mstat);

			} catch (System.Exception) {
				// A failure is logged and the loop goes on, so the other skills still update and
				// the failing one keeps its earlier values.
				ServerController.Instance.SendLog ((int)Enums.LogTypes.crash, "Exception updating magic skill" + i + " is my skills: "+ myskills , false);
			}
		}
	}
}
