using CodeStage.AntiCheat.ObscuredTypes;

// A basic hero stat of the balance tables (BalanceController.BasicStats).
[System.Serializable]
public class BasicStat
{
	public ObscuredInt ID;
}
