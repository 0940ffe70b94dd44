/*
 * Holds a skill branch's upgrades keyed by their ID in an IndexedDictionary, along with
 * accumulated bonus totals for the player and the opponent. The Reset methods replace a total with
 * a new BonusEffect instead of clearing it.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class SkillBranch
{
    public ObscuredInt ID;
    public string Name;
    public string Description;
    public ObscuredInt Progress;
    public ObscuredInt NeedLevel, GroupID;
    public BonusEffect TotalEffect = new BonusEffect();
    public BonusEffect TotalEffectOpponent = new BonusEffect();
    public IndexedDictionary UpgradeList = new IndexedDictionary();

    public SkillBranch(int id, int req_level, int groupID, string n, string d)
    {
        ID = id;
        Name = n;
        Description = d;
        NeedLevel = req_level;
        GroupID = groupID;
    }

    public int GetCount()
    {
        return this.UpgradeList.Count;
    }

    public void ResetTotalEffect()
    {
        this.TotalEffect = new BonusEffect();
    }

    public void ResetOpponentEffect()
    {
        this.TotalEffectOpponent = new BonusEffect();
    }

    public SkillUpgrade getSkillOfIndex(int index)
    {
        return (SkillUpgrade) UpgradeList.ElementAtIndex(index);
    }

    /// <summary>
    /// Maps an upgrade's position to a progress step, two upgrades per step: index 0 or 1 gives 1,
    /// index 2 or 3 gives 2, and index 5 gives 3.
    /// </summary>
    public int ProgressOfSkill(int id)
    {
        int index = this.UpgradeList.IndexOf(id);
        return index / 2 + 1;
    }

    public SkillUpgrade GetSkill(int ID)
    {
        // Returns null when no upgrade has that ID.
        return this.UpgradeList.ContainsKey(ID) ? (SkillUpgrade) UpgradeList[ID] : null;
    }

    public bool HasSkill(int ID)
    {
        return this.UpgradeList.ContainsKey(ID);
    }

    public void AddSkill(SkillUpgrade upgrade)
    {
        this.UpgradeList.Add((int)upgrade.ID, upgrade);
    }
}
