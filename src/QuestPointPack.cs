// A pack of quest points for crystals.
[System.Serializable]
public class QuestPointPack
{
	public int ID;
	public int Points;
	public int Price;
}
