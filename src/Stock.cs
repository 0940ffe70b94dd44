/*
 * Shows a limited-time offer button with a countdown and can open the offer window automatically.
 * UpdateStock reads the last offer from the online buffer, finds its data by one-based stock ID
 * and marks it loaded. FixedUpdate then refreshes the timer once a second. The offer ends at the
 * player's register time plus the offer's finish time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class Stock : MonoBehaviour
{
	public Text buttonText;

	public GameObject StockButton;

	public static Stock Instance = null;

	stockData data;

	float lastTime = 0f;

	public static string TimerText;

	/// <summary>
	/// FixedUpdate only updates the timer once UpdateStock has set this.
	/// </summary>
	public static bool StockLoaded = false;

	void Awake () {
		Instance = this;
	}

	public void UpdateStock()
	{
		if (OnlineBuffer.StockAvaliable) {
			stockInfo info = OnlineBuffer.Instance.LastStock;

			StockButton.SetActive (true);

			StockLoaded = true;

			// stockId is one-based, so ID 1 reads element 0.
			data = ServerController.Instance.StockData [info.stockId - 1];

			int RegTime = Player.Instance.GetRegisterTime ();
			// Auto-opens after one second only when the player has a fraction, no tutorial is
			// running, the interface mode is 0 and the offer has not ended.
			if (Player.FractionID > 0 && !TutorialEngine.Instance.InProgress && Interface.InterfaceMode == 0 && OnlineBuffer.ServerTime < (RegTime + data.GetFinishTime ())) {
				Invoke ("OpenShares", 1f);
			}
		} else {
			StockButton.SetActive (false);
		}

		// Items are created one second later whether or not an offer exists.
		Invoke("LoadItems", 1f);
	}

	void LoadItems()
	{
		InventoryItems.Instance.ItemsCreate();
	}

	public void OpenShares()
	{
		stockData data = ServerController.Instance.StockData [OnlineBuffer.Instance.LastStock.stockId - 1];
		// Passes whether the offer's heroLevel is zero.
		Interface.Instance.OpenSharesWindow (data.heroLevel == 0);
	}

	public void BuyStock ()
	{
		stockInfo	info = OnlineBuffer.Instance.LastStock;

		var prod = ShopController.Instance.GetActionItem(info.stockId);
		if (prod != null)
		{
			ShopController.Instance.BuyItem(prod.packageName);
		}	
	}

	public void Close()
	{
		Interface.Instance.CloseSharesWindow();
	}

	public void CloseButton()
	{
		StockButton.SetActive (false);
	}

	void FixedUpdate()
	{
		// FixedUpdate runs many times per second, and lastTime limits the timer update to about
		// once a second.
		if (Time.time - lastTime >= 1f)
		{
			lastTime = Time.time;

			if (OnlineBuffer.StockAvaliable) {

				if (StockLoaded) {
					int RegTime = Player.Instance.GetRegisterTime ();

					if (OnlineBuffer.Instance.StockInfo [0] != null) {
						if (data != null) {
							if (OnlineBuffer.ServerTime < (RegTime + data.GetFinishTime ())) {
								// Seconds left are formatted as hh:mm:ss, e.g. 3725 gives
								// "01:02:05". Hours use TotalHours, so 27 hours shows "27" rather
								// than wrapping at a day.
								double TimeLeft = RegTime + data.GetFinishTime () - OnlineBuffer.ServerTime;
								if (TimeLeft < 0)
									TimeLeft = 0;
								TimeSpan t = TimeSpan.FromSeconds (TimeLeft);

								string hour = ((int)t.TotalHours).ToString ();
								string min = t.Minutes.ToString();
								string sec = t.Seconds.ToString();

								if (t.TotalHours < 10)
									hour = "0" + ((int)t.TotalHours).ToString ();

								if (t.Minutes < 10)
									min = "0" + t.Minutes.ToString();

								if (t.Seconds < 10)
									sec = "0" + t.Seconds.ToString();

								TimerText = hour + ":" + min + ":" + sec;

								buttonText.text = TimerText;
								StockButton.SetActive (true);
							} else {
								// Once the offer has ended, the button is hidden.
								StockButton.SetActive (false);
							}
						}
					}
				}
			}
		}

	}
}
