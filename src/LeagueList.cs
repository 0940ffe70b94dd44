/*
 * Displays the standings of the league the player has joined, with its title and a find-fight
 * button. The list is rebuilt from the member count on Start, on OnEnable and whenever
 * LeagueController raises OnLeagueUpdate. Start subscribes to that event and OnDestroy
 * unsubscribes. While the window is active, FixedUpdate asks ServerController for a tournament
 * update every 20 real seconds.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LeagueList : MemberList {

	public Text LeagueTitle;
	/// <summary>
	/// Set only by the first Awake, so later instances leave it pointing at the first one.
	/// </summary>
	public static LeagueList Instance;

	private int CurrentLeague;
	private Vector3 Top = new Vector3(0, 83, 0);
	private Vector3 ListTop = new Vector3(0, 50.1f, 0);
	private float CardOffset = 44;
	private int VisibleMembers = 7;

	public GameObject FindButton;
	private float UpdateTimer = 20;

	private float LastUpdateTime = 0;
	void Awake()
	{
		if (Instance == null)
			Instance = this;
	}
	// Use this for initialization
	void Start () 
	{
		SetParametersVertical(Top, CardOffset, VisibleMembers);
		UpdateList();
		UpdateWindow();

		LeagueController.OnLeagueUpdate += OnServerUpdate;
	}

	void OnDestroy()
	{
		LeagueController.OnLeagueUpdate -= OnServerUpdate;
	}


	void OnServerUpdate()
	{
		// The event can fire while the window is hidden. The rebuild is then skipped, and OnEnable
		// catches up when the window opens again.
		if (this != null && this.gameObject.activeInHierarchy)
		{
			UpdateList();
			UpdateWindow();
		}
	}

	void OnEnable()
	{

		UpdateList();
		UpdateWindow();
		ResetList();
		

		// Restarting the clock here means the first server poll comes a full interval after the
		// window opens.
		LastUpdateTime = Time.realtimeSinceStartup;
		
	}

	void ResetList()
	{
		// Moves the list back to its top position each time the window opens.
		SlideObject.transform.localPosition = this.ListTop;
	}

	void UpdateList()
	{	
		int count = LeagueController.Instance.GetMemberCount();
		Load(count);

	}

	void FixedUpdate()
	{
		if ((Time.realtimeSinceStartup - LastUpdateTime) > this.UpdateTimer)
		{
			LastUpdateTime = Time.realtimeSinceStartup;

			ServerController.Instance.UpdateTournament();

		}
	}


	public void UpdateWindow()
	{
		// When the player has not joined a league, the window closes instead of drawing.
		if (LeagueController.Instance.isJoined())
		{
			CurrentLeague = LeagueController.CurrentLeague;
		
			//Update Title Name
			string league_name = TextController.Instance.getText(LeagueController.Instance.CurrentLeagueInfo.Description);
			LeagueTitle.text = league_name.ToUpper();

			//Update Join Status 
			if (LeagueController.TournamentState == (int)Enums.TournamentState.started)
			{
				// Find is offered only while the tournament is started and the player has battles
				// left.
				if (LeagueController.BattlesLeft > 0)
					FindButton.SetActive(true);
				else
					FindButton.SetActive(false);
			}
			else
				FindButton.SetActive(false);
		}
		else
			Close ();
	}
		

	public  void OnScroll(Vector2 dir)
	{
		OnScroll(dir, LeagueController.Instance.GetMemberCount());
	}

	public void Close()
	{
		Interface.Instance.CloseLeagueList();
	}

	public void ShowInfo()
	{
		Interface.Instance.CloseLeagueList();
		Interface.Instance.ShowLeagueInfo();

		// Opening info from here completes tutorial step 21 when the tutorial is on that step.
		if (TutorialController.InProgress && TutorialController.Step == 21)
		{
			TutorialController.Instance.FinishStep(21);

		}
	}

	public void ShowAll()
	{
		Interface.Instance.CloseLeagueList();
		Interface.Instance.OpenLeagueAll();
	}

	public void Find()
	{
		// Without a team no search is sent and only a log line is written.
		if (Player.Instance.getTeamCount() > 0)
		{

			if (LeagueController.TournamentState == (int)Enums.TournamentState.started)
			{
				ServerController.Instance.SearchLeagueFight();
			}
			else
			{
				ServerController.Instance.SearchLeagueFight();
			}
		}
		else
		{
			Debug.Log("You need team to start battle");
		}
	}
	
}
