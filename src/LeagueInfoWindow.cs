/*
 * Shows the current league's reward table, its name, status text, icon and countdown. Start and
 * OnEnable both reread the reward count, load that many list cards through the MemberList base and
 * refresh the header. The base's UpdateCards override then fills each card with the gold and
 * crystal reward for its rank. FixedUpdate reformats the league timer about once per real second.
 */
using UnityEngine.UI;
using UnityEngine;

public class LeagueInfoWindow : MemberList {

	public GameObject	 InfoPrefab;
	public Text LeagueLabel;
	public Text TimeLabel;
	public Text StatusText;
	public Image LeagueIcon;

	private int CurrentLeague;
	private LeagueStat CurrentLeagueStat;
	private float LastUpdateTime = 0;
	private bool Loaded	 = false;
	private int MaxCount;
	private Vector3 Top = new Vector3(-24, 83.11f, 0);
	private float Offset = 40f;
	private int Visible = 8;
	// Use this for initialization
	void Start () 
	{
		MaxCount = LeagueController.Instance.getRewardCount();
		SetParametersVertical(Top, Offset, Visible);
		UpdateList();
		UpdateWindow();
	}

	void UpdateList()
	{	
		Load(MaxCount);

	}

	void OnEnable()
	{
		MaxCount = LeagueController.Instance.getRewardCount();
		UpdateList();
		UpdateWindow();
	}

	public  void OnScroll(Vector2 dir)
	{
		// Passes the reward count as the list length, so scrolling stops at the last reward.
		OnScroll(dir, MaxCount);
	}
	
	public override void UpdateCards(int member_count)
	{

		int league = LeagueController.CurrentLeague;

		// Card i shows rank i + 1. A rank with no reward entry leaves its card holding whatever it
		// showed before.
		for(int i = 0; i < this.CardList.Count; i++)
		{
			LeagueReward reward = LeagueController.Instance.getRewardInfo(league, i + 1);

			if (reward != null)
			{
				LeagueRewardInfo card = (LeagueRewardInfo)this.CardList[i];
			
				card.SetParameters(i + 1, (int)reward.Gold, (int)reward.Crystal);
				card.UpdateInfo();
			}
		}
	}

	void FixedUpdate()
	{
		// Real time since startup is used, so the once-a-second refresh keeps going while the
		// game's time scale is changed or paused.
		if ((Time.realtimeSinceStartup - LastUpdateTime) > 1)
		{
			LastUpdateTime = Time.realtimeSinceStartup;

			//Update Timer
			int LeagueTimer = LeagueController.Instance.GetLeagueTimer();
			System.TimeSpan TimeSpan = Interface.GetTimeSpan(LeagueTimer);
			// Duration makes the span non-negative, so a timer that has gone past zero still shows
			// a positive time.
			TimeLabel.text = TimeSpan.Duration().ToString();
		}
	}

	void UpdateWindow()
	{

		CurrentLeague = LeagueController.CurrentLeague;


		string league_name = TextController.Instance.getText(LeagueController.Instance.CurrentLeagueInfo.Description);
		LeagueLabel.text = league_name.ToUpper();

		string league_text = LeagueController.Instance.GetLeagueText();
		StatusText.text = TextController.MakeEnter(league_text);

		//Update Timer
		int LeagueTimer = LeagueController.Instance.GetLeagueTimer();
		System.TimeSpan TimeSpan = Interface.GetTimeSpan(LeagueTimer);
		TimeLabel.text = TimeSpan.Duration().ToString();

		//Update Icon
		Sprite mark = Storage.Instance.GetLeagueIcon(LeagueController.CurrentLeague);

		if (mark != null)
		{
			LeagueIcon.sprite = mark;
			LeagueIcon.SetNativeSize();
		}


	}

	public void Close()
	{
		Interface.Instance.CloseLeagueInfo();
	}

	public void Back()
	{
		Interface.Instance.CloseLeagueInfo();
		Interface.Instance.ShowLeagueList();

		// Leaving through Back completes tutorial step 22 when the tutorial is on that step.
		if (TutorialController.InProgress && TutorialController.Step == 22)
		{
			TutorialController.Instance.FinishStep(22);

		}
	}

	// Update is called once per frame
	void Update () {


	
	}

}
