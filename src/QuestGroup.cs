/*
 * Holds a quest group's quests and reputation and lets callers browse its active quests.
 * GetQuestCount rebuilds ActiveQuest from each quest's Active flag. GetFirst, GetNext and GetPrev
 * walk that ID list cyclically, so GetQuestCount has to run before them. RefreshActive clears the
 * flags and the list together, and unlocking depends on another group reaching its reputation cap.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class QuestGroup
{
    #region Members
    public ObscuredInt ID;
    public ObscuredInt requiredGroupID;
    public string Name;
    public string Description;
    public ObscuredInt MaxReputation;
    public ObscuredInt Reputation;
    public ObscuredInt DynamicID, GenerationMin, GenerationMax;
    public ObscuredInt AvaliableCount = 0;
    public ObscuredBool Active = false;
    public List<int> ActiveQuest = new List<int>();
    public List<Quest> QuestList = new List<Quest>();
    #endregion

    #region Constructors
    public QuestGroup(int id, int reqID, int maxRep, string name, string description)
    {
        ID = id;
        requiredGroupID = reqID;
        Name = name;
        Description = description;
        MaxReputation = maxRep;
    }

    public void AddQuest(Quest quest)
    {
        QuestList.Add(quest);
    }
    #endregion

    #region Functions
    /// <summary>
    /// Needs a non-empty ActiveQuest; with no active quest the list indexer throws.
    /// </summary>
    public Quest GetFirst()
    {
        return this.getQuest(ActiveQuest[0]);
    }

    /// <summary>
    /// Example: with ActiveQuest [4, 7, 9], key 7 gives 9, and key 9 runs past the end and wraps to
    /// 4. A key that is not in the list gives the first quest.
    /// </summary>
    public Quest GetNext(int key)
    {
        int ind = ActiveQuest.IndexOf(key);
        int nextind = ((ind >= 0) ? (ind + 1) : 0);
        return (nextind < ActiveQuest.Count) ? this.getQuest(ActiveQuest[nextind]) : this.getQuest(ActiveQuest[0]);
    }

    /// <summary>
    /// Example: with ActiveQuest [4, 7, 9], key 4 wraps to 9. A key that is not in the list also
    /// gives the last quest.
    /// </summary>
    public Quest GetPrev(int key)
    {
        int ind = ActiveQuest.IndexOf(key);
        int prevind = ((ind >= 0) ? (ind - 1) : -1);
        return (prevind >= 0) ? this.getQuest(ActiveQuest[prevind]) : this.getQuest(ActiveQuest[ActiveQuest.Count - 1]);
    }

    public Quest getQuest(int id)
    {
        int i = IndexOfQuest(id);
        return i < 0 ? null : QuestList[i];
    }

    private int IndexOfQuest(int id)
    {
        foreach (Quest q in QuestList)
        {
            if (q.ID == id)
            {
                return QuestList.IndexOf(q);
            }
        }

        return -1;
    }

    /// <summary>
    /// Always starts from a new empty ActiveQuest. An inactive group returns 0 and leaves
    /// AvaliableCount at its previous value.
    /// </summary>
    public int GetQuestCount()
    {
        this.ActiveQuest = new List<int>();
        if (!Active) return 0;
        AvaliableCount = 0;
        foreach (Quest q in QuestList)
        {
            if (q.Active)
            {
                AvaliableCount++;
                this.ActiveQuest.Add((int)q.ID);
            }
        }
        return AvaliableCount;
    }

    /// <summary>
    /// Clears the Active flag on every listed quest before emptying the list, so a later
    /// GetQuestCount finds none.
    /// </summary>
    public void RefreshActive()
    {
        foreach (var item in this.ActiveQuest)
        {
            Quest q = getQuest(item);
            if (q != null)
                q.Active = false;
        }

        ActiveQuest.Clear();
    }

    /// <summary>
    /// Zero and negative amounts are ignored, and the value is not capped at MaxReputation.
    /// </summary>
    public void addReputation(int amount)
    {
        if (amount > 0)
        {
            Reputation += amount;
        }
    }

    /// <summary>
    /// A requiredGroupID of 0 or less means the group is always unlocked. Otherwise the required
    /// group must exist and be complete.
    /// </summary>
    public bool IsUnlocked()
    {
        bool unlocked = false;

        if ((int)requiredGroupID > 0)
        {
            QuestGroup required = BalanceController.Instance.GetQuestGroup(requiredGroupID);
            if (required != null && required.isComplete())
            {
                unlocked = true;
            }
        }
        else
        {
            unlocked = true;
        }

        return unlocked;
    }

    public bool isComplete()
    {
        if (Reputation >= MaxReputation)
        {
            return true;
        }

        return false;
    }
    #endregion
}
