/*
 * Building is a map marker that shows its City's status on the CityCircle component of RootObject
 * and on a tax bag icon, and sends presses to the city or buildings window. SetCity binds the city
 * and applies its status, and UpdateBuilding later re-reads that status. When a captured city can
 * still build more, SetStatus sets Change, and FixedUpdate then fades the circle from the
 * available color to the captured color over `time` seconds before stopping its rotation.
 */
using UnityEngine;

public class Building : MapObject { 

	private City CurrentCity;
	public int CityID;
	public int BuildingType;
	public GameObject RootObject;
	public GameObject BagIcon;
	private BuildingStatus CurrentStatus;
	private bool Change = false;
	private bool RootStop = false;
	/// <summary>
	/// Seconds elapsed in the fade; FixedUpdate compares it against `time`.
	/// </summary>
	private float timer = 0f;
	private float time = 2f;

	void Start()
	{
	}

	/// <summary>
	/// Must run before UpdateBuilding or OnPress can use the city, because UpdateBuilding reads
	/// CurrentCity without a null check.
	/// </summary>
	public void SetCity(City c) 
	{
		CurrentCity = c;
		CityID = (int)c.ID;
		SetStatus(CurrentCity.Status);
	}

	public void UpdateBuilding()
	{
		SetStatus(CurrentCity.Status);
	}

	public BuildingStatus getStatus()
	{
		return CurrentStatus;
	}
	
	public void SetStatus(BuildingStatus status)
	{
		CurrentStatus = status;
		CityCircle TempCircle = RootObject.GetComponent<CityCircle>();
		// Without a CityCircle on RootObject, only the bag icon below is updated.
		if(TempCircle != null)
		{
			if(status == BuildingStatus.NotAvaliable)
			{
				TempCircle.SetRotation(false);
				TempCircle.SetColor(MapController.Instance.ClosedColor);
				TempCircle.gameObject.SetActive(false);
			}

			else if(status == BuildingStatus.Avaliable)
			{
				TempCircle.SetRotation(true);
				TempCircle.SetColor(MapController.Instance.AvaliableColor);
				TempCircle.gameObject.SetActive(true);

			}
			else if(status == BuildingStatus.Captured)
			{
				TempCircle.gameObject.SetActive(true);
				// No color is set here; FixedUpdate blends it toward CapturedColor instead.
				if(CurrentCity.IsCanBuildMore())
				{
					Change = true;
					RootStop = true;
				}
				else
				{
					TempCircle.SetColor(MapController.Instance.BuildedColor);
				}

			}
			else if(status == BuildingStatus.Riot)
			{
				TempCircle.SetRotation(true);
				TempCircle.SetColor(MapController.Instance.AvaliableColor);
				TempCircle.gameObject.SetActive(true);
			}
		}

		// The bag shows only when the city is captured and the global tax flag is on.
		if(CurrentStatus == BuildingStatus.Captured && MainController.CanCollectTaxes)
		{
			BagIcon.gameObject.SetActive(true);
		}
		else
		{
			BagIcon.gameObject.SetActive(false);
		}

	}


	void FixedUpdate()
	{
		if(Change)
		{
			CityCircle TempCircle = RootObject.GetComponent<CityCircle>();
			if(timer <= time)
			{
				timer += Time.deltaTime;
				// Fraction of the fade done: timer 1.0 of time 2.0 gives 0.5, the midpoint between
				// the two colors.
				float counter = timer / time;
				TempCircle.SetColor(Color.Lerp(MapController.Instance.AvaliableColor,MapController.Instance.CapturedColor,counter));
			}
			else
			{
				TempCircle.SetRotation(false);
				Change = false;
			}
		}
	}
	private void UpdateInfo()
	{
		CurrentCity = WorldController.Instance.GetCity(CityID);
	}

	private void UpdatePosition()
	{
		transform.localPosition = CurrentCity.Position;
	}

	public override void OnPress()
	{
		if(CurrentCity != null)
		{
			LogController.Log("City:" + CurrentCity.Name, LogController.LogType.Info);
			WorldController.Instance.SetCurrentCity(CurrentCity);
			// Unowned cities open the city window, plus a siege notice if attacked; owned ones
			// open the buildings window.
			if(!CurrentCity.Owned)
			{
				Interface.Instance.OpenCityWindow();
				if(CurrentCity.UnderAttack)
				{
					OnlineBuffer.SetCityUnderSiege(CurrentCity);
				}
			}
			else
			{
				Interface.Instance.OpenBuildingsWindow();
			}
		}
	}
}
