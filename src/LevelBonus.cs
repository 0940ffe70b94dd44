using CodeStage.AntiCheat.ObscuredTypes;

// The gold price of a hero level of a basic class (BalanceController.LevelBonuses, key "basic_level").
[System.Serializable]
public class LevelBonus
{
	public ObscuredInt BasicClassID;
	public ObscuredInt Level;
	public ObscuredInt Price;
}
