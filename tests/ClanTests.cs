// Clans and clan wars, two or three players against one stand-in server (each logs in on its device
// in turn), through the clan windows as the user presses them; then the rules of the clan actions.
using System.Linq;
using System.Text.Json.Nodes;
using Example;
using GameServer;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static TestGame;

/// <summary>
/// Every test but ServerRefusesAndFilters calls TestGame.Fresh before it builds its TestGame and
/// logs players in. ServerRefusesAndFilters logs nobody in and only asks the server.
/// </summary>
public class ClanTests
{
	// a player made on the server before its first game: its gold and glory, the tutorial done
	static User NewUser(TestGame game, string device, int gold, int glory)
	{
		// The call is qualified because this class's own NewUser hides the statically imported
		// one, so an unqualified call would bind to this four-argument overload and not compile.
		User user = TestGame.NewUser(game.Server, device);
		user.Data["gold"] = gold;
		// Glory is stored under the user's "trophies" key, so the leader made with 40 shows glory
		// 40 in the top list later.
		user.Data["trophies"] = glory;
		return user;
	}

	/// <summary>
	/// Creates the clan on the server directly, with no windows. The reply is not checked: the id
	/// is read back from the server's clan store by the leader's id. By default the clan is open,
	/// needs no glory and has country 2.
	/// </summary>
	static int CreateClan(TestGame game, User leader, string name, int joinType = Clans.Open, int minGlory = 0, int country = 2)
	{
		Ask(game.Server, leader, "clan_create", new JsonObject { ["name"] = name, ["description"] = "desc", ["join_type"] = joinType, ["min_glory"] = minGlory, ["country"] = country });
		return Clans.ClanOf(Clans.Of(game.Server), leader.Id).Id;
	}

	// the device's player logs in, signed in to the game services (the clan buttons ask them)
	static void Play(TestGame game, string device)
	{
		// Login takes an account name besides the device, so each player gets its own account,
		// "account-" plus the device.
		Assert.True(game.Login(device, "account-" + device), "the login did not finish");
	}

	// a press on a list's card (the card under the pointer)
	static void Press(MemberList list, ListMember card)
	{
		// The card becomes what the pointer hits, so OnPress finds it as the pressed card.
		// Clearing the hits afterwards keeps later presses from landing on it.
		EventSystem.SetHits(card.gameObject);
		list.OnPress();
		EventSystem.SetHits();
	}

	static T Card<T>(MemberList list, System.Func<T, bool> which) where T : ListMember
	{
		// First throws when no card matches, so a missing card fails the test there.
		return list.SlideObject.GetComponentsInChildren<T>().First(which);
	}

	static string Message(int code)
	{
		// Fails unless the window for that code is showing, then returns its text.
		WarningWindow window = Interface.Instance.GetMessageWindow(code);
		Assert.True(window.gameObject.activeSelf, "no message window " + code);
		return window.MessageLabel.text;
	}

	[Fact]
	public void CreateForGoldThenAnotherFindsPreviewsAndJoins()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			User leader = NewUser(game, "leader", 800, 40);
			User joiner = NewUser(game, "joiner", 300, 25);
			// The price comes from the server's constant, so the gold checks below follow whatever
			// value it holds.
			int price = (int)Game.Constant(game.Server, "CLAN_CREATE_GOLD_PRICE");

			// the leader creates the clan in the editor for its gold price
			Play(game, "leader");
			Interface.Instance.OpenMyClan();
			Assert.True(Interface.Instance.ClanSearchWindow.activeSelf);
			ClanSearchWindow.Instance.CreateClan();
			ClanEditor editor = Interface.Instance.ClanEditWindow.GetComponent<ClanEditor>();
			Assert.True(editor.gameObject.activeSelf);
			editor.NameField.text = "Wolves";
			editor.DescField.text = "We hunt at night";
			editor.GloryField.text = "20";
			editor.JoinTypeField.SetCurrentKey((int)JoinType.Open);
			editor.CountryField.SetCurrentKey(3);
			editor.Create();
			Assert.True(Wait(() => ClanController.Joined), "no clan");
			Clans.Clan clan = Clans.ClanOf(Clans.Of(game.Server), leader.Id);
			Assert.Equal(clan.Id, ClanController.Instance.ClanID);
			// All five saved values are compared at once as one tuple.
			Assert.Equal(("Wolves", "We hunt at night", 20, 3, (int)JoinType.Open), (clan.Name, clan.Description, clan.MinGlory, clan.Country, clan.JoinType));
			// Rank 4 is the leader; getClanRankName(4) is "Leader" in RanksAllowWhatTheRulesSay.
			Assert.Equal(4, ClanController.CurrentRank);
			// The client's gold is polled because it updates after the reply. The server's copy is
			// checked after it, with the same 800 minus the price.
			Assert.True(Wait(() => (int)Player.Instance.Gold == 800 - price));
			Assert.Equal(800 - price, (int)leader.Data["gold"]);

			// and edits it: the editor shows the clan, the leader saves a new description and minimum glory
			Interface.Instance.OpenMyClan();
			ClanWindow window = Interface.Instance.ClanWindow.GetComponent<ClanWindow>();
			Assert.True(window.gameObject.activeSelf);
			window.Edit();
			Assert.Equal(("Wolves", "We hunt at night", "20"), (editor.NameField.text, editor.DescField.text, editor.GloryField.text));
			editor.DescField.text = "We hunt by day";
			editor.GloryField.text = "10";
			editor.Save();
			// Waits until the controller and the window's label both show the saved values, not
			// just the reply.
			Assert.True(Wait(() => ClanController.Instance.Description == "We hunt by day" && ClanController.Instance.MinGlory == 10 && window.TrophiesLabel.text == "10"));
			Assert.Equal(("We hunt by day", 10), (clan.Description, clan.MinGlory));

			// the other player has too little gold for a clan of its own
			Play(game, "joiner");
			Interface.Instance.OpenMyClan();
			ClanSearchWindow search = ClanSearchWindow.Instance;
			search.CreateClan();
			// Message window 5 is the resource window. It names the missing resource and the
			// amount, the clan price in gold, and the editor stays closed.
			NeedResourceWindow need = (NeedResourceWindow)Interface.Instance.GetMessageWindow(5);
			Assert.True(need.gameObject.activeSelf);
			Assert.Equal((price, ResourceType.Gold), (need.Count, need.Type));
			Assert.False(Interface.Instance.ClanEditWindow.activeSelf);

			// it finds the clan by the filters (after the window's first search): one member, the clan's country
			Host.RunUntil(() => false, 0.5);
			// The half-second run before this line uses a condition that never holds, so it runs
			// the whole time and the window's first search is done before the filters are set.
			search.MembersMin.text = "1";
			// Country 3 is the one the leader picked in the editor.
			search.SelectCountry(3, "DE");
			search.Search();
			Assert.True(Wait(() => ClanController.Instance.getSearchCount() == 1), "not found");
			ClanSearchCard found = Card<ClanSearchCard>(search, c => c.Index == 0);
			// The name is shown in upper case, and the minimum glory is 10 after the edit, not 20.
			Assert.Equal(("WOLVES", "Open", "10"), (found.NameLabel.text, found.StatusLabel.text, found.MinGloryLabel.text));
			// not by another join type, picked in the type list
			search.OpenTypes();
			// Picking the Invitations type shows "By request", the same text GetTypeText gives for
			// it.
			search.TypesList.Press((int)JoinType.Invitations);
			Assert.Equal("By request", search.TypeLabel.text);
			search.Search();
			Assert.True(Wait(() => ClanController.Instance.getSearchCount() == 0));

			// and in the top list, previews it from there and joins
			Interface.Instance.OpenClanStats();
			ClanStatistics stats = Interface.Instance.ClanStatsWindow.GetComponent<ClanStatistics>();
			// Only one clan exists, so the top list has one row.
			Assert.True(Wait(() => ClanController.Instance.getStatisticCount() == 1));
			ClanStatisticsCard row = Card<ClanStatisticsCard>(stats, c => c.Index == 0);
			// The clan's glory, 40, is the leader's, its only member.
			Assert.Equal(("1", "WOLVES", "40"), (row.RankLabel.text, row.NameLabel.text, row.GloryLabel.text));
			Press(stats, row);
			// Pressing the row gives a player without a clan the join button.
			Assert.True(stats.ManageButtons.GetComponent<ClanManageButtons>().JoinButton.activeSelf);
			stats.ShowClan();
			window = Interface.Instance.ClanWindow.GetComponent<ClanWindow>();
			Assert.True(window.gameObject.activeSelf);
			Assert.True(Wait(() => ClanController.Instance.GetMemberCount() == 1 && ClanController.Instance.getMember(0).PlayerID == leader.Id));
			Assert.Equal(ClanViewType.Preview, ClanController.Instance.ViewMode);
			// "1/10" means one member out of ten; RanksAllowWhatTheRulesSay treats ten members as
			// full at level 1.
			Assert.Equal(("WOLVES", "1/10"), (window.ClanName.text, window.MembersLabel.text));
			Assert.True(window.JoinButton.activeSelf);
			window.Join();
			Assert.True(Wait(() => ClanController.Instance.ClanID == clan.Id), "not joined");
			// The joiner comes in at rank 1, a plain member.
			Assert.Equal(1, ClanController.CurrentRank);
			// Members are listed in the order they came: the leader, then the joiner.
			Assert.Equal(new[] { leader.Id, joiner.Id }, clan.Members.Select(m => m.UserId));
		}
	}

	[Fact]
	public void RanksChangeMembersAreKickedAMemberLeavesAProfileOpens()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			// Only the leader needs gold, to pay for the clan. The other two join for free.
			User leader = NewUser(game, "boss", 1000, 30);
			User first = NewUser(game, "first", 0, 10);
			User second = NewUser(game, "second", 0, 5);
			int clanId = CreateClan(game, leader, "Bears");
			Ask(game.Server, first, "clan_join", new JsonObject { ["clan_id"] = clanId });
			Ask(game.Server, second, "clan_join", new JsonObject { ["clan_id"] = clanId });
			Clans.Clan clan = Clans.Of(game.Server).ById[clanId];
			// Reads ranks from the server's clan, not the client's list, so both sides are
			// checked.
			System.Func<User, int> rank = u => clan.Members.First(m => m.UserId == u.Id).Rank;

			Play(game, "boss");
			Interface.Instance.OpenMyClan();
			ClanWindow window = Interface.Instance.ClanWindow.GetComponent<ClanWindow>();
			ClanAdminButtons admin = window.AdminButtons.GetComponent<ClanAdminButtons>();
			Assert.True(Wait(() => ClanController.Instance.GetMemberCount() == 3));
			// Selecting a member presses its card in the window's list, found by player id.
			System.Action<User> select = u => Press(window, Card<ClanMemberCard>(window, c => c.CurrentMember.PlayerID == u.Id));
			// Polls until the refreshed member list shows the player at the given rank.
			System.Func<User, int, bool> shows = (u, r) => Wait(() => ClanController.Instance.GetMemberCount() > 0
				&& Enumerable.Range(0, ClanController.Instance.GetMemberCount()).Any(i => ClanController.Instance.getMember(i).PlayerID == u.Id && ClanController.Instance.getMember(i).Rank == r));

			// the leader raises the first member to elder and co-leader, lowers it, raises it again
			select(first);
			// With the leader logged in, selecting a rank-1 member puts the admin buttons in Elder
			// mode.
			Assert.Equal(EditMode.Elder, admin.GetEditMode());
			// Each Promote raises by one: 1 to 2, then 2 to 3. The card is pressed again before
			// the next action.
			foreach (int expected in new[] { 2, 3 })
			{
				window.Promote();
				Assert.True(shows(first, expected));
				select(first);
			}
			window.Demote();
			Assert.True(shows(first, 2));
			select(first);
			window.Promote();
			Assert.True(shows(first, 3));

			// and hands the clan over to the co-leader after the confirmation
			select(first);
			// Promoting a co-leader (rank 3) opens the confirmation window instead of raising the
			// rank.
			window.Promote();
			PromoteWindow confirm = Interface.Instance.PromoteWindow.GetComponent<PromoteWindow>();
			Assert.True(confirm.gameObject.activeSelf);
			Assert.Equal("Player" + first.Id, confirm.HeroName.text);
			// Confirming swaps the two: the co-leader becomes leader (4) and the old leader
			// co-leader (3). The server and the client both show it.
			confirm.setMajor();
			Assert.True(shows(first, 4) && shows(leader, 3));
			Assert.Equal(3, ClanController.CurrentRank);
			Assert.Equal((4, 3), (rank(first), rank(leader)));

			// a member's profile opens
			select(second);
			window.OpenProfile();
			Assert.True(Wait(() => Interface.Instance.PlayerWindow.activeSelf && OnlineBuffer.Instance.ProfileData.name == "Player" + second.Id));

			// the co-leader kicks a member after the kick window shows it, but not the leader
			Interface.Instance.OpenMyClan();
			// The window is opened again with the logged-in player now co-leader, so the admin
			// rights below are a co-leader's.
			Assert.True(Wait(() => ClanController.Instance.GetMemberCount() == 3));
			select(second);
			window.openKickWindow();
			Assert.Equal("Player" + second.Id, Interface.Instance.DemoteMemberWindow.GetComponent<KickMemberWindow>().HeroName.text);
			window.Kick();
			Assert.True(Wait(() => ClanController.Instance.GetMemberCount() == 2));
			Assert.DoesNotContain(clan.Members, m => m.UserId == second.Id);
			select(first);
			// A co-leader selecting the new leader gets the Simple mode, and Kick only brings
			// message 1.
			Assert.Equal(EditMode.Simple, admin.GetEditMode());
			window.Kick();
			Assert.Equal("You have no right to do this", Message(1));
			// The refused kick leaves the server's clan at two members.
			Assert.Equal(2, clan.Members.Count);

			// the co-leader leaves the clan
			window.Leave();
			// The co-leader leaves, and the leader it handed the clan to stays alone.
			Assert.True(Wait(() => !ClanController.Joined));
			Assert.Equal(first.Id, Assert.Single(clan.Members).UserId);
		}
	}

	[Fact]
	public void ClanWarStandingsAFightAndTheEnemyClan()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			// The foe needs gold to create its own clan. The mate only joins.
			User fighter = NewUser(game, "fighter", 1000, 30), mate = NewUser(game, "mate", 0, 20), foe = NewUser(game, "foe", 1000, 50);
			Strong(fighter);
			int ours = CreateClan(game, fighter, "Hawks");
			Ask(game.Server, mate, "clan_join", new JsonObject { ["clan_id"] = ours });
			// the server begins a war between the two clans by itself, when the second clan's leader gets the war state
			int theirs = CreateClan(game, foe, "Snakes");
			Clans.War war = Clans.WarOf(Clans.Of(game.Server), Clans.Of(game.Server).ById[ours]);
			// The server puts the clan created second on side 1, so ours is Clan2. The list below
			// still shows the player's clan first, while the controller's Clan2 fields keep the
			// server's sides.
			Assert.Equal((theirs, ours), (war.Clan1, war.Clan2));

			// the foe's first hero wears an item
			JsonObject worn = GameServer.Items.Give(game.Server, foe, 0, 1)[0];
			// Setting a hero id and slot on the given item puts it on the foe's first hero. The
			// battle later looks for it among that unit's cloth bonuses.
			worn["hero_id"] = (int)foe.Heroes[0]["id"];
			worn["hero_slot"] = 1;

			// the standings of both clans, own clan first
			Play(game, "fighter");
			Assert.True(ClanWarController.Instance.isWarStarted());
			Interface.Instance.PressClanWar();
			ClanWarList list = Interface.Instance.ClanWarListWindow.GetComponent<ClanWarList>();
			Assert.True(list.gameObject.activeSelf);
			Assert.True(Wait(() => ClanWarController.Instance.GetMemberCount() == 3 && list.SlideObject.GetComponentsInChildren<ClanWarMember>().Length == 3));
			Assert.Equal(("Hawks", "Snakes", "0:0"), (list.Clan1Name.text, list.Clan2Name.text, list.ScoresLabel.text));
			// No fight is played yet, and each player may fight two in this war.
			Assert.Equal((0, 2), (ClanWarController.Instance.GetBattlesPlayed(), ClanWarController.Instance.GetPlayerBattlesMax()));

			// a fight: the enemy clan's member, a PVPClan battle, the war records it
			int gold = (int)Player.Instance.Gold;
			// The only member of the enemy clan is the foe, so it must be the opponent.
			list.FindOpponent();
			Assert.True(Wait(() => FightController.Instance != null), "no battle");
			Assert.Equal(BattleType.PVPClan, MainController.CurrentBattle);
			Assert.Equal(foe.Id, OnlineBuffer.Instance.CurrentEnemy.UserID);
			Assert.True(Wait(() => FightController.Instance.EnemyPool.Any(ai => ai.CurrentHero.ID == (int)worn["hero_id"] && ai.CurrentHero.ClothBonuses.ContainsKey(3))), "no worn item");
			// The battle plays out in simulated time, up to 90 seconds, until the server records
			// the fight and the client has left the battle.
			Assert.True(Host.RunUntil(() => war.Fights2 == 1 && !MainController.InBattle, 90), "the fight was not recorded");
			int result = (int)MainController.BattleResult;
			// The result is 1 for a win and 0 for a loss. On a win the score goes to 1 and the
			// fighter's war losses stay 0; on a loss the reverse.
			Assert.Equal((result, 1 - result), (war.Score2, Clans.Of(game.Server).ById[ours].Members[0].WarLosses));
			Assert.True(Wait(() => ClanWarController.Instance.GetBattlesPlayed() == 1));
			Assert.Equal((1, result), (ClanWarController.Instance.Clan2Fights, ClanWarController.Instance.Clan2Score));
			// The reward is read from the first league's "fight_win" or "fight_loose" row, keys as
			// the server's data spells them.
			JsonNode reward = game.Server.Static["leagues"][0][result == 1 ? "fight_win" : "fight_loose"];
			Assert.True(Wait(() => (int)Player.Instance.Gold == gold + (int)reward["gold"]));

			// the list again: the score as the server reports it; then the enemy clan's window
			Interface.Instance.PressClanWar();
			list = Interface.Instance.ClanWarListWindow.GetComponent<ClanWarList>();
			// After a win the label reads "1:0", after a loss "0:0".
			Assert.True(Wait(() => list.ScoresLabel.text == result + ":0"));
			// each clan's fights under its name: the player's clan (2 members, 2 fights each) on side 1
			Assert.Equal(("1 OF 4", "0 OF 2"), (list.Clan1Scores.text, list.Clan2Scores.text));
			// Our side has 2 members with 2 fights each, 4 in all, with 1 played: "1 OF 4" and a
			// fill of 1/4 = 0.25. The foe's side has 1 × 2 = 2 fights, none played.
			Assert.Equal((0.25f, 0f), (list.Clan1Status.fillAmount, list.Clan2Status.fillAmount));
			list.OpenEnemyClan();
			ClanWindow window = Interface.Instance.ClanWindow.GetComponent<ClanWindow>();
			Assert.True(Wait(() => window.gameObject.activeSelf && ClanController.Instance.ViewMode == ClanViewType.Preview));
			Assert.Equal(("SNAKES", theirs), (window.ClanName.text, ClanController.Instance.PreviewClan.ClanID));
			// The preview lists the enemy clan's members, whose first is the foe.
			Assert.Equal(foe.Id, ClanController.Instance.getMember(0).PlayerID);
			Released(list, () => ClanWarController.OnDataUpdate);
		}
	}

	// the rules of ClanController against clan members of each rank, as the leader, the co-leader, the elder, a member
	[Fact]
	public void RanksAllowWhatTheRulesSay()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			User me = NewUser(game, "me", 0, 10);
			Play(game, "me");
			ClanController cc = ClanController.Instance;
			// The clan the player is set into below: id 7, level 1, 3 members, open.
			ClanInfo mine = new ClanInfo { ClanID = 7, Level = 1, MembersCount = 3, JoinType = (int)JoinType.Open };
			// Player 99 is never the logged-in player, so the self-kick rule stays out of the
			// table. The clan defaults to 7, the player's own.
			ClanMember Other(int r, int clan = 7) => new ClanMember { PlayerID = 99, Rank = r, ClanID = clan };
			string key;

			// [my rank, its rank] -> promote, demote, kick
			int[,] allowed = { { 4, 3, 1, 1, 1 }, { 4, 1, 1, 0, 1 }, { 3, 1, 1, 0, 1 }, { 3, 2, 0, 1, 1 }, { 3, 3, 0, 0, 0 }, { 2, 1, 0, 0, 0 }, { 1, 1, 0, 0, 0 } };
			// Each row is my rank, the other's rank, then 1 or 0 for promote, demote and kick. For
			// example, a leader may do all three to a co-leader, while a co-leader may do nothing
			// to another co-leader and an elder nothing at all.
			for (int i = 0; i < allowed.GetLength(0); i++)
			{
				cc.SetMyClan(mine, allowed[i, 0]);
				ClanMember other = Other(allowed[i, 1]);
				Assert.Equal(allowed[i, 2] == 1, cc.CanPromote(other, out key));
				// CanUpDown is expected to agree with CanPromote in every row.
				Assert.Equal(allowed[i, 2] == 1, cc.CanUpDown(other, out key));
				Assert.Equal(allowed[i, 3] == 1, cc.CanDemote(other, out key));
				Assert.Equal(allowed[i, 4] == 1, cc.CanKick(other, out key));
				// The key is empty when the kick is allowed and "msg.clan.6" when it is not.
				Assert.Equal(allowed[i, 4] == 1 ? "" : "msg.clan.6", key);
			}
			cc.SetMyClan(mine, 4);
			// Even a leader may not kick itself: it gets key 7, not 6.
			Assert.False(cc.CanKick(new ClanMember { PlayerID = me.Id, Rank = 1, ClanID = 7 }, out key));
			Assert.Equal("msg.clan.7", key);
			// A member of another clan, here 8, cannot be kicked and gets key 6.
			Assert.False(cc.CanKick(Other(1, 8), out key));
			Assert.Equal("msg.clan.6", key);
			// As rank 4, the player cannot leave its clan.
			Assert.False(cc.CanLeaveClan(mine, out key));
			Assert.Equal("msg.clan.5", key);
			// A player already in a clan cannot join another.
			Assert.False(cc.CanJoinThisClan(new ClanInfo { ClanID = 9, Level = 1 }, out key));
			Assert.Equal("msg.clan.1", key);
			Assert.Equal("Leader", cc.getClanRankName(4));
			Assert.Equal("Elder", cc.getClanRankName(2));

			// Setting no clan with rank 0 makes the player clanless. Leaving then fails with key 8
			// and joins are judged on their own.
			cc.SetMyClan(null, 0);
			Assert.False(ClanController.Joined);
			Assert.False(cc.CanLeaveClan(mine, out key));
			Assert.Equal("msg.clan.8", key);
			// joining: closed, too little glory, full, or open
			Assert.False(cc.CanJoinThisClan(new ClanInfo { ClanID = 9, Level = 1, JoinType = (int)JoinType.Closed }, out key));
			Assert.Equal("msg.clan.4", key);
			// The player has glory 10, so a minimum of 11 refuses with key 2.
			Assert.False(cc.CanJoinThisClan(new ClanInfo { ClanID = 9, Level = 1, JoinType = (int)JoinType.Open, MinGlory = 11 }, out key));
			Assert.Equal("msg.clan.2", key);
			// Ten members fill a level-1 clan, even one that takes requests, so the key is 3.
			Assert.False(cc.CanJoinThisClan(new ClanInfo { ClanID = 9, Level = 1, JoinType = (int)JoinType.Invitations, MembersCount = 10 }, out key));
			Assert.Equal("msg.clan.3", key);
			// The same ten members fit at level 2, and a minimum equal to the player's glory, 10,
			// is enough.
			Assert.True(cc.CanJoinThisClan(new ClanInfo { ClanID = 9, Level = 2, JoinType = (int)JoinType.Invitations, MembersCount = 10, MinGlory = 10 }, out key));
			Assert.Equal("By request", cc.GetTypeText(JoinType.Invitations));
		}
	}

	// the server keeps the same rules, and its search filters by every value of the request
	[Fact]
	public void ServerRefusesAndFilters()
	{
		// No Fresh here: nobody logs in, so the test only needs the server.
		using (TestGame game = new TestGame())
		{
			// The poor player has 10 gold, too little to create a clan.
			User a = NewUser(game, "a", 1000, 100), b = NewUser(game, "b", 1000, 20), poor = NewUser(game, "poor", 10, 0);
			int open = CreateClan(game, a, "Open ones", Clans.Open, 0, 2);
			int closed = CreateClan(game, b, "Closed ones", Clans.Closed, 0, 5);
			JsonObject Error(User u, string method, JsonObject args = null) => Ask(game.Server, u, method, args);

			Assert.NotNull(Error(poor, "clan_create", new JsonObject { ["name"] = "Poor", ["join_type"] = Clans.Open })["error"]);
			// The refused creation leaves the poor player's gold at 10.
			Assert.Equal(10, (int)poor.Data["gold"]);
			// The player already leads a clan, so it cannot create another.
			Assert.NotNull(Error(a, "clan_create", new JsonObject { ["name"] = "Again", ["join_type"] = Clans.Open })["error"]);
			// The closed clan takes neither a join nor a request.
			Assert.NotNull(Error(poor, "clan_join", new JsonObject { ["clan_id"] = closed })["error"]);
			Assert.NotNull(Error(poor, "clan_request", new JsonObject { ["clan_id"] = closed })["error"]);
			Assert.NotNull(Error(b, "clan_edit", new JsonObject { ["name"] = "x", ["join_type"] = Clans.Open })["error"]);
			Ask(game.Server, poor, "clan_join", new JsonObject { ["clan_id"] = open });
			// The poor player, just joined, is the open clan's second member.
			Clans.ClanMember member = Clans.Of(game.Server).ById[open].Members[1];
			// A plain member cannot kick the leader.
			Assert.NotNull(Error(poor, "clan_kick", new JsonObject { ["dynamic_id"] = Clans.Of(game.Server).ById[open].Members[0].DynamicId })["error"]);
			// A leader cannot leave its own clan.
			Assert.NotNull(Error(a, "clan_leave")["error"]);
			Ask(game.Server, a, "clan_promote", new JsonObject { ["dynamic_id"] = member.DynamicId });
			// Promote raises the member from 1 to 2.
			Assert.Equal(2, member.Rank);

			// glory 100 + 0 and 20; levels 1; members 2 and 1; types open and closed; countries 2 and 5
			JsonObject all = new JsonObject { ["name"] = "", ["level_min"] = 0, ["level_max"] = 10, ["glory_min"] = 0, ["glory_max"] = 5000, ["members_min"] = 1, ["members_max"] = 15, ["join_type"] = 0, ["glory"] = 1, ["country"] = 0 };
			// Each query is the baseline, which finds both clans, with one key changed.
			string[] Found(string key, JsonNode value)
			{
				// The baseline is cloned so a changed key never carries over to the next query.
				JsonObject args = (JsonObject)all.DeepClone();
				if (key != null) args[key] = value;
				return Ask(game.Server, a, "clan_search", args)["clans"].AsArray().Select(c => (string)c["name"]).OrderBy(n => n).ToArray();
			}
			Assert.Equal(new[] { "Closed ones", "Open ones" }, Found(null, null));
			// Glory 100 passes a minimum of 50 and 20 does not; a maximum of 50 keeps only the 20.
			Assert.Equal(new[] { "Open ones" }, Found("glory_min", 50));
			Assert.Equal(new[] { "Closed ones" }, Found("glory_max", 50));
			// The open clan has two members, the poor player included; the closed one has one.
			Assert.Equal(new[] { "Open ones" }, Found("members_min", 2));
			Assert.Equal(new[] { "Closed ones" }, Found("members_max", 1));
			Assert.Equal(new[] { "Closed ones" }, Found("join_type", Clans.Closed));
			Assert.Equal(new[] { "Open ones" }, Found("country", 2));
			// Lower-case "closed" still finds "Closed ones".
			Assert.Equal(new[] { "Closed ones" }, Found("name", "closed"));
			// Both clans are level 1, so a minimum level of 2 finds none.
			Assert.Empty(Found("level_min", 2));
			// With the searcher's glory at 4, the open clan's new minimum of 5 keeps it out. The
			// closed clan's minimum of 0 keeps it in.
			Clans.Of(game.Server).ById[open].MinGlory = 5;
			Assert.Equal(new[] { "Closed ones" }, Found("glory", 4));
			// the top list: by glory
			Assert.Equal(new[] { "Open ones", "Closed ones" }, Ask(game.Server, a, "clan_list")["clans"].AsArray().Select(c => (string)c["name"]));
		}
	}
}
