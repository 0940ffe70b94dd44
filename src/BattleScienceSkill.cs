using CodeStage.AntiCheat.ObscuredTypes;

// A level of a battle science branch: the two spell variants the player chooses between.
[System.Serializable]
public class BattleScienceSkill
{
	public ObscuredInt ID;
	public SpellStat Spell1 = new SpellStat();
	public SpellStat Spell2 = new SpellStat();

	// what a spell variant does: its targets, damage (for IceSpell its time) and the magic it costs
	[System.Serializable]
	public class SpellStat
	{
		public int TargetNumber;
		public float Damage;
		public ObscuredInt ActivationPrice;
	}
}
