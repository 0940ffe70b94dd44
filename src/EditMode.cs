// Panels of the clan member menu (ClanAdminButtons)
public enum EditMode
{
	Simple,
	Admin,
	Elder
}
