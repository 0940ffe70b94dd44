using UnityEngine;
using UnityEngine.UI;

// The start-quest window (Interface.OpenStartQuest): a quest of the chosen fraction with its rewards and
// quest point price; the arrow shows the fraction's next quest, the start button begins the quest's battle.
public class StartQuestWindow : MonoBehaviour
{
	public static StartQuestWindow Instance;

	public Text NameLabel;
	public Text DescriptionLabel;
	public Text GoldLabel;
	public Text CrystalLabel;
	public Text ExpLabel;
	public Text ReputationLabel;
	public Text PointsLabel;
	public Image Icon;

	private QuestGroup group;
	private Quest quest;

	void Awake()
	{
		Instance = this;
	}

	// shows the fraction's first quest on offer
	public void SetGroup(QuestGroup questGroup)
	{
		group = questGroup;
		group.GetQuestCount();
		quest = group.GetFirst();
		UpdateWindow();
	}

	public Quest GetQuest()
	{
		return quest;
	}

	// the fraction's next quest, after the last one the first again
	public void Next()
	{
		quest = group.GetNext((int)quest.ID);
		UpdateWindow();
	}

	public void UpdateWindow()
	{
		NameLabel.text = TextController.Instance.getText(quest.Name);
		DescriptionLabel.text = TextController.Instance.getText(quest.Description);
		GoldLabel.text = quest.GoldReward.ToString();
		CrystalLabel.text = quest.CrystalReward.ToString();
		ExpLabel.text = quest.ExpReward.ToString();
		ReputationLabel.text = quest.ReputationReward.ToString();
		PointsLabel.text = quest.QuestPoints.ToString();
		Sprite sprite = Storage.Instance.GetQuestGroupIcon((int)group.ID);
		if (sprite != null)
		{
			Icon.sprite = sprite;
		}
	}

	// the start button: with enough quest points the quest's battle begins, else the need-resource window
	public void StartQuest()
	{
		int points = Player.Instance.QuestPoints;
		if (points < (int)quest.QuestPoints)
		{
			Interface.Instance.ShowNeedResource((int)quest.QuestPoints - points, ResourceType.QuestPoints);
			return;
		}
		QuestController.Instance.StartQuest(quest);
	}
}
