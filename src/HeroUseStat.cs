using CodeStage.AntiCheat.ObscuredTypes;

// How much a consumed hero gives: the coefficient for a rarity, a primary stat range and a level range.
[System.Serializable]
public class HeroUseStat
{
	public ObscuredInt RarityID;
	public ObscuredInt StatMin;
	public ObscuredInt StatMax;
	public ObscuredInt MinLevel;
	public ObscuredInt MaxLevel;
	public ObscuredFloat Coefficient;
}
