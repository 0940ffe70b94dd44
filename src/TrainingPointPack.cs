// A pack of training points for crystals.
[System.Serializable]
public class TrainingPointPack
{
	public int ID;
	public int Points;
	public int Price;
}
