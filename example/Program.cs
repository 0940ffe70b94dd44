// The start of the game: does the host's part (the engine's player loop) against a running game server.
// Usage: Example <server-url> [<device-id> | -] [<frames> | -] [<account>]
//   <device-id>: the device the player is known by ("-" or none: a new device, so a new player);
//   <frames>: run that many frames and stop ("-" or none: run until Ctrl+C);
//   <account>: the game services' account the device is signed in to (none: signed out).
// Prints what the game logs, and lines beginning "[start]" that tell how the loading goes.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: Example <server-url> [<device-id> | -] [<frames> | -] [<account>]");
				return 2;
			}
			string deviceId = args.Length > 1 && args[1] != "-" ? args[1] : null;
			int frames = -1;
			if (args.Length > 2 && args[2] != "-" && !int.TryParse(args[2], out frames))
			{
				Console.Error.WriteLine("frames must be a number: " + args[2]);
				return 2;
			}

			bool stop = false;
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop = true; };

			Host.Start(args[0], deviceId, args.Length > 3 ? args[3] : null);
			LoadingReport report = new LoadingReport();

			// frames at the pace of real time, until Ctrl+C, the game quits, or the frame count is reached
			Stopwatch clock = Stopwatch.StartNew();
			int frame = 0;
			for (; !stop && !Engine.HasQuit && (frames < 0 || frame < frames); frame++)
			{
				Engine.Step();
				report.Check();
				int wait = (int)((frame + 1) * Engine.FrameTime * 1000 - clock.ElapsedMilliseconds);
				if (wait > 0)
				{
					Thread.Sleep(wait);
				}
			}
			Console.WriteLine("[start] stopped after " + frame + " frames");
			return 0;
		}
	}
}
