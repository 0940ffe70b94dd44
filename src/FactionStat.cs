using CodeStage.AntiCheat.ObscuredTypes;

// A faction of the balance tables (BalanceController.FactionList).
[System.Serializable]
public class FactionStat
{
	public ObscuredInt ID;
}
