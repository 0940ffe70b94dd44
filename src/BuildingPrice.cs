/*
 * Price tier that BuildingInfo.GetPrice picks by how many buildings already exist.
 */
using UnityEngine;

public class BuildingPrice {
    public int ID;

    public int BuildingID;
    public int Count;
    public int ConditionGold;
    public int ConditionCrystal;

    public BuildingPrice () {

    }
}
