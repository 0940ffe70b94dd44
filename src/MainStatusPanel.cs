/*
 * Keeps the main menu status panel current: currency, level, league text, experience bar,
 * tournament button and timer, the task icon and glow, and localized menu captions. UpdatePanel is
 * the central refresh. It runs on language change and from FixedUpdate at most once per real-time
 * second, but only outside battle, after static data has loaded and while interface mode is 0.
 * Task icon and glow are refreshed separately by task-update and level-up events. The reward text
 * pops when the main state opens and the glow is lit.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class MainStatusPanel : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later instance leaves it unchanged and does not
    /// subscribe to language changes.
    /// </summary>
    public static MainStatusPanel Instance;
    public Text GoldLabel;
    public Text GloryLabel;
    public Text CrystalLabel;
    public Text LeagueLabel;
    public Text TimerLabel;
    /// <summary>
    /// League label's local position when the player has joined a league and the timer label is
    /// shown; LabelPos2 is used otherwise.
    /// </summary>
    Vector3 LabelPos1 = new Vector3(0,16.34f,0);
    Vector3 LabelPos2 = new Vector3(0,10.75f,0);
    bool battle_ready;
    public GameObject IndicatorQuest;
    public GameObject IndicatorClan;
    public GameObject IndicatorClanWar;
    public GameObject GreenButton;
    public GameObject OrangeButton;
    public Image TaskIcon;
    public Image TaskIconFront;
    public Sprite BlueSprite;
    public Sprite GreenSprite;
    public Text WarLabel;
    public Text ClanLabel;
    public Text QuestLabel;
    public Text SearchLabel;
    public Text TeamLabel;
    public Text ScienceLabel;
    public Text ProfileLabel;
    public Text ShopLabel;
    public Text RatingLabel;
    public ColorBar ExpBar;
    public GameObject LightGlow;
    public GameObject RewardText;
	
    // Use this for initialization
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;

            ServerController.OnLanguageChange += UpdatePanel;
        }
    }

    // Use this for initialization
    void Start()
    {
        UpdateIndicators();

        ServerController.OnTaskUpdate += UpdateTaskPanel;

        MainController.OnLevelUP += CheckTaskButton;

        Interface.OnMainStateOpen += ShowTaskAnimation;
      
        // The glow starts hidden and is only turned on by CheckTaskButton after a level-up.
        ShowTaskGlow(false);
    }

    void OnDestroy()
    {
        ServerController.OnLanguageChange -= UpdatePanel;
        ServerController.OnTaskUpdate -= UpdateTaskPanel;
        MainController.OnLevelUP -= CheckTaskButton;
        Interface.OnMainStateOpen -= ShowTaskAnimation;
    }
    

    public void ShowTaskAnimation()
    {
        // The tween plays only while the glow is lit. Go.from scales the reward text from 0.1 back
        // to its current scale over one second.
        if (LightGlow.activeSelf)
        {
            GoTweenConfig config = new GoTweenConfig().scale(new Vector3(0.1f, 0.1f, 1f)).setEaseType(GoEaseType.BackInOut);
            Go.from(RewardText.transform, 1f, config);
        }
    }
   
    public void CheckTaskButton()
    {
        TaskInfo task_glow = BalanceController.Instance.IsHaveCompleteTask();
        if (task_glow != null)
        {
            ShowTaskGlow(true);
        }
        else
        {
            ShowTaskGlow(false);
        }
    }

    public void ShowTaskGlow(bool value)
    {
        // While advTutorial has any entries the call is ignored, so the glow keeps its previous
        // state.
        if (BalanceController.Instance.advTutorial.Count == 0)
        {
            LightGlow.SetActive(value);
        }
    }

    public void PressProfile()
    {
        Interface.Instance.OpenMyProfile();
    }

    void UpdateTaskPanel()
    {
        // Skipped when no task icon is assigned; exceptions from the task lookups are logged
        // instead of escaping the event handler.
        if (TaskIcon != null)
        {
            try
            {
                TaskInfo task_completed = BalanceController.Instance.IsHaveCompleteTask();

                if (task_completed != null)
                {
                    TaskIcon.sprite = GreenSprite;
                    TaskIconFront.sprite = Storage.Instance.GetTaskIcon(task_completed.TypeID);
                    TaskIconFront.SetNativeSize();
                }
                else
                {
                    // With no completed task the background turns blue and shows the top task's
                    // icon; if there is no top task, the front icon keeps its last sprite.
                    TaskIcon.sprite = BlueSprite;

                    TaskInfo task = BalanceController.Instance.GetTopTask();
                    if(task != null)
                    {
                        TaskIconFront.sprite = Storage.Instance.GetTaskIcon(task.TypeID);
                        TaskIconFront.SetNativeSize();
                    }  
                }
            }
            catch(System.Exception ex)
            {
                Debug.Log("Exception on task icon update: " + ex);
            }
        }
    }

    public void UpdateIndicators()
    {
        IndicatorQuest.SetActive(MainController.QuestAvaliable);
        IndicatorClan.SetActive(MainController.ClanAvaliable);
        IndicatorClanWar.SetActive(MainController.ClanWarAvaliable);
    }

    public void FixedUpdate()
    {
        if (!MainController.InBattle && ServerController.StaticLoaded && Interface.InterfaceMode == 0)
        {
            // realtimeSinceStartup ignores time scale, so this throttles refreshes to once per
            // real second. LastUpdate starts at 0, so the first refresh comes once a second of
            // real time has passed.
            if (Time.realtimeSinceStartup - LastUpdate >= 1.0f)
            {
                LastUpdate = Time.realtimeSinceStartup;
                UpdatePanel();
            }
        }
    }

    float LastUpdate = 0;

    public void UpdatePanel()
    {
        GoldLabel.text = Player.Instance.Gold.ToString();
        CrystalLabel.text = Player.Instance.Crystals.ToString();
        GloryLabel.text = Player.Instance.Level.ToString();
       
        string league_text = LeagueController.Instance.GetLeagueText();
        // Each "<n>" marker in the league text becomes a space in this label.
        league_text = league_text.Replace("<n>", " ");
        LeagueLabel.text = league_text;


        LevelStat level_stat = BalanceController.Instance.GetLevelInfo(Player.Instance.Level);

        if (level_stat != null)
        {
            // Progress is measured within the current level. For example, at level 3 with a total
            // of 300 and level 2 at 100, 150 exp gives start 100, delta 200 and fraction 0.25. At
            // level 1, start is 0 and delta is the level's own total.
            float start = 0;
            float delta = 1f;
            if (Player.Instance.Level >= 2)
            {
                LevelStat level_before = BalanceController.Instance.GetLevelInfo(Player.Instance.Level - 1);
                delta = level_stat.TotalExp - level_before.TotalExp;
                start = level_before.TotalExp;
            }
            else
            {
                start = 0;
                delta = level_stat.TotalExp;
            }            
            float fractio = 0;
            float d = Player.Instance.Exp - start;
            // If the level's total is 0, the fraction stays 0; missing level info shows a full
            // bar.
            if (level_stat.TotalExp > 0)
            {
                fractio = d / delta;
            }
            ExpBar.SetProgress(fractio);
        }
        else
        {
            ExpBar.SetProgress(1);
        }

        if (LeagueController.Instance.isJoined())
        {
            // The orange button shows while the tournament is in the auth or started state;
            // otherwise the green button shows.
            if (LeagueController.TournamentState == (int)Enums.TournamentState.auth || LeagueController.TournamentState == (int)Enums.TournamentState.started)
            {             
                GreenButton.SetActive(false);
                OrangeButton.SetActive(true);
            }
            else
            {
                GreenButton.SetActive(true);
                OrangeButton.SetActive(false);
            }

            // During a started tournament with battles left, the timer label shows the remaining
            // battle count. Otherwise it shows the league countdown, which Duration keeps
            // non-negative.
            if (LeagueController.TournamentState == (int)Enums.TournamentState.started && LeagueController.BattlesLeft > 0)
            {
                TimerLabel.text = "" + LeagueController.BattlesLeft;
                TimerLabel.gameObject.SetActive(true);
            }
            else
            {
                int total_seconds = LeagueController.Instance.GetLeagueTimer();
                TimeSpan time_span = Interface.GetTimeSpan(total_seconds);
                string time = time_span.Duration().ToString();
                TimerLabel.text = time;
                TimerLabel.gameObject.SetActive(true);
            }
            LeagueLabel.transform.localPosition = LabelPos1;
        }
        else
        {
            TimerLabel.gameObject.SetActive(false);
            LeagueLabel.transform.localPosition = LabelPos2;
        }

        // Captions and indicators are redone on every refresh, so a language change reaches them
        // through this handler.
        UpdateMenuText();
        UpdateIndicators();
    }

    void UpdateMenuText()
    {
        // Each caption's text key is the Enums.Menu member name.
        WarLabel.text = TextController.Instance.getText(Enums.Menu.Menu_Button_War.ToString());
        QuestLabel.text = TextController.Instance.getText(Enums.Menu.Menu_Button_Quest.ToString());
        ClanLabel.text = TextController.Instance.getText(Enums.Menu.Menu_Button_Clan.ToString());
        ShopLabel.text = TextController.Instance.getText(Enums.Menu.Menu_Button_Shop.ToString());
        ProfileLabel.text = TextController.Instance.getText(Enums.Menu.Menu_Button_Profile.ToString());
        TeamLabel.text = TextController.Instance.getText(Enums.Menu.Menu_Button_Team.ToString());
        SearchLabel.text = TextController.Instance.getText(Enums.Menu.Menu_Button_Search.ToString());
        ScienceLabel.text = TextController.Instance.getText(Enums.Menu.Menu_Button_Science.ToString());
    }
}
