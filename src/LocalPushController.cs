/*
 * Schedules Android local notifications through Area730.Notifications for energy refill, free
 * training, gold, tournament phases, clan tax, clan war and tournament availability. StartPush
 * cancels everything already scheduled, resets each group's ID counter to the group's own type
 * key, then runs one scheduler per category. Each scheduler checks current game state and queues
 * delayed notifications through BuildNotification, which draws a fresh ID from the group's
 * counter. Delays are TimeSpans counted from now, and SetNotifRange adds a run of daily reminders
 * that starts at a given hour offset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Area730.Notifications;

public class LocalPushController {
    private const string notifLabel = "Notification_";
    /// <summary>
    /// Hour offsets passed to SetNotifRange, which compares its argument with timeDay15 to pick the
    /// length of the run.
    /// </summary>
    int timeDay15 = 24 * 14;
    int timeDay30 = 24 * 30;
    int timeDay60 = 24 * 59;
    /// <summary>
    /// Maps each notification type key to its group and small icon; BuildNotification throws for a
    /// key missing here.
    /// </summary>
    Dictionary<int, NotificationGroup> notifGroup = new Dictionary<int, NotificationGroup>{ { (int)CustomNotificationTypes.energy, new NotificationGroup("ic_energy_restored") },
        { (int)CustomNotificationTypes.freeTrain, new NotificationGroup("ic_free_train") }, { (int)CustomNotificationTypes.gold4h, new NotificationGroup("ic_gold_4h") },
        { (int)CustomNotificationTypes.gold8h, new NotificationGroup("ic_gold_8h") }, { (int)CustomNotificationTypes.gold24h, new NotificationGroup("ic_gold_24h") },
        { (int)CustomNotificationTypes.tournament, new NotificationGroup("ic_tournament_start") }, { (int)CustomNotificationTypes.tournamentEnd, new NotificationGroup("ic_tournament_end") },
        { (int)CustomNotificationTypes.clanTax, new NotificationGroup("ic_clan_tax") }, { (int)CustomNotificationTypes.clanWar, new NotificationGroup("ic_clan_war") },
        { (int)CustomNotificationTypes.tournamentCanStart, new NotificationGroup("ic_tournament_can_start") }
    };

    class NotificationGroup {
        int idCount;
        string icoName;

        public NotificationGroup(string icoName) {
            this.icoName = icoName;
            idCount = 0;
        }

        public string IcoName {
            get {
                return icoName;
            }
        }

        /// <summary>
        /// The getter post-increments, so a group seeded with 3 hands out IDs 3, 4, 5 on successive
        /// reads.
        /// </summary>
        public int IdCount {
            get {
                return idCount++;
            }
            set {
                idCount = value;
            }
        }
    }

    public void StartPush() {
        // Cancels first so rescheduling does not stack on notifications left from an earlier call.
        AndroidNotifications.cancelAll();
        foreach (var item in notifGroup) {
            item.Value.IdCount = item.Key;
        }

        setTimeEnergy();
        setTimeFreeTrain();
        setTimeGold();
        setTournament();
        setClan();
        setTournamentCanStart();
    }

    void setTimeEnergy() {
        if ((int)Player.Instance.QuestPoints < (int)Player.MaxQuestPoints) {
            var dif = ((int)Player.MaxQuestPoints) - (int)Player.Instance.QuestPoints;
            // The point now recharging needs only the quest timer, and each further point a full
            // cooldown: 3 points missing, cooldown 600 and timer 200 give 1400.
            var timeLeft = (BalanceController.QuestPointCooldown * (dif - 1)) + QuestController.Instance.GetQuestTimer();
            var spanEnergy = Interface.GetTimeSpan(timeLeft);
            AndroidNotifications.scheduleNotification(BuildNotification((int)CustomNotificationTypes.energy, spanEnergy).build());
            // Repeat reminders land 3 and 7 days after the refill time.
            AndroidNotifications.scheduleNotification(BuildNotification((int)CustomNotificationTypes.energy, spanEnergy.Add(new TimeSpan(3 * 24, 0, 0))).build());
            AndroidNotifications.scheduleNotification(BuildNotification((int)CustomNotificationTypes.energy, spanEnergy.Add(new TimeSpan(7 * 24, 0, 0))).build());
        }
    }

    void setTimeFreeTrain() {
        // Runs only when no free training is left, with reminders at 24, 96, 192 and 246 hours
        // followed by two daily runs.
        if (BalanceController.FreeTrainCount == 0) {
            AndroidNotifications.scheduleNotification(BuildNotification((int)CustomNotificationTypes.freeTrain, new TimeSpan(24, 0, 0)).build());
            AndroidNotifications.scheduleNotification(BuildNotification((int)CustomNotificationTypes.freeTrain, new TimeSpan(96, 0, 0)).build());
            AndroidNotifications.scheduleNotification(BuildNotification((int)CustomNotificationTypes.freeTrain, new TimeSpan(192, 0, 0)).build());
            AndroidNotifications.scheduleNotification(BuildNotification((int)CustomNotificationTypes.freeTrain, new TimeSpan(246, 0, 0)).build());
                                       
            SetNotifRange((int)CustomNotificationTypes.freeTrain, timeDay15);
            SetNotifRange((int)CustomNotificationTypes.freeTrain, timeDay60);
        }
    }

    void setTimeGold() {
        // Time elapsed since the last tax collection, by server clock.
        var dif = (OnlineBuffer.toDateTime(OnlineBuffer.ServerTime)).Subtract(OnlineBuffer.toDateTime((int)Player.Instance.TaxTime));
        // Each gold threshold not yet reached fires when it is reached: 3 hours elapsed gives 1
        // hour for 4h, 5 hours for 8h, and 21, 45, 69 hours onward for the 24h series.
        if (dif.TotalHours < 4) {
            AndroidNotifications.scheduleNotification(BuildNotification((int)CustomNotificationTypes.gold4h, (new TimeSpan(4, 0, 0).Subtract(dif))).build());
        }
        if (dif.TotalHours < 8) {
            AndroidNotifications.scheduleNotification(BuildNotification((int)CustomNotificationTypes.gold8h, (new TimeSpan(8, 0, 0).Subtract(dif))).build());
        }
        if (dif.TotalHours < 24) {
            // Ninety daily gold reminders, one per 24-hour mark after the last collection.
            for (int i = 1; i <= 90; i++) {
                AndroidNotifications.scheduleNotification(BuildNotification((int)CustomNotificationTypes.gold24h, (new TimeSpan(24 * i, 0, 0).Subtract(dif))).build());
            }
        }
    }

    void setTournament() {
        if (LeagueController.TournamentState == (int)Enums.TournamentState.auth && LeagueController.BattlesLeft == 0) {
            // GetLeagueTimer can also send UpdateTournament to the server when the phase has run
            // out.
            AndroidNotifications.scheduleNotification(BuildNotification((int)CustomNotificationTypes.tournament, Interface.GetTimeSpan(LeagueController.Instance.GetLeagueTimer())).build());
        }

        if (LeagueController.TournamentState == (int)Enums.TournamentState.started && LeagueController.BattlesLeft >= 0) {
            AndroidNotifications.scheduleNotification(BuildNotification((int)CustomNotificationTypes.tournamentEnd, Interface.GetTimeSpan(LeagueController.Instance.GetLeagueTimer())).build());
        }
    }


    void setClan() {
        if (ClanController.Instance.ClanID > 0) {
            var lastTimeTax = Interface.GetTimeSpan(Player.Instance.GetLastClanTaxTime());
            var nowTimeTax = Interface.GetTimeSpan(OnlineBuffer.ServerTime);
            var dif = nowTimeTax - lastTimeTax;
            var fixed24hour = new TimeSpan(0, 0, 0);
            // Under a full day since the tax, the reminders are pushed back by the rest of that
            // day, 24 hours minus dif; otherwise the offset stays zero.
            if (dif.Days == 0) {
                var add24 = (new TimeSpan(24, 0, 0)).Subtract(dif);
                fixed24hour = fixed24hour.Add(add24);
            }

            // Tax reminders at 2, 5, 8 and 11 days plus the offset, then two daily runs.
            AndroidNotifications.scheduleNotification(BuildNotification((int)CustomNotificationTypes.clanTax, (new TimeSpan(2 * 24, 0, 0)).Add(fixed24hour)).build());
            AndroidNotifications.scheduleNotification(BuildNotification((int)CustomNotificationTypes.clanTax, (new TimeSpan(2 * 24 + 3 * 24, 0, 0)).Add(fixed24hour)).build());
            AndroidNotifications.scheduleNotification(BuildNotification((int)CustomNotificationTypes.clanTax, (new TimeSpan(2 * 24 + 3 * 24 + 3 * 24, 0, 0)).Add(fixed24hour)).build());
            AndroidNotifications.scheduleNotification(BuildNotification((int)CustomNotificationTypes.clanTax, (new TimeSpan(2 * 24 + 3 * 24 + 3 * 24 + 3 * 24, 0, 0)).Add(fixed24hour)).build());
            SetNotifRange((int)CustomNotificationTypes.clanTax, timeDay15);
            SetNotifRange((int)CustomNotificationTypes.clanTax, timeDay60);

            if (ClanWarController.Instance.IsHasClanWarNow() &&
                 ClanWarController.Instance.ClanID2 != 0 &&
                 ClanWarController.Instance.ClanID1 != 0 &&
                 ClanWarController.Instance.Phase == (int)Enums.WarState.Started) {
                var ts = Interface.GetTimeSpan(OnlineBuffer.ServerTime);
                // Rounds the server-time span up to the next whole day, so 3 days 18 hours gives a
                // 6-hour delay.
                var rs = new TimeSpan(ts.Days + 1, 0, 0, 0);
                AndroidNotifications.scheduleNotification(BuildNotification((int)CustomNotificationTypes.clanWar, rs.Subtract(ts)).build());
            }
        }
    }

    void setTournamentCanStart() {
        // Offered only while the player is not in a tournament.
        if (!LeagueController.Instance.isJoined()) {
            AndroidNotifications.scheduleNotification(BuildNotification((int)CustomNotificationTypes.tournamentCanStart, new TimeSpan(24, 0, 0)).build());
            AndroidNotifications.scheduleNotification(BuildNotification((int)CustomNotificationTypes.tournamentCanStart, new TimeSpan(48, 0, 0)).build());
            AndroidNotifications.scheduleNotification(BuildNotification((int)CustomNotificationTypes.tournamentCanStart, new TimeSpan(144, 0, 0)).build());
            AndroidNotifications.scheduleNotification(BuildNotification((int)CustomNotificationTypes.tournamentCanStart, new TimeSpan(240, 0, 0)).build());
            SetNotifRange((int)CustomNotificationTypes.tournamentCanStart, timeDay15);
        }
    }

    void SetNotifRange(int groupID, int time) {
        TimeSpan waitDay = new TimeSpan(time, 0, 0);
        // timeDay15 gives 15 reminders and any other offset 30, one per day. With time 336, the
        // first is at 336 hours and the fifteenth at 672.
        var end = time == timeDay15 ? 15 : 30;
        for (int i = 0; i < end; i++) {
            var dif = waitDay.Add(new TimeSpan(i * 24, 0, 0));
            AndroidNotifications.scheduleNotification(BuildNotification(groupID, dif).build());
        }
    }

    NotificationBuilder BuildNotification(int groupID, TimeSpan ts) {
        var group = notifGroup[groupID];
        // The text comes from TextController under the label prefix followed by the numeric group
        // key.
        NotificationBuilder builder = new NotificationBuilder(group.IdCount, "Hero Rush",  TextController.Instance.getText(notifLabel+groupID));
        return builder.setDelay(ts)
                .setSmallIcon (group.IcoName).setLargeIcon ("ic_launcher").setDefaults (-1).setAutoCancel (true).setAlertOnlyOnce(true);
    }
    public void Clear() {
        AndroidNotifications.cancelAll();
    }
}
