// A raid member (or rush enemy) as the raid lists show it.
[System.Serializable]
public class RushUser
{
	public int UserID;
	public string UserName;
	public string ClanName;
	public int Level;
}
