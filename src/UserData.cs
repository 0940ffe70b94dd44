/*
 * Holds the player's account values as plain public fields with no logic of its own, so whatever
 * deserializes the server's data writes straight into them and other code reads them directly.
 */
using System.Collections.Generic;

// The user's data as the server sends it (OnlineBuffer.CurrentUserData, the object Player.MyData points to).
[System.Serializable]
public class UserData
{
	public int id;
	public string name;
	public int gold;
	public int gems;
	public int training_points;
	public int maxTrainingPoints;
	public int quest_points;
	public int magic_dust;
	public int level;
	public int exp;
	public int trophies;
	public int faction_id;
	public int league_id;
	public int island_id;
	public int TeamSlots;
	public int TeamPower;
	public int TeamLevel;
	public int RushStatistic;
	public int SiegesWon;
	public int HeroesConsumed;
	public int RushWeek;
	public int RushShieldTime;
	public int RushCooldown;
	public int personalRaidPoints;
	public int clanRaidPoints;
	public int register_timestamp;
	public int last_login_timestamp;
	public int last_clan_tax_timestamp;
	public int last_quest_timestamp;
	public int last_event_timestamp;
	public int last_quest_points_timestamp;
	public int last_tax_timestamp;
	public int clan_war_timestamp;
	public int lastWatchVideoTime;
	/// <summary>
	/// Starts as an empty list rather than null, so code that reads the heroes before any data has
	/// been filled in can loop over it without a null check.
	/// </summary>
	public List<Hero> HeroesList = new List<Hero>();
}
