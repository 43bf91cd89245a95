// Stand-in for the Unity engine's view of the device: Application, Screen, Input, SystemInfo, Handheld.
// Plain values that a host or a test may set; nothing reaches a real device.
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Application
	{
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage = SystemLanguage.Korean;

		// StandIn.PersistentDataPath, else the UNITY_PERSISTENT_DATA_PATH setting, else "persistent" beside the program.
		public static string persistentDataPath
		{
			get
			{
				string strPath = StandIn.PersistentDataPath;
				if (string.IsNullOrEmpty(strPath))
					strPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(strPath))
					strPath = Path.Combine(AppContext.BaseDirectory, "persistent");
				Directory.CreateDirectory(strPath);
				return strPath;
			}
		}

		// No browser is opened.
		public static void OpenURL(string a_strUrl) { }

		public static void Quit() { StandIn.Quit(); }
	}

	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
		public static int sleepTimeout;

		/// <summary>
		/// The fullscreen flag is ignored; only the width and height fields change, and no window
		/// is resized.
		/// </summary>
		public static void SetResolution(int a_nWidth, int a_nHeight, bool a_bFullscreen)
		{
			width = a_nWidth;
			height = a_nHeight;
		}
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	// No touches and no mouse; keys in StandIn.KeysDown are down for the next frame.
	public static class Input
	{
		public static bool multiTouchEnabled;
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int a_nIndex) { return touches[a_nIndex]; }
		public static bool GetMouseButton(int a_nButton) { return false; }
		public static bool GetMouseButtonDown(int a_nButton) { return false; }
		public static bool GetMouseButtonUp(int a_nButton) { return false; }
		public static bool GetKeyDown(KeyCode a_key) { return StandIn.KeysDown.Contains(a_key); }
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static class SystemInfo
	{
		public static string operatingSystem = "Android OS 7.0 / API-24";
		public static string deviceUniqueIdentifier = "0123456789abcdef0123456789abcdef";
		public static string deviceModel = "StandIn Phone";
		public static string deviceName = "StandIn";
		public static DeviceType deviceType = DeviceType.Handheld;
	}

	public static class Handheld
	{
		/// <summary>
		/// Does nothing in this stub; on a handheld device Unity makes the device vibrate.
		/// </summary>
		public static void Vibrate() { }
	}
}
