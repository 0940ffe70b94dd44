using CodeStage.AntiCheat.ObscuredTypes;

// An enemy unit of a city, quest or event: Count units of this kind with these stats.
[System.Serializable]
public class NPCStat
{
	public ObscuredInt UnitID;
	public ObscuredInt Level;
	public ObscuredInt Rarity;
	public ObscuredInt Count;
	public ObscuredInt PrimaryStat;
	public ObscuredInt SecondaryStat;

	public NPCStat(int id, int unit_id, int level, int rarity, int count, int primary_stat, int secondary_stat, int position)
	{
		UnitID = unit_id;
		Level = level;
		Rarity = rarity;
		Count = count;
		PrimaryStat = primary_stat;
		SecondaryStat = secondary_stat;
	}
}
