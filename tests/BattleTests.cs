// The city battles (capture, riot, siege) and the battle itself with its report, from the start's
// scenes against the stand-in server; then the battle's rules (hit, dodge, crit, death, end, reserves) and the
// server's rules for the ends of the battles.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Example;
using GameServer;
using UnityEngine;
using Xunit;
using static TestGame;

public class BattleTests
{
	// a blow of the unit at the target, with the crit and dodge chances of the pair set
	static void Strike(HeroAI attacker, HeroAI target, float damage, float crit = 0f, float dodge = 0f)
	{
		string pair = attacker.ID + "." + target.ID;
		FightController.Instance.CritTable[pair] = crit;
		FightController.Instance.DodgeTable[pair] = dodge;
		Weapon blow = new GameObject("Blow").AddComponent<AttachedWeapon>();
		blow.SetStats(new WeaponStat(damage));
		// The owner's team and id decide who gets credit for the hit in the counters and
		// statistics.
		blow.SetOwner((int)attacker.TeamID, attacker.ID);
		target.HitByWeapon(blow);
	}

	[Fact]
	public void DebugBattlePlaysToTheEndAndTheReportSortsEachFilter()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			NewUser(game.Server, "debug");
			Assert.True(game.Login("debug"));
			// Three debug enemies with primary stat 100, as the asserts below expect.
			MainController.Instance.LoadDebugBattle(3, 100);
			Assert.True(BattleStarted(), "no battle");
			Assert.Equal(3, FightController.Instance.EnemyPool.Count);
			Assert.Equal(Player.Instance.BattleHeroes.Count, FightController.Instance.FriendsPool.Count);
			Assert.True(Host.RunUntil(() => (bool)MainController.BattleFinished, 60), "the battle did not end");
			// the debug enemies (primary 100) are far stronger than a new player's team
			Assert.Equal(0, (int)MainController.BattleResult);
			Assert.True(BackOnTheMap(), "not back on the map");
			Assert.True(Interface.Instance.ResultWindow.activeSelf);

			// the report: each filter puts the largest value of its kind first on both sides
			Interface.Instance.ShowReportWindow();
			ReportWindow report = Interface.Instance.ReportWindow.GetComponent<ReportWindow>();
			// The four report filters, in SetFilter's index order: 0 is the total (damage + damage
			// taken + missed), 1 is damage, 2 is missed, 3 is damage taken.
			System.Func<BattleStatistic, float>[] keys =
			{
				s => s.Damage + s.DamageTaken + s.MyMiss, s => s.Damage, s => s.MyMiss, s => s.DamageTaken
			};
			for (int filter = 0; filter < keys.Length; filter++)
			{
				report.SetFilter(filter);
				foreach (List<BattleStatistic> side in new[] { BattleController.Instance.MyAnalytics, BattleController.Instance.EnemyAnalytics })
				{
					// Ties are allowed: the first entry only has to equal the side's maximum.
					Assert.Equal(side.Max(keys[filter]), keys[filter](side[0]));
				}
				Assert.Equal(3, report.EnemyHeroesList.Count);
				Assert.Equal(Mathf.RoundToInt(keys[filter](BattleController.Instance.MyAnalytics[0])).ToString(), report.MyHeroesList[0].DamageLabel.text);
				// the bars measured against the first; none when nobody has any (the player's heroes dodge nothing here)
				float top = keys[filter](BattleController.Instance.MyAnalytics[0]);
				// The first row's bar is full width (308.55) when its value is above 0. The
				// precision is 2 decimal places.
				Assert.Equal(top > 0 ? 308.55f : 0f, report.MyHeroesList[0].MyProgressBar.sizeDelta.x, 2);
			}
			// Enemy damage shows the battle was really fought and did not end at once.
			Assert.True(BattleController.Instance.EnemyAnalytics.Sum(s => s.Damage) > 0);
		}
	}

	// city 1, and city 10 of the last island (after it the building tutorial) for a player of the top level who holds the cities before it
	[Theory]
	[InlineData(1)]
	[InlineData(10)]
	public void CityBattleFromItsWindowCapturesTheCity(int id)
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			User user = NewUser(game.Server, "city");
			Strong(user);
			if (id == 10)
			{
				user.Data["island_id"] = 3;
				user.Data["level"] = 5;
				Hold(user, 1, 2, 3, 4, 5);
			}
			Assert.True(game.Login("city"));
			City city = WorldController.Instance.GetCity(id);
			// The gold from before the battle, so that the reward can be checked as a difference.
			int gold = (int)Player.Instance.Gold;
			MapController.Instance.BuildingObjects.First(b => b.CityID == id).OnPress();
			Assert.True(Interface.Instance.CityCaptureWindow.activeSelf);
			Interface.Instance.CityCaptureWindow.GetComponent<CityWindow>().Attack();
			Assert.True(BattleStarted(), "no battle");

			// the city's NPCs: Count units each, the class's primary stat from the row's primary
			NPCStat npc = city.NPCList[0];
			Assert.Equal((int)npc.Count, FightController.Instance.EnemyPool.Count);
			Hero unit = FightController.Instance.EnemyPool[0].CurrentHero;
			Assert.Equal((int)npc.UnitID, unit.BasicClass);
			Assert.Equal((int)npc.PrimaryStat, unit.Strength);
			Assert.Equal((int)npc.SecondaryStat, unit.Agility);

			Assert.True(Host.RunUntil(() => Interface.Instance.ResultWindow.activeSelf, 60), "no result window");
			Assert.Equal(1, (int)MainController.BattleResult);
			VictoryWindow victory = Interface.Instance.ResultWindow.GetComponent<VictoryWindow>();
			Assert.Equal(((int)city.RewardGold).ToString(), victory.GoldLabel.text);
			Assert.Equal(gold + (int)city.RewardGold, (int)Player.Instance.Gold);
			// This compares the whole Exp with the reward, so the new user must start with 0
			// experience.
			Assert.Equal((int)city.RewardXP, (int)Player.Instance.Exp);
			Assert.True((bool)city.Owned && (bool)user.Cities[id]["owned"]);
			Assert.Equal(Enums.CityStatus.Captured, city.Status);
			Assert.Equal("Victory", victory.TitleLabel.text);
			if (id == 1)
			{
				// the city it opened may be attacked now
				Assert.Equal(Enums.CityStatus.Available, WorldController.Instance.GetCity(2).Status);
				// The server gives a user_city_id only to cities that may be attacked.
				Assert.NotEqual(0, (int)WorldController.Instance.GetCity(2).UserCityID);
			}
		}
	}

	[Fact]
	public void RiotIsFoughtLikeTheCityBattleAndEndsTheRevolt()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			// the user holds city 1 (taken through the server's rules), then the city revolts
			User user = NewUser(game.Server, "riot");
			Strong(user);
			// The map request gives city 1 its user_city_id, and finish_city_capture needs that
			// id.
			Ask(game.Server, user, "map", new JsonObject());
			Ask(game.Server, user, "finish_city_capture", new JsonObject { ["user_city_id"] = (int)user.Cities[1]["user_city_id"], ["result"] = 1 });
			// The revolt starts before the login, so the client loads the city already in revolt.
			Battles.StartRevolt(game.Server, user, 1);
			Assert.True(game.Login("riot"));
			City city = WorldController.Instance.GetCity(1);
			Assert.True((bool)city.UnderRevolt && !(bool)city.Owned);

			MapController.Instance.BuildingObjects.First(b => b.CityID == 1).OnPress();
			Interface.Instance.CityCaptureWindow.GetComponent<CityWindow>().Attack();
			Assert.Equal(BattleType.Riot, MainController.CurrentBattle);
			Assert.True(BattleStarted(), "no battle");
			// A riot fields all of the city's NPC rows together.
			Assert.Equal(city.NPCList.Sum(n => (int)n.Count), FightController.Instance.EnemyPool.Count);
			// A riot ends in the city result window, not in ResultWindow.
			Assert.True(Host.RunUntil(() => Interface.Instance.CityResultWindow.activeSelf, 60), "no city result window");
			Assert.Equal(1, (int)MainController.BattleResult);
			Assert.True((bool)city.Owned && !(bool)city.UnderRevolt && (bool)user.Cities[1]["owned"]);
			Assert.DoesNotContain(WorldController.Instance.Events, e => e.GetEventType() == TypeOfEvent.Revolt && e.Active);
		}
	}

	[Fact]
	public void SiegeEventBattleFromItsWindowPaysAndEndsTheEvent()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			User user = NewUser(game.Server, "siege");
			Strong(user);
			Ask(game.Server, user, "map", new JsonObject());
			Ask(game.Server, user, "finish_city_capture", new JsonObject { ["user_city_id"] = (int)user.Cities[1]["user_city_id"], ["result"] = 1 });
			// generation_time is now, so the siege is current when the user logs in.
			user.Events.Add(new JsonObject { ["dynamic_id"] = 7, ["event_id"] = 2, ["type_id"] = (int)TypeOfEvent.Siege, ["data_id"] = 2, ["generation_time"] = game.Server.Now(), ["active"] = true });
			Assert.True(game.Login("siege"));
			GameEvent siege = WorldController.Instance.GetEventWithType(TypeOfEvent.Siege);
			// The siege's enemies arrive after the login, so the test waits for them before
			// pressing.
			Assert.True(Host.RunUntil(() => siege.NPCList.Count > 0, 10), "no siege enemy");
			int gold = (int)Player.Instance.Gold;

			MapController.Instance.MapEventObject.Single(e => e.Type == TypeOfEvent.Siege).OnPress();
			Interface.Instance.EventWindow.GetComponent<BattleEventWindow>().Attack();
			Assert.True(BattleStarted(), "no battle");
			Assert.Equal(BattleType.Event, MainController.CurrentBattle);
			Assert.True(Host.RunUntil(() => Interface.Instance.ResultWindow.activeSelf, 60), "no result window");
			Assert.Equal(1, (int)MainController.BattleResult);
			Assert.Equal(gold + siege.GoldReward, (int)Player.Instance.Gold);
			Assert.Equal(siege.GoldReward.ToString(), Interface.Instance.ResultWindow.GetComponent<VictoryWindow>().GoldLabel.text);
			Assert.Empty(MapController.Instance.MapEventObject);
			// The server itself counts the won siege.
			Assert.Equal(1, Game.I(user.Data, "SiegesWon"));
			// its period passed, the next event comes
			game.Server.TimeShift = 3600;
			Assert.True(game.Login("siege"));
			Assert.Single(MapController.Instance.MapEventObject);
		}
	}

	[Fact]
	public void BlowsHitMissOrCritByTheTables()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			NewUser(game.Server, "blows");
			Assert.True(game.Login("blows"));
			MainController.Instance.LoadDebugBattle(1, 10);
			Assert.True(BattleStarted(), "no battle");
			HeroAI sword = FightController.Instance.FriendsPool.First(h => h.CurrentHero.BasicClass == 1);
			HeroAI enemy = FightController.Instance.EnemyPool[0];
			Assert.Equal(enemy.CurrentHero.Health, enemy.Health);

			// a hit takes its damage off the target and counts for the attacker and the player's mana
			float hp = enemy.Health, dealt = sword.DamageDeal, hits = FightController.Instance.getCounter(1).Amount;
			Strike(sword, enemy, 10f);
			Assert.Equal(hp - 10f, enemy.Health);
			Assert.Equal(dealt + 10f, (float)sword.DamageDeal);
			Assert.Equal(hits + 1f, (float)FightController.Instance.getCounter(1).Amount);

			// a vampire heals once per hit, its share of the damage
			sword.CurrentHero.Vampirism = 0.5f;
			// The hero is hurt first, so the heal is not cut off at the maximum health.
			sword.Health -= 100f;
			hp = sword.Health;
			Strike(sword, enemy, 10f);
			// 5 = 0.5 vampirism × 10 damage.
			Assert.Equal(hp + 5f, sword.Health);

			// a dodged blow takes nothing and counts as missed
			hp = enemy.Health;
			float missed = enemy.MyMiss, missDealt = sword.MissDamageDeal;
			// A dodge chance of 1 makes the dodge certain.
			Strike(sword, enemy, 10f, 0f, 1f);
			Assert.Equal(hp, enemy.Health);
			Assert.Equal(missed + 10f, (float)enemy.MyMiss);
			Assert.Equal(missDealt + 10f, (float)sword.MissDamageDeal);

			// a crit deals the attacker's crit power instead; the enemy's HP bar shows what the team has left
			hp = enemy.Health;
			Strike(sword, enemy, 10f, 1f);
			// With a crit chance of 1, the blow deals the integer part of CritPower instead of the
			// 10.
			Assert.Equal(hp - (int)sword.CurrentHero.CritPower, enemy.Health);
			// With a single enemy, its health is the team's health, so the bar reads health /
			// EnemyHPInitial.
			Assert.Equal(enemy.Health / FightController.EnemyHPInitial, BattleInterface.Instance.HPBar2.Progress, 3);

			// the player's spell once its bar (hits the player's units took) is full: Lighting strikes the enemy
			FightController.Instance.PauseHeroes(true);
			FightCounter mana = FightController.Instance.getCounter(4);
			MagicSkill lighting = BattleInterface.Instance.SkillList[0];
			// The counter is topped up to exactly the spell's ActivationPrice.
			FightController.Instance.IncreaseCounter(4, (int)lighting.GetSkillStat().ActivationPrice - mana.Amount);
			Assert.Equal(1f, lighting.FillImage.fillAmount);
			hp = enemy.Health;
			lighting.OnPress();
			// Casting spends the whole bar.
			Assert.Equal(0f, (float)mana.Amount);
			Assert.True(Host.RunUntil(() => enemy.Health < hp, 5), "no spell");
			Assert.Equal(hp - lighting.GetSkillStat().Power, enemy.Health);
		}
	}

	[Fact]
	public void ClothRegenerationAddsEveryBonusUpToTheMaximum()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			NewUser(game.Server, "regen");
			Assert.True(game.Login("regen"));
			// two worn items of flat health regeneration (item stat 4) on a hero of the team
			Hero hero = Player.Instance.BattleHeroes[0];
			InventoryItems.Instance.SetClothBonuses(4, hero, 50f, false, true);
			// 50 + 30: the two bonuses add up to 80 per tick.
			InventoryItems.Instance.SetClothBonuses(4, hero, 30f, false, true);
			MainController.Instance.LoadDebugBattle(1, 10);
			Assert.True(BattleStarted(), "no battle");
			// The units are paused, so no blow alters the health while it regenerates.
			FightController.Instance.PauseHeroes(true);
			HeroAI unit = FightController.Instance.FriendsPool.First(h => h.CurrentHero == hero);
			// Taking off 100 leaves room for one full tick of 80 below the maximum.
			unit.Health -= 100f;
			float hp = unit.Health;
			Assert.True(Host.RunUntil(() => unit.Health != hp, 2), "no regeneration");
			Assert.Equal(hp + 80f, unit.Health);
			// One more tick would bring the health to max − 100 + 160 = max + 60, so it must stop
			// at the maximum.
			Host.RunUntil(() => false, 2);
			Assert.Equal(unit.MaximumHP, unit.Health);
		}
	}

	[Fact]
	public void DeathsEndTheBattleWonOrLost()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			NewUser(game.Server, "deaths");
			Assert.True(game.Login("deaths"));

			// every enemy falls: a win, each kill counted, the dead lose their hurt box
			MainController.Instance.LoadDebugBattle(2, 10);
			Assert.True(BattleStarted(), "no battle");
			List<HeroAI> enemies = FightController.Instance.EnemyPool.ToList();
			// Each enemy's health before the killing blow. Damage taken counts only this, not the
			// 10000 dealt.
			List<float> health = enemies.Select(e => e.Health).ToList();
			foreach (HeroAI enemy in enemies)
			{
				Strike(FightController.Instance.FriendsPool[0], enemy, 10000f);
			}
			// a blow in the half second before the death takes nothing more
			Strike(FightController.Instance.FriendsPool[0], enemies[0], 10000f);
			Assert.Equal(health, enemies.Select(e => (float)e.DamageTaken));
			Assert.True(Host.RunUntil(() => (bool)MainController.BattleFinished, 10), "the battle did not end");
			Assert.Equal(1, (int)MainController.BattleResult);
			Assert.Equal(2, (int)MainController.LastBattleKills);
			// Every enemy must be dead, and its hurt box must be disabled.
			Assert.All(enemies, e => Assert.False(e.Alive || e.GetComponentInChildren<BoxCollider2D>().enabled));
			Assert.Equal(2, BattleController.Instance.EnemyAnalytics.Count);
			Assert.True(BackOnTheMap(), "not back on the map");
			Interface.Instance.CloseResultWindow();

			// the next battle: every unit of the player falls, a loss
			MainController.BattleFinished = false;
			MainController.Instance.LoadDebugBattle(2, 10);
			Assert.True(BattleStarted(), "no second battle");
			List<HeroAI> friends = FightController.Instance.FriendsPool.ToList();
			// by mortal hits: each takes the health it had
			FightController.Instance.EnemyPool[0].CurrentHero.MortalHitChance = 1f;
			health = friends.Select(f => f.Health).ToList();
			foreach (HeroAI friend in friends)
			{
				Strike(FightController.Instance.EnemyPool[0], friend, 10000f);
			}
			Assert.Equal(health, friends.Select(f => (float)f.DamageTaken));
			Assert.True(Host.RunUntil(() => (bool)MainController.BattleFinished, 10), "the second battle did not end");
			Assert.Equal(0, (int)MainController.BattleResult);
			// Every unit of the player is counted as killed.
			Assert.Equal(friends.Count, (int)MainController.KillsMyHeroes);
			Assert.True(BackOnTheMap(), "not back on the map");
		}
	}

	[Fact]
	public void ReservesComeInTwoAtATimeWhenFourAreLeft()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			NewUser(game.Server, "reserves");
			Assert.True(game.Login("reserves"));
			// a siege of ten: eight fight, two wait
			MainController.CurrentBattle = BattleType.Event;
			OnlineBuffer.Instance.LoadNPCHeroes(new List<NPCStat> { new NPCStat(1, 1, 1, 1, 10, 5, 2, -1) }, false);
			Interface.Instance.ToBattle();
			Assert.True(BattleStarted(), "no battle");
			Assert.Equal(8, FightController.Instance.EnemyPool.Count);
			Assert.Equal(2, FightController.Instance.ReserveHeroes.Count);

			HeroAI sword = FightController.Instance.FriendsPool[0];
			// Killing four of the eight leaves four, the point at which reserves come in.
			foreach (HeroAI enemy in FightController.Instance.EnemyPool.Take(4).ToList())
			{
				Strike(sword, enemy, 10000f);
			}
			// The dead stay in the pool: 8 + 2 reserves = 10.
			Assert.True(Host.RunUntil(() => FightController.Instance.EnemyPool.Count == 10, 10), "no reserves came");
			Assert.Empty(FightController.Instance.ReserveHeroes);
			// The reserves enter alive, at x 7 or more.
			Assert.All(FightController.Instance.EnemyPool.Skip(8), e => Assert.True(e.Alive && e.transform.localPosition.x >= 7f));
			Assert.True(BattleInterface.Instance.EnemyPanel.gameObject.activeSelf);
		}
	}

	[Fact]
	public void ServerEndsBattlesByItsRules()
	{
		// This drives the server alone, with no client, through Dispatch.
		Server server = new Server();
		server.Dispatch("login", new JsonObject { ["device_id"] = "rules" });
		User user = server.UsersByDevice["rules"];
		Ask(server, user, "map", new JsonObject());
		// only the cities that may be attacked have a user_city_id
		Assert.True(user.Cities.ContainsKey(1));
		Assert.False(user.Cities.ContainsKey(2));
		int first = Game.I(user.Cities[1], "user_city_id");

		// a lost battle changes nothing, a won one pays the city's reward and opens the next city
		JsonObject lost = Ask(server, user, "finish_city_capture", new JsonObject { ["user_city_id"] = first, ["result"] = 0 });
		Assert.Equal(0, Game.I(lost["reward"], "gold"));
		Assert.False((bool)user.Cities[1]["owned"]);
		int gold = Game.I(user.Data, "gold");
		JsonObject won = Ask(server, user, "finish_city_capture", new JsonObject { ["user_city_id"] = first, ["result"] = 1 });
		// 100 is city 1's gold reward in the data.
		Assert.Equal(100, Game.I(won["reward"], "gold"));
		Assert.Equal(gold + 100, Game.I(won["user"], "gold"));
		Assert.True((bool)user.Cities[1]["owned"]);
		Assert.True(user.Cities.ContainsKey(2));
		// A city that is already owned cannot be captured again.
		Assert.NotNull(Ask(server, user, "finish_city_capture", new JsonObject { ["user_city_id"] = first, ["result"] = 1 })["error"]);
		Assert.NotNull(Ask(server, user, "finish_revolt", new JsonObject { ["dynamic_id"] = 99 })["error"]);
		Assert.NotNull(Ask(server, user, "finish_quest", new JsonObject { ["dynamic_id"] = 99, ["result"] = 1 })["error"]);

		// a revolt event of the map makes the city captured last revolt
		user.Events.Add(new JsonObject { ["dynamic_id"] = 5, ["event_id"] = 3, ["type_id"] = Battles.RevoltEvent, ["data_id"] = 3, ["generation_time"] = 1000, ["active"] = true });
		JsonNode map = Ask(server, user, "map", new JsonObject());
		JsonNode one = map["islands"][0]["cities"].AsArray().First(c => Game.I(c, "id") == 1);
		Assert.True((bool)one["under_revolt"] && !(bool)one["owned"]);
		// revolt_time is the revolt event's generation_time.
		Assert.Equal(1000, Game.I(one, "revolt_time"));

		// a lost siege leaves the event, a won one pays it and ends it
		user.Events.Add(new JsonObject { ["dynamic_id"] = 6, ["event_id"] = 2, ["type_id"] = Battles.SiegeEvent, ["data_id"] = 2, ["generation_time"] = 1000, ["active"] = true });
		Ask(server, user, "finish_siege", new JsonObject { ["dynamic_id"] = 6, ["result"] = 0 });
		// Events[1] is the siege, because the revolt event was added first.
		Assert.True((bool)user.Events[1]["active"]);
		JsonObject siege = Ask(server, user, "finish_siege", new JsonObject { ["dynamic_id"] = 6, ["result"] = 1 });
		Assert.Equal(150, Game.I(siege["reward"], "gold"));
		Assert.False((bool)user.Events[1]["active"]);
		// A siege that has ended cannot be finished again.
		Assert.NotNull(Ask(server, user, "finish_siege", new JsonObject { ["dynamic_id"] = 6, ["result"] = 1 })["error"]);
	}
}
