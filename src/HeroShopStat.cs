using CodeStage.AntiCheat.ObscuredTypes;

// A premium hire offer of the hero shop (BalanceController.HeroShopBalance; IDs 1 and 2).
[System.Serializable]
public class HeroShopStat
{
	public ObscuredInt ID;
	public ObscuredInt PriceCrystals;
}
