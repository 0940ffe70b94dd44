using CodeStage.AntiCheat.ObscuredTypes;

// A task type of the balance tables (BalanceController.TaskTypes).
[System.Serializable]
public class TaskType
{
	public ObscuredInt ID;
}
