using CodeStage.AntiCheat.ObscuredTypes;

// The attack of a unit as its weapons deal it; LineID follows the unit's battle line.
public class WeaponStat
{
	public ObscuredFloat Damage;
	public ObscuredInt LineID;

	public WeaponStat(float damage)
	{
		Damage = damage;
	}
}
