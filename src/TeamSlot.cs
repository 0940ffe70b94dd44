using CodeStage.AntiCheat.ObscuredTypes;

// A team slot to buy: its index, gold price and the level it needs.
[System.Serializable]
public class TeamSlot
{
	public ObscuredInt Index;
	public ObscuredInt NeedGold;
	public ObscuredInt NeedLevel;
}
