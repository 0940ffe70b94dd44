/*
 * Singleton that drives the raid window. Awake subscribes to the server's personal and clan update
 * events, and each update refreshes that panel's cards and member list. Enabling the window
 * requests both lists. StartFight adds the local player to the member dictionary if absent, sorts
 * the members by level and numbers their waves. It then swaps in the ordered dictionary, sets the
 * battle type and asks the server to fight. The static helpers format countdowns through the
 * shared StringConcatenator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;


public class RaidController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one used.
    /// </summary>
    public static RaidController Instance;
    public RaidPanelController personalRaid;
    public RaidPanelController clanRaid;
    public UserPanelList usersList;

    public Sprite raidCardActiveSprite;
    public Sprite raidCardNonActiveSprite;

    void Awake()
    {
        Instance = this;
        // Paired with the unsubscription in OnDestroy. Without it, the static events would keep
        // calling into a destroyed object.
        ServerController.OnPersonalRaidUpdate += updateListsPersonal;
        ServerController.OnClanRaidUpdate += updateListsClan;
    }

    void OnDestroy()
    {
        ServerController.OnPersonalRaidUpdate -= updateListsPersonal;
        ServerController.OnClanRaidUpdate -= updateListsClan;
    }

    private void OnEnable()
    {
        // Each time the window opens, both lists are requested again, and the results come back
        // through the subscribed events.
        ServerController.Instance.GetRaidPersonalList();
        ServerController.Instance.GetRaidClanList();
    }

    private void updateListsPersonal()
    {
        personalRaid.updateRaidCards();
        personalRaid.updateMemberCars();
    }

    private void updateListsClan()
    {
        clanRaid.updateRaidCards();
        clanRaid.updateMemberCars();
    }

    public void RegisterToRaid(int raidID, bool isClanRaid)
    {
        // Registration sends the difficulty found in RaidsBalance for this raidID, not the ID
        // itself.
        if (isClanRaid)
            ServerController.Instance.RaidClanRegister(BalanceController.Instance.RaidsBalance[raidID].Difficulty);
        else
            ServerController.Instance.RaidPersonalRegister(BalanceController.Instance.RaidsBalance[raidID].Difficulty);
    }

    public void StartFight(bool isClanRaid)
    {
        PersonalRaidUser self = new PersonalRaidUser();
        self.SetAllUnits(Player.Instance.BattleHeroes);
        RushUser user = new RushUser();
        user.ClanName = ClanController.Instance.ClanName;
        user.UserName = Player.Instance.Name;
        self.setUser(user);
        Dictionary<int, PersonalRaidUser> raidUsers;
        Dictionary<int, PersonalRaidUser> ordered = new Dictionary<int, PersonalRaidUser>();

        if (!isClanRaid)
        {
            // The local entry is added only when the player's id is missing, so an entry already
            // in the buffer is kept as it is.
            if (!OnlineBuffer.Instance.RaidsPersonalMembers.ContainsKey(Player.Instance.MyData.id))
            {
                OnlineBuffer.Instance.RaidsPersonalMembers.Add(Player.Instance.MyData.id, self);

            }

            raidUsers = OnlineBuffer.Instance.RaidsPersonalMembers;
        }
        else
        {
            if (!OnlineBuffer.Instance.RaidsClanMembers.ContainsKey(Player.Instance.MyData.id))
            {
                OnlineBuffer.Instance.RaidsClanMembers.Add(Player.Instance.MyData.id, self);
            }

            raidUsers = OnlineBuffer.Instance.RaidsClanMembers;
        }

        List<KeyValuePair<int, PersonalRaidUser>> pairs = raidUsers.ToList();
        // Sorts by user level, lowest first. Levels 12, 5 and 9 become the order 5, 9, 12 and get
        // waves 0, 1 and 2. Entries with equal levels may come out in either order.
        pairs.Sort((x, y) => { return x.Value.User.Level.CompareTo(y.Value.User.Level); });
        for (int i = 0; i < pairs.Count; i++)
        {
            Hero[] units = pairs.ElementAt(i).Value.GetAllUnits();
            for (int j = 0; j < units.Length; j++)
            {
                // Every unit of one user gets the same wave number, which is the user's position
                // in the sorted list.
                units[j].RaidWave = i;
            }

            // The new dictionary is filled in sorted order and then replaces the buffer's
            // dictionary below.
            if (!ordered.ContainsKey(pairs.ElementAt(i).Key))
                ordered.Add(pairs.ElementAt(i).Key, pairs.ElementAt(i).Value);
        }

        if (isClanRaid)
        {
            // The member dictionary and the battle type are set before the fight request is sent.
            OnlineBuffer.Instance.RaidsClanMembers = ordered;
            MainController.CurrentBattle = BattleType.ClanRaid;
            ServerController.Instance.RaidClanFight();
        }
        else
        {
            OnlineBuffer.Instance.RaidsPersonalMembers = ordered;
            MainController.CurrentBattle = BattleType.PersonalRaid;
            ServerController.Instance.RaidPersonalFight();
        }
    }

    public void ToFight()
    {
        // Nothing happens until an enemy team is in the buffer.
        if (OnlineBuffer.Instance.EnemyTeam != null)
        {
            Interface.Instance.CloseAllWindows();
            Interface.Instance.BattlePanel.GetComponent<BattlePanel>().windowFrom = BattlePanel.WindowFromID.LEAGUE;
            Interface.Instance.ToBattle();
        }
    }

    public void closeWindow()
    {
        Interface.Instance.CloseRaidsWindow();
    }

    public void openUsersList(bool isClan, int userID)
    {
        usersList.gameObject.SetActive(true);
        usersList.setUsers(isClan, userID);
    }

    public static string calculateTimeString(out int minutesLeft, out int secondsLeft, int raidCooldown)
    {
        // The minute field comes from the seconds left in the current cooldown cycle, passed
        // through toDateTime. The second field is DAY_MINS_SECONS minus the server time's second,
        // modulo DAY_MINS_SECONS.
        minutesLeft = OnlineBuffer.toDateTime(raidCooldown - (OnlineBuffer.ServerTime % raidCooldown)).Minute;
        secondsLeft = BalanceController.DAY_MINS_SECONS -
                      (OnlineBuffer.toDateTime(OnlineBuffer.ServerTime)
                           .Second % BalanceController.DAY_MINS_SECONS);
        // When the second field is 0, the difference equals DAY_MINS_SECONS and is shown as 00.
        // The text is built in the shared StringConcatenator and read back with getString.
        StringConcatenator.Instance.Add(string.Format("{0:00}", minutesLeft))
            .Add(":")
            .Add(string.Format("{0:00}", secondsLeft == BalanceController.DAY_MINS_SECONS ? 0 : secondsLeft));
        return StringConcatenator.Instance.getString();
    }

    public static string calculateWithDaysTimer()
    {
        int h, m, s;
        // Counts down to the next day boundary. Each unit starts as its constant minus the current
        // field, modulo that constant.
        h = BalanceController.DAY_HOURS - OnlineBuffer.toDateTime(OnlineBuffer.ServerTime).Hour % BalanceController.DAY_HOURS;
        m = BalanceController.DAY_MINS_SECONS -
                      (OnlineBuffer.toDateTime(OnlineBuffer.ServerTime)
                           .Minute % BalanceController.DAY_MINS_SECONS);
        
        s = BalanceController.DAY_MINS_SECONS -
                      (OnlineBuffer.toDateTime(OnlineBuffer.ServerTime)
                           .Second % BalanceController.DAY_MINS_SECONS);
        // borrow: seconds left take a minute, minutes (or seconds) left take an hour
        if (s != BalanceController.DAY_MINS_SECONS) m--;
        // This test uses m after the seconds borrow. At minute 0 and second 0, m and s both equal
        // DAY_MINS_SECONS, no borrow happens, and the output shows h:00:00. At minute 0 with a
        // nonzero second, m drops below the constant, so h borrows too.
        if (m != BalanceController.DAY_MINS_SECONS) h--;
        StringConcatenator.Instance.Add(string.Format("{0:00}", h))
            .Add(":")
            .Add(string.Format("{0:00}", m == BalanceController.DAY_MINS_SECONS ? 0 : m))
            .Add(":")
            .Add(string.Format("{0:00}", s == BalanceController.DAY_MINS_SECONS ? 0 : s));
        return StringConcatenator.Instance.getString();
    }
    
    public void OpenSearchClan()
    {
        // The raid window is closed before the clan window opens.
        closeWindow();
        Interface.Instance.OpenMyClan();
    }
}
