/*
 * Holds one quest's data: identity, group, text, rewards, gold and gem ranges, and state flags,
 * plus its NPC list. The constructor sets only the ID, group, name and description; the remaining
 * fields are assigned elsewhere. AddNPC appends with no duplicate check.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class Quest
{
    #region Members
    public ObscuredInt ID;
    public ObscuredInt DynamicID;
    public ObscuredInt QuestGroupID;
    public string Name;
    public string Description;
    public ObscuredInt GoldReward;
    public ObscuredInt CrystalReward;
    public ObscuredInt ExpReward;
    public ObscuredInt ReputationReward;
    public ObscuredInt QuestPoints;
    public ObscuredInt MinGold, MaxGold, MinGems, MaxGems;
    public ObscuredBool InProgress = false;
    public ObscuredBool Active = false;
    public List<NPCStat> NPCList = new List<NPCStat>();
    #endregion
    #region Constructors
    public Quest(int id, int group_id, string name, string desc)
    {
        ID = id;
        QuestGroupID = group_id;
        Name = name;
        Description = desc;
    }

    public void AddNPC(NPCStat npc)
    {
        NPCList.Add(npc);
    }
    #endregion
}
