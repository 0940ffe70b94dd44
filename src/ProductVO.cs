// A real-money product of the shop: its store id, price and contents.
[System.Serializable]
public class ProductVO
{
	public string packageName;
	public float GoldTaxHour;
	public int gold;
	public int gems;
	public int questPoints;
	public int magicDust;
	public int trainingPoint;
	public string price;
	public string currency;
}
