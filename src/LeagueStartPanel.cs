/*
 * Join screen for the current league, refreshed on every enable. It shows the league name and
 * icon, the player's portrait and glory rating, and three win slots. JoinLeague joins the league
 * type captured by the last refresh and then closes the panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeagueStartPanel : MonoBehaviour {

	public Image Record1;
	public Image Record2;
	public Image Record3;
	public Image WinIcon1;
	public Image WinIcon2;
	public Image WinIcon3;

	public Image HeroIcon;
	public Image LeagueIcon;

	public Text RatingLabel;
	public Text LeagueName;

	public int RecordState = 0;

	/// <summary>
	/// Set by UpdateWindow; JoinLeague sends this value.
	/// </summary>
	private int LeagueType = 0;

	// Use this for initialization
	void Start () {

	}

	void OnEnable()
	{
		UpdateWindow();
	}

	void Update()
	{
	}

	public void Close()
	{
		Interface.Instance.CloseLeagueJoin();
	}

	public void UpdateWindow()
	{
		LeagueType = LeagueController.CurrentLeague;

		string league_name = TextController.Instance.getText(LeagueController.Instance.CurrentLeagueInfo.Description).ToUpper();

		LeagueName.text = league_name;

		//Update Hero Icon
		Sprite mark = Storage.Instance.getProfile((int)Player.Instance.IconID);

		if (mark != null)
		{
			HeroIcon.sprite = mark;
		
		}

		LeagueStat league = BalanceController.Instance.GetLeague(LeagueController.CurrentLeague);

		mark = Storage.Instance.GetLeagueIcon((int)league.ID);

		if (mark != null)
		{
			LeagueIcon.sprite = mark;
			LeagueIcon.SetNativeSize();
		}

		RatingLabel.text = Player.Instance.Glory.ToString();

		SetButtons();

	}

	void SetButtons()
	{
		// Slot N shows its win icon once wins exceed N - 1. With 2 wins, slots 1 and 2 show wins
		// and slot 3 shows its empty record. Counts above 3 fill all three slots.
		RecordState = LeagueController.Instance.LeagueWins;

		if (RecordState > 0)
		{
			Record1.gameObject.SetActive(false);
			WinIcon1.gameObject.SetActive(true);
		}
		else
		{
			Record1.gameObject.SetActive(true);
			WinIcon1.gameObject.SetActive(false);
		}

		if (RecordState > 1)
		{
			Record2.gameObject.SetActive(false);
			WinIcon2.gameObject.SetActive(true);
		}
		else
		{
			Record2.gameObject.SetActive(true);
			WinIcon2.gameObject.SetActive(false);
		}

		if (RecordState > 2)
		{
			Record3.gameObject.SetActive(false);
			WinIcon3.gameObject.SetActive(true);
		}
		else
		{
			Record3.gameObject.SetActive(true);
			WinIcon3.gameObject.SetActive(false);
		}

	}

	public void JoinLeague()
	{
		LeagueController.Instance.JoinLeague(LeagueType);
		Close();
	}
}
