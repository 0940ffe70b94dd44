// The groups of local notifications. The value is the group's text key ("Notification_" + value) and the first
// notification id of the group; each group schedules fewer than 100, so the ids of two groups never meet.
public enum CustomNotificationTypes
{
	energy = 100,
	freeTrain = 200,
	gold4h = 300,
	gold8h = 400,
	gold24h = 500,
	tournament = 600,
	tournamentEnd = 700,
	clanTax = 800,
	clanWar = 900,
	tournamentCanStart = 1000
}
