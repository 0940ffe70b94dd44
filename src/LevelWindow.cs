/*
 * Level-up window. Each time it is enabled it fills the level number, the gold reward and the
 * reward cards, then invokes MainController.OnLevelUP and plays the level-up sound. Cards are
 * filled in order: first the upgrades unlocked at this level, then at most one quest-point card,
 * then at most one science-type card whose level limit equals the player's level. Unused cards are
 * hidden, and the reward panel moves lower when no card is shown. StartAnimation slides the flag
 * and both chains in from offset positions.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelWindow : MonoBehaviour {

	public Text LevelLabel;
    public Text GoldLabel;

	public GameObject FlagObject;
	public GameObject Chain1;
	public GameObject Chain2;

    public List<RewardCard> CardList;


    public Sprite QuestPointIcon;
    public Sprite BattleScienceIcon;
    public Sprite GeneralScienceIcon;
    public Sprite SkillScienceIcon;
    public Sprite StatScienceIcon;

    public GameObject RewardPanel;
    private Vector3 QuestIconSize = new Vector3(1, 1, 1);
    private Vector3 ScienceIconSize = new Vector3(0.5f, 0.5f, 1);
    private Vector3 ScienceTypeSize = new Vector3(1, 1, 1);

    private Vector3 RewardPositionNormal = new Vector3(0, -33, 0);
    private Vector3 RewardPositionEmpty = new Vector3(0, -70, 0);

    /// <summary>
    /// Each Awake overwrites this, so it points to the most recently awakened window.
    /// </summary>
    public static LevelWindow Instance;
	void Awake()
	{
        Instance = this;
	}
    // Update is called once per frame
    void Update () {
	}

    void OnEnable()
    {
        UpdateWindow();

		// Invoking a delegate that has no subscribers would throw, hence the null check.
		if (MainController.OnLevelUP !=null)
		{
			MainController.OnLevelUP();
		}

        SoundController.Instance.PlaySound("LevelUp");
    }

    public void Close()
    {
        Interface.Instance.CloseLevelWindow();
    }

    public void UpdateWindow()
    {
        LevelStat stat = BalanceController.Instance.GetLevelInfo((int)Player.Instance.Level);

        LevelLabel.text = Player.Instance.Level.ToString();

        // Without level stats, the gold label keeps its previous text.
        if (stat != null)
        {
            GoldLabel.text = stat.Gold.ToString();
        }

        //Fill Info
        List<GeneralUpgrade> list = BalanceController.Instance.GetUpgradesForLevel((int)Player.Instance.Level);
        int last_index = 0;
        // quest_found and found limit the quest-point card and the science-type card to one each
        // across all cards.
        bool quest_found = false;
        bool found = false;
        int valid_blocks = 0;

        for (int i = 0; i < CardList.Count; i++)
        {
            bool valid = false;

            // Card i takes upgrade i. Upgrades beyond the number of cards are not shown.
            if (i < list.Count)
            {
                GeneralUpgrade current = list[i];
                if (current != null)
                {	
					GameObject mark = ScienceController.Instance.getUpgradeCard((int)current.ID);
					// The upgrade's icon is taken from the card object returned by
					// ScienceController and shown at half scale.
					Image icon = mark.GetComponent<UpgradeCard>().Icon;

                    GeneralScienceBranch branch = BalanceController.Instance.GetGeneralBranch((int)current.BranchID);
                    string branch_name = TextController.Instance.getText(branch.Name);
                    CardList[i].SetInfo(branch_name,  icon.sprite, ScienceIconSize);
                    CardList[i].SetVisible(true);

                    valid = true;
                }
                else
                {
                    CardList[i].SetVisible(false);
                }
            }

            // A slot without an upgrade can hold the quest-point card, which appears only if this
            // level grants new quest points.
            if (!valid && !quest_found)
            {
                int points = BalanceController.Instance.HasNewQuestPoints((int)Player.Instance.Level);

                if (points>0)
                {
                    CardList[i].SetInfo("max: " + points,  QuestPointIcon, QuestIconSize);
                    CardList[i].SetVisible(true);
                    valid = true;
                    quest_found = true;
                }
            }

            // If the slot is still free, the first science type whose level limit equals the
            // player's level is shown. Types are checked in the order Battle, General, Heroes,
            // Stats, and only one appears even if several match.
            if(!valid && !found)
            {
                int battle_limit = ScienceController.Instance.GetScienceLevelLimit(ScienceType.Battle);
                int general_limit = ScienceController.Instance.GetScienceLevelLimit(ScienceType.General);
                int heroes_limit = ScienceController.Instance.GetScienceLevelLimit(ScienceType.Heroes);
                int stats_limit = ScienceController.Instance.GetScienceLevelLimit(ScienceType.Stats);

                if(battle_limit == (int)Player.Instance.Level)
                {
                    valid = true;
                    found = true;
                    string science_name = ScienceController.Instance.GetScienceName(ScienceType.Battle);
                    CardList[i].SetInfo(science_name,  BattleScienceIcon, ScienceTypeSize);
                }
                else if(general_limit == (int)Player.Instance.Level)
                {
                    valid = true;
                    found = true;
                    string science_name = ScienceController.Instance.GetScienceName(ScienceType.General);
                    CardList[i].SetInfo(science_name,  GeneralScienceIcon, ScienceTypeSize);
                }
                else if(heroes_limit == (int)Player.Instance.Level)
                {
                    valid = true;
                    found = true;
                    string science_name = ScienceController.Instance.GetScienceName(ScienceType.Heroes);
                    CardList[i].SetInfo(science_name,  SkillScienceIcon, ScienceTypeSize);
                }
                else if(stats_limit == (int)Player.Instance.Level)
                {
                    valid = true;
                    found = true;
                    string science_name = ScienceController.Instance.GetScienceName(ScienceType.Stats);
                    CardList[i].SetInfo(science_name,  StatScienceIcon, ScienceTypeSize);
                }
            }

            // Example with 5 cards, 2 upgrades, new quest points and a Battle limit at this level:
            // cards 0 and 1 show the upgrades, card 2 shows quest points, card 3 shows Battle
            // science, and card 4 is hidden.
            if (!valid)
            {
                CardList[i].SetVisible(false);
            }
            else
            {
                CardList[i].SetVisible(true);
                valid_blocks++;
            }
        }

        // With no card shown, the reward panel moves down from y -33 to y -70.
        if(valid_blocks > 0)
        {
            RewardPanel.transform.localPosition = RewardPositionNormal;
        }
        else
        {
            RewardPanel.transform.localPosition = RewardPositionEmpty;
        }

		UpdateAchievement();
    }
	/// <summary>
	/// Go.from tweens each object from the given local position to where it sits now, over one
	/// second with a BackOut overshoot. The three tweens are started together.
	/// </summary>
	public void StartAnimation()
	{
		GoTweenChain chain = new GoTweenChain();

		Vector3[] full_path = new Vector3[]
		{
			new Vector3(0, 8, 0),
			new Vector3(0, 0, 0),
			new Vector3(0, 1.75f, 0),
			new Vector3(0, 0, 0)
		};

		GoSpline path = new GoSpline(full_path, false);
		path.closePath();

		GoTweenConfig move1 = new GoTweenConfig()
			.localPosition(new Vector3(0, 500, 0), false)
			.setEaseType(GoEaseType.BackOut);
		GoTween tween1 = Go.from(FlagObject.transform, 1.0f, move1);

		GoTweenConfig chain1 = new GoTweenConfig()
			.localPosition(new Vector3(-193.8f, 100, 0), false)
			.setEaseType(GoEaseType.BackOut);
		GoTween tween2 = Go.from(Chain1.transform, 1.0f, chain1);

		GoTweenConfig chain2 = new GoTweenConfig()
			.localPosition(new Vector3(199.1f, 490, 0), false)
			.setEaseType(GoEaseType.BackOut);
		GoTween tween3 = Go.from(Chain2.transform, 1.0f, chain2);
	}

	/// <summary>
	/// Failures from the game service are caught and only logged, so the window still finishes
	/// updating.
	/// </summary>
	private void UpdateAchievement()
	{
		try
		{
			GameServiceController._instance.manager.UpdateAchievement(AchievmentType.GREATEST);
		}
		catch(System.Exception ex)
		{
			Debug.Log("Failed Achievements");
		}
	}
}
