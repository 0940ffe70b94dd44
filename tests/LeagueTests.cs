// The league tournament, two players against one stand-in server (each logs in on its device in turn), through
// the league windows as the user presses them; then the rules: the phases, the fights left, the places' rewards and
// the next league by glory.
using System.Linq;
using System.Text.Json.Nodes;
using Example;
using GameServer;
using UnityEngine;
using Xunit;
using static TestGame;

public class LeagueTests
{
	/// <summary>
	/// Phase lengths in seconds, the amounts the server clock is shifted by: 3600 is an hour of
	/// entries and 86400 a day of fights.
	/// </summary>
	const int Entries = 3600, Fights = 86400;

	// a player made on the server before its first game: its glory, the tutorial done
	static User NewUser(TestGame game, string device, int glory)
	{
		User user = TestGame.NewUser(game.Server, device);
		// The glory is the "trophies" field of the server data; the client's Glory shows the same
		// number.
		user.Data["trophies"] = glory;
		return user;
	}

	static League.Tournament TournamentOf(TestGame game, User user)
	{
		// The tournament that holds this user, looked up by id in the server's league state.
		return League.Of(League.Of(game.Server), user.Id);
	}

	// the league button; the join panel's Join
	static void Join(TestGame game, string device)
	{
		Assert.True(game.Login(device));
		Interface.Instance.PressLeague();
		LeagueStartPanel panel = Interface.Instance.LeagueStartWindow.GetComponent<LeagueStartPanel>();
		Assert.True(panel.gameObject.activeSelf);
		// A fresh player is in the first league, so the join panel names the bronze league.
		Assert.Equal("BRONZE LEAGUE", panel.LeagueName.text);
		panel.JoinLeague();
		// Joining goes through the server, so the test waits until the controller sees the
		// membership.
		Assert.True(Wait(() => LeagueController.Instance.isJoined()));
	}

	[Fact]
	public void TwoPlayersJoinFightAndCollectTheReward()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			User a = NewUser(game, "league-a", 40), b = NewUser(game, "league-b", 20);
			// the first player's heroes are far stronger: it wins its fight
			Strong(a);

			// both join; the standings list both, the timer counts down the entries
			Join(game, "league-a");
			Join(game, "league-b");
			Interface.Instance.PressLeague();
			LeagueList list = Interface.Instance.LeagueListWindow.GetComponent<LeagueList>();
			Assert.True(list.gameObject.activeSelf);
			Assert.True(Wait(() => list.SlideObject.GetComponentsInChildren<MemberCard>().Length == 2));
			// Neither player has fought yet, so the standings follow glory: a (40) is above b
			// (20).
			Assert.Equal(new[] { "PLAYER" + a.Id, "PLAYER" + b.Id }, list.SlideObject.GetComponentsInChildren<MemberCard>().OrderBy(c => c.Index).Select(c => c.NameLabel.text));
			// While entries are open the state is auth and the Find button stays hidden.
			Assert.Equal(((int)Enums.TournamentState.auth, "BRONZE LEAGUE", false), (LeagueController.TournamentState, list.LeagueTitle.text, list.FindButton.activeSelf));
			// The timer shows the seconds left of the entries; the 10 seconds of slack cover the
			// time the test has already used.
			Assert.InRange(LeagueController.Instance.GetLeagueTimer(), Entries - 10, Entries);

			// the fights begin: the first player finds the other, the PVPLeague battle, the server records it
			game.Server.TimeShift += Entries;
			Assert.True(game.Login("league-a"));
			int gold = (int)Player.Instance.Gold;
			Interface.Instance.PressLeague();
			list = Interface.Instance.LeagueListWindow.GetComponent<LeagueList>();
			Assert.True(Wait(() => list.FindButton.activeSelf));
			// With two members there is one fight each, one against every other member.
			Assert.Equal(((int)Enums.TournamentState.started, 1), (LeagueController.TournamentState, LeagueController.BattlesLeft));
			Assert.InRange(LeagueController.Instance.GetLeagueTimer(), Fights - 10, Fights);
			list.Find();
			Assert.True(Wait(() => FightController.Instance != null), "no battle");
			Assert.Equal((BattleType.PVPLeague, b.Id), (MainController.CurrentBattle, OnlineBuffer.Instance.CurrentEnemy.UserID));
			// The server records the fight only when the battle ends, so the test runs up to 90
			// seconds until it is recorded and the client has left the battle.
			Assert.True(Host.RunUntil(() => TournamentOf(game, a).Fights.Count == 1 && !MainController.InBattle, 90), "the fight was not recorded");
			Assert.Equal(1, (int)MainController.BattleResult);
			Assert.True(Wait(() => LeagueController.BattlesLeft == 0));
			Assert.Equal((1, 0), (LeagueController.Instance.LeagueWins, LeagueController.Instance.LeagueLooses));
			// A win adds 10 glory: 40 + 10 = 50, in the server data and on the client alike.
			Assert.Equal((50, 50, 10), (Game.I(a.Data, "trophies"), (int)Player.Instance.Glory, (int)MainController.BattleReward.Glory));
			JsonNode league = game.Server.Static["leagues"][0];
			Assert.Equal(gold + (int)league["fight_win"]["gold"], (int)Player.Instance.Gold);
			Assert.Equal(1, LeagueController.Instance.GetMemberByID(b.Id).FightPerformed);

			// the info window: the reward of each place
			Interface.Instance.PressLeague();
			Interface.Instance.LeagueListWindow.GetComponent<LeagueList>().ShowInfo();
			LeagueInfoWindow info = Interface.Instance.LeagueInfoWindow.GetComponent<LeagueInfoWindow>();
			Assert.True(info.gameObject.activeSelf);
			// There are eight reward rows, one for each place.
			Assert.True(Wait(() => info.SlideObject.GetComponentsInChildren<LeagueRewardInfo>().Length == 8));
			LeagueRewardInfo[] rows = info.SlideObject.GetComponentsInChildren<LeagueRewardInfo>().OrderBy(c => c.Index).ToArray();
			// Places 1 to 3 have their own gold/crystal rewards; from place 4 on every row shows
			// the same "50/0".
			Assert.Equal(new[] { "300/10", "200/5", "100/3", "50/0", "50/0" }, rows.Take(5).Select(r => r.Reward1.text + "/" + r.Reward2.text));
			// Place 1 has icon 1; places 4 and 8 share icon 4.
			Assert.Equal(new[] { "RankIconBig1", "RankIconBig4", "RankIconBig4" }, new[] { 0, 3, 7 }.Select(i => rows[i].RankIcon.sprite.name));
			Assert.Equal(("BRONZE LEAGUE", "All fights fought"), (info.LeagueLabel.text, info.StatusText.text));

			// the end: the second player, whose glory rose above the league, gets the place's reward and goes up
			game.Server.TimeShift += Fights;
			// 150 glory is above the first league's upper bound of 100 (see the table at the end
			// of the last test), so the next league is silver.
			b.Data["trophies"] = 150;
			Assert.True(game.Login("league-b"));
			gold = (int)Player.Instance.Gold;
			Interface.Instance.PressLeague();
			LeagueRewardWindow reward = Interface.Instance.LeagueRewardWindow.GetComponent<LeagueRewardWindow>();
			// (the tournament update the button asked for comes in before the user's tap on Ok)
			Assert.True(Wait(() => reward.gameObject.activeSelf));
			// b lost its only fight to a, so it takes second place and its reward2.
			JsonNode prize = league["reward2"];
			Assert.Equal(("2", prize["gold"].ToString(), prize["crystal"].ToString()), (reward.RankNumber.text, reward.Rewards.GoldLabel.text, reward.Rewards.CrystalLabel.text));
			Assert.Equal(("SILVER LEAGUE", "LeagueUp"), (reward.NextLeagueLabel.text, reward.ButtonGrade.sprite.name));
			reward.Ok();
			Assert.True(Wait(() => (int)Player.Instance.Gold == gold + (int)prize["gold"]));
			// Second place also brings 50 experience, and collecting the reward leaves the
			// tournament.
			Assert.Equal((2, true, false, 50), (LeagueController.CurrentLeague, LeagueController.RewardCollected, LeagueController.Instance.isJoined(), (int)Player.Instance.Exp));
			// once only
			reward.Ok();
			Assert.Equal("no tournament to collect", (string)Ask(game.Server, b, "finish_tournament")["error"]);
			// These frames let any second request finish before the gold is checked again.
			Engine.RunFrames(20);
			Assert.Equal(gold + (int)prize["gold"], (int)Player.Instance.Gold);
		}
	}

	// the phases by the cooldowns: entries (joining), fights, the end; each member's view of them
	[Fact]
	public void TournamentGoesThroughItsPhases()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			User a = NewUser(game, "phase-a", 0), b = NewUser(game, "phase-b", 0), c = NewUser(game, "phase-c", 0);
			// The entries end at start + Entries, counted from the first join and not from b's
			// later join.
			long start = game.Server.Now();
			Ask(game.Server, a, "join_tournament");
			// Halfway through the entries a second player still lands in the same tournament.
			game.Server.TimeShift += Entries / 2;
			Ask(game.Server, b, "join_tournament");
			Assert.Equal(new[] { a.Id, b.Id }, TournamentOf(game, a).Members);
			Assert.Equal("already in a tournament", (string)Ask(game.Server, a, "join_tournament")["error"]);
			// During the entries there is nothing to fight yet and nothing to collect.
			Assert.Equal("no tournament in its fights", (string)Ask(game.Server, a, "league_fight")["error"]);
			Assert.Equal("no tournament to collect", (string)Ask(game.Server, a, "finish_tournament")["error"]);

			// the entries are over: a late player begins a new tournament; the first one fights
			game.Server.TimeShift += Entries / 2;
			Ask(game.Server, c, "join_tournament");
			Assert.NotSame(TournamentOf(game, a), TournamentOf(game, c));
			Assert.Equal(League.Auth, (int)Ask(game.Server, c, "tournament")["tournament"]["state"]);
			Assert.True(game.Login("phase-a"));
			Assert.True(LeagueController.Instance.isJoined());
			// LeagueTime is the end of the entries, start + Entries. Only a and b count as
			// members.
			Assert.Equal(((int)Enums.TournamentState.started, start + Entries, 2), (LeagueController.TournamentState, (long)LeagueController.LeagueTime, LeagueController.Instance.GetMemberCount()));
			Assert.Equal("Fights go on", LeagueController.Instance.GetLeagueText());
			Assert.True(MainController.LeagueAvaliable);

			// the fights are over: the reward waits; the list does not open, the reward window does
			game.Server.TimeShift += Fights;
			Assert.True(game.Login("phase-a"));
			Assert.Equal(((int)Enums.TournamentState.question, false, false), (LeagueController.TournamentState, LeagueController.RewardCollected, LeagueController.Instance.Finished));
			// Once the fights are over the text changes and the timer stays at 0.
			Assert.Equal(("The tournament is over", 0), (LeagueController.Instance.GetLeagueText(), LeagueController.Instance.GetLeagueTimer()));
			Interface.Instance.PressLeague();
			Assert.True(Interface.Instance.LeagueRewardWindow.activeSelf);
			Assert.False(Interface.Instance.LeagueListWindow.activeSelf);
		}
	}

	// a fight each against every other member, the nearest glory first; a win or loss moves the glory, not below 0
	[Fact]
	public void EachMemberIsFoughtOnce()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			// Glory is a 40, b 5, c 45, d 100. Each next enemy is the unfought member whose glory
			// is nearest the fighter's.
			User a = NewUser(game, "fight-a", 40), b = NewUser(game, "fight-b", 5), c = NewUser(game, "fight-c", 45), d = NewUser(game, "fight-d", 100);
			foreach (User u in new[] { a, b, c, d })
			{
				Ask(game.Server, u, "join_tournament");
			}
			game.Server.TimeShift += Entries;
			System.Func<User, int> fight = u => (int)Ask(game.Server, u, "league_fight")["enemy"]["user_id"];
			// c (45) is 5 from a (40); b (5) is 35 away.
			Assert.Equal(c.Id, fight(a));
			// A finish is accepted only against the enemy that league_fight handed out.
			Assert.Equal("no league fight with " + b.Id, (string)Ask(game.Server, a, "league_fight_finish", new JsonObject { ["enemy_id"] = b.Id, ["result"] = 1 })["error"]);
			// A loss costs 10 glory: a goes from 40 to 30.
			Ask(game.Server, a, "league_fight_finish", new JsonObject { ["enemy_id"] = c.Id, ["result"] = 0 });
			// 30 glory now: b (5) is nearer than d (100)
			Assert.Equal(b.Id, fight(a));
			Ask(game.Server, a, "league_fight_finish", new JsonObject { ["enemy_id"] = b.Id, ["result"] = 1 });
			// Results hold wins and losses: a is 1-1, and its glory is back at 30 + 10 = 40.
			Assert.Equal((1, 1, 40), (TournamentOf(game, a).Results[a.Id][0], TournamentOf(game, a).Results[a.Id][1], Game.I(a.Data, "trophies")));
			Assert.Equal(a.Id, fight(b));
			Ask(game.Server, b, "league_fight_finish", new JsonObject { ["enemy_id"] = a.Id, ["result"] = 0 });
			// A loss would take b from 5 to -5; glory stops at 0.
			Assert.Equal(0, Game.I(b.Data, "trophies"));

			// the player sees one fight left, the fought members marked, the standings by wins, losses, glory
			Assert.True(game.Login("fight-a"));
			Assert.Equal(1, LeagueController.BattlesLeft);
			Assert.Equal(new[] { 1, 1, 0 }, new[] { b, c, d }.Select(u => LeagueController.Instance.GetMemberByID(u.Id).FightPerformed));
			// c beat a, yet it ranks as 0-0 here. So a (1-1) leads, then d (0-0, 100), c (0-0, 45)
			// and b (0-1).
			Assert.Equal(new[] { a.Id, d.Id, c.Id, b.Id }, Enumerable.Range(0, 4).Select(i => LeagueController.Instance.getMember(i).PlayerID));
			Assert.Equal(d.Id, fight(a));
			Ask(game.Server, a, "league_fight_finish", new JsonObject { ["enemy_id"] = d.Id, ["result"] = 1 });
			// All three other members have been fought.
			Assert.Equal("no battles left", (string)Ask(game.Server, a, "league_fight")["error"]);
		}
	}

	// at the end each place gets its reward (places 1-3 their own, the rest the other one) and experience, and the
	// league follows the glory: one up above the league, one down below it, none past the first or last league
	[Fact]
	public void PlacesGetTheirRewardsAndTheNextLeague()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			int[] glory = { 150, 50, 60, 20, 30 };
			User[] users = glory.Select((g, i) => NewUser(game, "place-" + i, g)).ToArray();
			foreach (User u in users)
			{
				Ask(game.Server, u, "join_tournament");
			}
			// wins, losses: places 1..5 are users 0, 2, 1, 4, 3 (the last two by glory)
			int[][] results = { new[] { 3, 0 }, new[] { 1, 1 }, new[] { 1, 1 }, new[] { 0, 2 }, new[] { 0, 2 } };
			League.Tournament t = TournamentOf(game, users[0]);
			for (int i = 0; i < users.Length; i++)
			{
				// The results are written straight into the tournament, so no fights are played.
				t.Results[users[i].Id] = results[i];
			}
			// The clock moves past both phases, and the tournament waits to be collected.
			game.Server.TimeShift += Entries + Fights;
			JsonNode league = game.Server.Static["leagues"][0];
			int[] order = { 0, 2, 1, 4, 3 };
			int[] exp = { 100, 50, 50, 0, 0 };
			for (int place = 1; place <= 5; place++)
			{
				User u = users[order[place - 1]];
				int gold = Game.I(u.Data, "gold"), gems = Game.I(u.Data, "gems");
				JsonObject reply = Ask(game.Server, u, "finish_tournament");
				// Places 1 to 3 read reward1 to reward3; every later place reads reward_other.
				JsonNode prize = league[place <= 3 ? "reward" + place : "reward_other"];
				Assert.Equal(place, (int)reply["place"]);
				Assert.Equal(((int)prize["crystal"], exp[place - 1]), (Game.I(u.Data, "gems") - gems, Game.I(u.Data, "exp")));
				// Only first place has the gold of levels[1] added on top of its place gold.
				Assert.Equal((int)prize["gold"] + (place == 1 ? (int)game.Server.Static["levels"][1]["gold"] : 0), Game.I(u.Data, "gold") - gold);
				// Only user 0 (150 glory) is above the first league and moves up. The others stay,
				// since there is no league below the first.
				Assert.Equal(place == 1 ? 2 : 1, Game.I(u.Data, "league_id"));
			}

			// the next league by glory, as the client's reward window shows it
			Assert.True(game.Login("place-1"));
			// league, glory, the next league
			foreach (int[] g in new[] { new[] { 1, 0, 1 }, new[] { 1, 99, 1 }, new[] { 1, 100, 2 }, new[] { 2, 100, 2 }, new[] { 2, 99, 1 }, new[] { 2, 200000, 2 } })
			{
				// The client works out the next league from Player.Glory, so it is set before each
				// row is checked.
				Player.Instance.Glory = g[1];
				// The rows show 100 as the line between leagues 1 and 2. At 0 glory league 1
				// stays, and at 200000 league 2 stays.
				Assert.Equal((g[2], g[2]), (League.NextLeague(game.Server, g[0], g[1]), LeagueController.Instance.getNextLeague(g[0])));
			}
		}
	}
}
