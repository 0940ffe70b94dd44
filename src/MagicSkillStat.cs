using CodeStage.AntiCheat.ObscuredTypes;

// The stats of a battle spell (1 Lighting, 2 Arrows, 3 Heal, 4 IceSpell), set from the battle science.
[System.Serializable]
public class MagicSkillStat
{
	public ObscuredInt ID;
	public string Name;
	public bool Positive;
	public int CounterType;
	public float ActiveTime;
	public float CastTime;
	public int TargetNumber;
	public float Power;
	public ObscuredInt ActivationPrice;

	public MagicSkillStat(int id, float power)
	{
		ID = id;
		Power = power;
	}

	public MagicSkillStat Copy()
	{
		return (MagicSkillStat)MemberwiseClone();
	}
}
