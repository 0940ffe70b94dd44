/*
 * A singleton MonoBehaviour that drives the game's window-based UI. It switches between a main
 * screen and a modal screen, shows and hides the many window GameObjects wired in the inspector,
 * and routes buttons to the right window from tutorial, league, clan and login state. Most Open
 * methods call SetStatusMode(1) and then EnableWindow, and most Close methods call
 * SetStatusMode(0) and then DisableWindow. EnableWindow and DisableWindow keep WindowList, the set
 * of open tracked windows, which CloseAllWindows clears and which decides when the chat panel
 * comes back. Other scripts reach the class through the static Instance set in Awake.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Interface : MonoBehaviour
{
	/// <summary>
	/// Only the hero's ID is stored in selected_hero, so the getter asks Player.Instance.getHero
	/// for it on each read and returns whatever Player holds for that ID at that moment.
	/// </summary>
	public Hero SelectedHero
	{
		get
		{
			return Player.Instance.getHero(this.selected_hero);
		}
		set
		{
			// Assigning null is ignored, so the previous selection survives calls such as
			// SetCurrentHero(null).
			if (value != null)
			{
				this.selected_hero = value.ID;
			}
		}
	}

	/// <summary>
	/// ScreenRatio is computed here, before any window opens, because IsWideScreen and so
	/// EnableWindow read it. Only the first Interface becomes Instance and shows the loading
	/// screen; a later one leaves Instance pointing at the first.
	/// </summary>
	private void Awake()
	{
		Interface.ScreenRatio = (float)Screen.width / (float)Screen.height;
		if (Interface.Instance == null)
		{
			Interface.Instance = this;
			this.ShowServerLoading();
		}
	}

	private void Start()
	{
		Debug.LogWarning("Interface Start");
		// Putting the panels in main mode here also invokes OnMainStateOpen if anything has
		// subscribed by now.
		this.InitState();
		this.SetStatusMode(0);
		// Screen pixels divided by the canvas scale factor give canvas units; for example, 1920
		// pixels at scale factor 2 gives a UIWidth of 960.
		this.UIWidth = (float)Screen.width / this.currentCanvas.scaleFactor;
		this.UIHeight = (float)Screen.height / this.currentCanvas.scaleFactor;
		this.ScaleFactor = this.currentCanvas.scaleFactor;
		StaticContent.Instance.ShowInterface(true);
		// RestartWindow's starting scale is recorded so ShowConnectionWindow can restore it before
		// each reopening.
		this.ConnectWindowSize = this.RestartWindow.transform.localScale;
	}

	private void InitState()
	{
	}

	/// <summary>
	/// ratio always receives ScreenRatio; only the result depends on the 1.61 threshold. For
	/// example, 1920x1080 gives 1.78 and true, 16:10 gives 1.6 and false, and 1024x768 gives 1.33
	/// and false.
	/// </summary>
	public static bool IsWideScreen(out float ratio)
	{
		bool result;
		if (Interface.ScreenRatio > 1.61f)
		{
			ratio = Interface.ScreenRatio;
			result = true;
		}
		else
		{
			ratio = Interface.ScreenRatio;
			result = false;
		}
		return result;
	}

	public void GoogleButtonActive(bool ActiveState)
	{
		this.GoogleLoginButton.SetActive(ActiveState);
	}

	public void PressConsole()
	{
	}

	public void DebugOutToConsole(int messageType, string text)
	{
		LogController.Log(text, LogController.LogType.Info);
	}

	public void ShowNotHeroesMessage()
	{
		this.ShowMessageWindow(MessageType.Info, "msg.team.4", string.Empty);
	}

	public void ShowRushNotVictimFound()
	{
		this.ShowMessageWindow(MessageType.Info, TextController.Instance.getText("Rush_NoVictimsFound"), string.Empty);
	}

	public void ShowMoreGoldForRush()
	{
		// Needs a WarningWindow with Code 0 in MessageWindows, because GetMessageWindow returns
		// null otherwise and ShowMessageWindow(WarningWindow) reads its gameObject. The window
		// keeps whatever text it already has, and no warning sound plays on this path.
		this.ShowMessageWindow(this.GetMessageWindow(0));
	}

	/// <summary>
	/// Every window whose Code matches is shown, so two windows sharing a code open together. A
	/// null or empty message leaves the window's current text and title untouched. The warning
	/// sound plays even when no window matches.
	/// </summary>
	public void ShowMessageWindow(int code, string message, string title = "")
	{
		foreach (WarningWindow warningWindow in this.MessageWindows)
		{
			if (warningWindow.Code == code)
			{
				if (message != null && message.Length > 0)
				{
					warningWindow.SetText(message, title);
				}
				this.EnableWindow(warningWindow.gameObject);
			}
		}
		SoundController.Instance.PlaySound("WarningSound");
	}

	/// <summary>
	/// This bypasses EnableWindow, so the window is not added to WindowList, the chat is not
	/// hidden, and the status mode does not change. Its CanvasGroup starts fully opaque and fades
	/// to zero over 2 seconds, and then the window is deactivated.
	/// </summary>
	public void ShowMessageWithHide(string message)
	{
		WarningWindow messageWindow = this.GetMessageWindow(MessageType.Info);
		messageWindow.SetText(message, string.Empty);
		messageWindow.gameObject.SetActive(true);
		messageWindow.gameObject.GetComponent<CanvasGroup>().alpha = 1f;
		Go.to(messageWindow.gameObject.GetComponent<CanvasGroup>(), 2f, new GoTweenConfig().floatProp("alpha", 0f, false)).setOnCompleteHandler(delegate(AbstractGoTween tween)
		{
			messageWindow.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// Returns the first window in list order whose Code matches, or null when none does.
	/// </summary>
	public WarningWindow GetMessageWindow(int code)
	{
		WarningWindow result;
		foreach (WarningWindow warningWindow in this.MessageWindows)
		{
			if (warningWindow.Code == code)
			{
				result = warningWindow;
				return result;
			}
		}
		result = null;
		return result;
	}

	/// <summary>
	/// Unlike the code-based overload, this sets no text and plays no sound.
	/// </summary>
	public void ShowMessageWindow(WarningWindow window)
	{
		this.EnableWindow(window.gameObject);
	}

	/// <summary>
	/// Every window with the matching code is disabled and untracked, not only the first one.
	/// </summary>
	public void CloseMessageWindow(int code)
	{
		foreach (WarningWindow warningWindow in this.MessageWindows)
		{
			if (warningWindow.Code == code)
			{
				this.DisableWindow(warningWindow.gameObject);
			}
		}
	}

	public void OpenHeroWindow(Hero h)
	{
		this.SetCurrentHero(h);
		this.SetStatusMode(1);
		this.EnableWindow(this.HeroWindow);
	}

	public void CloseHeroWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.HeroWindow);
	}

	public void OpenJoinInClanVK()
	{
		this.EnableWindow(this.JoinInVKClanWindow);
	}

	public void CloseJoinInClanVK()
	{
		this.DisableWindow(this.JoinInVKClanWindow);
	}

	public void OpenFriendsListVK()
	{
		this.EnableWindow(this.FriendsListWindow);
	}

	public void CloseFriendsListVK()
	{
		this.DisableWindow(this.FriendsListWindow);
	}

	/// <summary>
	/// CloseAllWindows runs before EnableWindow, so the new window is not closed again and ends up
	/// as the only tracked window.
	/// </summary>
	public void OpenGameServiceWindow()
	{
		this.CloseAllWindows();
		this.SetStatusMode(1);
		this.EnableWindow(this.GameServiceWindow);
	}

	public void CloseGameServiceWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.GameServiceWindow);
	}

	public void OpenVKProfile()
	{
		this.CloseAllWindows();
		this.SetStatusMode(1);
		this.EnableWindow(this.VKProfileWindow);
	}

	public void CloseVKProfile()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.VKProfileWindow);
	}

	/// <summary>
	/// The tutorial's rect mask is hidden while this window is open, and CloseRushSelecterWindow
	/// turns it back on. The shown price comes from the rush static data's gold search condition,
	/// and SetData runs only after the window is enabled.
	/// </summary>
	public void OpenRushSelecterWindow()
	{
		TutorialEngine.Instance.RectMask.gameObject.SetActive(false);
		this.SetStatusMode(1);
		RushController.Instance.SetPrice(OnlineBuffer.Instance.RushStatic.condition_gold_search.ToString());
		this.EnableWindow(this.RushSelecterWindow);
		RushSelectWndow.Instance.SetData();
	}

	public void CloseRushSelecterWindow()
	{
		TutorialEngine.Instance.RectMask.gameObject.SetActive(true);
		this.SetStatusMode(0);
		this.DisableWindow(this.RushSelecterWindow);
	}

	public void OpenRatingWindow()
	{
		this.SetStatusMode(1);
		// The leaderboard request is sent before the window is shown, and its results arrive
		// through ServerController.
		ServerController.Instance.RatingUsersGet("user_leaderboard_teamstats", true);
		this.EnableWindow(this.RatingWindow);
	}

	public void CloseRatingWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.RatingWindow);
	}

	public void OpenRushRatingWindow()
	{
		this.SetStatusMode(1);
		ServerController.Instance.RushRatingsGet("user_leaderboard_rush_rating");
		this.EnableWindow(this.RushRatingWindow);
	}

	public void CloseRushRatingWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.RushRatingWindow);
	}

	public void OpenClanGetOutWindow()
	{
		this.EnableWindow(this.ClanGetOutWindow);
	}

	public void CloseClanGetOutWindow()
	{
		this.DisableWindow(this.ClanGetOutWindow);
	}

	/// <summary>
	/// The chosen training type is stored so that ApplyTraining can use it later.
	/// </summary>
	public void TrainHero(int type_id)
	{
		this.selectedTraining = type_id;
		BalanceController.Instance.GetTrainingStats(this.selectedTraining);
	}

	/// <summary>
	/// With a hero selected and a training type above zero, AddTraining tries the training and
	/// reports a message key. A type of zero or less shows a prompt and returns early. With no hero
	/// selected, added stays false and messageKey stays "0", so that key goes to the final else
	/// branch. The three known shortage keys open the need-resource window with the missing amount.
	/// </summary>
	public void ApplyTraining()
	{
		bool added = false;
		string messageKey = "0";
		if (this.SelectedHero != null)
		{
			if (this.selectedTraining > 0)
			{
				added = TrainingController.Instance.AddTraining(this.SelectedHero.ID, this.selectedTraining, out messageKey);
			}
			else
			{
				this.ShowMessageWindow(MessageType.Info, TextController.Instance.getText("Select_Training"), string.Empty);
				return;
			}
		}
		if (!added)
		{
			TrainingStats trainingStats = BalanceController.Instance.GetTrainingStats(this.selectedTraining);
			if (messageKey == "msg.needgold")
			{
				// The shortfall is the price minus what the player owns. For example, a GoldPrice
				// of 500 with 320 gold shows 180.
				int count = (int)trainingStats.GoldPrice - (int)Player.Instance.Gold;
				this.ShowNeedResource(count, ResourceType.Gold);
			}
			else if (messageKey == "msg.needcrystals")
			{
				int count = (int)trainingStats.CrystalPrice - (int)Player.Instance.Crystals;
				this.ShowNeedResource(count, ResourceType.Crystals);
			}
			else if (messageKey == "msg.need_tp")
			{
				int count = (int)trainingStats.TrainingPoints - (int)Player.Instance.TrainingPoints;
				this.ShowNeedResource(count, ResourceType.TrainingPoints);
			}
			else
			{
				this.ShowMessageWindow(MessageType.Info, TextController.Instance.getText(messageKey), string.Empty);
			}
		}
	}

	/// <summary>
	/// Passing a null hero keeps the previously selected hero, because the SelectedHero setter
	/// ignores null.
	/// </summary>
	public void showTrainingWindow(Hero selected)
	{
		this.SetStatusMode(1);
		this.SelectedHero = selected;
		this.EnableWindow(this.TrainingWindow);
	}

	public void closeTrainingWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.TrainingWindow);
	}

	public void openQuestWindow()
	{
		this.CloseAllWindows();
		this.SetStatusMode(1);
		this.EnableWindow(this.QuestWindow);
		// The tutorial step is finished only while the tutorial is running and sitting exactly at
		// step 11. The other Open methods repeat this pattern with their own step numbers.
		if (TutorialController.InProgress && TutorialController.Step == 11)
		{
			TutorialController.Instance.FinishStep(11);
		}
	}

	public void closeQuestWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.QuestWindow);
	}

	/// <summary>
	/// When a hire result is already waiting (HireReady), the result window opens instead of the
	/// hire window.
	/// </summary>
	public void openHireWindow()
	{
		this.SetStatusMode(1);
		if (!MainController.Instance.HireReady)
		{
			this.EnableWindow(this.HireWindow);
		}
		else
		{
			this.openHireResult();
		}
		if (TutorialController.InProgress && TutorialController.Step == 8)
		{
			TutorialController.Instance.FinishStep(8);
		}
	}

	public void openHireResult()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.HireResultWindow);
	}

	/// <summary>
	/// SetHireState(0) clears HireReady and restores the normal button sprite, so the next
	/// openHireWindow shows the hire window again.
	/// </summary>
	public void closeHireResult()
	{
		this.SetStatusMode(0);
		this.SetHireState(0);
		this.DisableWindow(this.HireResultWindow);
	}

	public void closeHireWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.HireWindow);
	}

	/// <summary>
	/// Mode 1 is the modal state: the black overlay and secondary status panel are shown, and the
	/// main status panel, hero panel and bottom panel are hidden. Mode 0 reverses this, also hides
	/// BlackPanelFront and refreshes the hero panel. Any other value changes nothing, including
	/// InterfaceMode.
	/// </summary>
	public void SetStatusMode(int value)
	{
		if (value == 1)
		{
			Interface.InterfaceMode = 1;
			this.BlackPanel.SetActive(true);
			this.StatusPanelMain.SetActive(false);
			this.StatusPanel.SetActive(true);
			HeroPanel.Instance.SetActiveMode(false);
			this.BottomPanel.SetActive(false);
		}
		else if (value == 0)
		{
			Interface.InterfaceMode = 0;
			this.StatusPanel.SetActive(false);
			this.StatusPanelMain.SetActive(true);
			HeroPanel.Instance.UpdatePanel();
			this.BlackPanel.SetActive(false);
			this.BlackPanelFront.SetActive(false);
			HeroPanel.Instance.SetActiveMode(true);
			this.BottomPanel.SetActive(true);
			// The null check matters because the static Action has no subscribers until someone
			// adds one. It fires on every switch to mode 0, which includes Start and most Close
			// methods.
			if (Interface.OnMainStateOpen != null)
			{
				Interface.OnMainStateOpen.Invoke();
			}
		}
	}

	/// <summary>
	/// Only states 0 and 1 do anything, and HireButton must carry a ButtonState component for the
	/// sprite swap.
	/// </summary>
	public void SetHireState(int state)
	{
		if (state == 0)
		{
			ButtonState buttonState = this.HireButton.GetComponent<ButtonState>();
			this.HireButton.image.sprite = buttonState.normalSprite;
			MainController.Instance.HireReady = false;
		}
		if (state == 1)
		{
			MainController.Instance.HireReady = true;
			ButtonState buttonState = this.HireButton.GetComponent<ButtonState>();
			this.HireButton.image.sprite = buttonState.selectedSprite;
		}
	}

	public void CloseTeamWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.TeamWindow);
	}

	public void OpenTeamWindow()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.TeamWindow);
	}

	public void OpenClassWindow()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.ClassWindow);
	}

	public void CloseClassWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.ClassWindow);
	}

	public void OpenHeroShop()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.HeroShopWindow);
	}

	public void CloseHeroShop()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.HeroShopWindow);
	}

	public void OpenStartQuest()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.StartQuestWindow);
		if (TutorialController.InProgress && TutorialController.Step == 12)
		{
			TutorialController.Instance.FinishStep(12);
		}
	}

	public void CloseStartQuest()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.StartQuestWindow);
	}

	/// <summary>
	/// The tutorial step is handled and every tracked window is closed first, and the tournament is
	/// refreshed when the player has joined. The branch then follows LeagueController's state after
	/// that call. An uncollected reward in the question state opens the reward window, not joined
	/// opens the join window, and joined but unfinished opens the list. A finished league with its
	/// reward collected opens nothing and leaves the mode unchanged.
	/// </summary>
	public void PressLeague()
	{
		if (TutorialController.InProgress && TutorialController.Step == 19)
		{
			TutorialController.Instance.FinishStep(19);
		}
		this.CloseAllWindows();
		if (LeagueController.Instance.isJoined())
		{
			ServerController.Instance.UpdateTournament();
		}
		if (LeagueController.TournamentState == (int)Enums.TournamentState.question && !LeagueController.RewardCollected)
		{
			this.ShowLeagueReward();
		}
		else if (!LeagueController.Instance.isJoined())
		{
			this.OpenLeagueJoin();
		}
		else if (!LeagueController.Instance.Finished)
		{
			this.ShowLeagueList();
		}
	}

	public void OpenPVPBattleStart()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.BattlePanel);
	}

	public void CloseBattleStart()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.BattlePanel);
	}

	public void OpenLeagueJoin()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.LeagueStartWindow);
	}

	public void CloseLeagueJoin()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.LeagueStartWindow);
	}

	public void OpenShildWindow()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.ShildWindow);
	}

	public void CloseShildWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.ShildWindow);
	}

	public void CloseFlagWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.FlagWindow);
	}

	public void OpenFlagWindow()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.FlagWindow);
	}

	public void ShowLeagueInfo()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.LeagueInfoWindow);
	}

	public void OpenDemoteWindow()
	{
		this.EnableWindow(this.DemoteMemberWindow);
	}

	/// <summary>
	/// Toggles the support window directly, so it is never tracked in WindowList and the status
	/// mode stays as it is.
	/// </summary>
	public void SupportWindowState()
	{
		this.SupportWindow.SetActive(!this.SupportWindow.activeSelf);
	}

	/// <summary>
	/// Deactivating directly instead of through DisableWindow leaves the window's ID in WindowList
	/// until CloseAllWindows clears it, and the chat check in DisableWindow does not run.
	/// ClosePromoteWindow works the same way.
	/// </summary>
	public void CloseDemoteWindow()
	{
		this.DemoteMemberWindow.SetActive(false);
		this.ClanWindow.GetComponent<ClanWindow>().HideButtons();
	}

	public void OpenPromoteWindow()
	{
		this.EnableWindow(this.PromoteWindow);
	}

	public void ClosePromoteWindow()
	{
		this.PromoteWindow.SetActive(false);
		this.ClanWindow.GetComponent<ClanWindow>().HideButtons();
	}

	/// <summary>
	/// The rush rating and history windows are closed first, so only one rush view is tracked at a
	/// time. The skip cost label comes from the gold change condition.
	/// </summary>
	public void OpenRushWindow()
	{
		this.SetStatusMode(1);
		this.DisableWindow(this.RushRatingWindow);
		this.DisableWindow(this.RushHistory);
		this.EnableWindow(this.RushWindow);
		RushController.Instance.skipCost.text = OnlineBuffer.Instance.RushStatic.condition_gold_change.ToString();
	}

	public void CloseRushWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.RushWindow);
	}

	public void CloseLeagueInfo()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.LeagueInfoWindow);
	}

	public void OpenLeagueAll()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.LeagueAllWindow);
	}

	public void CloseLeagueAll()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.LeagueAllWindow);
	}

	public void OpenRushHistory()
	{
		this.SetStatusMode(1);
		this.DisableWindow(this.RushWindow);
		this.EnableWindow(this.RushHistory);
	}

	/// <summary>
	/// Closing history returns to the main state, not to RushWindow, which OpenRushHistory had
	/// closed.
	/// </summary>
	public void CloseRushHistory()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.RushHistory);
	}

	/// <summary>
	/// Quest and Riot battles show the city result window with result 1. Other battle types
	/// configure the shared ResultWindow through VictoryWindow with the victory flag set to true.
	/// </summary>
	public void ShowWinWindow(BattleType type, Reward reward)
	{
		if (type == BattleType.Quest || type == BattleType.Riot)
		{
			this.OpenCityResult(WorldController.Instance.CurrentCity, 1);
		}
		else
		{
			this.SetStatusMode(1);
			VictoryWindow victoryWindow = this.ResultWindow.GetComponent<VictoryWindow>();
			victoryWindow.SetWindowType(type, true);
			victoryWindow.SetReward(reward);
			this.EnableWindow(this.ResultWindow);
		}
	}

	/// <summary>
	/// This mirrors ShowWinWindow, using result 0 and a victory flag of false.
	/// </summary>
	public void ShowLooseWindow(BattleType type, Reward reward)
	{
		if (type == BattleType.Quest || type == BattleType.Riot)
		{
			this.OpenCityResult(WorldController.Instance.CurrentCity, 0);
		}
		else
		{
			this.SetStatusMode(1);
			VictoryWindow victoryWindow = this.ResultWindow.GetComponent<VictoryWindow>();
			victoryWindow.SetWindowType(type, false);
			victoryWindow.SetReward(reward);
			this.EnableWindow(this.ResultWindow);
		}
	}

	public void CloseResultWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.ResultWindow);
	}

	public void ShowLeagueList()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.LeagueListWindow);
	}

	public void CloseLeagueList()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.LeagueListWindow);
	}

	/// <summary>
	/// Does nothing while the tutorial runs, which also makes PressLeague open no window in that
	/// case.
	/// </summary>
	public void ShowLeagueReward()
	{
		if (TutorialController.InProgress)
		{
			return;
		}
		this.SetStatusMode(1);
		this.EnableWindow(this.LeagueRewardWindow);
	}

	public void CloseLeagueReward()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.LeagueRewardWindow);
	}

	public void OpenClanWarList()
	{
		this.CloseAllWindows();
		this.SetStatusMode(1);
		this.EnableWindow(this.ClanWarListWindow);
	}

	public void CloseClanWarList()
	{
		this.SetStatusMode(0);
		ClanWarList.Instance.HideProfileButton();
		this.DisableWindow(this.ClanWarListWindow);
	}

	public void OpenLoadingLogin()
	{
		this.CloseAllWindows();
		this.SetStatusMode(1);
		this.EnableWindow(this.LoadingLoginWindow);
	}

	public void CloseLoadingLogin()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.LoadingLoginWindow);
	}

	/// <summary>
	/// The clan view mode is set and a clan update is requested before the login check, so both
	/// happen even when the login message ends up shown. In the editor, the login requirement is
	/// skipped.
	/// </summary>
	public void OpenMyClan()
	{
		this.CloseAllWindows();
		ClanController.Instance.SetVievMode(ClanViewType.MyClan);
		ClanController.Instance.UpdateClan();
		if (GameServiceController._instance.isLoginIn || Application.isEditor)
		{
			if (ClanController.Joined)
			{
				this.OpenClanWindow();
			}
			else
			{
				this.OpenClanSearch();
			}
		}
		else
		{
			this.ShowMessageWindow(12, "Label_Clan_Login", "Label_Clan_Login_Title");
		}
	}

	public void OpenClanWindow()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.ClanWindow);
	}

	public void CloseClanWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.ClanWindow);
	}

	public void OpenScienceSkills()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.ScienceSkillWindow);
	}

	public void CloseScienceSkills()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.ScienceSkillWindow);
	}

	public void OpenScienceSelect()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.ScienceSelectWindow);
	}

	public void CloseScienceSelect()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.ScienceSelectWindow);
	}

	public void OpenScienceGeneral()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.ScienceGeneralWindow);
	}

	public void CloseScienceGeneral()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.ScienceGeneralWindow);
	}

	public void OpenClanSearch()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.ClanSearchWindow);
	}

	public void CloseClanSearch()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.ClanSearchWindow);
	}

	public void OpenClanStats()
	{
		this.SetStatusMode(1);
		ServerController.Instance.ClanList();
		this.EnableWindow(this.ClanStatsWindow);
	}

	public void CloseClanStats()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.ClanStatsWindow);
	}

	/// <summary>
	/// The server ping is sent before the windows are switched.
	/// </summary>
	public void OpenTaxesWindow()
	{
		ServerController.Instance.Ping();
		this.CloseAllWindows();
		this.SetStatusMode(1);
		this.EnableWindow(this.TaxesWindow);
	}

	public void OpenBuildingsWindow()
	{
		this.CloseAllWindows();
		this.SetStatusMode(1);
		this.EnableWindow(this.BuildingsWindow);
	}

	/// <summary>
	/// Static entry point for code that has no Interface reference. It does nothing until Awake has
	/// assigned Instance.
	/// </summary>
	public static void OnHireResult()
	{
		if (Interface.Instance != null)
		{
			Interface.Instance.openHireResult();
		}
	}

	public void CloseTaxesWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.TaxesWindow);
	}

	public void CloseBuildingsWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.BuildingsWindow);
	}

	public void ShowUpdateWindow()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.UpdateWindow);
	}

	public void CloseUpdateWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.UpdateWindow);
	}

	/// <summary>
	/// Shows the loading screen, wipes the player data, and starts a new login. Once
	/// CloseServerLoading has destroyed OnlineLoadingScreen, that destroyed reference compares
	/// equal to null in Unity, so the loading screen step shows nothing.
	/// </summary>
	public void RestartGame()
	{
		this.ShowServerLoading();
		Player.Instance.CleanAll();
		ServerController.Instance.BeginLogin();
	}

	public void ShowMaintanceWindow()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.MaintanceWindow);
	}

	public void CloseMaintanceWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.MaintanceWindow);
	}

	public void ShowConnectionWindow()
	{
		this.SetStatusMode(1);
		// Restores the scale recorded in Start, because EnableWindow on wide screens uses the
		// window's current scale as the base of its pulse.
		this.RestartWindow.transform.localScale = this.ConnectWindowSize;
		this.EnableWindow(this.RestartWindow);
	}

	public void CloseRestartWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.RestartWindow);
	}

	public void ShowPlayerWindow()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.PlayerWindow);
	}

	public void ClosePlayerWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.PlayerWindow);
	}

	/// <summary>
	/// IsMyProfile is set before the player window is enabled, and OpenOtherProfile sets it to
	/// false the same way.
	/// </summary>
	public void OpenMyProfile()
	{
		this.CloseAllWindows();
		Player.IsMyProfile = true;
		this.ShowPlayerWindow();
	}

	public void OpenCityWindow()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.CityCaptureWindow);
		if (TutorialController.InProgress && TutorialController.Step == 4)
		{
			TutorialController.Instance.FinishStep(4);
		}
	}

	public void CloseCityWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.CityCaptureWindow);
	}

	public void OpenOtherProfile()
	{
		this.CloseAllWindows();
		if (ClanWarList.Instance != null)
		{
			ClanWarList.Instance.HideProfileButton();
		}
		Player.IsMyProfile = false;
		this.ShowPlayerWindow();
	}

	/// <summary>
	/// Negative input is clamped to zero. For example, 3725 seconds gives 62 total minutes, which
	/// becomes 1 hour, 2 minutes and 5 seconds. Hours are not capped at 23, and TimeSpan carries
	/// them into days, so 90000 seconds becomes 1 day and 1 hour.
	/// </summary>
	public static TimeSpan GetTimeSpan(int total_seconds)
	{
		total_seconds = ((total_seconds < 0) ? 0 : total_seconds);
		int totalMinutes = total_seconds / 60;
		int hours = totalMinutes / 60;
		int minutes = totalMinutes - hours * 60;
		int seconds = total_seconds - totalMinutes * 60;
		return new TimeSpan(hours, minutes, seconds);
	}

	public void OpenResourceShop()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.ResorceShopWindow);
	}

	/// <summary>
	/// Uses the same window as OpenResourceShop and switches it to the chest tab after enabling it.
	/// </summary>
	public void OpenChestShop()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.ResorceShopWindow);
		this.ResorceShopWindow.GetComponent<ResourceWindow>().SetChestTab();
	}

	public void CloseResourceShop()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.ResorceShopWindow);
	}

	public void ShowClanEditor()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.ClanEditWindow);
	}

	public void CloseClanEditor()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.ClanEditWindow);
	}

	/// <summary>
	/// Opens only from the main state (InterfaceMode 0) and only when stock is available; otherwise
	/// the call does nothing. A true ShortWindow selects ShortSharesWindow.
	/// </summary>
	public void OpenSharesWindow(bool ShortWindow)
	{
		if (Interface.InterfaceMode == 0 && OnlineBuffer.StockAvaliable)
		{
			this.SetStatusMode(1);
			this.EnableWindow((!ShortWindow) ? this.SharesWindow : this.ShortSharesWindow);
		}
	}

	/// <summary>
	/// Whichever shares window is active gets closed. If SharesWindow is inactive, the short one is
	/// disabled.
	/// </summary>
	public void CloseSharesWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow((!this.SharesWindow.activeSelf) ? this.ShortSharesWindow : this.SharesWindow);
	}

	/// <summary>
	/// The status mode is left as it is. Instead, the front overlay covers the current screen and
	/// the hero panel is deactivated, and CloseSlotWindow reverses both.
	/// </summary>
	public void OpenBuySlot(int SlotSize)
	{
		HeroPanel.Instance.SetActiveMode(false);
		this.BlackPanelFront.SetActive(true);
		this.SlotWindow.GetComponent<SlotWindow>().SetSlotInfo(SlotSize);
		this.EnableWindow(this.SlotWindow);
	}

	public void CloseSlotWindow()
	{
		this.BlackPanelFront.SetActive(false);
		HeroPanel.Instance.SetActiveMode(true);
		this.DisableWindow(this.SlotWindow);
	}

	public void OpenStatScience()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.StatScienceWindow);
	}

	public void CloseStatSciece()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.StatScienceWindow);
	}

	/// <summary>
	/// The two tutorial actions run before the window opens.
	/// </summary>
	public void OpenInventoryWindow()
	{
		AdditionalTutor.Instance.actionTutorial(AdditionalTutor.TutorialType.AddCloth, 2);
		AdditionalTutor.Instance.actionTutorial(AdditionalTutor.TutorialType.OpenInfoTnventory, 2);
		this.SetStatusMode(1);
		this.EnableWindow(this.InventoryWindow);
		ClothContainer.Instance.SetActiveCloseLabel(false);
	}

	public void CloseInventoryWindow()
	{
		this.SetStatusMode(0);
		// Unity's bool conversion skips a container that is missing or destroyed.
		if (UIDRAGGER.Instance.SelectClothContainer)
		{
			UIDRAGGER.Instance.SelectClothContainer.SetActiveCloseLabel(false);
		}
		this.DisableWindow(this.InventoryWindow);
	}

	public void OpenItemsWindow()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.ItemsWindow);
	}

	public void CloseItemsWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.ItemsWindow);
	}

	public void OpenBattleSciece()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.SpellScienceWindow);
	}

	public void CloseBattleScience()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.SpellScienceWindow);
	}

	/// <summary>
	/// The battle result is handed to the window before it is enabled.
	/// </summary>
	public void OpenCityResult(City c, int result)
	{
		this.SetStatusMode(1);
		this.CityResultWindow.GetComponent<CityResultWindow>().SetBattleResult(c, result);
		this.EnableWindow(this.CityResultWindow);
	}

	public void CloseCityResult()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.CityResultWindow);
	}

	public void OpenSettingWindow()
	{
		this.CloseAllWindows();
		this.SetStatusMode(1);
		this.EnableWindow(this.SettingWindow);
	}

	public void CloseSettingWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.SettingWindow);
	}

	public void ShowLoadingAnimation()
	{
		this.LoadingAnimation.SetActive(true);
	}

	/// <summary>
	/// The chat is shown directly, not through EnableWindow, so it is not tracked, and the other
	/// windows are closed first.
	/// </summary>
	public void ShowChat()
	{
		this.CloseAllWindows();
		this.SetStatusMode(1);
		this.Chat.gameObject.SetActive(true);
	}

	public void HideChat()
	{
		this.SetStatusMode(0);
		this.Chat.gameObject.SetActive(false);
	}

	public void OpenTrainingShop()
	{
		this.EnableWindow(this.TrainingShopWindow);
	}

	public void CloseTrainingShop()
	{
		this.DisableWindow(this.TrainingShopWindow);
	}

	public void OpenQuestShop()
	{
		this.EnableWindow(this.QuestShopWindow);
	}

	/// <summary>
	/// Maps the resource type to a message key and translates it. Types not listed leave the key as
	/// string.Empty before the lookup. The window with code 5 must be a NeedResourceWindow, or the
	/// cast throws. The sound plays here because the WarningWindow overload of ShowMessageWindow
	/// plays none.
	/// </summary>
	public void ShowNeedResource(int count, ResourceType type)
	{
		string key = string.Empty;
		if (type == ResourceType.Gold)
		{
			key = "msg.needgold";
		}
		else if (type == ResourceType.Crystals)
		{
			key = "msg.needcrystals";
		}
		else if (type == ResourceType.MagicDust)
		{
			key = "msg.needdust";
		}
		else if (type == ResourceType.QuestPoints)
		{
			key = "msg.need_qp";
		}
		else if (type == ResourceType.TrainingPoints)
		{
			key = "msg.need_tp";
		}
		key = TextController.Instance.getText(key);
		NeedResourceWindow needResourceWindow = (NeedResourceWindow)this.GetMessageWindow(5);
		needResourceWindow.SetInfo(key, count, type);
		this.ShowMessageWindow(needResourceWindow);
		SoundController.Instance.PlaySound("WarningSound");
	}

	public void CloseQuestShop()
	{
		this.DisableWindow(this.QuestShopWindow);
	}

	public void HideLoadingAnimation()
	{
		this.LoadingAnimation.SetActive(false);
	}

	/// <summary>
	/// Outside the tutorial, this closes every tracked window, returns to main mode and hides the
	/// chat through ChatMover. The manage buttons are hidden and the chat object reactivated
	/// whether or not the tutorial is running.
	/// </summary>
	public void BackgroundPress()
	{
		if (!TutorialController.InProgress)
		{
			HeroPanel.Instance.HideButtons(true);
			this.CloseAllWindows();
			this.SetStatusMode(0);
			ChatMover.Instance.HideChat(null);
		}
		ManagePanel.Instance.HideButtons(false);
		Interface.Instance.Chat.SetActive(true);
	}

	/// <summary>
	/// The two tutorial steps are checked in turn with separate ifs. The player's glory is saved in
	/// BeforeBattleGlory before the gate animation starts the battle.
	/// </summary>
	public void ToBattle()
	{
		ChatMover.Instance.FastHide();
		if (TutorialController.InProgress)
		{
			if (TutorialController.Step == 5)
			{
				TutorialController.Instance.FinishStep(5);
			}
			if (TutorialController.Step == 13)
			{
				TutorialController.Instance.FinishStep(13);
			}
		}
		Player.BeforeBattleGlory = Player.Instance.Glory;
		GatePanel.Instance.startAnimation(false);
	}

	public void ShowReportWindow()
	{
		this.EnableWindow(this.ReportWindow);
	}

	public void CloseReportWindow()
	{
		this.DisableWindow(this.ReportWindow);
	}

	public void OpenTaskWindow()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.TaskWindow);
	}

	public void CloseTaskWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.TaskWindow);
	}

	public void OpenTradeWindow()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.TradingWindow);
	}

	public void CloseTradeWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.TradingWindow);
	}

	public void OpenClanWarMap()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.ClanWarMapWindow);
	}

	public void CloseClanWarMap()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.ClanWarMapWindow);
	}

	public void OpenBattleEventWindow()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.EventWindow);
	}

	public void CloseBattleEventWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.EventWindow);
	}

	public void OpenRaidsWindow()
	{
		this.SetStatusMode(1);
		this.EnableWindow(this.RaidsWindow);
	}

	public void CloseRaidsWindow()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.RaidsWindow);
	}

	public void PressClanWar()
	{
		if (GameServiceController._instance.isLoginIn || Application.isEditor)
		{
			if (ClanController.Instance.ClanID > 0)
			{
				if (ClanWarController.Instance.isWarStarted())
				{
					this.OpenClanWarList();
				}
				else
				{
					this.OpenClanWarMap();
				}
			}
			else
			{
				this.ShowMessageWindow(12, "Label_CW_Login", "Label_CW_Login_Title");
			}
		}
		else
		{
			this.OpenGameServiceWindow();
		}
	}

	public void ShowServerLoading()
	{
		if (this.OnlineLoadingScreen != null)
		{
			this.OnlineLoadingScreen.SetActive(true);
		}
	}

	/// <summary>
	/// Runs its body at most once in practice, because it destroys OnlineLoadingScreen, which then
	/// compares equal to null. Boot time is realtimeSinceStartup at this call, and it is sent to
	/// analytics and logged.
	/// </summary>
	public void CloseServerLoading()
	{
		if (this.OnlineLoadingScreen != null)
		{
			this.OnlineLoadingScreen.SetActive(false);
			AnaliticController.SendEvent(AnaliticController.AnalticsEvent.HRTimers, "game_boot_time", Time.realtimeSinceStartup);
			LogController.Log("Boot Time: " + Time.realtimeSinceStartup, LogController.LogType.Warning);
			UnityEngine.Object.Destroy(this.OnlineLoadingScreen);
		}
	}

	/// <summary>
	/// Only windows registered by EnableWindow and not yet removed by DisableWindow are closed.
	/// WindowDictionary keeps its entries, and neither the status mode nor the chat changes.
	/// Tutorial step 14 is finished on any call, including those made inside Open methods.
	/// </summary>
	public void CloseAllWindows()
	{
		foreach (int key in this.WindowList)
		{
			if (this.WindowDictionary.ContainsKey(key))
			{
				this.WindowDictionary[key].SetActive(false);
			}
		}
		this.WindowList.Clear();
		if (TutorialController.InProgress && TutorialController.Step == 14)
		{
			TutorialController.Instance.FinishStep(14);
		}
	}

	/// <summary>
	/// The window needs a CanvasGroup. On non-wide screens its scale is reset to one first; on wide
	/// screens its current scale is kept. The scale pulses to 110% in 0.15 seconds and back in 0.15
	/// seconds while alpha fades from 0 to 1 over the same 0.3 seconds, with z forced to 1. The
	/// instance ID is registered once, and the chat is hidden.
	/// </summary>
	public void EnableWindow(GameObject window)
	{
		ManagePanel.Instance.HideButtons(false);
		Vector2 localScale = window.transform.localScale;
		float wideScreenRatio;
		if (Interface.IsWideScreen(out wideScreenRatio))
		{
			localScale = window.transform.localScale;
		}
		else
		{
			localScale = new Vector3(1f, 1f, 1f);
			window.transform.localScale = localScale;
		}
		window.GetComponent<CanvasGroup>().alpha = 0f;
		GoTweenConfig growConfig = new GoTweenConfig().scale(new Vector3(localScale.x * 1.1f, localScale.y * 1.1f, 1f), false);
		GoTweenConfig shrinkConfig = new GoTweenConfig().scale(new Vector3(localScale.x, localScale.y, 1f), false);
		GoTweenConfig fadeConfig = new GoTweenConfig().floatProp("alpha", 1f, false).setEaseType(GoEaseType.Linear);
		GoTweenChain goTweenChain = new GoTweenChain();
		goTweenChain.autoRemoveOnComplete = true;
		goTweenChain.append(Go.to(window.transform, 0.15f, growConfig)).append(Go.to(window.transform, 0.15f, shrinkConfig));
		goTweenChain.play();
		Go.to(window.GetComponent<CanvasGroup>(), 0.3f, fadeConfig);
		window.SetActive(true);
		int instanceID = window.GetInstanceID();
		if (!this.WindowList.Contains(instanceID))
		{
			this.WindowList.Add(instanceID);
		}
		if (!this.WindowDictionary.ContainsKey(instanceID))
		{
			this.WindowDictionary.Add(instanceID, window);
		}
		this.Chat.SetActive(false);
	}

	/// <summary>
	/// Grades 1 to 7 map to their colors, and any other index, including 0 and negatives, falls
	/// back to ColorGrade1.
	/// </summary>
	public Color GetColor(int index)
	{
		Color result;
		switch (index)
		{
		case 1:
			result = this.ColorGrade1;
			break;
		case 2:
			result = this.ColorGrade2;
			break;
		case 3:
			result = this.ColorGrade3;
			break;
		case 4:
			result = this.ColorGrade4;
			break;
		case 5:
			result = this.ColorGrade5;
			break;
		case 6:
			result = this.ColorGrade6;
			break;
		case 7:
			result = this.ColorGrade7;
			break;
		default:
			result = this.ColorGrade1;
			break;
		}
		return result;
	}

	/// <summary>
	/// Deactivates the window and untracks its ID, and the WindowDictionary entry stays. When no
	/// tracked windows remain, the chat object is reactivated and ChatControllerNew is told to show
	/// the chat. Windows deactivated directly elsewhere still count as tracked.
	/// </summary>
	public void DisableWindow(GameObject window)
	{
		int instanceID = window.GetInstanceID();
		window.SetActive(false);
		ManagePanel.Instance.HideButtons(false);
		if (this.WindowList.Contains(instanceID))
		{
			this.WindowList.Remove(instanceID);
		}
		if (this.WindowList.Count == 0)
		{
			this.Chat.gameObject.SetActive(true);
			ChatControllerNew.Instance.ShowChat(true);
		}
	}

	/// <summary>
	/// Each call instantiates a new level-up window under LevelUpRoot with its scale reset to one
	/// and keeps only the newest in LevelUpInstance. It also starts parsing the rush static data
	/// and, during the TutorialEngine tutorial, moves to the next step.
	/// </summary>
	public void ShowLevelWindow()
	{
		this.LevelUpInstance = UnityEngine.Object.Instantiate<GameObject>(this.LevelUpPrefab, this.LevelUpRoot);
		this.LevelUpInstance.transform.localScale = Vector3.one;
		this.LevelUpInstance.GetComponent<LevelWindow>().StartAnimation();
		this.LevelUpInstance.SetActive(true);
		ServerController.Instance.staticParser.StartParseRush();
		if (TutorialEngine.Instance.InProgress)
		{
			TutorialEngine.Instance.SwitchMethods(TutorialEngine.Instance.CurrentStep + 1, false);
		}
	}

	/// <summary>
	/// Destroys only the instance currently referenced by LevelUpInstance.
	/// </summary>
	public void CloseLevelWindow()
	{
		if (this.LevelUpInstance != null)
		{
			this.LevelUpInstance.SetActive(false);
			UnityEngine.Object.Destroy(this.LevelUpInstance);
		}
	}

	public void SetCurrentHero(Hero hero)
	{
		this.SelectedHero = hero;
	}

	/// <summary>
	/// The tutorial mask is toggled only after the loader has reached its last step. Opening closes
	/// every tracked window before showing the choose window.
	/// </summary>
	public void UserAccountChooseWindow(bool isOpen)
	{
		this.SetStatusMode(isOpen ? 1 : 0);
		if (LoaderController.LastStep == LoaderController.MaxSteps)
		{
			TutorialEngine.Instance.RectMask.gameObject.SetActive(!isOpen);
		}
		if (isOpen)
		{
			this.CloseAllWindows();
			this.EnableWindow(this.UserChooseWindow);
		}
		else
		{
			this.DisableWindow(this.UserChooseWindow);
		}
	}

	/// <summary>
	/// EnableWindow hides the chat, so the following line turns it back on and the chat stays
	/// visible beside the confirm window.
	/// </summary>
	public void OpenConfirmWindow()
	{
		this.SetStatusMode(1);
		this.CloseAllWindows();
		this.EnableWindow(this.ConfirmWindow);
		Interface.Instance.Chat.SetActive(true);
	}

	/// <summary>
	/// SetStatusMode(0) is immediately overridden, because UserAccountChooseWindow(true) sets mode
	/// 1, closes every tracked window including ConfirmWindow, and opens the choose window. The
	/// final DisableWindow then finds the choose window still tracked, so the chat is not restored.
	/// </summary>
	public void CloseConfirmWindow()
	{
		this.SetStatusMode(0);
		this.UserAccountChooseWindow(true);
		this.DisableWindow(this.ConfirmWindow);
	}

	public void OpenChatBan()
	{
		this.SetStatusMode(1);
		this.CloseAllWindows();
		this.EnableWindow(this.ChatBanWindow);
	}

	public void CloseChatBan()
	{
		this.SetStatusMode(0);
		this.DisableWindow(this.ChatBanWindow);
	}

	/// <summary>
	/// Each Escape press increments EscapeCounter, but the application quits only once the login
	/// state is Loaded.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			this.EscapeCounter++;
			if (ServerController.Instance.getLoginStatus() == ServerController.LoginState.Loaded)
			{
				Application.Quit();
			}
		}
	}

	private int EscapeCounter;

	/// <summary>
	/// 0 for the main state and 1 for the modal state, written only by SetStatusMode.
	/// OpenSharesWindow reads it.
	/// </summary>
	public static int InterfaceMode = 0;

	/// <summary>
	/// Invoked each time SetStatusMode(0) runs.
	/// </summary>
	public static Action OnMainStateOpen;

	/// <summary>
	/// Assigned in Awake by the first Interface only.
	/// </summary>
	public static Interface Instance;

	public static bool WaitForReload = false;

	/// <summary>
	/// Hero ID read through the SelectedHero property.
	/// </summary>
	public int selected_hero;

	public GameObject StartQuestWindow;

	public GameObject TrainingWindow;

	public GameObject QuestWindow;

	public GameObject HireWindow;

	public GameObject HireResultWindow;

	public GameObject ClassWindow;

	public GameObject HeroShopWindow;

	public GameObject ResultWindow;

	public GameObject FlagWindow;

	public GameObject LeagueStartWindow;

	public GameObject BattlePanel;

	public GameObject LeagueListWindow;

	public GameObject BottomPanel;

	public GameObject LeagueInfoWindow;

	public GameObject LeagueAllWindow;

	public GameObject LeagueRewardWindow;

	public GameObject ClanWarListWindow;

	public GameObject ClanWindow;

	public GameObject RatingWindow;

	public GameObject ScienceSkillWindow;

	public GameObject ScienceSelectWindow;

	public GameObject ScienceGeneralWindow;

	public GameObject ClanSearchWindow;

	public GameObject ClanStatsWindow;

	public GameObject TaxesWindow;

	public GameObject BuildingsWindow;

	public GameObject CityCaptureWindow;

	public GameObject StatScienceWindow;

	public GameObject SpellScienceWindow;

	public GameObject RaidsWindow;

	public GameObject GameServiceWindow;

	public GameObject ConfirmWindow;

	public GameObject UpdateWindow;

	public GameObject RestartWindow;

	public GameObject MaintanceWindow;

	public GameObject PlayerWindow;

	public GameObject ResorceShopWindow;

	public Button HireButton;

	public GameObject StatusPanelMain;

	public GameObject StatusPanel;

	public GameObject HeroWindow;

	public GameObject TeamWindow;

	public GameObject BlackPanel;

	public GameObject OnlineLoadingScreen;

	public GameObject ClanEditWindow;

	public GameObject LoadingAnimation;

	public GameObject CityResultWindow;

	public GameObject SettingWindow;

	public GameObject SlotWindow;

	public GameObject BlackPanelFront;

	public GameObject Chat;

	public GameObject TrainingShopWindow;

	public GameObject QuestShopWindow;

	public GameObject ReportWindow;

	public GameObject TaskWindow;

	public GameObject TradingWindow;

	public GameObject ClanWarMapWindow;

	public GameObject EventWindow;

	public GameObject SharesWindow;

	public GameObject ShortSharesWindow;

	public GameObject DemoteMemberWindow;

	public GameObject PromoteWindow;

	public GameObject RushWindow;

	public GameObject RushHistory;

	public GameObject ShildWindow;

	public GameObject RushRatingWindow;

	public GameObject RushSelecterWindow;

	public GameObject InventoryWindow;

	public GameObject ItemsWindow;

	public GameObject ClanGetOutWindow;

	public GameObject UserChooseWindow;

	public GameObject ChatBanWindow;

	public GameObject LoadingLoginWindow;

	public GameObject GoogleLoginButton;

	public GameObject VKProfileWindow;

	public GameObject JoinInVKClanWindow;

	public GameObject SupportWindow;

	public GameObject FriendsListWindow;

	/// <summary>
	/// Searched by Code, and several windows may share a code. Code 5 must be a NeedResourceWindow.
	/// </summary>
	public List<WarningWindow> MessageWindows;

	public Color ColorGrade1;

	public Color ColorGrade2;

	public Color ColorGrade3;

	public Color ColorGrade4;

	public Color ColorGrade5;

	public Color ColorGrade6;

	public Color ColorGrade7;

	public Material ActiveMaterial;

	public Material DisabledMaterial;

	public Material BlueMaterial;

	public HintMessage hint;

	/// <summary>
	/// Training type chosen in TrainHero. A value of zero or less makes ApplyTraining ask the
	/// player to pick one.
	/// </summary>
	public int selectedTraining;

	/// <summary>
	/// Screen size in canvas units, computed in Start from currentCanvas.scaleFactor.
	/// </summary>
	public float UIWidth;

	public float UIHeight;

	public float ScaleFactor;

	public Canvas currentCanvas;

	/// <summary>
	/// Screen width divided by height, set in Awake and compared against 1.61 by IsWideScreen.
	/// </summary>
	public static float ScreenRatio;

	/// <summary>
	/// Instance IDs of the open tracked windows, in the order they were opened and without
	/// duplicates. DisableWindow shows the chat again once this list is empty.
	/// </summary>
	private List<int> WindowList = new List<int>();

	/// <summary>
	/// Maps instance IDs to window objects so that CloseAllWindows can deactivate them. Entries are
	/// added in EnableWindow and not removed anywhere in this class.
	/// </summary>
	private Dictionary<int, GameObject> WindowDictionary = new Dictionary<int, GameObject>();

	public GameObject LevelUpPrefab;

	public Transform LevelUpRoot;

	/// <summary>
	/// The most recent level-up window created by ShowLevelWindow, destroyed by CloseLevelWindow.
	/// </summary>
	public GameObject LevelUpInstance;

	public static ObscuredBool DebugModeEnabled = false;

	private ObscuredBool DebugModeTrigger = false;

	private ObscuredInt DebugClickCount = 0;

	/// <summary>
	/// RestartWindow's scale as it was in Start.
	/// </summary>
	private Vector2 ConnectWindowSize;

	private delegate void FinalClose(GameObject obj);
}
