// A clan level of the balance tables (Storage.GetClanLevel)
[System.Serializable]
public class ClanLevelInfo
{
	// experience that fills this level
	public int exp_limit;
	public int max_members;
}
