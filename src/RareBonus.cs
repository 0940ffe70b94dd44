using CodeStage.AntiCheat.ObscuredTypes;

// A hero rarity of a basic class: the level it allows, the price to reach it and whether it is the last one.
[System.Serializable]
public class RareBonus
{
	public ObscuredInt RariryID;
	public ObscuredInt BasicClassID;
	public ObscuredInt RarityType;
	public ObscuredBool MaxRarity;
	public int MaxLevel;
	public int Price;
	public string RarityName;
}
