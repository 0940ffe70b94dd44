using CodeStage.AntiCheat.ObscuredTypes;

// A stat science branch: its upgrades in order, how many are learnt (Progress) and the bonus they sum to.
[System.Serializable]
public class StatBranch
{
	public ObscuredInt ID;
	public ObscuredInt Progress;
	public float TotalBonus;
	public float OpponentBonus;
	public IndexedDictionary UpgradeList = new IndexedDictionary();

	public void AddUpgrade(StatUpgrade upgrade)
	{
		UpgradeList.Add((int)upgrade.ID, upgrade);
	}

	public StatUpgrade GetUpgrade(int index)
	{
		return (StatUpgrade)UpgradeList.ElementAtIndex(index);
	}

	// the upgrade was learnt: the progress reaches it; false if it is not of this branch
	public bool UpdateBranchProgress(int upgrade_id)
	{
		int index = UpgradeList.IndexOf(upgrade_id);
		if (index < 0)
		{
			return false;
		}
		if (index + 1 > Progress)
		{
			Progress = index + 1;
		}
		return true;
	}
}
