// Stand-in game server: the console program. Usage: GameServer <port>
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port;
			if (args.Length < 1 || !int.TryParse(args[0], out port))
			{
				Console.Error.WriteLine("usage: GameServer <port>");
				return 2;
			}
			Server server = new Server();
			server.Start(port);
			Console.WriteLine("Game server on http://127.0.0.1:" + port + "/ (Ctrl+C stops it)");
			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
