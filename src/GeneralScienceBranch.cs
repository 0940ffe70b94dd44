/*
 * A science branch that keeps its upgrades in insertion order, keyed by upgrade ID. Progress
 * counts how far through that order learning has reached, taken as the index of the furthest
 * upgrade plus one.
 */
using UnityEngine;



using CodeStage.AntiCheat.ObscuredTypes;
[System.Serializable]

public class GeneralScienceBranch {
	
	private IndexedDictionary UpgradeList = new IndexedDictionary();
	public ObscuredInt ID;
	
	public string Name;
	public string Description;
	public ObscuredInt Progress;
	public ObscuredInt ReqLevel;
	
	public GeneralScienceBranch(int id, string n, string d, int req_level) {
		ID = id;
		Name = n;
		Description = d;
		ReqLevel = req_level;
	}
	
	public int GetCount() {
		return UpgradeList.Count;
	}

	/// <summary>
	/// Stamps the branch ID on the upgrade before storing it. The order of AddUpgrade calls sets
	/// each upgrade's index, which TryUpdateProgress and GetUpgradeByIndex rely on.
	/// </summary>
	public void AddUpgrade(GeneralUpgrade up) {
		up.BranchID = ID;
		UpgradeList.Add((int)up.ID, up);
	}

	/// <summary>
	/// Progress only grows. Learning the upgrade at index 2 sets it to 3, and a later call for
	/// index 0 leaves it at 3.
	/// </summary>
	public void TryUpdateProgress(int skill_id) {

		int index = UpgradeList.IndexOf(skill_id);

		if(index+1 > Progress) {
			Progress = (index+1);
			}
	}

	//it is needet to present skill levels
	public GeneralUpgrade GetUpgradeByIndex (int index) {
		return (GeneralUpgrade)(UpgradeList.ElementAtIndex(index));
	}


	/// <summary>
	/// Returns null for an unknown ID instead of throwing.
	/// </summary>
	public GeneralUpgrade GetUpgrade (int ID) {
		if(UpgradeList.ContainsKey(ID))
		return (GeneralUpgrade)(UpgradeList[ID]);
			return null;
	}
}
