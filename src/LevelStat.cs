using CodeStage.AntiCheat.ObscuredTypes;

// A player level: its gold reward and the total experience that reaches it.
[System.Serializable]
public class LevelStat
{
	public ObscuredInt Level;
	public ObscuredInt Gold;
	public ObscuredInt TotalExp;
}
