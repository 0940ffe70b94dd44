using UnityEngine;
using UnityEngine.UI;

// Rush: attacking other players for gold. Holds the prices shown in the rush windows
public class RushController : MonoBehaviour
{
	public static RushController Instance;

	// gold price of searching a victim
	public Text searchCost;

	// gold price of skipping the found victim
	public Text skipCost;

	void Awake()
	{
		Instance = this;
	}

	public void SetPrice(string price)
	{
		searchCost.text = price;
	}
}
