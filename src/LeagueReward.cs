using CodeStage.AntiCheat.ObscuredTypes;

// Gold and crystals of a league place or fight (LeagueStat)
[System.Serializable]
public class LeagueReward
{
	public ObscuredInt Gold;
	public ObscuredInt Crystal;
}
