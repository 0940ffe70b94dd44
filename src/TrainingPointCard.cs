using UnityEngine;
using UnityEngine.UI;

// A card that sells points for crystals: it shows the amount and the price. QuestPointCard sells quest points.
public class TrainingPointCard : MonoBehaviour
{
	public Text PointsLabel;
	public Text PriceLabel;

	public int Price;

	public void SetInfo(int points, int price)
	{
		Price = price;
		PointsLabel.text = points.ToString();
		PriceLabel.text = price.ToString();
	}

	// buying is the subclass's (no training point purchase is in src)
	public virtual void Press()
	{
	}
}
