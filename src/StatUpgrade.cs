using CodeStage.AntiCheat.ObscuredTypes;

// One level of a stat science branch and the bonus it adds.
[System.Serializable]
public class StatUpgrade
{
	/// <summary>
	/// ObscuredInt keeps the value encrypted in memory and converts implicitly to and from int.
	/// </summary>
	public ObscuredInt ID;
	public float BonusValue;
}
