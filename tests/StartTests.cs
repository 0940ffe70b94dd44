// Start and login, from the start's own scene against the stand-in server in the test process.
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void NewDeviceLogsInAsNewPlayerAndSeesTheMap()
	{
		// Resets the engine's objects and the game's static fields to their first values, so state
		// from an earlier test cannot leak in.
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			// With no device id the client logs in as a new device; Login waits up to 20 seconds
			// for the logged-in state.
			Assert.True(game.Login(), "the login did not finish");

			Assert.Equal(LoaderController.MaxSteps, LoaderController.LoadingStep);
			Assert.True(Interface.Instance.OnlineLoadingScreen == null, "the loading overlay is still there");

			// a new player, filled from the user data
			GameServer.User user = Assert.Single(game.Server.Users.Values);
			Assert.Equal(ServerController.DeviceID, user.DeviceId);
			Assert.Equal(user.Id, ServerController.UserID);
			Assert.Equal((string)user.Data["name"], Player.Instance.Name);
			Assert.Equal(1, (int)Player.Instance.Level);
			Assert.Equal((int)user.Data["gold"], (int)Player.Instance.Gold);
			Assert.Equal((int)user.Data["gems"], (int)Player.Instance.Crystals);
			Assert.Equal(user.Heroes.Count, Player.Instance.AllHeroes.Count);
			// Only heroes flagged is_choosen on the server count as battle heroes.
			Assert.Equal(user.Heroes.Count(h => (bool)h["is_choosen"]), Player.Instance.BattleHeroes.Count);

			// the static tables
			JsonObject tables = game.Server.Static;
			Assert.Equal(tables["constants"].AsArray().Count, BalanceController.Instance.ConstantList.Count);
			Assert.Equal(tables["levels"].AsArray().Count, BalanceController.Instance.LevelStats.Count);
			Assert.Equal(tables["class_tree"].AsArray().Count, BalanceController.Instance.ClassTree.Count);

			// the island map with its cities
			JsonNode island = game.Server.World["islands"].AsArray().First(i => (int)i["id"] == (int)user.Data["island_id"]);
			Assert.Equal((int)island["id"], WorldController.IslandID);
			Assert.True(MapController.MapLoaded);
			// Both id lists are sorted, so the order in which the map creates its buildings does
			// not matter.
			Assert.Equal(island["cities"].AsArray().Select(c => (int)c["id"]).OrderBy(id => id), MapController.Instance.BuildingObjects.Select(b => b.CityID).OrderBy(id => id));

			// the status panel and the team bar show them
			Assert.Equal(user.Data["gold"].ToString(), MainStatusPanel.Instance.GoldLabel.text);
			Assert.Equal(Player.Instance.BattleHeroes.Select(h => h.ID), HeroPanel.Instance.CardList.Where(c => c.CurrentHero != null && c.CurrentHero.isChoosen).Select(c => c.CurrentHero.ID));
			// Destroys the panel, runs a frame, then checks that none of these static events still
			// calls it.
			TestGame.Released(MainStatusPanel.Instance, () => ServerController.OnLanguageChange, () => ServerController.OnTaskUpdate, () => MainController.OnLevelUP, () => Interface.OnMainStateOpen);
		}
	}

	[Fact]
	public void SameDeviceLogsInAsTheSamePlayer()
	{
		TestGame.Fresh();
		using (TestGame game = new TestGame())
		{
			Assert.True(game.Login("device-same"));
			int first = ServerController.UserID;
			string name = Player.Instance.Name;

			// Login loads a fresh game each time, so only the server carries the player over.
			Assert.True(game.Login("device-same"));
			Assert.Equal(first, ServerController.UserID);
			Assert.Equal(name, Player.Instance.Name);
			// Still one user: the second login found the first by its device id.
			Assert.Single(game.Server.Users);
		}
	}
}
