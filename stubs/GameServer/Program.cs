// Plain stand-in of the game's server: runs it alone on the port that Resources/Setting/Network.json names.
using System;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : Server.SettingPort();
			Server server = new Server();
			server.Start(port);
			Console.WriteLine("Game server stand-in listening on " + server.BaseUrl + " (Enter to stop)");
			if (Console.In.ReadLine() == null)
			{
				System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
			}
			server.Stop();
		}
	}
}
