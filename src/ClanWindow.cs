/*
 * Shows one clan's details and member list, either the player's own clan or a previewed one, as
 * chosen by ClanController's view mode. Members are requested from the server on enable (own clan
 * only) and every 20 seconds, and ClanController's member event redraws the header and the list.
 * Tapping a member picks an admin-button mode from the player's rights and places AdminButtons by
 * that row; the action methods then act on the member reread from ClanController. Close resets the
 * view mode to MyClan.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClanWindow : MemberList {
	public Text ClanName;
	public Text TotalPoints;
	public Text MembersLabel;
	public Text TypeLabel;
	public Text TrophiesLabel;
	public Text ClanLabel;
	public Text ExpLabel;
	public Text ThisClanLevel;
	public InputField Description;
	
	public GameObject AdminButtons;
	public GameObject EditButton;
	public GameObject LeaveButton;
	public GameObject JoinButton;
	public GameObject CreateButton;
	public GameObject RequestButton;
	public GameObject ClosedButton;
	
	public static ClanWindow Instance;
	
	bool showButtons;
	bool edited;
	/// <summary>
	/// Holds the last tapped card. getSelectedMember rereads the member at its Index, so actions
	/// use the latest data at that position.
	/// </summary>
	ListMember LastMember;
	ClanMember selectedMember;
	Vector3 Top = new Vector3(0, 83f, 0);
	float CardOffset = 44f;
	int VisibleMembers = 7;
	float LastUpdateTime;

	string[] ActiveTags = new string[] {
		"ScrollArea",
		"AdminButtons"
	};

	/// <summary>
	/// Local position of the scrolled content when the list is at its top.
	/// </summary>
	Vector3 DefautPosition = new Vector3(0, 50.1f);

	void OnEnable () {
		UpdateList();
		UpdateWindow();
		HideButtons();
		edited = false;
		ScrollToTop();
		// Previewed clans are not fetched here; the screens that open a preview send that request
		// themselves.
		if(ClanController.Instance.ViewMode == ClanViewType.MyClan && ClanController.Instance.ClanID>0) {
			ServerController.Instance.GetClanMembers(ClanController.Instance.ClanID);
		}
	}

	void Start () {
		OnSelect += OnMemberSelect;
		SetParametersVertical(Top, CardOffset, VisibleMembers);
		UpdateList();
		UpdateWindow();
		ClanController.OnMembersUpdate += OnServerUpdate;
	}
	void OnDestroy() {
		ClanController.OnMembersUpdate -= OnServerUpdate;
	}
	void FixedUpdate() {
		// Real time since startup ignores timeScale. With LastUpdateTime starting at 0, the first
		// poll can fire as soon as 20 seconds have passed since launch.
		if(Time.realtimeSinceStartup - LastUpdateTime > 20f) {
			LastUpdateTime = Time.realtimeSinceStartup;
			if(ClanController.Instance.ViewMode == ClanViewType.MyClan) {
				if(ClanController.Instance.ClanID > 0) {
					ServerController.Instance.GetClanMembers(ClanController.Instance.ClanID);
				}
			} else {
				// Preview polling only runs for a preview clan that is set and has a positive ID.
				if(ClanController.Instance.PreviewClan!=null && ClanController.Instance.PreviewClan.ClanID > 0) ServerController.Instance.GetClanMembers(ClanController.Instance.PreviewClan.ClanID);
			}
		}
	}
	void OnServerUpdate() {
		if(this!=null)
		if(gameObject.activeInHierarchy) {
			UpdateWindow();
			UpdateList();
		}
	}
	void Update() {
		if (Input.GetMouseButtonDown(0)) {
			SetAllowPress(true);
			if(!MainController.Instance.isObjectSelected(ActiveTags)) {
				HideButtons();
			}
		}
	}
	public void ScrollToTop() {
		SlideObject.transform.localPosition = DefautPosition;
	}
	public void OnScroll(Vector2 dir) {
		OnScroll(dir, ClanController.Instance.GetMemberCount());
		HideButtons();
	}	
	public void OnMemberSelect(ListMember member) {
		// A tap on a new card, or any tap while the panel is hidden, opens the panel; tapping the
		// open card again closes it.
		if(!showButtons || LastMember != member) {
			ClanMemberCard card = (ClanMemberCard)member;
			if(card != null) {
				selectedMember = card.CurrentMember;
			}
			ClanAdminButtons buttons = AdminButtons.GetComponent<ClanAdminButtons>();
			if(ClanController.Instance.ViewMode == ClanViewType.MyClan) {
				string message = string.Empty;
				// Members the player can move up or down get Elder mode, those that can only be
				// demoted get Admin, and the rest get Simple; previews always use Simple. The mode
				// must be set before ShowButtons, which positions the panel by it.
				if (ClanController.Instance.CanUpDown(selectedMember, out message)) {
					buttons.SetMode(EditMode.Elder);
				} else if (ClanController.Instance.CanDemote(selectedMember, out message)) {
					buttons.SetMode(EditMode.Admin);
				} else {
					buttons.SetMode(EditMode.Simple);
				}
			} else {
				buttons.SetMode(EditMode.Simple);
			}
			ShowButtons(member);
		} else {
			HideButtons();
		}
		LastMember = member;
	}
	public ClanMember getSelectedMember() {
		if(LastMember!=null) {
			// Returns null only while no card has been tapped.
			return ClanController.Instance.getMember(LastMember.Index);
		}
		
		return null;
	}
	
	// Actions
	
	public void OpenProfile() {
		ClanMember member = getSelectedMember();
		HideButtons();
		Player.Instance.OpenMemberProfile(member.PlayerID);
	}
	
	public void openKickWindow() {
		Interface.Instance.DemoteMemberWindow.GetComponent<KickMemberWindow>().SetData(getSelectedMember());
		Interface.Instance.OpenDemoteWindow();
	}
	
	public void Kick() {
		ClanMember member = getSelectedMember();
		string message = string.Empty;
		if(ClanController.Instance.CanKick(member, out message)) {
			// DynamicID, not PlayerID, identifies the member in kick, demote and promote requests.
			ServerController.Instance.KickClanMember(member.DynamicID);
		} else {
			Interface.Instance.ShowMessageWindow(MessageType.Info, TextController.Instance.getText(message), string.Empty);
		}
		// The confirmation window closes whether or not the kick was allowed.
		Interface.Instance.DemoteMemberWindow.SetActive(false);
		Interface.Instance.ClanWindow.GetComponent<ClanWindow>().HideButtons();
		HideButtons();
	}
	
	public void Demote() {
		ClanMember member = getSelectedMember();
		string message = string.Empty;
		if(ClanController.Instance.CanDemote(member,out message)) {
		ServerController.Instance.DemoteClanMember(member.DynamicID);
		} else {
			Interface.Instance.ShowMessageWindow(MessageType.Info, TextController.Instance.getText(message), string.Empty);
		}
		HideButtons();
	}
	
	public void Promote() {
		ClanMember member = getSelectedMember();
		string message = string.Empty;
		if(ClanController.Instance.CanPromote(member,out message)) {
			// Ranks below 3 are promoted at once, while rank 3 and above go through PromoteWindow,
			// which sends the same request on confirmation. For example, rank 2 is promoted
			// directly and rank 3 opens the window.
			if (member.Rank < 3) {
				ServerController.Instance.PromoteClanMember(member.DynamicID);
			} else {
				Interface.Instance.PromoteWindow.GetComponent<PromoteWindow>().SetData(getSelectedMember());
				Interface.Instance.OpenPromoteWindow();
			}
		} else {
			Interface.Instance.ShowMessageWindow(MessageType.Info, TextController.Instance.getText(message), string.Empty);
		}
		HideButtons();
	}
	
	void UpdateList () {
		int count = ClanController.Instance.GetMemberCount();
		Load(count);
	}
	
	public void ShowButtons(ListMember member) {
		if(member!=null) {
			showButtons = true;
			Vector3 pos = member.transform.position;
			Vector3 buttonsPos = AdminButtons.transform.position;
			buttonsPos.y = pos.y;
			AdminButtons.transform.position = buttonsPos;
			Vector3 localPos = AdminButtons.transform.localPosition;
			float bottom = GetBottomY();
			float shift = GetShift();
			// Only Admin mode repositions. Within 150 units of the bottom after the shift, the
			// panel goes to bottom + 180; with the row's shifted height at least 10 above Top.y,
			// it is held at Top.y + 50; otherwise it is raised 40. Other modes stay at the row's
			// height.
			if(AdminButtons.GetComponent<ClanAdminButtons>().GetEditMode()==EditMode.Admin) {
				if(Mathf.Abs(bottom - (member.transform.localPosition.y) - shift)<150f) {
					localPos.y = bottom + 180;
				} else if(Top.y - member.transform.localPosition.y - shift <= -10f) {
					localPos.y = Top.y + 50;
				} else {
					localPos.y += 40;
				}
			} else {
				localPos.y = localPos.y;
			}
			AdminButtons.transform.localPosition = localPos;
			AdminButtons.SetActive(true);
		}
	}
	
	public void HideButtons() {
		showButtons = false;
		AdminButtons.SetActive(false);
	}
	
	public void Search() {
		Interface.Instance.CloseClanWindow();
		Interface.Instance.OpenClanSearch();
	}
	
	void UpdateWindow () {
		ClanInfo currentClan = ClanController.Instance.getCurrentClan();
		if(ClanController.Instance.ViewMode == ClanViewType.Preview) {
			currentClan = ClanController.Instance.PreviewClan;
			ClanLabel.text = TextController.Instance.getText(Enums.LabelType.Label_Clan.ToString());
			EditButton.SetActive(false);
			LeaveButton.SetActive(false);
			CreateButton.SetActive(false);

			if(currentClan!=null) ThisClanLevel.text = currentClan.Level.ToString();
			// The join, request and closed buttons are chosen by the clan's join type only for a
			// player with no clan (an ID of 0 or below).
			if(ClanController.Instance.ClanID <= 0 && currentClan!=null) {
				JoinType jointype = currentClan.GetJoinType();
				if(jointype == JoinType.Open) {
					JoinButton.SetActive(true);
					RequestButton.SetActive(false);
					ClosedButton.SetActive(false);
				} else if(jointype == JoinType.Invitations) {
					JoinButton.SetActive(false);
					RequestButton.SetActive(true);
					ClosedButton.SetActive(false);
				} else if(jointype == JoinType.Closed) {
					JoinButton.SetActive(false);
					RequestButton.SetActive(false);
					ClosedButton.SetActive(true);
				}
			}
	
			AdminButtons.GetComponent<ClanAdminButtons>().SetMode(EditMode.Simple);

		} else {

			ClanLabel.text = TextController.Instance.getText(Enums.LabelType.Label_MyClan.ToString());
			JoinButton.SetActive(false);
			RequestButton.SetActive(false);
			ClosedButton.SetActive(false);
			if(ClanController.Instance.ClanID > 0) {
				ThisClanLevel.text = currentClan.Level.ToString();
				LeaveButton.SetActive(true);
				CreateButton.SetActive(false);
				// Only a member with CurrentRank 4 sees the edit button.
				if(ClanController.CurrentRank == 4) {
					EditButton.SetActive(true);
				} else {
					EditButton.SetActive(false);
				}
			} else {
				EditButton.SetActive(false);
				LeaveButton.SetActive(false);
				CreateButton.SetActive(true);
			}
		}


		if(currentClan!=null) {
			
			// Level data from Storage gives the experience limit and the member cap, shown as
			// current/limit. MembersLabel is blank for a clan without a positive ID.
			ClanLevelInfo currentLevel = Storage.Instance.GetClanLevel(currentClan.Level);
			if(Description!=null) Description.text = currentClan.Description;
			ClanName.text = currentClan.Name.ToUpper();
			TotalPoints.text = currentClan.Glory.ToString();
			TrophiesLabel.text = currentClan.MinGlory.ToString();
			TypeLabel.text = ClanController.Instance.GetTypeText(currentClan.GetJoinType());
			ExpLabel.text = string.Empty + currentClan.Experience + "/" + currentLevel.exp_limit;
			if(currentClan.ClanID>0) {
				MembersLabel.text = string.Empty + currentClan.MembersCount + "/" + currentLevel.max_members;
			} else {
				MembersLabel.text = string.Empty;
			}

		}
	}
	
	public void Save() {
		// Stores the description only when edited is set and the text is not empty; the field is
		// locked either way.
		if(edited && Description.text.Length > 0) {
			ClanController.Instance.Description =  Description.text;
		}
		Description.interactable = false;
	}
	
	public void Edit() {
		Close();
		Interface.Instance.ShowClanEditor();
	}
	
	public void Leave() {
		// Does nothing for a player without a clan. On success, the server is told and the window
		// closes without waiting for a reply.
		if(ClanController.Instance.ClanID > 0) {
			ClanInfo clan = ClanController.Instance.getCurrentClan();
			string message = string.Empty;
			if(ClanController.Instance.CanLeaveClan(clan,out message)) {
				ServerController.Instance.ClanLeave();
				Close();
			} else {
				Interface.Instance.ShowMessageWindow(MessageType.Info, TextController.Instance.getText(message), string.Empty);
			}
		}
	}
	public void Join() {
		// Join and SendRequest act only on a previewed clan while the player has none, after the
		// same CanJoinThisClan check.
		if(ClanController.Instance.ViewMode == ClanViewType.Preview && ClanController.Instance.ClanID <= 0) {
			ClanInfo clan = ClanController.Instance.PreviewClan;
			string message = string.Empty;
			if(ClanController.Instance.CanJoinThisClan(clan,out message)) {
				ServerController.Instance.ClanJoin(clan.ClanID);
			} else {
				Interface.Instance.ShowMessageWindow(MessageType.Info, TextController.Instance.getText(message), string.Empty);
			}
		}
	}
	public void SendRequest() {
		if (ClanController.Instance.ViewMode == ClanViewType.Preview && ClanController.Instance.ClanID <= 0) {
			ClanInfo clan = ClanController.Instance.PreviewClan;
			string message = string.Empty;
			if (ClanController.Instance.CanJoinThisClan(clan, out message)) {
				ServerController.Instance.ClanSendRequest(clan.ClanID);
			} else {
				Interface.Instance.ShowMessageWindow(MessageType.Info, TextController.Instance.getText(message), string.Empty);
			}
		}
	}
	public void EndEdit(string text) {
	}
	
	public void Close() {
		// Resetting to MyClan here makes the next opening show the player's own clan, unless a
		// caller sets Preview again.
		ClanController.Instance.SetVievMode(ClanViewType.MyClan);
		Interface.Instance.CloseClanWindow();
	}
	public void PressStats() {
		Interface.Instance.CloseClanWindow();
		Interface.Instance.OpenClanStats();
	}
}
