/*
 * A serializable science upgrade with its prerequisite upgrade, required level, price and reward,
 * plus a flag that is set once the upgrade is learned.
 */
using UnityEngine;



using CodeStage.AntiCheat.ObscuredTypes;
[System.Serializable]
public class GeneralUpgrade {
	
	public ObscuredInt ID;
	public string Name;
	public string Description;
	public ObscuredInt ReqUpgrade;
	public ObscuredInt ReqLevel;
	public ObscuredInt Price;
	public ObscuredInt BranchID;
	public int RewardType;
	public ObscuredFloat RewardValue;
	/// <summary>
	/// Starts false. LearnThis is the only method here that sets it, and nothing here resets it.
	/// </summary>
	public ObscuredBool upgraded = false;// status
	public EffectType Effect;
	
	public GeneralUpgrade(int id, int reqid, int reqLevel, int rewardType, float rewardValue, int price, string n, string d) {
		ID = id;
		Name = n;
		Description = d;
		ReqUpgrade = reqid;
		Price = price;
		ReqLevel = reqLevel;
		RewardType = rewardType;
		RewardValue = rewardValue;
		// Effect is derived once from rewardType, so a later change to RewardType does not update
		// it.
		Effect = (EffectType)(RewardType);
	}
	
	public void LearnThis() {
		upgraded = true;
	}
}
