// Team ids of battle units (compared with HeroAI.TeamID: 0 = the player's side).
public static class TeamType
{
	public const int Player = 0;
}
