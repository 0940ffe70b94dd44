// The public data of another player (the current PVP / rush enemy).
[System.Serializable]
public class PublicUser
{
	public int UserID;
	public string UserName;
	public int FactionID;
}
