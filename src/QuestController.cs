using UnityEngine;

// Quest helpers: the quest point timer, a faction's reputation status and its quest count.
public class QuestController : MonoBehaviour
{
	public static QuestController Instance;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	// seconds until the next quest point is generated (Player.QuestPoints adds one per QuestPointCooldown)
	public int GetQuestTimer()
	{
		int period = BalanceController.QuestPointCooldown;
		if (period <= 0)
		{
			return 0;
		}
		int passed = OnlineBuffer.ServerTime - (int)Player.Instance.QuestPointTime;
		if (passed < 0)
		{
			passed = 0;
		}
		return period - passed % period;
	}

	// the reputation status in quarters of the faction's MaxReputation
	public Enums.Reputation getReputation(int reputation, int group_id)
	{
		QuestGroup group = BalanceController.Instance.GetQuestGroup(group_id);
		int max = group != null ? (int)group.MaxReputation : 0;
		if (max <= 0)
		{
			return Enums.Reputation.Neutral;
		}
		float part = reputation / (float)max;
		if (part >= 0.75f)
		{
			return Enums.Reputation.Honorable;
		}
		if (part >= 0.5f)
		{
			return Enums.Reputation.Respect;
		}
		if (part >= 0.25f)
		{
			return Enums.Reputation.Friendly;
		}
		return Enums.Reputation.Neutral;
	}

	// the active quests of the faction
	public int getQuestCount(int group_id)
	{
		QuestGroup group = BalanceController.Instance.GetQuestGroup(group_id);
		return group != null ? group.GetQuestCount() : 0;
	}

	// the start-quest window's quest: the server takes its quest points, then its battle begins (ToQuestBattle)
	public void StartQuest(Quest quest)
	{
		OnlineBuffer.SetActiveQuest(quest);
		ServerController.Instance.StartQuest((int)quest.DynamicID);
	}

	// the battle of the active quest against its enemies (FightController finishes it with FinishQuest)
	public void ToQuestBattle()
	{
		Quest quest = OnlineBuffer.GetActiveQuest();
		MainController.CurrentBattle = BattleType.Quest;
		OnlineBuffer.Instance.LoadNPCHeroes(quest.NPCList, false);
		Interface.Instance.CloseAllWindows();
		Interface.Instance.ToBattle();
	}
}
