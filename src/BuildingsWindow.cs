using UnityEngine;
using UnityEngine.UI;

// Buildings of a captured city (opened by tapping it on the map) and the tax income they give
public class BuildingsWindow : MonoBehaviour
{
	public static BuildingsWindow Instance;

	public Text CityNameLabel;

	// buildings in the city / how many it may hold
	public Text BuildingCountLabel;

	// gold per hour of all buildings
	public Text IncomeLabel;

	void Awake()
	{
		Instance = this;
		// Subscribed in Awake, not OnEnable, so it still listens while hidden; UpdateTaxes then
		// does nothing.
		ServerController.OnBuildingUpdate += UpdateWindow;
	}

	void OnDestroy()
	{
		ServerController.OnBuildingUpdate -= UpdateWindow;
	}

	void OnEnable()
	{
		// Every opening redraws, for the city just tapped on the map.
		UpdateWindow();
	}

	public void UpdateWindow()
	{
		City city = WorldController.Instance.CurrentCity;
		// With no current city the labels keep their old text; only the income is refreshed.
		if (city != null)
		{
			CityNameLabel.text = TextController.Instance.getText(city.Name).ToUpper();
			BuildingCountLabel.text = city.GetBuildingCount() + "/" + city.GetMaxBuildings();
		}
		UpdateTaxes();
	}

	public void UpdateTaxes()
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		// The fraction is dropped, e.g. 12.9 shows 12.
		IncomeLabel.text = ((int)(float)MainController.TaxesPerHourBest).ToString();
	}

	// build button of a building type in the current city
	public void Build(int buildingID)
	{
		City city = WorldController.Instance.CurrentCity;
		BuildingInfo info = BalanceController.Instance.GetBuildingInfo(buildingID);
		if (city == null || info == null)
		{
			return;
		}
		// one building of a type per city, as many as the city's type allows, while the type has a price tier left
		BuildingPrice price = info.GetPrice();
		if (info.HasBuildingInCity(city.UserCityID) || !city.IsCanBuildMore() || price == null)
		{
			Interface.Instance.DebugOutToConsole(0, "No room for " + info.Name + " in " + city.Name);
			return;
		}
		// Gold is checked before crystals, so only the first shortfall is shown, e.g. price 500
		// with 320 gold shows 180.
		if (Player.Instance.Gold < price.ConditionGold)
		{
			Interface.Instance.ShowNeedResource(price.ConditionGold - Player.Instance.Gold, ResourceType.Gold);
			return;
		}
		if (Player.Instance.Crystals < price.ConditionCrystal)
		{
			Interface.Instance.ShowNeedResource(price.ConditionCrystal - Player.Instance.Crystals, ResourceType.Crystals);
			return;
		}
		// The client only checks; the window redraws when ServerController.OnBuildingUpdate fires.
		ServerController.Instance.BuildBuilding(buildingID, city.UserCityID);
	}
}
