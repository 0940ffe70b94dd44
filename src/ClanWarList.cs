/*
 * Runs the clan war screen: a scrolling list of both clans' members, plus each side's progress
 * bar, name and score, with the player's clan always on side 1. Enabling it redraws and asks the
 * server for fresh war data, and FixedUpdate repeats that request every 10 seconds while active.
 * ClanWarController's data event triggers the redraw. Rows reach ShowProfileButton through the
 * static Instance, and opening the enemy clan waits for a one-shot member update before switching
 * to the clan window.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClanWarList : MemberList {
	/// <summary>
	/// Assigned only on the first enable, so the first instance stays referenced.
	/// </summary>
	public static ClanWarList Instance;
	public Text WindowTitle;
	public GameObject ProfileButton;

	public Image Clan1Status;
	public Image Clan2Status;
	public Text Clan1Name;
	public Text Clan2Name;
	public Text Clan1Scores;
	public Text Clan2Scores;
	public Text ScoresLabel;
	public Color ColorRed;
	public Color ColorOrange;
	public Color ColorYellow;
	public Color ColorGreenLight;
	public Color ColorGreenDark;
	public GameObject BattleButton;

	ClanMember CurrentMember;
	Vector3 Top = new Vector3(0, 74f, 0);
	float CardOffset = 35.5f;
	int VisibleMembers = 8;
	float lastUpdate;

	void Start () {
		SetParametersVertical(Top, CardOffset, VisibleMembers);
		UpdateAll();
		ClanWarController.OnDataUpdate += UpdateAll;
	}
	void OnDestroy () {
		ClanWarController.OnDataUpdate -= UpdateAll;
		// Also removed here, in case the component is destroyed before the one-shot enemy member
		// update arrives.
		OnlineBuffer.OnClanMembersUpdate -= ClanUpdate;
	}
	void OnEnable () {
		if(Instance == null) Instance = this;
		UpdateAll();
		lastUpdate = Time.time;
		ServerController.Instance.UpdateClanWar();
	}
	void UpdateList () {
		int count = ClanWarController.Instance.GetMemberCount();
		Load(count);
	}
	public void ShowProfile() {
		if(CurrentMember != null) {
			Player.Instance.OpenMemberProfile(CurrentMember.PlayerID);
		}
	}
	public void ShowProfileButton(ClanMember member, Vector3 position) {
		CurrentMember = member;
		bool show = true;
		if(show){
			// Keeps the button's x, moves it to the selected row's world height, and resets z to
			// 0.
			Vector3 newPos = new Vector3(ProfileButton.transform.position.x, position.y, 0f);
			ProfileButton.transform.position = newPos;
			ProfileButton.SetActive(true);
		} else {
			ProfileButton.SetActive(false);
		}
	}
	public void HideProfileButton() {
		ProfileButton.SetActive(false);
	}
	public void UpdateAll() {
		UpdateList();
		UpdateWindow();
	}
	
	public void FixedUpdate() {
		// Uses scaled game time, so polling slows or stops with Time.timeScale.
		if(gameObject.activeInHierarchy && Time.time - lastUpdate > 10f) {
			lastUpdate = Time.time;
			ServerController.Instance.UpdateClanWar();
		}
	}
	private void ClanUpdate() {
		// Unsubscribes first, so the handler runs once per OpenEnemyClan call.
		OnlineBuffer.OnClanMembersUpdate -= ClanUpdate;
		ClanController.Instance.SetVievMode(ClanViewType.Preview);
		Interface.Instance.CloseAllWindows();
		Interface.Instance.OpenClanWindow();
	}
	
	public void UpdateWindow () {
		int count1 = ClanWarController.Instance.Clan1MemberList.Count;
		int count2 = ClanWarController.Instance.Clan2MemberList.Count;
		// Each side's maximum number of fights is all members minus one, times that side's own
		// member count. With 5 and 4 members, count is 8, so side 1 may fight 40 times and side 2
		// may fight 32 times.
		int count = count1 + count2 - 1;
		int max1 = count * count1;
		int max2 = count * count2; 
		// the player's clan is shown on side 1 (as its name and score below)
		bool mineFirst = ClanController.Instance.ClanID == ClanWarController.Instance.Clan1.ClanID;
		
		// A fill ratio of fights to maximum; for example, 10 of 40 gives 0.25, an orange bar.
		float status1 = (float)ClanWarController.Instance.Clan1Fights / (float)max1;
		SetProgress(mineFirst ? Clan1Status : Clan2Status, status1);

		float status2 = (float)ClanWarController.Instance.Clan2Fights / (float)max2;
		SetProgress(mineFirst ? Clan2Status : Clan1Status, status2);

		if(ClanWarController.Instance.Clan1!=null) {
			Clan1Name.text = ClanController.Instance.ClanID == ClanWarController.Instance.Clan1.ClanID ? ClanWarController.Instance.Clan1.Name : ClanWarController.Instance.Clan2.Name;
		}
		if(ClanWarController.Instance.Clan2!=null) {
			Clan2Name.text = ClanController.Instance.ClanID != ClanWarController.Instance.Clan1.ClanID ? ClanWarController.Instance.Clan1.Name : ClanWarController.Instance.Clan2.Name;
		}
		int score1 = ClanWarController.Instance.Clan1Score;
		int score2 = ClanWarController.Instance.Clan2Score;
		// Scores read with the player's clan first, so when the player is in Clan2 the pair is
		// reversed.
		ScoresLabel.text = ClanController.Instance.ClanID == ClanWarController.Instance.Clan1.ClanID ? string.Empty + score1 + ":" + score2 : string.Empty + score2 + ":" + score1;
		(mineFirst ? Clan1Scores : Clan2Scores).text = string.Empty + ClanWarController.Instance.Clan1Fights + " OF " + max1;
		(mineFirst ? Clan2Scores : Clan1Scores).text = string.Empty + ClanWarController.Instance.Clan2Fights + " OF " + max2;

		// Uses the same battle limit that FindOpponent checks, swapping in the disabled material
		// once the player's limit is reached.
		if(ClanWarController.Instance.GetBattlesPlayed() < ClanWarController.Instance.GetPlayerBattlesMax()) {
			BattleButton.GetComponent<Image>().material = null;
		} else {
			BattleButton.GetComponent<Image>().material = Interface.Instance.DisabledMaterial;
		}
	}

	void SetProgress(Image bar, float value) {
		bar.fillAmount = value;
		// Bands are inclusive upper bounds in steps of 0.2: 0.2 is red, 0.21 is orange and 1.0 is
		// dark green. Above 1.0, the colour is left unchanged.
		if(value<=0.2f) {
			bar.color = ColorRed;
		} else if(value <= 0.4f) {
			bar.color = ColorOrange;
		} else if(value <= 0.6f) {
			bar.color = ColorYellow;
		} else if(value <= 0.8f) {
			bar.color = ColorGreenLight;
		} else if(value <= 1.0f) {
			bar.color = ColorGreenDark;
		}
	}

	public void OnScroll(Vector2 dir) {
		OnScroll(dir, ClanWarController.Instance.GetMemberCount());
	}

	// Actions

	public void Close() {
		Interface.Instance.CloseClanWarList();
	}

	public void FindOpponent() {
		if(ClanWarController.Instance.GetBattlesPlayed() < ClanWarController.Instance.GetPlayerBattlesMax()) {
			ServerController.Instance.SearchClanWarFight();
		} else {
			string message = TextController.Instance.getText("War_Stage.4.message");
			Interface.Instance.ShowMessageWindow(MessageType.Info, message, string.Empty);
		}
	}

	public void OpenEnemyClan() {		
		// Now we need to get info about clan.
		OnlineBuffer.OnClanMembersUpdate += ClanUpdate;
		// The enemy is Clan1 when the player's clan is Clan2, and Clan2 otherwise.
		ServerController.Instance.GetClanMembers(ClanController.Instance.ClanID == ClanWarController.Instance.Clan2.ClanID ? ClanWarController.Instance.Clan1.ClanID : ClanWarController.Instance.Clan2.ClanID);
	}

	public void OpenClanMap() {
		Interface.Instance.CloseClanWarList();
		Interface.Instance.OpenClanWarMap();
	}
}
