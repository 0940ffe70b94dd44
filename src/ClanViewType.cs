// What the clan window shows: the player's own clan or another one
public enum ClanViewType
{
	MyClan,
	Preview
}
