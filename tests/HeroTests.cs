// Heroes and team, training, hiring; from the start's scene against the stand-in server in the test process.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Example;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static TestGame;

/// <summary>
/// Each test opens a TestGame in a using block, logs in a new user and works through the panels and
/// windows, then checks both the client objects (Player.Instance, the windows) and the server's
/// user record; Wait is asserted true after each request, so the checks after it see the state once
/// the awaited condition holds.
/// </summary>
public class HeroTests
{
	// the user taps a card of the team bar (mouse down on it, then the panel's press event)
	static void Tap(HeroCard card)
	{
		// Mimics a real tap: the button goes down with the card's press panel as the event
		// system's hit, one engine step lets the frame see it, then the panel's press handler
		// runs; button and hits are cleared afterwards so the next tap or step starts with no
		// input.
		Input.SetMouseButton(0, true, Vector3.zero);
		EventSystem.SetHits(card.GetComponentInChildren<PressPanel>().gameObject);
		Engine.Step();
		HeroPanel.Instance.PressPanel();
		Input.SetMouseButton(0, false, Vector3.zero);
		EventSystem.SetHits();
	}

	static HeroCard CardOf(int heroId)
	{
		// Empty and buy-slot cards have a null CurrentHero and are skipped by the null check;
		// First throws if no card shows the hero.
		return HeroPanel.Instance.CardList.First(c => c.CurrentHero != null && c.CurrentHero.ID == heroId);
	}

	/// <summary>
	/// The server's record of a hero, found by its "id". Inside this class the name Hero in an
	/// expression means this method, which is why the roulette test reaches the Hero type through
	/// global::.
	/// </summary>
	static JsonNode Hero(GameServer.User user, int id)
	{
		return user.Heroes.First(h => (int)h["id"] == id);
	}

	static JsonNode Row(TestGame game, string table, Func<JsonNode, bool> match)
	{
		// Static tables are JSON arrays; this returns the first row the predicate accepts and
		// throws if none does.
		return game.Server.Static[table].AsArray().First(match);
	}

	/// <summary>
	/// Checks the open need-resource window's count and type, then closes it so a later check
	/// starts with it closed.
	/// </summary>
	static void AssertNeed(int count, ResourceType type)
	{
		NeedResourceWindow need = (NeedResourceWindow)Interface.Instance.GetMessageWindow(5);
		Assert.True(need.gameObject.activeSelf, "no need-resource window");
		Assert.Equal(count, need.Count);
		Assert.Equal(type, need.Type);
		Interface.Instance.CloseMessageWindow(5);
	}

	[Fact]
	public void TeamBarShowsSlotsAndASlotIsBoughtForGold()
	{
		using (TestGame game = new TestGame())
		{
			GameServer.User user = game.LogInNew();
			var cards = HeroPanel.Instance.CardList;
			// Slot rows count their "index" from 1, so row slots + 1 is the slot on sale and row
			// slots + 2 the one after it. With 3 open slots, cards 0 to 2 are slots, card 3 is the
			// buy card priced by row 4, and row 5 gives the level needed later.
			int slots = (int)user.Data["TeamSlots"];
			JsonNode slot = Row(game, "slots", r => (int)r["index"] == slots + 1);
			JsonNode next = Row(game, "slots", r => (int)r["index"] == slots + 2);

			// the team, an empty slot, the slot to buy with its price, the reserve hero
			int team = user.Heroes.Count(h => (bool)h["is_choosen"]);
			for (int i = 0; i < team; i++)
			{
				Assert.True(cards[i].ActiveState.activeSelf && !cards[i].DisabledState.activeSelf && cards[i].CurrentHero.isChoosen);
			}
			// The card right after the chosen heroes must be empty, so the new user has to have at
			// least one free slot.
			Assert.True(cards[team].EmptyState.activeSelf && cards[team].CurrentHero == null);
			Assert.True(cards[slots].BuySlotState.activeSelf);
			Assert.Equal(slot["need_gold"].ToString(), cards[slots].SlotPrice.text);
			// Reserve heroes follow the buy card and are shown disabled.
			Assert.True(cards[slots + 1].DisabledState.activeSelf && !cards[slots + 1].CurrentHero.isChoosen);

			// tap the slot, buy it in the slot window
			Tap(cards[slots]);
			Assert.True(Interface.Instance.SlotWindow.activeSelf);
			Interface.Instance.SlotWindow.GetComponent<SlotWindow>().Buy();
			Assert.True(Wait(() => Player.Instance.TeamSlots == slots + 1));
			// A new user's gold is taken as 1000; client and server must both drop by need_gold,
			// e.g. 1000 - 200 = 800.
			int gold = 1000 - (int)slot["need_gold"];
			Assert.Equal(gold, (int)Player.Instance.Gold);
			Assert.Equal(gold, (int)user.Data["gold"]);
			Assert.False(Interface.Instance.SlotWindow.activeSelf);

			// the bought slot is empty; the next one needs a higher level: locked
			Assert.True(cards[slots].EmptyState.activeSelf);
			// The bought slot keeps its card index, and the card after it becomes the locked slot
			// showing row slots + 2's need_level.
			Assert.True(cards[slots + 1].LockedState.activeSelf);
			Assert.Equal(next["need_level"].ToString(), cards[slots + 1].NeedLevelLabel.text);
		}
	}

	[Fact]
	public void HeroWindowLevelUpCostsGoldAndRaisesTheStats()
	{
		using (TestGame game = new TestGame())
		{
			GameServer.User user = game.LogInNew();
			Hero hero = Player.Instance.BattleHeroes[0];
			// The level-2 bonus row for the hero's class gives the price and the strength gained.
			JsonNode bonus = Row(game, "level_bonuses", r => (int)r["basic_class_id"] == hero.BasicClass && (int)r["level"] == 2);
			int strength = (int)Hero(user, hero.ID)["strength"];

			Tap(CardOf(hero.ID));
			// A hero below its rarity's level limit gets the NormalLevel state; the rarity test
			// sees ClassLevel and RarityLevel instead.
			Assert.Equal(ManagePanel.ButtonState.NormalLevel, ManagePanel.Instance.CurrentState);
			Assert.True(ManagePanel.Instance.FromTeamButton.activeSelf);
			ManagePanel.Instance.OpenHeroWindow();
			HeroWindow window = HeroWindow.Instance;
			Assert.True(window.gameObject.activeSelf);
			Assert.Equal(strength.ToString(), window.MightLabel.text);
			Assert.Equal(bonus["price"].ToString(), window.LevelCost.text);

			window.LevelUp();
			Assert.True(Wait(() => hero.Level == 2));
			Assert.Equal(1000 - (int)bonus["price"], (int)Player.Instance.Gold);
			// New base strength is the old one plus the row's strength, and the server's record
			// must hold the same value.
			Assert.Equal(strength + (int)bonus["strength"], hero.baseStr);
			Assert.Equal(hero.baseStr, (int)Hero(user, hero.ID)["strength"]);
			Assert.Equal("2", window.LevelLabel.text);
			Assert.Equal(hero.Strength.ToString(), window.MightLabel.text);
			// String concatenation calls the node's ToString, so a bonus of 3 shows as "+3".
			Assert.Equal("+" + bonus["strength"], window.MightAddLabel.text);
			Assert.True(window.ProfileObject.LevelUpEffect.activeSelf);

			// on past level 3: levels 3 and 4 for 200 and 300 gold
			for (int level = 3; level <= 4; level++)
			{
				window.LevelUp();
				Assert.True(Wait(() => hero.Level == level));
			}
			// With level 2 costing 100, the three level-ups leave 1000 - 100 - 200 - 300 = 400
			// gold.
			Assert.Equal(1000 - 100 - 200 - 300, (int)Player.Instance.Gold);

			// Next and Prev go through the team
			window.Next();
			Assert.Equal(Player.Instance.BattleHeroes[1], window.CurrentHero);
			window.Prev();
			Assert.Equal(hero, window.CurrentHero);
		}
	}

	[Fact]
	public void HeroesJoinAndLeaveTheTeamButNotTheLastOne()
	{
		using (TestGame game = new TestGame())
		{
			GameServer.User user = game.LogInNew();
			Hero reserve = Player.Instance.AllHeroes.First(h => !h.isChoosen);

			Tap(CardOf(reserve.ID));
			Assert.True(ManagePanel.Instance.ToTeamButton.activeSelf);
			ManagePanel.Instance.ToTeam();
			Assert.True(Wait(() => reserve.isChoosen));
			Assert.Contains(reserve, Player.Instance.BattleHeroes);
			Assert.True((bool)Hero(user, reserve.ID)["is_choosen"]);
			Assert.True(CardOf(reserve.ID).ActiveState.activeSelf && !CardOf(reserve.ID).DisabledState.activeSelf);

			// all but one leave
			foreach (Hero hero in Player.Instance.BattleHeroes.Skip(1).ToList())
			{
				Tap(CardOf(hero.ID));
				ManagePanel.Instance.FromTeam();
				Assert.True(Wait(() => !hero.isChoosen));
				Assert.True(CardOf(hero.ID).DisabledState.activeSelf);
			}
			Assert.Single(Player.Instance.BattleHeroes);

			// the last one stays, with a message
			Hero last = Player.Instance.BattleHeroes[0];
			Tap(CardOf(last.ID));
			ManagePanel.Instance.FromTeam();
			WarningWindow message = Interface.Instance.GetMessageWindow(1);
			Assert.True(message.gameObject.activeSelf);
			Assert.Equal(TextController.Instance.getText("msg.team.1"), message.MessageLabel.text);
			// A condition that never holds makes RunUntil run out its 0.3 limit, giving any late
			// answer time to arrive before the last hero is checked as still chosen on both sides.
			Host.RunUntil(() => false, 0.3);
			Assert.True(last.isChoosen && (bool)Hero(user, last.ID)["is_choosen"]);
		}
	}

	[Fact]
	public void TrainingIsAppliedForItsPriceOrTellsWhatIsMissing()
	{
		using (TestGame game = new TestGame())
		{
			GameServer.User user = game.LogInNew();
			Hero hero = Player.Instance.BattleHeroes[0];
			// Training 2's row gives its cost in training points, its gold price and the agility
			// it adds.
			JsonNode training = Row(game, "trainings", r => (int)r["id"] == 2);
			int points = (int)user.Data["training_points"], agility = hero.baseAgil;

			Tap(CardOf(hero.ID));
			ManagePanel.Instance.OpenTraining();
			Assert.True(Interface.Instance.TrainingWindow.activeSelf);
			Interface.Instance.TrainHero(2);
			Interface.Instance.ApplyTraining();
			Assert.True(Wait(() => (int)Player.Instance.TrainingPoints == points - (int)training["training_points"]));
			Assert.Equal(1000 - (int)training["gold_price"], (int)Player.Instance.Gold);
			Assert.Equal(agility + (int)training["agility"], hero.baseAgil);
			Assert.Equal(hero.baseAgil, (int)Hero(user, hero.ID)["agility"]);

			// the points run out: the need-resource window says how many are missing
			Interface.Instance.ApplyTraining();
			Assert.True(Wait(() => (int)Player.Instance.TrainingPoints == 0));
			Interface.Instance.TrainHero(1);
			Interface.Instance.ApplyTraining();
			// With 0 points left, the missing count is training 1's full cost, and the server's
			// points stay at 0.
			AssertNeed((int)Row(game, "trainings", r => (int)r["id"] == 1)["training_points"], ResourceType.TrainingPoints);
			Assert.Equal(0, (int)user.Data["training_points"]);
		}
	}

	[Fact]
	public void HireBringsNewHeroes()
	{
		using (TestGame game = new TestGame())
		{
			GameServer.User user = game.LogInNew();
			int count = Player.Instance.AllHeroes.Count;

			Tap(HeroPanel.Instance.CardList[0]);
			ManagePanel.Instance.OpenHeroStoreWindow();
			Assert.True(Interface.Instance.HireWindow.activeSelf);
			HireCard location = Interface.Instance.HireWindow.GetComponentInChildren<HireCard>();
			// HireReady is set at once by the press, while the result window only opens after the
			// server answers.
			location.Press();
			Assert.True(MainController.Instance.HireReady);
			Assert.True(Wait(() => Interface.Instance.HireResultWindow.activeSelf));

			// The hires row for the pressed card's Location says how many heroes come.
			int hired = (int)Row(game, "hires", r => (int)r["id"] == location.Location)["count"];
			Assert.Equal(count + hired, Player.Instance.AllHeroes.Count);
			// New heroes are appended to the server's list after the old count, in the same order
			// as HiredHeroes; with 5 heroes and 2 hired, the server entries at positions 5 and 6
			// are the new ones.
			Assert.Equal(user.Heroes.Skip(count).Select(h => (int)h["id"]), OnlineBuffer.Instance.HiredHeroes.Select(h => h.ID));
			Assert.All(OnlineBuffer.Instance.HiredHeroes, h => Assert.False(h.isChoosen));

			// after the result the hire window opens again
			Interface.Instance.closeHireResult();
			Interface.Instance.openHireWindow();
			Assert.True(Interface.Instance.HireWindow.activeSelf);
		}
	}

	[Fact]
	public void PremiumRecruitSpinsToTheServersHeroOrAsksForCrystals()
	{
		using (TestGame game = new TestGame())
		{
			// The setup callback gives the new user 60 gems before login.
			GameServer.User user = game.LogInNew(u => u.Data["gems"] = 60);
			JsonNode offer = Row(game, "hero_shop", r => (int)r["id"] == 2);
			Interface.Instance.OpenHeroShop();
			// One engine step runs after opening the shop, before its parts are read.
			Engine.Step();
			HeroShop shop = Interface.Instance.HeroShopWindow.GetComponent<HeroShop>();
			PremiumHeroPrizeController prize = PrimeHeroShop.Instance.heroPrize;
			ChestAnimController chest = prize.heroUnlockWindow.GetComponent<ChestAnimController>();

			// the idle roulette turns from portrait 1 (class 3) past portrait 2 (class 2) to 3 (class 5); the cards show its primary stat
			var stats = prize.heroCards[0].attributes;
			Assert.Equal("150", stats[1].text);
			// Waiting for the third card to show 150 as well checks that the idle roulette keeps
			// turning.
			Assert.True(Wait(() => stats[2].text == "150"), "the idle roulette stopped");

			shop.TitanRecruit();
			Assert.True(Wait(() => chest.chestPanel.activeSelf), "the roulette did not stop");
			// The newest server hero is the one the recruit bought.
			JsonNode made = user.Heroes.Last();
			Hero hero = Player.Instance.getHero((int)made["id"]);
			Assert.Equal(60 - (int)offer["price_crystals"], (int)Player.Instance.Crystals);
			// Strength gets the offer's primary_stat when strength is the hero's primary stat
			// (PrimaryStatID 1), otherwise other_stat.
			Assert.Equal(hero.PrimaryStatID == 1 ? (int)offer["primary_stat"] : (int)offer["other_stat"], hero.baseStr);

			// the portrait of the hero's gender and type stands at the stop
			int[] male = { 7, 4, 6, 0, 3 }, female = { 9, 2, 1, 8, 5 };
			// BasicType 1 to 5 picks a portrait index by gender; a male of type 2 gives male[1] =
			// 4.
			int index = (hero.Gender == global::Hero.HeroGender.Male ? male : female)[hero.BasicType - 1];
			Assert.InRange(prize.heroes[index].localPosition.x, -60f, 0f);
			Assert.Equal(chest.cardSprites[index], chest.cardImage.sprite);
			Assert.Equal(hero.Strength.ToString(), chest.strength.text);
			Assert.Equal(hero.Intellect.ToString(), chest.magic.text);
			// the prize card lands within seconds
			Assert.True(Wait(() => chest.cardShine.activeSelf, 5));

			// too few crystals for another one, from the offer's card
			shop.CardList[1].GoldRecruit();
			// Missing crystals are the price minus those left; with a price of 50, 10 remain and
			// 40 are missing. The unchanged server gems show nothing was charged.
			AssertNeed((int)offer["price_crystals"] - (int)Player.Instance.Crystals, ResourceType.Crystals);
			Assert.Equal(60 - (int)offer["price_crystals"], (int)user.Data["gems"]);
		}
	}

	[Fact]
	public void HeroAtItsRarityLimitChoosesAClassThenBuysTheNextRarity()
	{
		using (TestGame game = new TestGame())
		{
			// The setup puts the first hero at level 10 and the user at 2000 gold.
			GameServer.User user = game.LogInNew(u => { u.Heroes[0]["level"] = 10; u.Data["gold"] = 2000; });
			Hero hero = Player.Instance.getHero((int)user.Heroes[0]["id"]);
			JsonNode rarity = Row(game, "rarities", r => (int)r["basic_class_id"] == hero.BasicClass && (int)r["rarity_type"] == 2);

			Tap(CardOf(hero.ID));
			Assert.Equal(ManagePanel.ButtonState.ClassLevel, ManagePanel.Instance.CurrentState);
			ManagePanel.Instance.OpenHeroWindow();
			Assert.True(HeroWindow.Instance.ClassButton.activeSelf);
			HeroWindow.Instance.ToSubclass();
			ClassWindow classes = Interface.Instance.ClassWindow.GetComponent<ClassWindow>();
			Assert.True(classes.gameObject.activeSelf);
			// The first offered class is read before Choose(0) picks it, so the hero's subclass
			// can be compared with it.
			int chosen = classes.Classes[0];
			classes.Choose(0);
			Assert.True(Wait(() => hero.HeroSubClass == chosen));
			Assert.Equal(chosen, (int)Hero(user, hero.ID)["sub_class"]);

			// level 10 is the limit of its rarity: the rarity message with the next rarity's price
			Tap(CardOf(hero.ID));
			Assert.Equal(ManagePanel.ButtonState.RarityLevel, ManagePanel.Instance.CurrentState);
			ManagePanel.Instance.OpenHeroWindow();
			HeroWindow.Instance.RarityUp();
			UpRarityMessage message = (UpRarityMessage)Interface.Instance.GetMessageWindow(7);
			Assert.True(message.gameObject.activeSelf);
			Assert.Equal((int)rarity["price"], message.Price);
			message.Upgrade();
			// The upgrade sets RareLevel 2 and RarityID to the row's id, and charges the row's
			// price from the 2000 gold.
			Assert.True(Wait(() => hero.RareLevel == 2));
			Assert.Equal((int)rarity["id"], hero.RarityID);
			Assert.Equal(2000 - (int)rarity["price"], (int)Player.Instance.Gold);
			Assert.True(HeroWindow.Instance.LevelButton.activeSelf);
			Assert.Equal("RARE", HeroWindow.Instance.RarityLabel.text);

			// the new rarity lets it rise past level 10
			HeroWindow.Instance.LevelUp();
			// Reaching level 11 shows the new rarity lifted the old limit.
			Assert.True(Wait(() => hero.Level == 11));
		}
	}

	[Fact]
	public void ServerRefusesWhatIsNotPaidOrNotAllowed()
	{
		GameServer.Server server = new GameServer.Server();
		server.Dispatch("login", new JsonObject { ["device_id"] = "rules" });
		GameServer.User user = server.UsersByDevice["rules"];
		// Adds the user's id and dispatches; a refusal is an answer with an "error" field.
		JsonObject Ask(string method, JsonObject args)
		{
			args["user_id"] = user.Id;
			return server.Dispatch(method, args);
		}
		int inTeam = (int)user.Heroes.First(h => (bool)h["is_choosen"])["id"];
		int reserve = (int)user.Heroes.First(h => !(bool)h["is_choosen"])["id"];

		// no gold, no crystals, no training points
		user.Data["gold"] = 0;
		user.Data["gems"] = 0;
		user.Data["training_points"] = 0;
		Assert.NotNull(Ask("buy_team_slot", new JsonObject())["error"]);
		Assert.NotNull(Ask("hero_level_up", new JsonObject { ["hero_id"] = inTeam })["error"]);
		Assert.NotNull(Ask("train_hero", new JsonObject { ["hero_id"] = inTeam, ["training_id"] = 1 })["error"]);
		Assert.NotNull(Ask("premium_purchase", new JsonObject { ["offer_id"] = 1 })["error"]);
		// no level above the rarity's maximum
		user.Data["gold"] = 100000;
		Hero(user, inTeam)["level"] = 10;
		Assert.NotNull(Ask("hero_level_up", new JsonObject { ["hero_id"] = inTeam })["error"]);
		// no free slot, then no last hero out
		user.Data["TeamSlots"] = user.Heroes.Count(h => (bool)h["is_choosen"]);
		Assert.NotNull(Ask("to_team", new JsonObject { ["hero_id"] = reserve })["error"]);
		// The heroes to remove are listed first, so the requests don't change what the loop walks;
		// each removal must succeed, leaving only inTeam.
		foreach (JsonNode h in user.Heroes.Where(h => (bool)h["is_choosen"] && (int)h["id"] != inTeam).ToList())
		{
			Assert.Null(Ask("from_team", new JsonObject { ["hero_id"] = (int)h["id"] })["error"]);
		}
		Assert.NotNull(Ask("from_team", new JsonObject { ["hero_id"] = inTeam })["error"]);

		// The refused requests changed nothing: one hero in the team, level 10, and no gems or
		// points spent.
		Assert.Equal(new[] { inTeam }, user.Heroes.Where(h => (bool)h["is_choosen"]).Select(h => (int)h["id"]));
		Assert.Equal(10, (int)Hero(user, inTeam)["level"]);
		Assert.Equal(0, (int)user.Data["gems"]);
		Assert.Equal(0, (int)user.Data["training_points"]);
	}
}
