using System;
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
	}

	void OnEnable()
	{
		UpdateWindow();
	}

	public void UpdateWindow()
	{
		City city = WorldController.Instance.CurrentCity;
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
		IncomeLabel.text = ((int)(float)MainController.TaxesPerHourBest).ToString();
	}

	// build button of a building type in the current city
	public void Build(int buildingID)
	{
		throw new NotImplementedException("building request of ServerController");
	}

	public void Close()
	{
		Interface.Instance.CloseBuildingsWindow();
	}
}
