using CodeStage.AntiCheat.ObscuredTypes;

// A hire location of the balance tables (BalanceController.HireStats).
[System.Serializable]
public class HireStat
{
	public ObscuredInt ID;
}
