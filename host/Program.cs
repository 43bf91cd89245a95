using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

namespace GameHost
{
	/// <summary>
	/// Runs the game as Unity would: builds the start scene, then one frame every StandIn.FrameTime
	/// seconds until the game quits. A line typed on the console is a button press: the name of a
	/// public method of the screen on top (e.g. OnBtnGuestLogin), with an optional int argument.
	/// With --server it first starts the game server stand-in (port GAME_SERVER_PORT, default 8787;
	/// state in GAME_SERVER_STATE, default state/ beside the program) and points the game at it.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] a_args)
		{
			// The game's log goes to a file, as a player's does; the console shows the screens.
			StandIn.Log = TextWriter.Synchronized(new StreamWriter(Path.Combine(AppContext.BaseDirectory, "Player.log")) { AutoFlush = true });

			GameServerStandIn.Server server = null;
			if (Array.IndexOf(a_args, "--server") >= 0)
			{
				server = GameServerStandIn.Program.StartFromSettings();
				StandIn.GameServerUrl = server.Url;
				Console.WriteLine("[server] " + server.Url);
			}

			ConcurrentQueue<string> queInput = new ConcurrentQueue<string>();
			Thread threadInput = new Thread(() => {
				string strLine;
				while ((strLine = Console.ReadLine()) != null)
					queInput.Enqueue(strLine.Trim());
			});
			threadInput.IsBackground = true;
			threadInput.Start();

			Scene.Build();

			string strLastScreen = string.Empty;
			Stopwatch sw = new Stopwatch();
			while (!StandIn.QuitRequested)
			{
				sw.Restart();
				StandIn.Frame();

				HView screen = TopScreen();
				string strScreen = screen == null ? string.Empty : screen.gameObject.name;
				if (strScreen != strLastScreen)
				{
					UIPopupAlert alert = screen as UIPopupAlert;
					Console.WriteLine("[screen] " + strScreen + (alert != null ? ": " + alert.AlertMessage : string.Empty));
					strLastScreen = strScreen;
				}

				string strInput;
				if (screen != null && queInput.TryDequeue(out strInput) && strInput.Length > 0)
					Press(screen, strInput);

				int nWait = (int)(StandIn.FrameTime * 1000) - (int)sw.ElapsedMilliseconds;
				if (nWait > 0)
					Thread.Sleep(nWait);
			}

			if (server != null)
				server.Stop();
			return 0;
		}

		static HView TopScreen()
		{
			if (SuperView.current == null)
				return null;
			HView popup = SuperView.current.GetCurPopup();
			return popup != null ? popup : SuperView.current.GetCurView();
		}

		static void Press(HView a_screen, string a_strInput)
		{
			string[] strParts = a_strInput.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			int nArg;
			if (strParts.Length > 1 && int.TryParse(strParts[1], out nArg))
				a_screen.gameObject.SendMessage(strParts[0], nArg);
			else
				a_screen.gameObject.SendMessage(strParts[0]);
		}
	}
}
