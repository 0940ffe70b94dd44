using UnityEngine;
using System.Collections.Generic;

public class BuildingInfo {

    public int ID; //id строения
    public string Name; // имя /стандартное/для бонусной таблице
    public string Desc; // описание для бонусной таблицы

    public int GoldReward; //награда за улучшение /за устройство/ юнита
    public int CrystalReward; //награда за улучшение /за устройство/ юнита

    public int ExpReward; //награда за улучшение /за устройство/ юнита

    public int DustReward; //награда за улучшение /за устройство/ юнита

    public int QuestPoints; //получение очков заданий

    public int TrainingPoints; //колличество очков, даваемое строением

    public int BuildingCount; // колличество одинаковых построек

    public Dictionary <int, BuildingPrice> PriceList = new Dictionary<int, BuildingPrice>(); //список прайсов в зависимости от уже уставновленных таких строений
    public Dictionary<int, CityBuilding> BuildingList = new Dictionary<int, CityBuilding>(); //список построек данного типа


    public BuildingInfo () {

    }






    public void AddPrice (BuildingPrice price)
    {
        // The first price per Count wins, and later ones with the same Count are dropped silently.
        if (!PriceList.ContainsKey(price.Count))
        {
            PriceList.Add(price.Count, price);
        }
    }

    public BuildingPrice GetPrice()
    {
        int count = BuildingList.Count;
        // This returns the first tier in enumeration order whose Count covers the placed
        // buildings. With tiers 0, 2, 5 and 3 buildings it picks 5. It returns null past the last
        // tier.
        foreach (KeyValuePair<int, BuildingPrice> p in PriceList)
        {
            if (count <= p.Value.Count)
            {
                return p.Value;
            }
        }
        return null;
    }






    public void AddBuilding (CityBuilding build)
    {
        // This is keyed by city id, so a second building for the same city is ignored.
        if (!BuildingList.ContainsKey(build.CityDynamicID))
        {
            BuildingList.Add(build.CityDynamicID, build);
        }
    }

    public bool HasBuildingInCity(int dynamic_city_id, out CityBuilding building)
    {
        if (BuildingList.ContainsKey(dynamic_city_id))
        {
            building = BuildingList[dynamic_city_id];
            return true;
        } else
        {
            building = null;
            return false;
        }
        
    }

    public bool HasBuildingInCity(int dynamic_city_id)
    {
        if (BuildingList.ContainsKey(dynamic_city_id))
        {
            return true;
        }
        return false;
    }

    public int GetBuildingCount()
    {
        // This is the stored field, not BuildingList.Count, and the two are not kept in sync.
        return BuildingCount;
    }

    public int GetTotalIncome()
    {
        if (GoldReward > 0)
        {
            // Example: GoldReward 50 × 3 placed buildings = 150. A non-positive reward yields 0.
            return GoldReward * BuildingList.Count;
        }
        return 0;
    }
}
