// A clan war region and the hourly income it gives its clan.
[System.Serializable]
public class ClanWarRegion
{
	public int ID;
	public int RealGoldIncome;
	public int RealCrystalIncome;
}
