/*
 * Shows the clan ranking list with a floating ManageButtons panel for the tapped clan. The list is
 * reloaded from ClanController's statistic count on start, on enable, and on ClanController's
 * top-list event while the object is active. A tap stores the card's clan and toggles the panel
 * beside it, and scrolling or clicking outside the tagged areas hides it. The action methods read
 * SelectedClan and hand off to ServerController or switch windows through Interface.
 */
using UnityEngine;

public class ClanStatistics : MemberList {

	public GameObject ManageButtons;
	public GameObject ClanCreateButton;
	public GameObject ClanSimpleButton;
	ClanInfo SelectedClan;
	ListMember LastMember;
	
	bool showButtons;
	
	public Vector3 Top = new Vector3(0, 82f, 0);
	public float CardOffset = 44f;
	public int VisibleMembers = 7;
	string[] ActiveTags = new string[] {
		"ScrollArea",
		"AdminButtons"
	};

	void Start () {
		OnSelect += OnMemberSelect;
		SetParametersVertical(Top, CardOffset, VisibleMembers);
		UpdateList();
		UpdateWindow();
		ClanController.OnTopListUpdate += OnServerUpdate;
	}

	void OnEnable () {
		UpdateList();
		UpdateWindow();
		HideButtons();
		// Exactly one of the create and plain clan buttons is visible, depending on whether the
		// player already belongs to a clan.
		if(!ClanController.Joined) {
			ClanCreateButton.SetActive(true);
			ClanSimpleButton.SetActive(false);
		} else {
			ClanCreateButton.SetActive(false);
			ClanSimpleButton.SetActive(true);
		}
	}
	public void OnServerUpdate() {
		// Unity's overloaded null check skips a destroyed component that is still subscribed to
		// the static event.
		if(this!=null)
		if(gameObject.activeInHierarchy) {
			UpdateList();
			UpdateWindow();
		}
	}
	void Update() {
		if (Input.GetMouseButtonDown(0)) {
			SetAllowPress(true);
			// Clicks on the scroll area or on the panel, as judged by MainController against
			// ActiveTags, keep the panel open, and any other click hides it.
			if(!MainController.Instance.isObjectSelected(ActiveTags)) {
				HideButtons();
			}
		}
	}

	void UpdateList () {
		int count = ClanController.Instance.getStatisticCount();
		Load(count);
	}

	void UpdateWindow () {
	
	}

	public void OnMemberSelect(ListMember member) {
		ClanStatisticsCard card = (ClanStatisticsCard)member;
		SelectedClan = card.CurrentClan;
		
		if(!showButtons || LastMember != member) {
			ShowButtons(member);
		} else {
			HideButtons();
		}
		LastMember = member;
	}

	public void ShowButtons(ListMember member) {
		if(member!=null) {
			showButtons = true;
			Vector3 pos = member.transform.position;
			Vector3 buttonsPos = ManageButtons.transform.position;
			buttonsPos.y = pos.y;
			ManageButtons.transform.position = buttonsPos;
			// The panel first takes the card's world height, then its local height is adjusted.
			// Within 100 units of the bottom after the shift, it is lifted to bottom + 130. With
			// the card's shifted height at least 60 above Top.y, it is held at Top.y + 50.
			// Otherwise it is raised 20 above the card.
			Vector3 localPos = ManageButtons.transform.localPosition;
			float bottom = GetBottomY();
			float shift = GetShift();
			if(Mathf.Abs(bottom - (member.transform.localPosition.y) - shift)<100f) {
				localPos.y = bottom + 130;
			} else if(Top.y - member.transform.localPosition.y - shift <= -60f) {
				localPos.y = Top.y + 50;
			} else {
				localPos.y += 20;
			}
			ManageButtons.transform.localPosition = localPos;
			
			ManageButtons.GetComponent<ClanManageButtons>().SetState(SelectedClan);

			ManageButtons.SetActive(true);
		}
	}

	public void HideButtons() {
		showButtons = false;
		ManageButtons.SetActive(false);
	}

	public void OnScroll(Vector2 dir) {
		OnScroll(dir, ClanController.Instance.getStatisticCount());
		HideButtons();
	}
	
	// Actions

	public void Close() {
		Interface.Instance.CloseClanStats();
	}

	public void PressClan() {
		Interface.Instance.CloseClanStats();
		// The view mode is set before opening, so that ClanWindow treats the clan as the player's
		// own when enabled and fetches its members.
		ClanController.Instance.SetVievMode(ClanViewType.MyClan);
		Interface.Instance.OpenClanWindow();
	}

	public void PressSearch() {
		Interface.Instance.CloseClanStats();
		Interface.Instance.OpenClanSearch();
	}

	public void Join() {
		if(SelectedClan!=null) {
			string message = string.Empty;
			// On refusal, message holds a text key, which is logged raw and shown localized
			// through TextController.
			if(ClanController.Instance.CanJoinThisClan(SelectedClan, out message)) {
				ServerController.Instance.ClanJoin(SelectedClan.ClanID);
			} else {
				Debug.Log("Can't join this clan. Issue code: " + message);
				Interface.Instance.ShowMessageWindow(MessageType.Info, TextController.Instance.getText(message), string.Empty);
				HideButtons();
			}
		}
	}

	public void CreateClan() {
		if(Player.Instance.Gold >= BalanceController.ClanCreatePrice) {
			Close();
			Interface.Instance.ShowClanEditor();
		} else {
			Interface.Instance.ShowNeedResource(BalanceController.ClanCreatePrice, ResourceType.Gold);
		}
	}

	public void Request() {
		if (SelectedClan != null) {
			string message = string.Empty;
			if (ClanController.Instance.CanJoinThisClan(SelectedClan, out message)) {
				ServerController.Instance.ClanSendRequest(SelectedClan.ClanID);
			} else {
				Debug.Log("Can't join this clan. Issue code: " + message);
				Interface.Instance.ShowMessageWindow(MessageType.Info, TextController.Instance.getText(message), string.Empty);
				HideButtons();
			}
		}
	}
	public void ShowClan() {
		// ClanWindow only fetches members on enable in MyClan mode, so the preview's members
		// arrive through this request and its later polling.
		ServerController.Instance.GetClanMembers(SelectedClan.ClanID);
		ClanController.Instance.SetPreviewClan(SelectedClan);
		ClanController.Instance.SetVievMode(ClanViewType.Preview);
		Close();
		Interface.Instance.OpenClanWindow();
	}
}
