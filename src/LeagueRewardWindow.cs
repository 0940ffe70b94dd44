/*
 * Shows the end-of-tournament result each time it is enabled: the player's place, rank icon, gold
 * and crystal reward, experience, and the league they go to next. Ok asks the server to finish the
 * tournament if the reward is not yet collected, then closes the window. Both showing the window
 * and collecting send a log line to the server.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LeagueRewardWindow : MonoBehaviour {

    public RewardPanel Rewards;
    public Image RankIcon;
	public Image LeagueIcon;
	public Text LeagueName;
    public Text RankText;


	public Text NextLeagueLabel;

	public Text RankNumber;
	public Text ExpLabel;

	public Image NextImage;
	public Image ButtonGrade;

    public void OnEnable()
    {

        UpdateWindow();
    }

    void UpdateWindow()
    {
		int player_id = Player.Instance.PlayerID;

		LeagueStat league = BalanceController.Instance.GetLeague(LeagueController.CurrentLeague);

		//Update Title Name
		string league_name = TextController.Instance.getText(LeagueController.Instance.CurrentLeagueInfo.Description);
		LeagueName.text = league_name.ToUpper();

		// place keeps the true position for the labels, while rank is clamped for the icon and
		// reward lookups.
		int rank = LeagueController.Instance.GetPlayerPlace(ServerController.UserID);

		int place = rank;

		RankNumber.text = place.ToString();

		// Place 9 becomes rank 4, so every place from 4 down shares one icon and one reward tier.
		if (rank > 4)
			rank = 4;

		Sprite icon = LeagueController.Instance.getRankIconBig(rank);
		if(icon != null)
		{
			RankIcon.sprite = icon;
			RankIcon.SetNativeSize();
		}

		//Fill Rewards
		LeagueReward reward = LeagueController.Instance.getRewardInfo((int)league.ID, rank);
		// The reward row is looked up by the clamped rank. Experience goes only to places 1 to 3:
		// place 1 has its own value, places 2 and 3 share one, and all other places show 0.
		if (reward != null)
		{
			Rewards.SetReward((int)reward.Gold, (int)reward.Crystal);
		}

		//EXP
		if (rank == 1)
			ExpLabel.text = BalanceController.LeagueExpPlace1.ToString();	
		else
		if (rank == 2 || rank == 3)
			ExpLabel.text = BalanceController.LeagueExpPlace2_3.ToString();	
		else
			ExpLabel.text = "0";

		//Set Button for Promotion or Demotion
		int next_league = LeagueController.Instance.getNextLeague((int)league.ID);
		LeagueStat next_league_stat = BalanceController.Instance.GetLeague(next_league);

		string nextLeagueName = TextController.Instance.getText(next_league_stat.Description);
		NextLeagueLabel.text = nextLeagueName.ToUpper();

		// A higher next league ID shows the promotion sprite and a lower one the demotion sprite.
		// The same league hides the button.
		if (next_league > (int)league.ID)
		{
			ButtonGrade.sprite = ButtonGrade.GetComponent<ButtonState>().normalSprite;
			ButtonGrade.gameObject.SetActive(true);
		}
		else
		if (next_league < (int)league.ID)
		{
			ButtonGrade.sprite = ButtonGrade.GetComponent<ButtonState>().normalAlternative;
			ButtonGrade.gameObject.SetActive(true);
		}
		else
			ButtonGrade.gameObject.SetActive(false);
		//Update Text Field
		if (rank > 0)
		{
			// The rank text is built from the unclamped place. A place of 0 or below shows "-"
			// instead.
			string rank_text = TextController.Instance.getRankText(place);
			RankText.text = rank_text.ToUpper();

		}
		else
			RankText.text = "-";

		int temp_league = (int)league.ID;
		//Update Current League Icon
		Sprite mark = Storage.Instance.GetLeagueIcon((int)league.ID);
		if(mark != null)
		{
			LeagueIcon.sprite = mark;
			LeagueIcon.SetNativeSize();
		}

		//Update Next League Icon
	

		mark = Storage.Instance.GetLeagueIcon(LeagueController.Instance.getNextLeague(temp_league));
		
		if(mark != null)
		{
			NextImage.sprite = mark;
			NextImage.SetNativeSize();
		}

		ServerController.Instance.SendLog(2, "Show League Reward:" + place, false);
    }

	public void Ok()
	{
		// Finishing is sent only while the reward is not yet collected. The window closes either
		// way.
		if (!LeagueController.RewardCollected)
		{
			ServerController.Instance.FinishTournament();

		}
        Interface.Instance.CloseLeagueReward();
		ServerController.Instance.SendLog(2, "League Reward Collected OK", false);
	}
}
