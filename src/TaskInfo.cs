using CodeStage.AntiCheat.ObscuredTypes;

// A task of the player (quest log): its type, the level it needs, its progress (1 = done) and whether it was rewarded.
[System.Serializable]
public class TaskInfo
{
	public ObscuredInt ID;
	public int TypeID;
	public ObscuredInt ConditionLevel;
	public ObscuredBool IsRewarded;
	public ObscuredFloat ProgressProcent;
}
