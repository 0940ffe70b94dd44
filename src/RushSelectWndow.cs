using UnityEngine;
using UnityEngine.UI;

// Window before a rush search: the player's gold against the search price
public class RushSelectWndow : MonoBehaviour
{
	public static RushSelectWndow Instance;

	public Text GoldLabel;

	public Text PriceLabel;

	// shown when the player lacks gold for the search
	public GameObject NeedGoldLabel;

	void Awake()
	{
		Instance = this;
	}

	public void SetData()
	{
		int price = OnlineBuffer.Instance.RushStatic.condition_gold_search;
		GoldLabel.text = Player.Instance.Gold.ToString();
		PriceLabel.text = price.ToString();
		// Gold equal to the price is enough: the label shows only when the gold is strictly less,
		// e.g. 499 against 500.
		NeedGoldLabel.SetActive((int)Player.Instance.Gold < price);
	}
}
