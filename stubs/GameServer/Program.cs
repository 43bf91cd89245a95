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
			Server server = StartFromSettings();
			Console.WriteLine("Game server stand-in on " + server.Url + " (state: " + StateDir() + ")");
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>
		/// Starts the server as the settings say, with data/ beside the running program; the game's
		/// host starts it the same way.
		/// </summary>
		public static Server StartFromSettings()
		{
			string strPort = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			int nPort = 8787;
			if (!string.IsNullOrEmpty(strPort))
				nPort = int.Parse(strPort);
			return Server.Start(nPort, Path.Combine(AppContext.BaseDirectory, "data"), StateDir());
		}

		static string StateDir()
		{
			string strStateDir = Environment.GetEnvironmentVariable("GAME_SERVER_STATE");
			if (string.IsNullOrEmpty(strStateDir))
				strStateDir = Path.Combine(AppContext.BaseDirectory, "state");
			return strStateDir;
		}
	}
}
