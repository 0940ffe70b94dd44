// Science, quests and the level-up window, from the start's scene against the stand-in
// server; then the rules they rest on.
using System.Linq;
using System.Text.Json.Nodes;
using Example;
using GameServer;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static TestGame;

public class ScienceQuestTests
{
	// the player opens the quest window and picks the fraction's card: the start-quest window opens
	static StartQuestWindow PickFraction(int index)
	{
		// The window is opened and stepped once so its fraction cards exist before they are looked
		// up.
		Interface.Instance.openQuestWindow();
		Engine.Step();
		// Only the chosen card is hit, so OnPress acts on that card.
		EventSystem.SetHits(Interface.Instance.QuestWindow.GetComponentsInChildren<FractionCard>()[index].gameObject);
		QuestWindow.Instance.OnPress();
		// The hits are cleared so later presses do not land on the card.
		EventSystem.SetHits();
		return StartQuestWindow.Instance;
	}

	static JsonNode Row(Server server, string table, int id)
	{
		// First throws when the table has no row with this id, which fails the test rather than
		// reading a null row.
		return server.Static[table].AsArray().First(r => (int)r["id"] == id);
	}

	// the player's spells as the battle's FightController.Awake sets them
	static void Spells()
	{
		// The skills are loaded once per process, but they are updated on every call.
		if (!MagicController.MagicLoaded)
		{
			MagicController.LoadMagicSkills();
		}
		// True updates the player's side; the enemy's side is updated with false.
		MagicController.UpdateMagicSkills(true);
	}

	[Fact]
	public void ScienceFromTheServerSetsTaxesHeroStatsAndSpells()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			User user = NewUser(game.Server, "science");
			Hold(user, 1);
			user.Buildings.Add(new JsonObject { ["id"] = 1, ["city_dynamic_id"] = 101, ["type"] = 1 });
			Assert.True(game.Login("science"));
			// These are baselines taken before any science, compared after the second login.
			float taxes = (float)MainController.TaxesPerHourBest;
			int strength = Player.Instance.BattleHeroes[0].Strength;
			Spells();
			JsonNode spells = Row(game.Server, "battle_science", 1)["skills"];
			// With no battle science, spell 1 has the first level's spell1 damage.
			Assert.Equal((int)spells[0]["spell1"]["damage"], BalanceController.GetMagicStat(1).Power);

			// learnt: both upgrades of general branch 2, stat branch 1 to the end, skill 401, spell 1 at level 2, its second variant
			ScienceQuests.State science = ScienceQuests.Of(user);
			// The science is changed on the server's user, so the client sees it only after the
			// next login.
			science.General.AddRange(new[] { 201, 202 });
			science.Stats.AddRange(new[] { 301, 302 });
			science.Skills.Add(401);
			// Spell 1 at level 2, variant 2 is read below as spells[1]["spell2"].
			science.Battle[1] = new[] { 2, 2 };
			Assert.True(game.Login("science"));

			JsonNode general = Row(game.Server, "general_science", 2)["upgrades"][1];
			Assert.Equal(2, (int)BalanceController.Instance.GetGeneralBranch(2).Progress);
			// Only the second upgrade's reward_value scales the taxes, while the stat branch's
			// bonuses are summed. For example, a 0.1 reward on 1000 an hour gives 1100.
			Assert.Equal(taxes * (1 + (float)general["reward_value"]), (float)MainController.TaxesPerHourBest, 3);
			float statBonus = Row(game.Server, "stat_science", 1)["upgrades"].AsArray().Sum(u => (float)u["bonus_value"]);
			Hero hero = Player.Instance.BattleHeroes[0];
			// The summed bonus is truncated to an int before it is added.
			Assert.Equal(strength + (int)statBonus, hero.Strength);
			Assert.Equal(0.05f, hero.DamageBonus, 3);
			Spells();
			JsonNode spell = spells[1]["spell2"];
			Assert.Equal((int)spell["damage"], BalanceController.GetMagicStat(1).Power);
			Assert.Equal((int)spell["target_number"], BalanceController.GetMagicStat(1).TargetNumber);

			// a PvP enemy with this science: its spells so; the next enemy without science: the first level's
			ServerController.ApplyEnemyScience(JsonNode.Parse(ScienceQuests.Science(user).ToJsonString()));
			MagicController.UpdateMagicSkills(false);
			Assert.Equal((int)spell["damage"], BalanceController.GetEnemyMagicStat(1).Power);
			// A new user has no science, so the enemy falls back to the first level's spell.
			ServerController.ApplyEnemyScience(JsonNode.Parse(ScienceQuests.Science(new User()).ToJsonString()));
			MagicController.UpdateMagicSkills(false);
			Assert.Equal((int)spells[0]["spell1"]["damage"], BalanceController.GetEnemyMagicStat(1).Power);
		}
	}

	[Fact]
	public void QuestWindowListsFractionsAndStartsAQuestBattle()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			User user = NewUser(game.Server, "quests");
			Hold(user, 1);
			// 30 of 100 is shown as "30/100" and "Friendly".
			ScienceQuests.Of(user).Reputation[1] = 30;
			Assert.True(game.Login("quests"));

			// the top task: capture one city, done, so the status panel shows it green; task 2 needs level 3
			Assert.Equal(1, (int)BalanceController.Instance.GetTopTask().ID);
			// Only task 1 is sorted, because task 2 needs level 3 and the player is at level 1.
			Assert.Single(BalanceController.Instance.SortedTasks);
			Assert.Same(MainStatusPanel.Instance.GreenSprite, MainStatusPanel.Instance.TaskIcon.sprite);
			Assert.Same(Storage.Instance.GetTaskIcon(1), MainStatusPanel.Instance.TaskIconFront.sprite);

			StartQuestWindow start = PickFraction(0);
			FractionCard[] cards = Interface.Instance.QuestWindow.GetComponentsInChildren<FractionCard>();
			Assert.Equal(2, cards.Length);
			Assert.Equal("FOREST BROTHERHOOD", cards[0].NameLabel.text);
			Assert.Equal("30/100", cards[0].ReputationLabel.text);
			Assert.Equal("Friendly", cards[0].ReputationStatus.text);
			Assert.Equal("2", cards[0].QuestsLabel.text);
			// fraction 2 needs fraction 1's full reputation
			Assert.Same(Interface.Instance.DisabledMaterial, cards[1].Background.material);
			Assert.Equal("0", cards[1].QuestsLabel.text);

			// fraction 1 picked: its first quest; the arrow goes through its two quests and back
			Assert.True(Interface.Instance.StartQuestWindow.activeSelf);
			// The window shows the offer in id order.
			JsonObject[] offer = ScienceQuests.Of(user).Quests.OrderBy(q => (int)q["id"]).ToArray();
			Quest first = start.GetQuest();
			Assert.Equal((int)offer[0]["dynamic_id"], (int)first.DynamicID);
			Assert.Equal(((int)offer[0]["gold_reward"]).ToString(), start.GoldLabel.text);
			start.Next();
			Assert.Equal((int)offer[1]["dynamic_id"], (int)start.GetQuest().DynamicID);
			start.Next();
			// After the second quest the arrow wraps back to the same first quest object.
			Assert.Same(first, start.GetQuest());

			// the battle: the quest points paid, the battle scene with the quest's enemies
			int points = Player.Instance.QuestPoints;
			start.StartQuest();
			Assert.True(Host.RunUntil(() => (bool)FightController.FightStarted, 20), "no battle");
			// The quest's points are paid when it starts.
			Assert.Equal(points - (int)first.QuestPoints, (int)Player.Instance.QuestPoints);
			Assert.Equal(BattleType.Quest, MainController.CurrentBattle);
			Assert.Same(first, OnlineBuffer.GetActiveQuest());
			// There is one enemy for each counted NPC, summed over the list.
			Assert.Equal(first.NPCList.Sum(n => (int)n.Count), FightController.Instance.EnemyPool.Count);
		}
	}

	[Fact]
	public void QuestPointsRegenerateUpToTheLevelsLimit()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			User user = NewUser(game.Server, "points");
			int period = (int)Game.Constant(game.Server, "QUEST_POINTS_GENERATION_PERIOD");
			user.Data["quest_points"] = 5;
			// The time is three and a half periods ago. With 5 points, three whole periods give 8,
			// and half a period is left on the timer.
			user.Data["last_quest_points_timestamp"] = game.Server.Now() - 3 * period - period / 2;
			Assert.True(game.Login("points"));
			Assert.Equal(ScienceQuests.MaxQuestPoints(game.Server, 1), (int)Player.MaxQuestPoints);
			Assert.Equal(8, (int)Player.Instance.QuestPoints);
			// The 10 allows for the time the login itself takes.
			Assert.InRange(QuestController.Instance.GetQuestTimer(), period / 2 - 10, period / 2);

			// long ago: no more than the limit, which is higher at level 3
			user.Data["level"] = 3;
			// 100 periods would far exceed the limit, so the points stop at level 3's maximum.
			user.Data["last_quest_points_timestamp"] = game.Server.Now() - 100 * period;
			Assert.True(game.Login("points"));
			Assert.Equal(ScienceQuests.MaxQuestPoints(game.Server, 3), (int)Player.Instance.QuestPoints);
			Assert.True(Player.MaxQuestPoints > 20);
		}
	}

	[Fact]
	public void BuyingQuestPointsAddsTwentyForTheirPrice()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			User user = NewUser(game.Server, "buy");
			// A timestamp of now means no points regenerate while the purchase runs.
			user.Data["quest_points"] = 0;
			user.Data["last_quest_points_timestamp"] = game.Server.Now();
			// 25 gems must cover the first price. The crystals are checked at 25 minus it.
			user.Data["gems"] = 25;
			Assert.True(game.Login("buy"));
			int price = (int)Row(game.Server, "quest_point_prices", 1)["gems"];

			Interface.Instance.OpenQuestShop();
			QuestShop shop = Interface.Instance.QuestShopWindow.GetComponent<QuestShop>();
			Assert.Equal(price.ToString(), shop.PointCard.PriceLabel.text);
			shop.PointCard.Press();
			// The shop closes on the press, before the server answers.
			Assert.False(Interface.Instance.QuestShopWindow.activeSelf);
			Assert.True(Host.RunUntil(() => (int)Player.Instance.Crystals == 25 - price, 20), "not bought");
			Assert.Equal(20, (int)Player.Instance.QuestPoints);
			// the next purchase costs the next price
			int next = (int)Row(game.Server, "quest_point_prices", 2)["gems"];
			Assert.Equal(next, OnlineBuffer.Instance.GetBuyQuestPoints().Gems);

			// too few crystals for it: the need-resource window with what is missing, nothing bought
			user.Data["quest_points"] = 0;
			user.Data["last_quest_points_timestamp"] = game.Server.Now();
			user.Data["gems"] = 5;
			Assert.True(game.Login("buy"));
			Interface.Instance.OpenQuestShop();
			Interface.Instance.QuestShopWindow.GetComponent<QuestShop>().PointCard.Press();
			NeedResourceWindow need = (NeedResourceWindow)Interface.Instance.GetMessageWindow(5);
			Assert.True(need.gameObject.activeSelf);
			// The window asks for exactly the shortfall, the second price minus 5.
			Assert.Equal(next - 5, need.Count);
			Assert.Equal(ResourceType.Crystals, need.Type);
			// This waits half a second so any request has time to land before the gems and points
			// are checked.
			Host.RunUntil(() => false, 0.5);
			Assert.Equal(5, (int)user.Data["gems"]);
			Assert.Equal(0, (int)Player.Instance.QuestPoints);
		}
	}

	[Fact]
	public void WonQuestRaisesTheLevelAndOpensTheLevelWindow()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			User user = NewUser(game.Server, "level");
			Strong(user);
			// One short of the first row's total_exp, so the won quest's experience reaches level
			// 2, whose row is levels[1].
			user.Data["exp"] = (int)game.Server.Static["levels"][0]["total_exp"] - 1;
			Assert.True(game.Login("level"));
			int gold = Player.Instance.Gold;

			StartQuestWindow start = PickFraction(0);
			Quest quest = start.GetQuest();
			start.StartQuest();
			// The longer wait covers a whole battle being played.
			Assert.True(Host.RunUntil(() => Interface.Instance.LevelUpInstance.GetComponent<LevelWindow>() != null, 90), "no level window");

			// level 2, its gold paid; its upgrades (one in each general branch), then the science that opens at 2
			Assert.Equal(2, (int)Player.Instance.Level);
			JsonNode level = game.Server.Static["levels"][1];
			// The gold is the earlier gold plus the quest's reward plus level 2's gold.
			Assert.Equal(gold + (int)quest.GoldReward + (int)level["gold"], (int)Player.Instance.Gold);
			LevelWindow window = Interface.Instance.LevelUpInstance.GetComponent<LevelWindow>();
			Assert.Equal("2", window.LevelLabel.text);
			Assert.Equal(((int)level["gold"]).ToString(), window.GoldLabel.text);
			RewardCard[] shown = window.CardList.Where(c => c.gameObject.activeSelf).ToArray();
			// Only active cards count, and their order is asserted.
			Assert.Equal(new[] { "Treasury", "Concrete", "General science" }, shown.Select(c => c.NameLabel.text));
			Assert.Equal("Upgrade201", shown[1].Icon.sprite.name);
			window.Close();
			// A step lets the destroy take effect. A destroyed Unity object then compares equal to
			// null.
			Engine.Step();
			Assert.True(window == null);
			// the quest's reward in the city result window (no city tapped: the player's city), which closes
			CityResultWindow result = Interface.Instance.CityResultWindow.GetComponent<CityResultWindow>();
			Assert.Equal((quest.GoldReward.ToString(), "OAKWOOD"), (result.GoldLabel.text, result.CityName.text));
			result.Close();
			Assert.False(result.gameObject.activeSelf);
		}
	}

	[Fact]
	public void ServerPaysQuestsByTheirRules()
	{
		// Only the server is used here, without a game client.
		Server server = new Server();
		User user = NewUser(server, "rules");
		JsonObject me = new JsonObject { ["user_id"] = user.Id };
		user.Data["quest_points"] = 0;
		user.Data["last_quest_points_timestamp"] = server.Now();
		server.Dispatch("user", me);
		ScienceQuests.State state = ScienceQuests.Of(user);
		// The offer is taken after the first "user" call.
		JsonObject quest = state.Quests[0];
		int id = (int)quest["dynamic_id"];

		// no quest points, no battle; a quest not begun has no end
		Assert.NotNull(server.Dispatch("start_quest", new JsonObject { ["user_id"] = user.Id, ["dynamic_id"] = id })["error"]);
		// A quest that was never started cannot be completed, so the reply is null.
		Assert.Null(ScienceQuests.CompleteQuest(server, user, id, true));
		user.Data["quest_points"] = 10;
		// The start succeeds once 10 points are there, which the win below needs.
		Assert.Null(server.Dispatch("start_quest", new JsonObject { ["user_id"] = user.Id, ["dynamic_id"] = id })["error"]);

		// a win: gold and crystals as offered, the reputation up to the fraction's maximum, which opens fraction 2
		state.Reputation[1] = 95;
		int gold = (int)user.Data["gold"];
		JsonObject reward = ScienceQuests.CompleteQuest(server, user, id, true);
		Assert.Equal((int)quest["gold_reward"], (int)reward["gold"]);
		Assert.Equal(gold + (int)quest["gold_reward"], (int)user.Data["gold"]);
		Assert.Equal(5, (int)reward["reputation"]);
		Assert.Equal(100, state.Reputation[1]);
		Assert.DoesNotContain(quest, state.Quests);
		// Group 2 is read again, now active with a single quest.
		JsonNode second = server.Dispatch("user", me)["science_quests"]["quest_groups"][1];
		Assert.True((bool)second["active"]);
		Assert.Single(second["quests"].AsArray());

		// a loss: the quest is gone without a reward
		JsonObject lost = state.Quests[0];
		// The quest is set in progress directly, without paying start points.
		lost["in_progress"] = true;
		Assert.Equal(0, (int)ScienceQuests.CompleteQuest(server, user, (int)lost["dynamic_id"], false)["gold"]);
		Assert.DoesNotContain(lost, state.Quests);
	}

	[Fact]
	public void QuestGroupsOpenInTurnAndCycleTheirQuests()
	{
		TestGame.Fresh();
		QuestGroup first = new QuestGroup(1, 0, 100, "", "") { Active = true };
		QuestGroup second = new QuestGroup(2, 1, 50, "", "");
		for (int id = 1; id <= 3; id++)
		{
			// Quest 2 is inactive, so the group counts 2 quests.
			first.AddQuest(new Quest(id, 1, "", "") { Active = id != 2 });
		}
		BalanceController balance = new GameObject().AddComponent<BalanceController>();
		balance.AddQuestGroup(first);
		balance.AddQuestGroup(second);

		// the active quests only, and after the last the first again (also from an unknown one)
		Assert.Equal(2, first.GetQuestCount());
		Assert.Equal(3, (int)first.GetNext(1).ID);
		Assert.Equal(1, (int)first.GetNext(3).ID);
		// Starting from the inactive quest 2, GetNext returns the first active quest.
		Assert.Equal(1, (int)first.GetNext(2).ID);
		// group 2 opens with group 1's full reputation
		Assert.False(second.IsUnlocked());
		first.addReputation(100);
		Assert.True(second.IsUnlocked());
		// Group 2 is unlocked but was given no quests.
		Assert.Equal(0, second.GetQuestCount());
	}
}
