// A player in a list of other players: league members (LeagueController), clan members (ClanMember), enemies (Enemy)
[System.Serializable]
public class Member
{
	public int PlayerID;
	public string Name = string.Empty;
	// clan rank: 1 member, 2 elder, 3 co-leader, 4 leader
	public int Rank;
	public int Rating;
	// league results
	public int Wins;
	public int Losses;
	// league: 0 = the player has not fought this member yet
	public int FightPerformed;
	public UserPublicData PublicData = new UserPublicData();

	// What every player may see of another one
	[System.Serializable]
	public class UserPublicData
	{
		public string UserName = string.Empty;
		public int Level;
		public int Glory;
		public int TeamPower;
		public int TeamLevel;
		public int LeagueID;
		public int Expirience;
		public int FactionID;
	}
}
