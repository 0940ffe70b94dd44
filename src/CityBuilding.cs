/*
 * One placed building, stored in BuildingInfo.BuildingList under its CityDynamicID.
 */
using UnityEngine;

public class CityBuilding  {

    public int DynamicID;
    public int CityDynamicID;
    public int BuildingType;

    public CityBuilding () {

    }
}
