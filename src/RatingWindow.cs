/*
 * Shows a leaderboard of player cards and lets the player switch between three sort orders that
 * the server supplies. The first reply given to getUsers builds a fixed set of 100 cards under
 * SlideObject, and later replies rewrite those same cards in place, hiding rows the reply does not
 * fill. renameButton points the two sort buttons at the two orders not currently shown and
 * highlights the current column. A click then calls sorted, which asks ServerController for a
 * fresh list. One detail panel is shared by all cards: it opens at a card's anchor and closes on
 * scroll or when a profile is opened.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class RatingWindow : MemberList
{
	public Text titleWindow;
	public static RatingWindow Instance;
	private List<RatingCard> users = new List<RatingCard>();
	public Transform topPosition;
	public Transform bottomMax;
	public GameObject additionalPanel;
	/// <summary>
	/// World position of SlideObject captured in Awake; VerticalScroll snaps the list back to it
	/// when it is pulled past topPosition.
	/// </summary>
	private Vector3 intPos;
	private Vector2 pointDir;
	/// <summary>
	/// Set only at the end of CreateRatingList, so getUsers builds cards once and reuses them
	/// afterwards.
	/// </summary>
	private bool listCreated = false;
	private bool RushInit = false;
	public but sortButtons;
	public Image whiteEffect;
	public labels topLabels;

	/// <summary>
	/// Serializable so the two sort buttons and their captions can be assigned as one group in the
	/// Inspector.
	/// </summary>
	[System.Serializable]
	public class but 
	{
	public Button button1; public Text text1; 
	public Button button2; public Text text2;	
	}
	[System.Serializable]
	public class labels 
	{
		public Text heroLvl;
		public Image arrowHeroLvl;
		public Text total; 
		public Image arrowTotal;
		public Text glory; 	
		public Image arrowGlory; 			
	}
	void Awake()
	{
		Instance = this;
		intPos = SlideObject.transform.position;
	}
	public void additonalPanelActive(Transform pos)
	{
		if (!additionalPanel.activeSelf) {
			openAdditionalPanel (pos);
		} else {
			closeAdditionalPanel();
		}
	}
	/// <summary>
	/// The panel is moved to a card's position only when it opens, so it is hidden before the list
	/// moves rather than left over another row.
	/// </summary>
	public void OnScroll(Vector2 dir)
	{
		if (additionalPanel.activeSelf)
		{
			additionalPanel.SetActive(false);
		}
		VerticalScroll(dir);
	}

	/// <summary>
	/// Example: a first reply with 40 entries builds 100 cards and shows 40; a later reply with 60
	/// entries rewrites the same 100 cards and shows 60.
	/// </summary>
	public void getUsers(SimpleJSON.JSONNode message)
	{
		if (!listCreated) {
			CreateRatingList (message);
		} else {
			UpdateRatingList(message);
		}
	}

	/// <summary>
	/// Closes the panel first, then opens the profile of the card held in SelectedMember, which
	/// must carry a RatingCard.
	/// </summary>
	public void OpenProfile()
	{
		closeAdditionalPanel();
		Player.Instance.OpenMemberProfile(SelectedMember.GetComponent<RatingCard>().userID);
	}
	/// <summary>
	/// The incoming direction is only stored in pointDir. The branch is chosen by the sign of
	/// SlideObject's normalized local y: positive clamps the list to bottomMax once its world y
	/// reaches the fixed threshold, negative snaps it back to intPos once it passes topPosition,
	/// and exactly zero does nothing. Movement is stopped before each reposition.
	/// </summary>
	void VerticalScroll(Vector2 dir)
	{
		pointDir = dir;
		dir = SlideObject.transform.localPosition.normalized;

		if (dir.y > 0f)
		{
			if (SlideObject.transform.position.y >= 66.52f)
			{
				SlideArea.StopMovement();

				SlideObject.transform.position = bottomMax.transform.position;
			}
		}
		else if (dir.y < 0f)
		{
			if (SlideObject.transform.position.y <= topPosition.transform.position.y)
			{
				SlideArea.StopMovement ();

				SlideObject.transform.position = intPos;
			}
		}
	}
	/// <summary>
	/// The panel is moved to the anchor's world position before it is shown, but it is not
	/// reparented, so it stays there if the card later moves.
	/// </summary>
	public void openAdditionalPanel(Transform pos)
	{
		additionalPanel.transform.position = pos.position;
		additionalPanel.SetActive (true);
	}

	public void closeAdditionalPanel()
	{
		additionalPanel.SetActive(false);
	}

	public void Close ()
	{
		Interface.Instance.CloseRatingWindow();
	}

	public void CloseRushRating ()
	{
		Interface.Instance.CloseRushRatingWindow ();
		Interface.Instance.OpenRatingWindow ();
	}

	/// <summary>
	/// Sums the heights of the first member cards, or of all cards when member is zero or negative,
	/// and adds 0.25 per card; for example, three cards 100 high give 300.75. member must not
	/// exceed users.Count.
	/// </summary>
	private float GetListHeight (int member = 0)
	{
		float h = 0;

		int count = users.Count;
		if (member>0)
			count = member;

		for (int i = 0; i < count; i++)
		{
			h += users [i].gameObject.GetComponent<RectTransform> ().GetHeight () + 0.25f;
		}
		return h;
	}



	public void CreateRatingList (SimpleJSON.JSONNode messages)
	{
		
		Transform lastPos = topPosition;
		// Each card sits one step below the previous card's world position, where the step is the
		// prefab's y scale minus 0.25; with a y scale of 1 the cards are 0.75 apart, starting 0.75
		// below topPosition.
		Vector3 height = new Vector3 (0, CardPrefab.transform.localScale.y - 0.25f, 0);
		// Exactly 100 cards are created whatever the reply's length, and UpdateRatingList later
		// rewrites this fixed set.
		for(int i = 0; i<100;i++)
		{
			SimpleJSON.JSONNode message = messages[i];
			GameObject newCard = Instantiate(CardPrefab, lastPos.position -height, Quaternion.identity) as GameObject;
			// SetParent keeps the world position chosen at Instantiate, and the scale is reset to
			// one afterwards because reparenting can change it.
			newCard.transform.SetParent(SlideObject.transform);
			newCard.transform.localScale = Vector3.one;
			
			RatingCard card = newCard.GetComponent<RatingCard>();
			card.rank.text 		= (i+1).ToString();

			// Cards without clan_country hide their flag; UpdateRatingList turns the flag back on
			// when a later reply has one.
			if (message ["clan_country"] != null) {
				card.clan.sprite 	= Storage.Instance.GetCountryIcon (message ["clan_country"].AsInt);
			} else {
				card.clan.gameObject.SetActive(false);
			}

			card.name.text 		= (string)message ["name"];
			card.glory.text 	= (string)message ["trophies"];
			card.level.text 	= (string)message ["level"];
			card.hero_level.text				= (string)message ["team_level"];
			card.total.text 	= (string)message ["team_stats"];
			card.userID			= message["id"].AsInt;
			
			// rows the server did not fill stay hidden
			newCard.SetActive(i < messages.Count);
			lastPos = newCard.transform;
			users.Add(card);
		}
		// A newly built list starts in the Top Total state, sort type 1.
		renameButton (1);
		listCreated = true;
	}

	public void UpdateRatingList (SimpleJSON.JSONNode messages)
	{
		// Walks the existing cards, not the reply, so the card count never changes; ranks follow
		// the reply's order.
		for (int i = 0; i < users.Count; i++) {
			SimpleJSON.JSONNode message = messages [i];
			RatingCard card = users [i];
			card.rank.text = (i + 1).ToString ();

			// The flag is re-enabled here because an earlier reply may have hidden it for this
			// row.
			if (message ["clan_country"] != null) {
				card.clan.sprite = Storage.Instance.GetCountryIcon (message ["clan_country"].AsInt); 	
				card.clan.gameObject.SetActive(true);
			} else {
				card.clan.gameObject.SetActive(false);
			}

            card.name.text = (string)message["name"];
			card.glory.text 	= (string)message ["trophies"];
			card.level.text 	= (string)message ["level"];
			card.hero_level.text				= (string)message ["team_level"];
			card.total.text 	= (string)message ["team_stats"];

			card.userID			= message["id"].AsInt;
			card.gameObject.SetActive(i < messages.Count);
		}

	}

	/// <summary>
	/// Raycasts every UI object under the pointer and sends each object tagged Detect to sorted,
	/// with the object's name as the leaderboard key; overlapping tagged objects each send a
	/// request.
	/// </summary>
	public void pressSort()
	{
		var pointer = new PointerEventData(EventSystem.current);
		//We can get the position in which the cursor is now
		pointer.position = Input.mousePosition;
		List<RaycastResult> objectsHit = new List<RaycastResult>();
		//This function fills the array with the information of items at the point
		EventSystem.current.RaycastAll(pointer, objectsHit);
		foreach (RaycastResult result in objectsHit) {
			if(result.gameObject.tag == "Detect"){
				sorted(result.gameObject.name);	
			}

		}
	}

	/// <summary>
	/// Listeners are removed first because AddListener accumulates, so repeated calls would
	/// otherwise fire several requests per click. Each case labels the two buttons with the two
	/// orders not currently shown, and each click re-runs renameButton with that order before
	/// requesting it. Values other than 0, 1 or 2 leave both buttons with no listeners.
	/// </summary>
	public void renameButton(int sortType){
		sortButtons.button1.onClick.RemoveAllListeners ();
		sortButtons.button2.onClick.RemoveAllListeners ();

		switch (sortType) {
		case 0:  //Top Hero
			sortButtons.text1.text = TextController.Instance.getText("Label_TotalPower");
			sortButtons.button1.onClick.AddListener(() => {renameButton(1); sorted("user_leaderboard_teamstats");});
			sortButtons.text2.text  = TextController.Instance.getText("Label_Glory");
			sortButtons.button2.onClick.AddListener(() => {renameButton(2); sorted("user_leaderboard_trophies");});

			whiteEffectTransform(topLabels.heroLvl.transform.position.x, topLabels.heroLvl.transform.localScale.x);
			// ressetRot must run before the active column's arrow is set, or it would overwrite
			// that arrow.
			ressetRot();
			topLabels.arrowHeroLvl.GetComponent<RectTransform>().rotation = new Quaternion(0,0,0,0);

			titleWindow.text = TextController.Instance.getText ("Label_Top_Hero");
			break;
		case 1: //Top Total
			sortButtons.text1.text = TextController.Instance.getText("Label_Hero_Lvl");
			sortButtons.button1.onClick.AddListener(() => {renameButton(0); sorted("user_leaderboard_teamlevel");});
			sortButtons.text2.text  = TextController.Instance.getText("Label_Glory");
			sortButtons.button2.onClick.AddListener(() => {renameButton(2); sorted("user_leaderboard_trophies");});

			whiteEffectTransform(topLabels.total.transform.position.x, topLabels.total.transform.localScale.x);
			ressetRot();
			topLabels.arrowTotal.GetComponent<RectTransform>().rotation = new Quaternion(0,0,0,0);
		
			titleWindow.text = TextController.Instance.getText ("Label_Top_Total");
			break;
		case 2: //Top Glory
			sortButtons.text1.text = TextController.Instance.getText("Label_Hero_Lvl");
			sortButtons.button1.onClick.AddListener(() => {renameButton(0); sorted("user_leaderboard_teamlevel");});
			sortButtons.text2.text  = TextController.Instance.getText("Label_TotalPower");
			sortButtons.button2.onClick.AddListener(() => {renameButton(1); sorted("user_leaderboard_teamstats");});

			whiteEffectTransform(topLabels.glory.transform.position.x, topLabels.glory.transform.localScale.x);
			ressetRot();
			topLabels.arrowGlory.GetComponent<RectTransform>().rotation = new Quaternion(0,0,0,0);

			titleWindow.text = TextController.Instance.getText ("Label_Top_Glory");
			break;
		default:
			break;
		}

	}
	public void OpenRushTop()
	{
		Interface.Instance.CloseRatingWindow ();
		Interface.Instance.OpenRushRatingWindow ();
	}

	/// <summary>
	/// Gives all three header arrows the same rotation; renameButton then changes only the arrow of
	/// the active column.
	/// </summary>
	public void ressetRot(){
		topLabels.arrowGlory.GetComponent<RectTransform>().rotation = new Quaternion(0,0,180,0);
		topLabels.arrowHeroLvl.GetComponent<RectTransform>().rotation = new Quaternion(0,0,180,0);
		topLabels.arrowTotal.GetComponent<RectTransform>().rotation = new Quaternion(0,0,180,0);
	}
	

	/// <summary>
	/// Moves the highlight horizontally to x and keeps its current y.
	/// </summary>
	public void whiteEffectTransform(float x, float size){
		whiteEffect.transform.position = new Vector3(x, whiteEffect.transform.position.y);
	}


	/// <summary>
	/// post is a leaderboard key, either one of the fixed keys from renameButton or an object name
	/// from pressSort.
	/// </summary>
	public void sorted(string post){
		ServerController.Instance.RatingUsersGet (post, true);
	}
	
}
