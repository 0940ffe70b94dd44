// A hero class of a basic class branch; the names are text keys.
[System.Serializable]
public class SubClass
{
	public int ID;
	public string BasicName;
	public string ClassName;
}
