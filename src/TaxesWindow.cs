using System;
using UnityEngine;
using UnityEngine.UI;

// The king's taxes: what MainController.UpdateTaxes has counted since the last collection
public class TaxesWindow : MonoBehaviour
{
	public static TaxesWindow Instance;

	// gold to collect
	public Text AmountLabel;

	// gold per hour in the current period
	public Text PerHourLabel;

	// time to the next period
	public Text TimeLabel;

	// fill of the current tax period
	public Image ProgressBar;

	void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		UpdateWindow();
	}

	public void UpdateWindow()
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		AmountLabel.text = ((int)(float)MainController.CurrentTaxesAmount).ToString();
		PerHourLabel.text = ((int)(float)MainController.TaxesPerHour).ToString();
		TimeSpan time = Interface.GetTimeSpan((int)(float)MainController.SecondsToNextPeriod);
		TimeLabel.text = time.ToString();
		ProgressBar.fillAmount = Mathf.Clamp01(MainController.TaxesProgress);
	}

	// collect button: the server adds the gold and the tax time, then MainController.ResetTaxes
	public void Collect()
	{
		ServerController.Instance.CollectTaxes();
	}
}
