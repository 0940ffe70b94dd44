// What the start prints about the loading ("[start] ..." lines): the loading steps, the player who logged in,
// the static tables, the map and the closing of the loading overlay. It only reads the game's state.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Program creates it after Host.Start and calls Check after each frame, while the two server
	/// events drive the login and table lines.
	/// </summary>
	public class LoadingReport
	{
		/// <summary>
		/// Starts at -1 so that the first Check prints the current step.
		/// </summary>
		int lastStep = -1;
		/// <summary>
		/// Latched once set, so the overlay line and the panels print at most once, even if the
		/// overlay comes back.
		/// </summary>
		bool overlayClosed;
		/// <summary>
		/// The last state seen for the restart window; a line prints only when that state changes.
		/// </summary>
		bool connectionWindow;

		public LoadingReport()
		{
			// Each new LoadingReport adds its own pair of handlers, so two reports would print
			// every line twice.
			ServerController.OnStaticLoaded += StaticLoaded;
			ServerController.OnLoginFinished += LoginFinished;
		}

		static void Print(string text)
		{
			Console.WriteLine("[start] " + text);
		}

		// once a frame
		public void Check()
		{
			if (LoaderController.LoadingStep != lastStep)
			{
				lastStep = LoaderController.LoadingStep;
				Print("loading step " + lastStep + "/" + LoaderController.MaxSteps);
			}
			// While the interface does not exist yet, the overlay does not count as closed.
			if (!overlayClosed && Interface.Instance != null && Interface.Instance.OnlineLoadingScreen == null)
			{
				overlayClosed = true;
				Print("loading overlay closed");
				// Panels reads HeroPanel.Instance and MainStatusPanel.Instance without null
				// checks, so both must exist by the time the overlay closes.
				Panels();
			}
			// A missing interface reads as a hidden window.
			bool shown = Interface.Instance != null && Interface.Instance.RestartWindow.activeSelf;
			if (shown != connectionWindow)
			{
				connectionWindow = shown;
				Print(shown ? "connection window shown (the server can't be reached)" : "connection window closed");
			}
		}

		// the team bar and the status panel as they show now
		static void Panels()
		{
			List<string> cards = new List<string>();
			foreach (HeroCard card in HeroPanel.Instance.CardList)
			{
				// An empty team slot prints "-"; a filled one prints its name and level labels, so
				// a bar might read "- | Name 5".
				cards.Add(card.CurrentHero == null ? "-" : card.NameLabel.text + " " + card.LevelLabel.text);
			}
			Print("team bar: " + string.Join(" | ", cards));
			MainStatusPanel status = MainStatusPanel.Instance;
			Print("status panel: gold " + status.GoldLabel.text + ", crystals " + status.CrystalLabel.text + ", level " + status.GloryLabel.text + ", league " + status.LeagueLabel.text);
		}

		void StaticLoaded()
		{
			BalanceController b = BalanceController.Instance;
			Print("static tables: " + b.ConstantList.Count + " constants, " + b.LevelStats.Count + " levels, " + b.ClassTree.Count + " classes, "
				+ b.LeagueList.Count + " leagues, " + b.FactionList.Count + " factions, " + b.SlotList.Count + " team slots, "
				+ b.CityBuildingList.Count + " buildings, " + b.TaxList.Count + " tax periods, " + b.TrainingList.Count + " trainings");
		}

		void LoginFinished()
		{
			Player p = Player.Instance;
			UserData d = p.MyData;
			// Counts the heroes marked isChoosen: 5 heroes with 3 chosen print "heroes 5 (3 in the
			// team)".
			int inTeam = 0;
			foreach (Hero h in p.AllHeroes)
			{
				if (h.isChoosen)
				{
					inTeam++;
				}
			}
			Print("logged in: device " + ServerController.DeviceID + ", user " + ServerController.UserID + " '" + p.Name + "', registered "
				+ OnlineBuffer.toDateTime(d.register_timestamp).ToString("u") + ", level " + p.Level + ", gold " + p.Gold + ", crystals " + p.Crystals
				+ ", heroes " + p.AllHeroes.Count + " (" + inTeam + " in the team), flag " + Player.FractionID
				+ ", game services " + (Social.localUser.authenticated ? "signed in as " + Social.localUser.id : "signed out"));
			Island island = Storage.Instance.GetIsland(WorldController.IslandID);
			List<string> cities = new List<string>();
			foreach (Building b in MapController.Instance.BuildingObjects)
			{
				cities.Add(WorldController.Instance.GetCity(b.CityID).Name + " " + b.getStatus());
			}
			// An island that Storage does not know prints its name as "?".
			Print("map: island " + WorldController.IslandID + " '" + (island != null ? island.IslandName : "?") + "' " + MapController.Width + "x" + MapController.Height
				+ ", " + MapController.Instance.BuildingObjects.Count + " cities: " + string.Join(", ", cities));
		}
	}
}
