// The kind of the current battle (MainController.CurrentBattle; 0 = War, the city capture).
public enum BattleType
{
	War,
	Quest,
	Event,
	Riot,
	Attack,
	PVPLeague,
	PVPClan,
	Rush,
	PersonalRaid,
	ClanRaid,
	Debug
}
