/*
 * Drives the clan search screen. It fills the filter inputs with defaults, picks a starting
 * country from the current language, sends search requests to ServerController, and redraws the
 * scrolling result list when ClanController raises OnSearchUpdate. Selecting a result row stores
 * its clan and shows a floating set of manage buttons beside it; the join, request and view
 * actions then act on that stored clan. The type and country dropdowns are toggled by flags and
 * close after a short Invoke delay once a choice is made.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class ClanSearchWindow : MemberList {

	/// <summary>
	/// Set only by the first instance to wake; any later instance also skips the setup and the
	/// first search in Awake.
	/// </summary>
	public static ClanSearchWindow Instance;
	public TextList TypesList;

	public GameObject ManageButtons;
	public GameObject ClanCreateButton;
	public GameObject ClanSimpleButton;
	public GameObject CountryListObject;

	public Text CountryLabel;
	public Text TypeLabel;
	private ListMember LastMember;
	private ClanInfo SelectedClan;

	public bool CountryActive = false;
	public bool TypesActive = false;
	private JoinType ClanType;
	private int CountryCode;
	//SORT PARAMETERS:
	public InputField LevelMin;
	public InputField LevelMax;
	public InputField MembersMin;
	public InputField MemberMax;
	public InputField GloryField;
	public InputField MinGlory;
	public InputField MaxGlory;

	/// <summary>
	/// Default filter bounds, used to fill the inputs and as fallbacks in Search when a field is
	/// empty or fails validation.
	/// </summary>
	private int min_level_init = 0;
	private int max_level_init = 10;
	private int min_members_init = 5;
	private int max_members_init = 15;
	private int min_glory_init = 0;
	private int max_glory_init = 5000;
	private bool showButtons = false;

	/// <summary>
	/// Layout for the vertical list: the first card's position, the spacing between cards and the
	/// number of visible cards, all passed to SetParametersVertical in Start.
	/// </summary>
	private Vector3 Top = new Vector3(0, 82, 0);
	private float CardOffset = 44f;
	private int VisibleMembers = 7;	
	/// <summary>
	/// Clicks on objects with these tags count as inside the window and keep the manage buttons
	/// open.
	/// </summary>
	private string[] ActiveTags = new string[]{"ScrollArea", "AdminButtons"};
	private Vector3 InitScroll = new Vector3(0,50.1f,0);
	public bool AllowSelect = true;
	private string CurrentCountry = "SELECT";
	private string ClanTypeText = "SELECT";

	void Awake ()
	{
		if(Instance == null)
		{
			Instance = this;

			ClanTypeText = TextController.Instance.getText(Enums.LabelType.Label_Select.ToString());
			InitInputs();

			List<string> key_list = Storage.Instance.CountryDictionary.Select(kvp => kvp.Value).ToList();
			List<string> flags = Storage.Instance.LanguageDictionary.Select(kvp => kvp.Value.Key).ToList();
			List<string> codes = new List<string>() { "RU", "GB", "DE", "FR", "ES", "KR", "CN", "JP", "IT", "UA", "PT", "PL", "NL", "IQ" };

			ClanTypeText = TextController.Instance.getText(Enums.LabelType.Label_Select.ToString());
			// CurrentLanguage is used as a one-based index into codes. The matching code's
			// position among the country dictionary values, plus one, becomes the country number.
			// A code that is not found gives IndexOf -1, so the number is 0.
			int selected_country = key_list.IndexOf(codes[MainController.CurrentLanguage-1]) + 1;
			string selected_country_name = TextController.Instance.GetCountryName(selected_country);
			CurrentCountry = TextController.Instance.getText(selected_country_name);
			SelectCountry(selected_country, CurrentCountry);
			// A first search runs at wake time with the default filters and the language's
			// country.
			Search();
		}
	}
	
	private void InitInputs()
	{
		LevelMin.text = min_level_init.ToString();
		LevelMax.text = max_level_init.ToString();
		MembersMin.text = min_members_init.ToString();
		MemberMax.text = max_members_init.ToString();
		// A glory of zero is shown as 1, matching the default that Search uses.
		GloryField.text = (int)Player.Instance.Glory == 0 ? (1).ToString() : ((int)Player.Instance.Glory).ToString();

		// Players above the default maximum get a range that starts at their own glory, e.g. glory
		// 6200 gives 6200 to 99999.
		if((int)Player.Instance.Glory > max_glory_init)
		{
			min_glory_init = (int)Player.Instance.Glory;
			max_glory_init = 99999;
		}

		MinGlory.text = min_glory_init.ToString();
		MaxGlory.text = max_glory_init.ToString();
	}

	void OnEnable()
	{
		// Redraws from the results ClanController already holds, hides stale buttons and scrolls
		// back to the start position.
		UpdateList();
		UpdateWindow();
		HideButtons();
		ResetScroll();

		if(!ClanController.Joined)
		{
			ClanCreateButton.SetActive(true);
			ClanSimpleButton.SetActive(false);
		}
		else
		{
			ClanCreateButton.SetActive(false);
			ClanSimpleButton.SetActive(true);
		}

		AdditionalTutor.Instance.sendEndTutor(AdditionalTutor.TutorialType.SearchClan);
	}

	void Start () {
	
		OnSelect += OnMemberSelect;
		SetParametersVertical(Top, CardOffset, VisibleMembers);
		UpdateList();
		UpdateWindow();

		TypesList.onMemberPress = OnTypePress;
		TypeCard type = new TypeCard();
		type.Type = JoinType.Open;
		// Clan type starts as Open through the same handler a user press uses, which also
		// schedules CloseTypes.
		OnTypePress(type);
		
		TypesList.getMemberCount = GetClanTypeCount;

		// Each search response from the server now triggers OnServerUpdate.
		ClanController.OnSearchUpdate += OnServerUpdate;
	}

	public int GetClanTypeCount()
	{
		// The type list shows one more entry than ClanController.JoinTypesCount.
		return ClanController.JoinTypesCount + 1; 
	}

	void Update () {
		// Any left click re-enables presses, and a click outside the tagged objects also hides the
		// manage buttons.
		if(Input.GetMouseButtonDown(0))
		{
			SetAllowPress(true);
			if(!MainController.Instance.isObjectSelected(ActiveTags))
				HideButtons();
		}
	}

	void OnServerUpdate()
	{
		UpdateList();
		UpdateWindow();
		ResetScroll();
	}

	void ResetScroll()
	{
		SlideObject.transform.localPosition = InitScroll;
	}

	public void OpenTypes()
	{
		if(!TypesActive)
		{
			TypesList.gameObject.SetActive(true);
			TypesActive = true;
		}
		else
			CloseTypes();
	}

	public void CloseTypes()
	{
		TypesList.gameObject.SetActive(false);
		TypesActive = false;
	}

	public void OpenContries()
	{
		if(!CountryActive)
		{
			Debug.Log("Show Country");
			CountryListObject.SetActive(true);
			CountryActive = true;
		}
		else
		{
			HideCountries();
		}
	}

	public void HideCountries()
	{
		Debug.Log("Hide Country");
		CountryListObject.SetActive(false);
		CountryActive = false;
	}

	void UpdateList()
	{
		int count = ClanController.Instance.getSearchCount();
		Load(count);
	}

	void UpdateWindow()
	{
		CountryLabel.text = CurrentCountry;
		TypeLabel.text = ClanTypeText;
	}

	public void OnScroll(Vector2 dir)
	{
		// Scroll bounds use the search count; the buttons are hidden because they would no longer
		// line up with a moved row.
		OnScroll(dir, ClanController.Instance.getSearchCount());
		HideButtons();
	}

	public void OnTypePress(object obj)
	{
		TypeCard type = (TypeCard)obj;
		ClanType = type.Type;
		
		// JoinType.All gets a fixed "ALL" label instead of ClanController's type text.
		if(ClanType != JoinType.All)
		{
			ClanTypeText = ClanController.Instance.GetTypeText(ClanType);
		}
		else
		{
			ClanTypeText = "ALL";
		}

		UpdateWindow();
		// Closing waits 0.1 seconds and goes through Invoke by method name, so renaming CloseTypes
		// would stop this call without a compile error.
		Invoke("CloseTypes",0.1f);
	}

	public void OnMemberSelect(ListMember member)
	{
		Debug.Log("Clan Selected");
		ClanSearchCard card = (ClanSearchCard)member;
		SelectedClan = card.CurrentClan;

		// Pressing the same row while its buttons show hides them; pressing a different row moves
		// them to that row.
		if(!showButtons || LastMember != member)
			ShowButtons(member);
		else
			HideButtons();

		LastMember = member;
	}

	public void OnPanelPress()
	{
		Debug.Log("Panel Press");
	}

	public void Search()
	{
		int error;
		//reset default 
		int level_min = min_level_init;
		int level_max = max_level_init;
		int members_min = min_members_init;
		int members_max = max_members_init;
		int min_glory = min_glory_init;
		int max_glory = max_glory_init;

		// The glory filter defaults to the player's glory, with zero raised to 1.
		int glory = (int)Player.Instance.Glory == 0 ? 1 : (int)Player.Instance.Glory;

		// Each numeric filter is used only when the field is non-empty and passes checkValidInput.
		// Levels use bounds 1 and 2, members 1 and 4, and glory 1 and 6. A negative value resets
		// the field text to the default, while invalid text keeps the default without changing the
		// field.
		if(LevelMin.text.Length>0 && TextController.checkValidInput(LevelMin.text, 1, 2, out error))
		{
			int value = int.Parse(LevelMin.text);
			if(value<0)
			{
				LevelMin.text = level_min.ToString();
			}
			else
			{
				level_min = value;
			}
		}

		if(LevelMax.text.Length>0 && TextController.checkValidInput(LevelMax.text, 1, 2, out error))
		{
			int value = int.Parse(LevelMax.text);
			if(value<0)
			{
				LevelMax.text = level_max.ToString();
			}
			else
			{
				level_max = value;
			}
		}

		if(MembersMin.text.Length>0 && TextController.checkValidInput(MembersMin.text, 1, 4, out error))
		{
			int value = int.Parse(MembersMin.text);
			if(value<0)
			{
				MembersMin.text = members_min.ToString();
			}
			else
			{
				members_min = value;
			}
		}

		if(MemberMax.text.Length>0 && TextController.checkValidInput(MemberMax.text, 1, 4, out error))
		{
			int value = int.Parse(MemberMax.text);
			if(value<0)
			{
				MemberMax.text = members_max.ToString();
			}
			else
			{
				members_max = value;
			}
		}

		if(MinGlory.text.Length>0 && TextController.checkValidInput(MinGlory.text, 1, 6, out error))
		{
			int value = int.Parse(MinGlory.text);
			if(value<0)
			{
				MinGlory.text = min_glory.ToString();
			}
			else
			{
				min_glory = value;
			}
		}

		if(MaxGlory.text.Length>0 && TextController.checkValidInput(MaxGlory.text, 1, 6, out error))
		{
			int value = int.Parse(MaxGlory.text);
			if(value<0)
			{
				MaxGlory.text = max_glory.ToString();
			}
			else
			{
				max_glory = value;
			}
		}

		if(GloryField.text.Length>0 && TextController.checkValidInput(GloryField.text, 1, 6, out error))
		{
			int value = int.Parse(GloryField.text);
			if(value<0)
			{
				GloryField.text = glory.ToString();
			}
			else
			{
				glory = value;
			}
		}

		// The server receives the enum's integer value as the join type.
		int join_type = (int)ClanType;

		// The name filter is always empty, and CountryCode comes from the last SelectCountry call.
		ServerController.Instance.ClanSearch(string.Empty, level_min, level_max, min_glory, max_glory, members_min, members_max, join_type, glory, CountryCode);
	}

	public void ShowButtons(ListMember member)
	{
		if(member != null)
		{
			showButtons = true;
			
			// The buttons first take the row's world-space height and are then adjusted in local
			// space.
			Vector3 member_pos = member.transform.position;
			Vector3 button_pos = ManageButtons.transform.position;
			button_pos.y = member_pos.y;
			ManageButtons.transform.position = button_pos;
			
			Vector3 local = ManageButtons.transform.localPosition;
			float offset = GetBottomY();
			float shift = GetShift();
			
			// A row within 100 units of the list bottom, after the scroll shift, puts the buttons
			// 130 above the bottom. A row at least 10 above Top puts them 50 above Top. Otherwise
			// they sit 20 above the row.
			if(Mathf.Abs(offset - member.transform.localPosition.y - shift) < 100)
			{
				local.y = offset + 130;
			}
			else if(Top.y - member.transform.localPosition.y - shift <= -10)
			{
				local.y = Top.y + 50;
			}
			else
			{
				local.y += 20;
			}

			ManageButtons.transform.localPosition = local;
			
			// The button state follows SelectedClan, which OnMemberSelect sets before calling
			// ShowButtons.
			ManageButtons.GetComponent<ClanManageButtons>().SetState(SelectedClan);
			
			ManageButtons.SetActive(true);
		}
	}

	public void HideButtons()
	{
		showButtons = false;
		ManageButtons.SetActive(false);
	}

	public void SelectCountry(int code, string name)
	{
		// HideCountries is delayed by name in the same way as CloseTypes, while the label updates
		// at once.
		Invoke("HideCountries",0.1f);
		CurrentCountry = name;
		CountryCode = code;
		UpdateWindow();
	}

	public void Close()
	{
		Interface.Instance.CloseClanSearch();
	}
	
	public void PressClan()
	{
		Interface.Instance.CloseClanSearch();
		ClanController.Instance.SetVievMode(ClanViewType.MyClan);
		Interface.Instance.OpenClanWindow();
	}
	
	public void PressStats()
	{
		Interface.Instance.CloseClanSearch();
		Interface.Instance.OpenClanStats();
	}

	public void Request()
	{
		Debug.Log("Send Request");

		if(SelectedClan != null)
		{
			string issue = string.Empty;

			// CanJoinThisClan returns a text key in issue, which is shown localized when joining
			// is refused.
			if(ClanController.Instance.CanJoinThisClan(SelectedClan, out issue))
			{
				ServerController.Instance.ClanSendRequest(SelectedClan.ClanID);
			}
			else
			{
				Debug.Log("Can't join this clan. Issue code: "+issue);

				Interface.Instance.ShowMessageWindow(MessageType.Info, TextController.Instance.getText(issue), string.Empty);
				
				HideButtons();
			}
		}
	}

	public void Join()
	{
        // A player whose Social user is not authenticated gets the game service window instead of
        // a join attempt; Request makes no such check.
        if(!Social.localUser.authenticated)
        {
            Interface.Instance.OpenGameServiceWindow();
        }
        else
        {
            Debug.Log("Join");
            if (SelectedClan != null)
            {
                string issue = string.Empty;
            
                if (ClanController.Instance.CanJoinThisClan(SelectedClan, out issue))
                {
                    ServerController.Instance.ClanJoin(SelectedClan.ClanID);
                }
                else
                {
                    Debug.Log("Can't join this clan. Issue code: " + issue);

                    Interface.Instance.ShowMessageWindow(MessageType.Info, TextController.Instance.getText(issue), string.Empty);

                    HideButtons();
                }
            }
        }
    }

	public void CreateClan()
	{
		// Gold is checked here before the editor opens, and ClanEditor.Create checks it again.
		if(Player.Instance.Gold >= BalanceController.ClanCreatePrice)
		{
			Close();
			Interface.Instance.ShowClanEditor();
		}
		else
		{
			Interface.Instance.ShowNeedResource(BalanceController.ClanCreatePrice, ResourceType.Gold);
		}
	}

	public void ShowClan()
	{
        // Members of the selected clan are requested before the clan window switches to preview
        // mode.
        ServerController.Instance.GetClanMembers(SelectedClan.ClanID);
        Debug.Log("Show Clan Profile");
		ClanController.Instance.SetPreviewClan(SelectedClan);
		ClanController.Instance.SetVievMode(ClanViewType.Preview);
		Close();
		Interface.Instance.OpenClanWindow();
	}
}
