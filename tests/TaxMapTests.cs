// Taxes, the island map, buildings and map events, from the start's scene against the stand-in server;
// then the server's rules that they rest on.
using System.Linq;
using System.Text.Json.Nodes;
using Example;
using GameServer;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static TestGame;

public class TaxMapTests
{
	// a player the server knows before the game logs in: the tutorial done, these cities (ids) captured
	static User NewPlayer(Server server, string device, params int[] captured)
	{
		User user = TestGame.NewUser(server, device);
		Hold(user, captured);
		return user;
	}

	// the player taps a city or event on the map (a press, then the map's click handler)
	static void Tap(GameObject target)
	{
		// The step between the press and OnPress lets a frame see the button held.
		Input.SetMouseButton(0, true, Vector3.zero);
		Engine.Step();
		EventSystem.SetHits(target);
		MapController.Instance.OnPress();
		Input.SetMouseButton(0, false, Vector3.zero);
	}

	static Building City(int id)
	{
		// First throws if the current map has no city with this id.
		return MapController.Instance.BuildingObjects.First(b => b.CityID == id);
	}

	[Fact]
	public void TaxesGrowWithTimeAndIncomeAndAreCollected()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			User user = NewPlayer(game.Server, "taxes", 1);
			// City 1 is held as city_dynamic_id 101, and city 5 as 105 below.
			user.Buildings.Add(new JsonObject { ["id"] = 1, ["city_dynamic_id"] = 101, ["type"] = 2 });
			Assert.True(game.Login("taxes"));
			int gold = Player.Instance.Gold;

			// 5.5 hours go by: the period of 5-8 hours (K 0.8) of building 2's 100 gold an hour → 5.5 × 80
			game.Server.TimeShift = 5 * 3600 + 1800;
			Interface.Instance.OpenTaxesWindow();
			TaxesWindow window = Interface.Instance.TaxesWindow.GetComponent<TaxesWindow>();
			Assert.True(Host.RunUntil(() => window.AmountLabel.text == "440", 20), "taxes shown: " + window.AmountLabel.text);
			Assert.Equal("80", window.PerHourLabel.text);
			// 8 − 5.5 leaves 2.5 hours. 29 is allowed because seconds pass before the label is
			// read.
			Assert.Matches("^02:(29|30):", window.TimeLabel.text);
			// the period's fill: (5.5 - 4) of its 8 hours
			Assert.Equal(0.1875f, window.ProgressBar.fillAmount, 2);

			window.Collect();
			Assert.True(Host.RunUntil(() => Player.Instance.Gold == gold + 440, 20));
			Assert.Equal(gold + 440, Game.I(user.Data, "gold"));
			// Collecting empties the amount, and the server's tax timestamp becomes the client's.
			Assert.Equal(0, (int)(float)MainController.CurrentTaxesAmount);
			Assert.Equal("0", window.AmountLabel.text);
			Assert.Equal(Game.I(user.Data, "last_tax_timestamp"), OnlineBuffer.Instance.LastTaxTime);
		}
	}

	[Fact]
	public void TappingCitiesOpensTheirWindowsAndBuildingsRaiseTheIncome()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			// cities 1 and 2 captured (types 1 and 2: one building each), city 3 available
			User user = NewPlayer(game.Server, "builder", 1, 2);
			Assert.True(game.Login("builder"));
			int gold = Player.Instance.Gold;
			// City 3 can be attacked but is not captured, so a tap opens the capture window.
			Assert.Equal(Enums.CityStatus.Avaliable, City(3).getStatus());

			Tap(City(3).gameObject);
			Assert.True(Interface.Instance.CityCaptureWindow.activeSelf);
			Assert.Equal(3, (int)WorldController.Instance.CurrentCity.ID);

			Tap(City(1).gameObject);
			Assert.True(Interface.Instance.BuildingsWindow.activeSelf);
			BuildingsWindow window = BuildingsWindow.Instance;
			// City 1's type allows one building.
			Assert.Equal("0/1", window.BuildingCountLabel.text);

			// building 1 at its first tier: 100 gold, 50 gold an hour
			window.Build(1);
			Assert.True(Host.RunUntil(() => Player.Instance.Gold == gold - 100, 20));
			Assert.Equal(50, (int)(float)MainController.TaxesPerHourBest);
			Assert.Equal("50", window.IncomeLabel.text);
			Assert.Equal("1/1", window.BuildingCountLabel.text);

			// past the city's limit: refused, nothing paid
			window.Build(2);
			// This waits so that a refused request is answered before nothing paid is checked.
			Host.RunUntil(() => false, 1);
			Assert.Equal(gold - 100, (int)Player.Instance.Gold);
			Assert.Single(user.Buildings);

			// the second building 1 costs the next tier, 300
			Tap(City(2).gameObject);
			window.Build(1);
			// The tier goes by how many of the type the player owns, not by city: 100 + 300 = 400.
			Assert.True(Host.RunUntil(() => Player.Instance.Gold == gold - 400, 20));
			Assert.Equal(100, (int)(float)MainController.TaxesPerHourBest);
			Assert.Equal(2, user.Buildings.Count);
			// the price of a building type the tables lack: none
			Assert.Null(BalanceController.Instance.GetBuildingPrice(9));
			Released(window, () => ServerController.OnBuildingUpdate);
		}
	}

	[Fact]
	public void TheNextIslandRebuildsTheMapAndTheLastHasNone()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			User user = NewPlayer(game.Server, "islands", 1, 2, 3);
			Assert.True(game.Login("islands"));
			Assert.True(MapController.Instance.BuildingObjects.All(b => b.getStatus() == Enums.CityStatus.Captured));
			// the zoom buttons: the map image scales to each level and back
			MapScale zoom = MapController.Instance.MapScroll.GetComponent<MapScale>();
			// Each zoom is given half a second to finish before its scale is read.
			foreach ((System.Action level, float scale) in new (System.Action, float)[] { (zoom.ToMiniMap, 0.6f), (zoom.ToSuperMiniMap, 0.3f), (zoom.ToNormalMap, 1f) })
			{
				level();
				Host.RunUntil(() => false, 0.5);
				Assert.Equal(scale, MapController.Instance.MapImage.transform.localScale.x, 3);
			}
			// All of island 1 is captured, so the next-island button shows.
			Assert.True(MapController.Instance.ButtonNextLocation.activeSelf);

			MapController.Instance.NextIsland();
			Assert.True(Host.RunUntil(() => WorldController.IslandID == 2, 20));
			Assert.Equal(new[] { 4, 5 }, MapController.Instance.BuildingObjects.Select(b => b.CityID).OrderBy(id => id));
			Assert.Equal(Enums.CityStatus.Avaliable, City(4).getStatus());
			Assert.Equal(Enums.CityStatus.NotAvaliable, City(5).getStatus());
			Assert.Equal(2, Game.I(user.Data, "island_id"));
			Assert.False(MapController.Instance.ButtonNextLocation.activeSelf);

			// island 2 finished: island 3 with city 10, which may be attacked
			Hold(user, 4, 5);
			Assert.True(game.Login("islands"));
			MapController.Instance.NextIsland();
			Assert.True(Host.RunUntil(() => WorldController.IslandID == 3, 20));
			Assert.Equal(Enums.CityStatus.Avaliable, City(10).getStatus());

			// the last island finished: no further island is asked for, the button stays
			Hold(user, 10);
			Assert.True(game.Login("islands"));
			// The island stays 3, and NextIsland asks for nothing.
			Assert.Equal(3, WorldController.IslandID);
			MapController.Instance.NextIsland();
			Assert.True(MapController.Instance.ButtonNextLocation.activeSelf);

			// the island list in the taxes window: each island's captured cities; Go on the first card goes back to it
			Interface.Instance.OpenTaxesWindow();
			IslandList list = Interface.Instance.TaxesWindow.GetComponentInChildren<IslandList>();
			Assert.True(Wait(() => list.SlideObject.GetComponentsInChildren<IslandCard>().Length == 3));
			IslandCard[] cards = list.SlideObject.GetComponentsInChildren<IslandCard>().OrderBy(c => c.Index).ToArray();
			// Sorted by Index, the cards run from island 1 (3 cities) to island 3 (1 city), so
			// cards[0] goes back to island 1.
			Assert.Equal(new[] { "3/3", "2/2", "1/1" }, cards.Select(c => c.ProgressLabel.text));
			EventSystem.SetHits(cards[0].GetComponentInChildren<RaycastButton>().gameObject);
			list.OnPress();
			EventSystem.SetHits();
			Assert.True(Host.RunUntil(() => WorldController.IslandID == 1 && City(1) != null, 20));
			Assert.False(Interface.Instance.TaxesWindow.activeSelf);
		}
	}

	[Fact]
	public void AnExchangeEventComesNearTheLastCapturedCityAndOpensTheTradeWindow()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			User user = NewPlayer(game.Server, "events", 1);
			// The last event was an hour ago, which is enough for one event at login.
			user.Data["last_event_timestamp"] = game.Server.Now() - 3600;
			Assert.True(game.Login("events"));

			EventObject ev = Assert.Single(MapController.Instance.MapEventObject);
			Assert.Equal(TypeOfEvent.Exchange, ev.Type);
			// on a hex beside city 1's
			Assert.InRange(Vector3.Distance(ev.transform.position, City(1).transform.position), 100f, 250f);

			Tap(ev.gameObject);
			Assert.True(Interface.Instance.TradingWindow.activeSelf);
			Assert.Equal(ev.EventID, MainController.CurrentEvent.DynamicID);

			// a finished event goes away
			WorldController.Instance.Events[0].Active = false;
			ServerController.OnEventFinish();
			// The step lets the removed event's object be destroyed. It then compares equal to
			// null.
			Engine.Step();
			Assert.Empty(MapController.Instance.MapEventObject);
			Assert.True(ev == null);
		}
	}

	[Fact]
	public void ServerBuildsOnlyInCapturedCitiesWithinLimitsAndPrice()
	{
		Server server = new Server();
		User user = NewPlayer(server, "rules", 1, 5);
		JsonObject Build(int type, int city) => server.Dispatch("build", new JsonObject { ["user_id"] = user.Id, ["building_id"] = type, ["user_city_id"] = city });

		// City 2 (102) is not captured.
		Assert.NotNull(Build(1, 102)["error"]);
		// Type 3 is refused in city 1 while it still has room.
		Assert.NotNull(Build(3, 101)["error"]);
		Assert.Null(Build(1, 101)["error"]);
		// City 1 already holds its one building.
		Assert.NotNull(Build(2, 101)["error"]);
		// city 5 is of type 6 (3 buildings), but one of a type per city
		Assert.Null(Build(2, 105)["error"]);
		Assert.NotNull(Build(2, 105)["error"]);
		// building 1's second tier costs 300; without the gold nothing is built
		user.Data["gold"] = 299;
		Assert.NotNull(Build(1, 105)["error"]);
		user.Data["gold"] = 300;
		JsonObject reply = Build(1, 105);
		// 300 − 300 leaves 0.
		Assert.Equal(0, Game.I(reply["user"], "gold"));
		// There are three buildings: type 1 in 101, and types 2 and 1 in 105.
		Assert.Equal(3, reply["buildings"].AsArray().Count);
		Assert.Equal(50 + 100 + 50, Map.Income(server, user));
	}

	[Fact]
	public void ServerOpensIslandsInTurnAndGivesEventsInTurn()
	{
		Server server = new Server();
		User user = NewPlayer(server, "world", 1, 2);
		JsonObject Call(string method, JsonObject args)
		{
			args["user_id"] = user.Id;
			return server.Dispatch(method, args);
		}

		// Island 2 is refused while city 3 of island 1 is not captured.
		Assert.NotNull(Call("set_island", new JsonObject { ["island_id"] = 2 })["error"]);
		Hold(user, 3);
		// Island 3 is refused while island 2 is not finished.
		Assert.NotNull(Call("set_island", new JsonObject { ["island_id"] = 3 })["error"]);
		Assert.Equal(2, Game.I(Call("set_island", new JsonObject { ["island_id"] = 2 })["user"], "island_id"));
		// Going back to island 1 answers with island_id at the top of the reply, not under "user".
		Assert.Equal(1, Game.I(Call("set_island", new JsonObject { ["island_id"] = 1 }), "island_id"));

		// an event an hour after the last one, none before; exchange and siege take turns
		Assert.Empty(Call("map", new JsonObject())["events"].AsArray());
		server.TimeShift = 3600;
		JsonNode exchange = Assert.Single(Call("map", new JsonObject())["events"].AsArray());
		Assert.Equal((int)TypeOfEvent.Exchange, Game.I(exchange, "type_id"));
		// The events are cleared so the next map call can give the next event.
		user.Events.Clear();
		server.TimeShift = 7200;
		JsonNode siege = Assert.Single(Call("map", new JsonObject())["events"].AsArray());
		Assert.Equal((int)TypeOfEvent.Siege, Game.I(siege, "type_id"));
		JsonObject enemy = Call("siege_enemy", new JsonObject { ["event_data_id"] = Game.I(siege, "data_id") });
		Assert.Equal(8, Game.I(enemy["npc"][0], "primary_stat"));

		// taxes: the first period's K 1.0 at 2 hours, the last's 0.5 past 24
		user.Buildings.Add(new JsonObject { ["id"] = 1, ["city_dynamic_id"] = 101, ["type"] = 1 });
		user.Data["last_tax_timestamp"] = server.Now() - 2 * 3600;
		// 2 hours × 50 an hour × 1.0 gives 100.
		Assert.Equal(100, Map.Taxes(server, user));
		// CONCRETE's first upgrade adds 10 % to the income
		ScienceQuests.Of(user).General.Add(201);
		// 50 × 1.1 gives 55 an hour, so 2 hours give 110.
		Assert.Equal(110, Map.Taxes(server, user));
		user.Data["last_tax_timestamp"] = server.Now() - 30 * 3600;
		// Past 24 hours the whole span takes K 0.5: 30 × 55 × 0.5 = 825.
		Assert.Equal(825, Game.I(Call("collect_taxes", new JsonObject()), "collected"));
		Assert.Equal(0, Map.Taxes(server, user));
	}
}
