using CodeStage.AntiCheat.ObscuredTypes;

// A battle science branch (one per spell, IDs 1..4): its levels, the learnt level and the chosen variant.
[System.Serializable]
public class BattleScienceBranch
{
	public ObscuredInt BranchID;
	public ObscuredInt Level = 1;
	public ObscuredInt Choice = 1;
	public IndexedDictionary SkillList = new IndexedDictionary();

	public void AddSkill(BattleScienceSkill skill)
	{
		SkillList.Add((int)skill.ID, skill);
	}

	public BattleScienceSkill GetSkill(int id)
	{
		if (SkillList.ContainsKey(id))
		{
			return (BattleScienceSkill)SkillList[id];
		}
		return null;
	}

	public bool HasSkill(int id)
	{
		return SkillList.ContainsKey(id);
	}

	public BattleScienceSkill GetSkillByIndex(int index)
	{
		return (BattleScienceSkill)SkillList.ElementAtIndex(index);
	}
}
