using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
	/// <summary>
	/// Runs the game as Unity would: builds the start scene, then one frame every StandIn.FrameTime
	/// seconds until the game quits. A line typed on the console is a button press: the name of a
	/// method of the screen on top (e.g. OnBtnGuestLogin, SelectAnswer), or else of SuperView (e.g.
	/// PushAlbumView), with an optional int argument (0 or not for a bool); Back presses the Back key;
	/// NAME=VALUE types into the screen's input box of that name, or moves its slider.
	/// After each frame it prints the texts, input boxes and sliders of the screen on top that settled
	/// (unchanged over a frame) on a value not printed yet, as a player would read them.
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
			foreach (Slider slider in a_screen.GetComponentsInChildren<Slider>())
				dicFrame[slider] = "[slider] " + slider.gameObject.name + ": " + slider.value.ToString(CultureInfo.InvariantCulture);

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
			// The phone's Back key, down for the next frame
			if (a_strInput == "Back")
			{
				StandIn.KeysDown.Add(KeyCode.Escape);
				return;
			}
			int nEquals = a_strInput.IndexOf('=');
			if (nEquals > 0)
			{
				SetValue(a_screen, a_strInput.Substring(0, nEquals).Trim(), a_strInput.Substring(nEquals + 1).Trim());
				return;
			}

			string[] strParts = a_strInput.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// A button wired to SuperView reaches it when the screen has no such method
			MonoBehaviour target = a_screen;
			MethodInfo method = FindMethod(target, strParts[0]);
			if (method == null && SuperView.current != null)
			{
				target = SuperView.current;
				method = FindMethod(target, strParts[0]);
			}
			int nArg;
			if (strParts.Length > 1 && int.TryParse(strParts[1], out nArg))
			{
				// An on/off button passes a bool
				if (method != null && method.GetParameters().Length == 1 && method.GetParameters()[0].ParameterType == typeof(bool))
					target.gameObject.SendMessage(strParts[0], nArg != 0);
				else
					target.gameObject.SendMessage(strParts[0], nArg);
			}
			else
				target.gameObject.SendMessage(strParts[0]);
		}

		// The target's method of that name with at most one parameter, one with a parameter first.
		static MethodInfo FindMethod(MonoBehaviour a_target, string a_strMethod)
		{
			MethodInfo found = null;
			foreach (MethodInfo method in a_target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (method.Name == a_strMethod && method.GetParameters().Length <= 1 && (found == null || method.GetParameters().Length == 1))
					found = method;
			}
			return found;
		}

		// Types the text into the screen's active input box of that name, or moves its slider to the number.
		static void SetValue(HView a_screen, string a_strName, string a_strValue)
		{
			foreach (InputField input in a_screen.GetComponentsInChildren<InputField>())
			{
				if (input.gameObject.name == a_strName)
					input.text = a_strValue;
			}
			float fValue;
			if (!float.TryParse(a_strValue, NumberStyles.Float, CultureInfo.InvariantCulture, out fValue))
				return;
			foreach (Slider slider in a_screen.GetComponentsInChildren<Slider>())
			{
				if (slider.gameObject.name == a_strName)
					slider.value = fValue;
			}
		}
	}
}
