// An advanced tutorial of the player (BalanceController.advTutorial).
[System.Serializable]
public class Tutorial
{
	public int ID;
	public bool isWaitForReward;
}
