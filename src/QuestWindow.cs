using UnityEngine;

// The quest window: the list of the fractions (FractionCard), fraction i + 1 at index i
public class QuestWindow : MemberList
{
	public static QuestWindow Instance;

	// colour of the selected fraction card
	public Color SelectedColor = new Color(1f, 0.92f, 0.016f, 1f);

	public Vector3 Top = new Vector3(0, 83, 0);
	public float CardOffset = 44f;
	public int VisibleMembers = 4;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		SetParametersVertical(Top, CardOffset, VisibleMembers);
		OnSelect += OnFractionSelect;
		UpdateList();
	}

	// a pressed fraction that is open and has quests shows its first quest in the start-quest window
	void OnFractionSelect(ListMember member)
	{
		QuestGroup group = BalanceController.Instance.GetQuestGroup(((FractionCard)member).Fraction);
		if (group != null && group.IsUnlocked() && group.GetQuestCount() > 0)
		{
			Interface.Instance.OpenStartQuest();
			StartQuestWindow.Instance.SetGroup(group);
		}
	}

	void OnEnable()
	{
		UpdateList();
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
			SetAllowPress(true);
	}

	void UpdateList()
	{
		Load(BalanceController.Instance.QuestGroupList.Count);
	}
}
