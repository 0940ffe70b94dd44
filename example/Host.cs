// The host's part that the start and the tests share: point the game at the server, register the battle scene,
// load the main scene; run frames while the server's replies come in on other threads.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Example
{
	public static class Host
	{
		// deviceId null or "": a new device (the game makes up an id), so a new player;
		// account: the game services' account the device is signed in to (null: signed out)
		public static void Start(string serverUrl, string deviceId, string account = null)
		{
			Social.SignIn(account);
			ServerController.ServerURL = serverUrl;
			ServerController.DeviceID = deviceId ?? "";
			BattleScene.Register();
			MainScene.Load();
		}

		// Runs frames until the condition holds or the seconds (real time) pass; frames are not paced to real
		// time, but the replies to the requests made so far come in before the condition is checked and the next
		// frame runs (the server is near: its round trip is shorter than a frame), so simulated time never runs
		// ahead of a reply.
		public static bool RunUntil(Func<bool> condition, double seconds)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!Answered(clock, seconds) || !condition())
			{
				if (clock.Elapsed.TotalSeconds > seconds || Engine.HasQuit)
				{
					return false;
				}
				Engine.Step();
				Thread.Sleep(1);
			}
			return true;
		}

		// waits (within the seconds) until no request of the game is in flight
		static bool Answered(Stopwatch clock, double seconds)
		{
			while (ServerController.Instance != null && ServerController.Instance.RequestsInFlight > 0)
			{
				if (clock.Elapsed.TotalSeconds > seconds)
				{
					return false;
				}
				Thread.Sleep(1);
			}
			return true;
		}

		// The login is over: every loading step done and the loading overlay gone.
		public static bool LoggedIn()
		{
			return LoaderController.LoadingStep == LoaderController.MaxSteps && Interface.Instance != null && Interface.Instance.OnlineLoadingScreen == null;
		}
	}
}
