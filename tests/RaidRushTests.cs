// The raids (personal and clan), the rush and the leaderboard, several players against one stand-in
// server (the others made and acting through the server's requests, the tested one logged in on its device); then
// the rules of the raid points, registering and the rush search, and the raid timers.
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static TestGame;

public class RaidRushTests
{
	// a player past the tutorial, made on the server before its first game
	static User NewPlayer(TestGame game, string device, int heroStat = 0)
	{
		User user = TestGame.NewUser(game.Server, device);
		// A heroStat of 0 keeps the default heroes; anything above makes them strong.
		if (heroStat > 0)
		{
			Strong(user, heroStat);
		}
		// The team is recomputed from the heroes as they now stand.
		Game.UpdateTeam(user);
		return user;
	}

	// a raid or rush battle from its start to the map again
	static void PlayBattle()
	{
		Assert.True(BattleStarted(), "no battle");
		Assert.True(Wait(() => (bool)MainController.BattleFinished, 60), "the battle did not end");
		Assert.True(BackOnTheMap(), "not back on the map");
	}

	static int RaidDamage()
	{
		// Each enemy's damage is rounded before the sum is taken.
		return BattleController.Instance.EnemyAnalytics.Sum(s => Mathf.RoundToInt(s.DamageTaken));
	}

	[Fact]
	public void PersonalRaidShowsItsDifficultiesRegistersFightsInWavesAndPaysTheDamage()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			User me = NewPlayer(game, "raider", 30);
			// a building of 100 gold an hour: the gold reward is the raid's share of it
			me.Buildings.Add(new JsonObject { ["id"] = 1, ["city_dynamic_id"] = 101, ["type"] = 2 });
			Assert.True(game.Login("raider"));
			Interface.Instance.OpenRaidsWindow();
			RaidPanelController panel = RaidController.Instance.personalRaid;
			Assert.True(Wait(() => panel.raidCards[2].raidName.text == "Nightmare raid"));
			for (int d = 1; d <= 3; d++)
			{
				RaidCard card = panel.raidCards[d - 1];
				// The gold per package is d × 0.1 of that 100: 10, 20 and 30 for difficulties 1 to
				// 3.
				Assert.Equal((d * 0.1f * 100f).ToString(), card.firstReardText.text);
				Assert.Equal((d * 10).ToString(), card.secondRevardText.text);
				Assert.Equal("Reward for every " + d * 100 + " HP", card.hpCount.text);
				Assert.True(card.startSearchRaidButton.gameObject.activeSelf);
			}

			panel.raidCards[0].registerToRaid(false);
			Assert.True(Wait(() => OnlineBuffer.Instance.CurrentPersonalRaid.RaidID == 1));
			// Once registered, no other difficulty can be searched.
			Assert.False(panel.raidCards[0].startSearchRaidButton.gameObject.activeSelf);
			Assert.False(panel.raidCards[1].startSearchRaidButton.gameObject.activeSelf);
			// alone in the raid: it waits for its mates
			Assert.True(panel.raidCards[0].raidTimerButton.activeSelf);
			Assert.False(panel.raidCards[0].startRaidButton.gameObject.activeSelf);

			// three other players join the same raid; the window shows them when it opens again
			foreach (string other in new[] { "mate1", "mate2", "mate3" })
			{
				// The mates register through server requests, not through the client.
				Ask(game.Server, NewPlayer(game, other), "raid_personal_register", new JsonObject { ["difficulty"] = 1 });
			}
			Interface.Instance.CloseRaidsWindow();
			// Reopening the window reloads the members.
			Interface.Instance.OpenRaidsWindow();
			Assert.True(Wait(() => OnlineBuffer.Instance.RaidsPersonalMembers.Count == 3));
			Assert.True(panel.raidCards[0].startRaidButton.gameObject.activeSelf);
			RaidMemberCard[] members = panel.memberContainer.GetComponentsInChildren<RaidMemberCard>();
			// The mates were made after the raider, so they are numbered 2 to 4.
			Assert.Equal(new[] { "Player2", "Player3", "Player4" }, members.Select(m => m.playerName.text).OrderBy(n => n));
			// a member's card shows that member's team
			members[0].userPressed();
			Assert.True(RaidController.Instance.usersList.gameObject.activeSelf);
			Assert.Equal(members[0].playerName.text, RaidController.Instance.usersList.userName.text);
			Assert.Equal(2, RaidController.Instance.usersList.heroIcons.Count(i => i.gameObject.activeSelf));

			int gold = (int)Player.Instance.Gold, dust = (int)Player.Instance.MagicDust, exp = (int)Player.Instance.Exp;
			panel.raidCards[0].strartRaid(false);
			Assert.True(BattleStarted(), "no battle");
			// the raid's 6 NPCs in waves of 4; the four members' 8 units, 4 at a time
			Assert.Equal(6, OnlineBuffer.Instance.RaidNPCList.Count);
			Assert.Equal(2, OnlineBuffer.Instance.NPCWaves.Count);
			Assert.Equal(4, FightController.Instance.EnemyPool.Count);
			Assert.Equal(4, FightController.Instance.FriendsPool.Count);
			Assert.Equal(8, FightController.Instance.RaidHeroes.Count);
			PlayBattle();
			// both waves came in and were all killed
			Assert.Equal(6, BattleController.Instance.EnemyAnalytics.Count(s => s.HealthLeft <= 0));
			// At difficulty 1 a package is 100 HP, counted whole: 650 damage is 6 packages.
			int packages = RaidDamage() / 100;
			Assert.True(packages > 0);
			Assert.True(Wait(() => (int)Player.Instance.MagicDust != dust));
			// Each package brings 10 gold, 10 dust and 10 experience.
			Assert.Equal(gold + (int)(packages * 0.1f * 100f), (int)Player.Instance.Gold);
			Assert.Equal(dust + packages * 10, (int)Player.Instance.MagicDust);
			Assert.Equal(exp + packages * 10, (int)Player.Instance.Exp);
			// The raid points start at 3, and the fight used one.
			Assert.Equal(2, (int)Player.Instance.MyData.personalRaidPoints);
			Assert.Equal(2, Game.I(me.Data, "personalRaidPoints"));
		}
	}

	[Fact]
	public void ClanRaidIsTheClansAndPaysItems()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			User me = NewPlayer(game, "clanraider", 30);
			Ask(game.Server, me, "clan_create", new JsonObject { ["name"] = "Raiders", ["join_type"] = Clans.Open, ["country"] = 2 });
			Assert.True(game.Login("clanraider"));
			Interface.Instance.OpenRaidsWindow();
			RaidPanelController panel = RaidController.Instance.clanRaid;
			// The difficulty-2 card of the clan raid pays an item.
			Assert.True(Wait(() => panel.raidCards[1].firstReardText.text == "1 Item\n1 Lvl"));
			// The player has a clan, so the no-clan panel stays hidden.
			Assert.False(panel.clanExistPanel.activeSelf);

			panel.raidCards[1].registerToRaid(true);
			Assert.True(Wait(() => OnlineBuffer.Instance.CurrentClanRaid.RaidID == 2));
			// a clan mate registering joins the clan's raid, whatever difficulty it asks
			User mate = NewPlayer(game, "clanmate");
			Ask(game.Server, mate, "clan_join", new JsonObject { ["clan_id"] = Clans.ClanOf(Clans.Of(game.Server), me.Id).Id });
			// A mate asking for a difficulty other than the clan's running raid is refused; asking
			// for difficulty 2 joins it.
			Assert.NotNull(Ask(game.Server, mate, "raid_clan_register", new JsonObject { ["difficulty"] = 1 })["error"]);
			Assert.Equal(2, Game.I(Ask(game.Server, mate, "raid_clan_register", new JsonObject { ["difficulty"] = 2 }), "raid_id"));
			Assert.True(panel.raidCards[1].startRaidButton.gameObject.activeSelf);

			int items = me.Items.Count;
			panel.raidCards[1].strartRaid(true);
			PlayBattle();
			// At difficulty 2 a package is 200 HP, and each package is one item.
			int packages = RaidDamage() / 200;
			Assert.True(packages > 0);
			// The clan raid also spends one of three points.
			Assert.True(Wait(() => (int)Player.Instance.MyData.clanRaidPoints == 2 && RaidController.Instance != null));
			Assert.True(Wait(() => me.Items.Count == items + packages && OnlineBuffer.Instance.itemsDB[0].itemCount == packages));
		}
	}

	[Fact]
	public void RushSearchFindsAnotherPlayerForGoldAndTheBattleGrabsItsGold()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			NewPlayer(game, "attacker", 60);
			Assert.True(game.Login("attacker"));
			Interface.Instance.OpenRushSelecterWindow();
			// A search costs 50 of the starting 1000 gold.
			Assert.Equal("50", RushSelectWndow.Instance.PriceLabel.text);
			Assert.Equal("1000", RushSelectWndow.Instance.GoldLabel.text);
			// alone on the server: no victim, nothing paid
			RushController.Instance.Search();
			WarningWindow message = Interface.Instance.GetMessageWindow(1);
			Assert.True(Wait(() => message.gameObject.activeSelf));
			Assert.Equal("No victim found", message.MessageLabel.text);
			Assert.Equal(1000, (int)Player.Instance.Gold);

			User victim = NewPlayer(game, "victim");
			RushController.Instance.Search();
			Assert.True(Wait(() => Interface.Instance.RushWindow.activeSelf));
			Assert.False(Interface.Instance.RushSelecterWindow.activeSelf);
			Assert.Equal("Player2", RushController.Instance.enemyName.text);
			Assert.Equal("1000", RushController.Instance.enemyGold.text);
			// A skip costs 25.
			Assert.Equal("25", RushController.Instance.skipCost.text);
			// The search charged 50: 1000 - 50 = 950.
			Assert.Equal(950, (int)Player.Instance.Gold);
			Assert.Equal(3, OnlineBuffer.Instance.EnemyTeam.Count);

			RushController.Instance.Attack();
			Assert.True(BattleStarted(), "no battle");
			// every unit of both sides fights in a rush, not only the team
			Assert.Equal(3, FightController.Instance.EnemyPool.Count);
			Assert.Equal(3, FightController.Instance.FriendsPool.Count);
			PlayBattle();
			// The share is kills out of the victim's 3 units. The grab is 10% of its 1000 gold
			// times the share: 2 kills give (int)(100 × 2/3) = 66.
			float share = (int)MainController.LastBattleKills / 3f;
			int grabbed = (int)(1000 * 0.1f * share);
			int stars = OnlineBuffer.Instance.GetRushStarsValue(share);
			Assert.True(Wait(() => (int)Player.Instance.Gold == 950 + grabbed && Player.Instance.RushStatistic == stars));
			Assert.Equal(grabbed, (int)MainController.BattleReward.Gold);
			Assert.Equal(1000 - grabbed, Game.I(victim.Data, "gold"));

			// the rush rating: the attacker first with its stars and gold, then the victim
			Interface.Instance.OpenRushRatingWindow();
			RushRatingWindow rating = RushRatingWindow.Instance;
			Assert.True(Wait(() => rating.Content.GetComponentsInChildren<RushRatingCard>().Length == 2));
			RushRatingCard[] rows = rating.Content.GetComponentsInChildren<RushRatingCard>();
			Assert.Equal(new[] { "Player1", "Player2" }, rows.Select(r => r.name.text));
			// After a single attack the week's grab and the total are the same.
			Assert.Equal(new[] { stars.ToString(), grabbed.ToString(), grabbed.ToString() }, new[] { rows[0].attacker_rating.text, rows[0].week_grabbed.text, rows[0].total_grabbed.text });

			RushController.Instance.OpenHistory();
			Assert.True(Wait(() => RushController.Instance.historyText.text == "Player1 → Player2: " + stars + "★, " + grabbed + "\n"));
			Assert.True(Interface.Instance.RushHistory.activeSelf);

			// the victim's game: its gold is less, the history shows the attack, a shield keeps the attacker off it
			Assert.True(game.Login("victim"));
			Assert.Equal(1000 - grabbed, (int)Player.Instance.Gold);
			RushController.Instance.OpenHistory();
			Assert.True(Wait(() => RushController.Instance.historyText.text.StartsWith("Player1 → Player2")));
			User other = game.Server.UsersByDevice["attacker"];
			// The victim is the only other player, and its shield makes the attacker's search come
			// back empty.
			Assert.Null(Ask(game.Server, other, "rush_search")["enemy"]);

			// too little gold for the search: the rush gold message shows
			NewPlayer(game, "poor").Data["gold"] = 10;
			Assert.True(game.Login("poor"));
			Interface.Instance.OpenRushSelecterWindow();
			RushController.Instance.Search();
			// Message window 0 is the gold message; window 1 was the no-victim one.
			Assert.True(Interface.Instance.GetMessageWindow(0).gameObject.activeSelf);
		}
	}

	[Fact]
	public void LeaderboardListsThePlayersByEachOfItsThreeKeys()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			// power, trophies and team level ranked differently
			User a = NewPlayer(game, "a", 40);
			User b = NewPlayer(game, "b", 20);
			User c = NewPlayer(game, "c", 30);
			a.Data["trophies"] = 5;
			b.Data["trophies"] = 50;
			c.Data["trophies"] = 20;
			foreach (JsonNode h in c.Heroes)
			{
				h["level"] = 4;
			}
			Game.UpdateTeam(c);
			Ask(game.Server, b, "clan_create", new JsonObject { ["name"] = "Flags", ["join_type"] = Clans.Open, ["country"] = 3 });
			Assert.True(game.Login("a"));
			Interface.Instance.OpenRatingWindow();
			RatingWindow window = RatingWindow.Instance;
			System.Func<RatingCard[]> cards = () => window.SlideObject.GetComponentsInChildren<RatingCard>();
			System.Func<string[]> names = () => cards().Take(3).Select(r => r.name.text).ToArray();
			// a row for each of the three players, none for the rest of the hundred
			Assert.True(Wait(() => cards().Length == 3));
			Assert.Equal(new[] { "Player1", "Player3", "Player2" }, names());
			Assert.Equal("240", cards()[0].total.text);
			Assert.Equal("Top team power", window.titleWindow.text);
			Assert.False(cards()[0].clan.gameObject.activeSelf);
			// Only b made a clan; it ranks third by power.
			Assert.True(cards()[2].clan.gameObject.activeSelf);

			// the second button sorts by trophies, then the first by team level
			window.sortButtons.button2.onClick.Invoke();
			Assert.True(Wait(() => names()[0] == "Player2"));
			Assert.Equal(new[] { "Player2", "Player3", "Player1" }, names());
			Assert.Equal("50", cards()[0].glory.text);
			Assert.Equal(new[] { true, false, false }, cards().Take(3).Select(r => r.clan.gameObject.activeSelf));
			window.sortButtons.button1.onClick.Invoke();
			Assert.True(Wait(() => names()[0] == "Player3"));
			// c's two team heroes at level 4 make 8; the others' level-1 heroes make 2.
			Assert.Equal(new[] { "8", "2", "2" }, cards().Take(3).Select(r => r.hero_level.text));
			Assert.Equal("Top team level", window.titleWindow.text);

			// a pressed row's profile opens
			string pressed = cards()[2].name.text;
			// OnPress takes the pressed row from the hits, which are cleared again before the
			// profile opens.
			EventSystem.SetHits(cards()[2].gameObject);
			window.OnPress();
			EventSystem.SetHits();
			window.OpenProfile();
			Assert.True(Wait(() => Interface.Instance.PlayerWindow.activeSelf && OnlineBuffer.Instance.ProfileData.name == pressed));
		}
	}

	[Fact]
	public void RaidRulesPointsRegisteringAndFights()
	{
		using (TestGame game = new TestGame())
		{
			User u = NewPlayer(game, "rules");
			// Without a clan the clan raid refuses the player.
			Assert.NotNull(Ask(game.Server, u, "raid_clan_register", new JsonObject { ["difficulty"] = 1 })["error"]);
			// Difficulties run from 1 to 3.
			Assert.NotNull(Ask(game.Server, u, "raid_personal_register", new JsonObject { ["difficulty"] = 4 })["error"]);
			// A raid fight needs a registration.
			Assert.NotNull(Ask(game.Server, u, "raid_personal_fight")["error"]);
			Assert.Equal(3, Game.I(Ask(game.Server, u, "raid_personal_register", new JsonObject { ["difficulty"] = 3 }), "raid_id"));
			// Once registered, the player cannot switch to another difficulty.
			Assert.NotNull(Ask(game.Server, u, "raid_personal_register", new JsonObject { ["difficulty"] = 2 })["error"]);
			// not enough mates yet; a group takes RAID_MAX_ALLIES_COUNT + 1 players, the next one starts another
			Assert.Equal("not enough mates", (string)Ask(game.Server, u, "raid_personal_fight")["error"]);
			User[] mates = Enumerable.Range(1, 4).Select(i => NewPlayer(game, "m" + i)).ToArray();
			foreach (User m in mates)
			{
				Ask(game.Server, m, "raid_personal_register", new JsonObject { ["difficulty"] = 3 });
			}
			Assert.Equal(3, Ask(game.Server, u, "raid_personal_list")["members"].AsArray().Count);
			// The first three mates filled u's group of four, so the fourth mate is alone in a new
			// group.
			Assert.Empty(Ask(game.Server, mates[3], "raid_personal_list")["members"].AsArray());
			// each fight pays a point; with none left it is refused until the timer's next period brings one back
			for (int points = 2; points >= 0; points--)
			{
				JsonObject fight = Ask(game.Server, u, "raid_personal_fight");
				Assert.Equal(points, Game.I(fight, "points"));
				Assert.Equal(4, Game.I(fight, "unit_per_count"));
			}
			Assert.Equal("no raid points", (string)Ask(game.Server, u, "raid_personal_fight")["error"]);
			// Five hours later the points are back to 3.
			game.Server.TimeShift += 3600 * 5;
			Assert.Equal(3, Game.I(Ask(game.Server, u, "raid_personal_list"), "points"));
			// a finish pays only the fight begun: 650 damage is two packages of 300
			int dust = Game.I(u.Data, "magic_dust");
			Ask(game.Server, u, "raid_personal_fight");
			Ask(game.Server, u, "raid_personal_finish", new JsonObject { ["damage"] = 650 });
			Assert.Equal(dust + 2 * 30, Game.I(u.Data, "magic_dust"));
			// The finished fight cannot be paid a second time.
			Assert.NotNull(Ask(game.Server, u, "raid_personal_finish", new JsonObject { ["damage"] = 650 })["error"]);
		}
	}

	[Fact]
	public void RushSearchRules()
	{
		using (TestGame game = new TestGame())
		{
			User u = NewPlayer(game, "seeker");
			// nobody else: no victim, nothing paid
			Assert.Null(Ask(game.Server, u, "rush_search")["enemy"]);
			Assert.Equal(1000, Game.I(u.Data, "gold"));
			User near = NewPlayer(game, "near");
			User far = NewPlayer(game, "far");
			far.Data["level"] = 9;
			User shielded = NewPlayer(game, "shielded");
			// A shield that runs a minute past now keeps this player out of every search.
			shielded.Data["RushShieldTime"] = game.Server.Now() + 60;
			// the nearest in level first; a skip finds another for the change price
			Assert.Equal(near.Id, Game.I(Ask(game.Server, u, "rush_search")["enemy"], "user_id"));
			// The skip passes over near and finds far.
			Assert.Equal(far.Id, Game.I(Ask(game.Server, u, "rush_search", new JsonObject { ["skip"] = true })["enemy"], "user_id"));
			// 1000 gold minus the 50 search and the 25 skip leaves 925.
			Assert.Equal(1000 - 50 - 25, Game.I(u.Data, "gold"));
			// After the skip the current enemy is far, so a finish against near is refused.
			Assert.NotNull(Ask(game.Server, u, "rush_finish", new JsonObject { ["enemy_id"] = near.Id, ["stars"] = 3, ["percent"] = 1.0 })["error"]);
			u.Data["gold"] = 10;
			Assert.NotNull(Ask(game.Server, u, "rush_search")["error"]);
		}
		// stars: one per full third of the enemy's units killed
		OnlineBuffer buffer = new GameObject().AddComponent<OnlineBuffer>();
		Assert.Equal(new[] { 0, 0, 1, 2, 3 }, new[] { 0f, 0.3f, 1f / 3f, 2f / 3f, 1f }.Select(buffer.GetRushStarsValue));
	}

	[Fact]
	public void ClanMembersTimerCountsToMidnight()
	{
		TestGame.Fresh();
		// 10:30:20 UTC: 13:29:40 to midnight; at 10:00:00 it is 14:00:00
		OnlineBuffer.SetServerTime(new System.DateTimeOffset(2024, 5, 1, 10, 30, 20, System.TimeSpan.Zero).ToUnixTimeSeconds());
		Assert.Equal("13:29:40", RaidController.calculateWithDaysTimer());
		OnlineBuffer.SetServerTime(new System.DateTimeOffset(2024, 5, 1, 10, 0, 0, System.TimeSpan.Zero).ToUnixTimeSeconds());
		Assert.Equal("14:00:00", RaidController.calculateWithDaysTimer());
	}
}
