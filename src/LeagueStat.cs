using CodeStage.AntiCheat.ObscuredTypes;

// A league of the balance tables (BalanceController.GetLeague)
[System.Serializable]
public class LeagueStat
{
	/// <summary>
	/// ObscuredInt keeps its value encoded in memory and converts to int on read.
	/// </summary>
	public ObscuredInt ID;
	// text keys
	public string Name = string.Empty;
	public string Description = string.Empty;
	// the glory range of the league
	public ObscuredInt min_rating;
	public ObscuredInt max_rating;
	// rewards of the places 1, 2, 3 and the others at the end of a tournament
	public LeagueReward Reward1 = new LeagueReward();
	public LeagueReward Reward2 = new LeagueReward();
	public LeagueReward Reward3 = new LeagueReward();
	public LeagueReward RewardOther = new LeagueReward();
	// rewards of a won and a lost league fight
	public LeagueReward FightWin = new LeagueReward();
	public LeagueReward FightLoose = new LeagueReward();
}
