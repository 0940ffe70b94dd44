// Flag ids of the sides that are not a player's faction (the players' own flags are 1..10).
public enum FractionTypes
{
	Bandits = 11,
	Players = 12
}
