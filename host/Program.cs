using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
	/// <summary>
	/// Runs the game as Unity would: builds the start scene, then one frame every StandIn.FrameTime
	/// seconds until the game quits. A line typed on the console is a button press: the name of a
	/// method of the screen on top (e.g. OnBtnGuestLogin, SelectAnswer), with an optional int argument.
	/// After each frame it prints the texts and input boxes of the screen on top that settled (unchanged
	/// over a frame) on a value not printed yet, as a player would read them.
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
			Dictionary<Component, string> dicLastFrame = new Dictionary<Component, string>();
			Dictionary<Component, string> dicPrinted = new Dictionary<Component, string>();
			Stopwatch sw = new Stopwatch();
			while (!StandIn.QuitRequested)
			{
				sw.Restart();
				StandIn.Frame();

				HView screen = TopScreen();
				string strScreen = screen == null ? string.Empty : screen.gameObject.name;
				if (strScreen != strLastScreen)
				{
					Console.WriteLine("[screen] " + strScreen);
					strLastScreen = strScreen;
				}
				if (screen != null)
					dicLastFrame = PrintTexts(screen, dicLastFrame, dicPrinted);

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

		static Dictionary<Component, string> PrintTexts(HView a_screen, Dictionary<Component, string> a_dicLastFrame, Dictionary<Component, string> a_dicPrinted)
		{
			Dictionary<Component, string> dicFrame = new Dictionary<Component, string>();
			foreach (Text text in a_screen.GetComponentsInChildren<Text>())
				if (text.text.Length > 0)
					dicFrame[text] = "[text] " + text.gameObject.name + ": " + text.text.Replace("\n", " ");
			// An input box shows even when empty, as the place to type in.
			foreach (InputField input in a_screen.GetComponentsInChildren<InputField>())
				dicFrame[input] = "[input] " + input.gameObject.name + ": " + input.text;

			foreach (KeyValuePair<Component, string> pair in dicFrame)
			{
				string strLast, strPrinted;
				if (a_dicLastFrame.TryGetValue(pair.Key, out strLast) && strLast == pair.Value
					&& (!a_dicPrinted.TryGetValue(pair.Key, out strPrinted) || strPrinted != pair.Value))
				{
					Console.WriteLine(pair.Value);
					a_dicPrinted[pair.Key] = pair.Value;
				}
			}
			// A text no longer shown prints again when it comes back.
			foreach (Component ui in new List<Component>(a_dicPrinted.Keys))
				if (!dicFrame.ContainsKey(ui))
					a_dicPrinted.Remove(ui);
			return dicFrame;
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
