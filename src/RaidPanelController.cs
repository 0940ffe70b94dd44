/*
 * Runs either the personal or the clan raid panel, chosen by isClanPanel. Awake creates the member
 * card pool and caches the point limit, the cooldown and the member dictionary. updateRaidCards
 * fills each difficulty card and marks the one holding the current raid. updateMemberCars shows
 * the point total, the waiting state and star-rated member cards ordered by first-unit power.
 * updatePanelTimer ticks once a second while the panel is enabled. It writes the timers, and when
 * the minute count goes up it reloads the cards and asks the server for the member list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public class RaidPanelController : MonoBehaviour {

    public RaidCard[] raidCards;
    public GameObject raidMemberCardPrefab;
    public Transform memberContainer;
    private PoolManager<RaidMemberCard> raidMemberCardsPool;
    [SerializeField] Assets panelAssets;
    public bool isClanPanel;
    [SerializeField] UIelemnts panelUI;
    [SerializeField] panelSpecialFields raidFields;

    [Header("For Clan")]
    public GameObject clanExistPanel;

    /// <summary>
    /// Both the personal and the clan panel assign this field, so it holds whichever woke last.
    /// </summary>
    public static RaidPanelController Instance;

    private void Awake()
    {
        raidMemberCardsPool = new PoolManager<RaidMemberCard>(memberContainer, raidMemberCardPrefab);
        raidFields.maxRaidPoints = isClanPanel ? BalanceController.MaxClanRaidPoints : BalanceController.MaxPersonalRaidPoints;
        raidFields.raidCD = isClanPanel ? BalanceController.ClanRaidCooldown : BalanceController.PersonalRaidCooldown;
        // This holds the dictionary object present at Awake. updateMemberCars reads this
        // reference, not the OnlineBuffer property.
        raidFields.raidUsers = isClanPanel ? OnlineBuffer.Instance.RaidsClanMembers : OnlineBuffer.Instance.RaidsPersonalMembers;
        Instance = this;
    }

    private void OnEnable()
    {
        if (isClanPanel)
        {
            // The clan-exist panel is shown when ClanID is 0.
            clanExistPanel.SetActive(ClanController.Instance.ClanID == 0);
        }
        // Called by name, immediately and then every second. OnDisable cancels it, so it only
        // ticks while the panel is enabled.
        InvokeRepeating("updatePanelTimer",0f,1f);
    }
    private void OnDisable()
    {
        CancelInvoke("updatePanelTimer");
    }
    
    public void updateRaidCards()
    {
        for (int i = 0; i < raidCards.Length; i++)
        {
            if (!isClanPanel)
            {
                // Card i stands for difficulty i + 1, and its rewards come from the balance entry
                // fetched with i + 1.
                raidCards[i].setCardPersonal(BalanceController.Instance.GetRaidByPlayerLevel(i + 1).personalRaidRevard[0],
                    i + 1);
            }else
            {
                raidCards[i].setCardClan(BalanceController.Instance.GetRaidByPlayerLevel(i + 1), i + 1);
            }

            OnlineBuffer.RaidModel currentRaid =
                isClanPanel ? OnlineBuffer.Instance.CurrentClanRaid : OnlineBuffer.Instance.CurrentPersonalRaid;
            
            // A RaidID of 0 means there is no current raid of this type.
            bool isCurrentActive = currentRaid.RaidID != 0;
            
            
            // Only the card whose difficulty matches the current raid's balance difficulty gets
            // isCurrent. For example, an active raid of difficulty 2 marks card index 1.
            raidCards[i].setRaidStatus(isCurrentActive, isClanPanel,isCurrentActive ? BalanceController.Instance.RaidsBalance[currentRaid.RaidID].Difficulty == i + 1 : false);
        }
    }

    public void updateMemberCars()
    {
        if (!isClanPanel)
        {
            panelUI.raidPontsText.text = StringConcatenator.Instance.Add(Player.Instance.MyData.personalRaidPoints.ToString())
                .Add(" / ").Add(BalanceController.MaxPersonalRaidPoints.ToString()).getString();
        }
        else
        {
            panelUI.raidPontsText.text = StringConcatenator.Instance.Add(Player.Instance.MyData.clanRaidPoints.ToString())
                .Add(" / ").Add(BalanceController.MaxClanRaidPoints.ToString()).getString();
        }

        // While there are fewer members than RaidMemberMaximum, the timer shows and the background
        // turns red. Otherwise the timer is hidden and the background is gray.
        bool isWaiting = (raidFields.raidUsers.Count < BalanceController.RaidMemberMaximum);
        panelUI.timerGO.SetActive(isWaiting);
        panelUI.memberBG.sprite = isWaiting ? panelAssets.redBG : panelAssets.grayBG;
        // The pool grows to the full member count, including UserID 0 entries, which are skipped
        // below.
        raidMemberCardsPool.checkPoolResize(raidFields.raidUsers.Count);
        int count = 0;
        float heroPowerMax = 0;
        Dictionary<int,PersonalRaidUser> raidUsers = new Dictionary<int, PersonalRaidUser>();
        // The ordering is lazy and is enumerated twice. The first pass finds the top first-unit
        // power among members with a nonzero UserID, and the second fills cards in descending
        // power. Powers of 100, 85 and 30 give stars 6, 5 and 1.
        var ordered = raidFields.raidUsers.OrderByDescending(pair => pair.Value.getUnit(0).GetPowerHero());
        foreach(KeyValuePair<int,PersonalRaidUser> raidUser in ordered)
        {
            if (raidUser.Value.User.UserID != 0)
            {
                if (heroPowerMax < raidUser.Value.getUnit(0).GetPowerHero())
                    heroPowerMax = raidUser.Value.getUnit(0).GetPowerHero();
            }
        }
        foreach (KeyValuePair<int, PersonalRaidUser> raidUser in ordered)
        {
            if (raidUser.Value.User.UserID != 0)
            {
                raidMemberCardsPool.getFromPool(count)
                    .setCard(raidUser.Value, isClanPanel, SetStars(raidUser.Value.getUnit(0).GetPowerHero(),heroPowerMax));
                count++;
            }
        }
        
        // Hides cards left over from a longer list shown earlier.
        raidMemberCardsPool.backToPool(count);
    }

    public int SetStars(float StatsHero,float MaxStat)
    {
        // The power is taken as a percent of the maximum. 75 of 100 gives 75%, which falls in the
        // 70 to 80 band and yields 4 stars.
        float Percent = (StatsHero*100/MaxStat);
        int Count = 0;
        if (Percent >= 92f) { Count = 6; }
        else if (Percent >= 80f) { Count = 5; }
        else if (Percent < 80f && Percent >= 70f) { Count = 4; }
        else if (Percent < 70f && Percent >= 55f) { Count = 3; }
        else if (Percent < 55f && Percent >= 40f) { Count = 2; }
        else if (Percent < 40f && Percent >= 20f) { Count = 1; }
        else { Count = 0; }
        return Count;
    }
    
    /// <summary>
    /// Starts at 0, so the first tick with a nonzero minute also triggers a refresh.
    /// </summary>
    int prevMin;
    void updatePanelTimer()
    {
        int m, s;
        string timeString = RaidController.calculateTimeString(out m, out s, raidFields.raidCD);
        panelUI.raidTimer.text = timeString;
        // The clan panel's member timer counts to the day boundary, and the personal panel reuses
        // the cooldown text.
        panelUI.membersUpdateTimer.text = isClanPanel? RaidController.calculateWithDaysTimer() : timeString;
        
        // Minutes normally count down, so a rise means a new cooldown cycle has begun.
        if (prevMin < m)
        {
            updateRaidCards();
            if (isClanPanel)
            {
                ServerController.Instance.GetRaidClanList();
            }else
            {
                ServerController.Instance.GetRaidPersonalList();
            }
        }

        // Every card receives the same countdown string.
        for (int i = 0; i < raidCards.Length; i++)
        {
            raidCards[i].timerUpdater(timeString);
        }

        prevMin = m;
    }
    
    /// <summary>
    /// Not serialized. It is filled in Awake.
    /// </summary>
    private struct panelSpecialFields
    {
        public int maxRaidPoints;
        public int raidCD;
        public Dictionary<int, PersonalRaidUser> raidUsers;
    }

    [System.Serializable]
    private struct Assets
    {
        public Sprite redBG;
        public Sprite grayBG;
    }
    
    [System.Serializable]
    private struct UIelemnts
    {
        public Text raidPontsText;
        public Text raidTimer;
        public Image memberBG;
        public GameObject timerGO;
        public Text membersUpdateTimer;
    }

}
