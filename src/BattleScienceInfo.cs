// The enemy's level and choice in one battle science branch (OnlineBuffer.GetEnemyBattleBranch).
[System.Serializable]
public class BattleScienceInfo
{
	public int Level = 1;
	public int Choose = 1;
}
