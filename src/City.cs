/*
 * Holds one map city's data, stored in ObscuredInt and ObscuredBool fields, and derives its map
 * status and building limit from that data. UpdateCity picks a BuildingStatus from three inputs:
 * whether the city is owned, whether it is under attack, and whether its prerequisite city, found
 * through WorldController, is owned. GetMaxBuildings maps CityType to a BalanceController cap.
 * IsCanBuildMore compares that cap with the building count BalanceController reports for
 * UserCityID.
 */
using UnityEngine;
using System.Collections.Generic;


using CodeStage.AntiCheat.ObscuredTypes;
[System.Serializable]

public class City {

	public ObscuredInt ID;
	public ObscuredInt UserCityID;
	public ObscuredInt GoldIncome;
	public ObscuredInt CrystalIncome;
	public ObscuredInt IslandID;
	public ObscuredInt Power;

	public string Name;
	public string Description;

	public ObscuredInt ConditionCityID;

	public ObscuredInt OccupationPrice;

	//rewards
	public ObscuredInt RewardXP;
	public ObscuredInt RewardGold;
	public ObscuredInt RewardCrystals;

	/// <summary>
	/// Backing value of CityType. It stays 0 until a value from 1 to 6 is assigned, and
	/// GetMaxBuildings treats 0 as the 1-3 tier.
	/// </summary>
	private ObscuredInt level = 0;
	public ObscuredBool Owned = false;
	public ObscuredBool UnderAttack;

	public BuildingStatus Status;

	//revolting
	public ObscuredBool UnderRevolt = false;
	public ObscuredInt RevoltTime = 0;

	public List<NPCStat> NPCList = new List<NPCStat>();

	public City() {
		Owned = false;
		UnderAttack = false;
	}


	public void SetStatus(BuildingStatus status) {
		Status = status;
	}

	public void AddNPC(NPCStat npc) {
		NPCList.Add (npc);

	}

	Vector2 initPos;
	public Vector2 Position {
		get { return initPos; }
		set {  initPos = value; }
	}

	/// <summary>
	/// Each entry adds (PrimaryStat + SecondaryStat) * Count. For example, stats 5 and 3 with Count
	/// 4 add 32. An empty list gives 0.
	/// </summary>
	public int GetNPCStatSum() {
		int sum = 0;
		foreach(NPCStat npc in NPCList) {
			int am = (int)npc.PrimaryStat + (int)npc.SecondaryStat;
			am *= (int)npc.Count;
			sum += am;
		}
		return sum;
	}

	public void UpdateCity() {

		if(Owned) {
			SetStatus(BuildingStatus.Captured);
		}
		else {

			// A city under attack shows as available even when its prerequisite city is not owned.
			if(UnderAttack) {
				SetStatus(BuildingStatus.Avaliable);
			}
			else {
				
				bool avaliable = false;

				// A ConditionCityID of 0 means the city has no prerequisite. Otherwise the city
				// stays NotAvaliable while the prerequisite is not found or not owned.
				if(ConditionCityID != 0 ) {
					City cc = WorldController.Instance.GetCity(ConditionCityID);
					if(cc != null) {
						if((bool)cc.Owned)
							avaliable = true;
					}
					
				}
				else {
					avaliable = true;
				}
				
				if(!avaliable)
					SetStatus(BuildingStatus.NotAvaliable);
				else SetStatus(BuildingStatus.Avaliable);
				}
			}

		
	}

	public int GetMaxBuildings() {
		
			// A CityType of 0, which is the value before any assignment, also falls in this tier.
			if(CityType <= 3) {
				return BalanceController.MaxBuilding1_3;
			}

			if(CityType > 3 && CityType <= 5) {
				return BalanceController.MaxBuilding4_5;
			}

			if(CityType >= 6) {
				return BalanceController.MaxBuilding6;
			}
		return BalanceController.MaxBuilding1_3;
	}

	public int GetBuildingCount() {
		return BalanceController.Instance.GetBuildingCount(UserCityID);
	}

	public bool IsCanBuildMore() {
		int allowed = GetMaxBuildings();
		int count = GetBuildingCount();

		// The check is strictly less than. With a cap of 5 and 5 buildings, no more can be built.
		if(count < allowed)
			return true;
		return false;
	}

	public int CityType {
		get { return level; }
		// Values outside 1 to 6 are ignored and the previous level is kept.
		set { if(value >= 1 && value <= 6) level = value; }
	}
}
