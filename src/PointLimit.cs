// The quest point limit that starts at a player level (BalanceController.QuestPointLimits, ascending by level).
[System.Serializable]
public class PointLimit
{
	public int Level;
	public int Limit;
}
