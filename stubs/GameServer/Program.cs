// Stand-in for the game's own server: the console start. Port from GAME_SERVER_PORT (default 8787),
// content from data/ beside the exe, state in GAME_SERVER_STATE (default state/ beside the exe).
using System;
using System.IO;
using System.Threading;

namespace GameServerStandIn
{
	public static class Program
	{
		public static void Main(string[] a_args)
		{
			string strPort = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			int nPort = 8787;
			if (!string.IsNullOrEmpty(strPort))
				nPort = int.Parse(strPort);

			string strStateDir = Environment.GetEnvironmentVariable("GAME_SERVER_STATE");
			if (string.IsNullOrEmpty(strStateDir))
				strStateDir = Path.Combine(AppContext.BaseDirectory, "state");

			Server server = Server.Start(nPort, Path.Combine(AppContext.BaseDirectory, "data"), strStateDir);
			Console.WriteLine("Game server stand-in on " + server.Url + " (state: " + strStateDir + ")");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
