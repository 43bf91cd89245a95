using UnityEngine;
using UnityEngine.UI;
using System;

#region DataBase SAVE DATA
public class DataManager
{
	private static DataManager m_instance = null;
	public static DataManager shared()
	{
		if (m_instance == null)
		{
			m_instance = new DataManager();
			CheckOS();
		}
		return m_instance;
	}

	#region APP DATA DEFINE
	public class AppData
	{
		public ResManager resManager = null;
		public AppValues appValue = new AppValues();
		public UserData user = new UserData();
		public OptionData option = new OptionData();
		public DeviceData device = new DeviceData();
		public SaveDataItem game = new SaveDataItem();
		public TmpData tmp = new TmpData();
		public ServerData server = new ServerData();
		public DBItem dbItem = new DBItem();
		public AppData()
		{
			server.SetAppData(this);
		}
		public void LoadData()
		{
			user.LoadData();
			option.LoadData();
			game.LoadData();
		}
		public void SaveData()
		{
			user.SaveData();
			option.SaveData();
			game.SaveData(false);
		}

		public void ResetGameData()
		{
			game = new SaveDataItem();
			game.SaveData(false);
		}
	}

	public AppData appData = new AppData();
	#endregion

	#region SYSTEM-SETTING DEFINE

	public static int nSystemType { get; private set; }
	public static bool bIsAndroid { get; private set; }
	public static bool bIsIOS { get; private set; }
	public static bool bIsWindows { get; private set; }
	public static bool bIsWebPlayer { get; private set; }

	private static void CheckOS()
	{
		// 플랫폼 체크
		bIsAndroid = false;
		bIsIOS = false;
		bIsWindows = false;
		bIsWebPlayer = false;

		nSystemType = 0;

		// 개발 테스트중에는 윈도우에서 모두 체크하도록 조정

#if !UNITY_EDITOR && UNITY_ANDROID
			nSystemType = 10;
			bIsAndroid = true;
#elif !UNITY_EDITOR && UNITY_IPHONE
			nSystemType = 0;
			bIsIOS = true;
#else
		nSystemType = 10;
		bIsAndroid = true;
#endif
		HString osInfo = new HString(SystemInfo.operatingSystem.ToLower());
		if (osInfo.Find("windows", 0, false) >= 0)
		{
			NativeManager.CallExternFunc = false;
		}
	}
	#endregion

	#region SYSTEM-DISPLAY SETTINGS
	public const float fCameraSize = 4f;
	public const float fDevScreenWidth = 450.0f;
	public const float fDevScreenHeight = 800.0f;
	public static float fCanvasMatch = 1.0f; // 0 : width, 1 : height
	public const bool bFullScreenMode = true;
	public const int STORE_TYPE = 0;
	public const int HERO_COUNT = 4;
	public const bool bCheckMouse = true;
	public const bool bCheckKeyboard = false;
	#endregion

	#region GAME DEFAULT RESOURCES
	private static Font fontDefault;
	private static Font fontBold;
	private static AudioClip audioButtonSound;

	public static AudioClip GetDefaultButtonSound()
	{
		if (audioButtonSound == null)
		{
			audioButtonSound = Resources.Load("Sounds/button", typeof(AudioClip)) as AudioClip;
		}
		return audioButtonSound;
	}
	#endregion

	#region APP PARAMS
	/// <summary>An approximate value of how many seconds passed since the start of the game (Read Only).</summary>
	public static float realtimeSinceStartup;
	#endregion

	#region LOCAL SAVE DATA

	public static void SetString(string a_strKey, string a_strValue)
	{
        PlayerPrefs.SetString(a_strKey, a_strValue);
        PlayerPrefs.Save();
    }

	public static string GetString(string a_strKey, string a_strDefaultValue = "")
    {
        return PlayerPrefs.GetString(a_strKey, a_strDefaultValue);
    }

    public static void SetInt(string a_strKey, int a_nValue)
	{
        PlayerPrefs.SetInt(a_strKey, a_nValue);
        PlayerPrefs.Save();
    }

    public static int GetInt(string a_strKey, int a_nDefaultValue = 0)
    {
        return PlayerPrefs.GetInt(a_strKey, a_nDefaultValue);
    }

	public static void SetFloat(string a_strKey, float a_fValue)
	{
        PlayerPrefs.SetFloat(a_strKey, a_fValue);
        PlayerPrefs.Save();
    }

    public static float GetFloat(string a_strKey, float a_fDefaultValue = 0.0f)
    {
        return PlayerPrefs.GetFloat(a_strKey, a_fDefaultValue);
    }

	public static void SetBool(string a_strKey, bool a_bValue)
	{
        PlayerPrefs.SetInt(a_strKey, a_bValue ? 1 : 0);
        PlayerPrefs.Save();
    }

	public static bool GetBool(string a_strKey, bool a_bDefaultValue = false)
	{
        int nCheckInt = PlayerPrefs.GetInt(a_strKey, -1);

        if (nCheckInt == -1)
        {
            return a_bDefaultValue;
        }

        return nCheckInt == 0 ? false : true;
    }
	#endregion

	#region STATISTIC
	public static void ReportStatistics(string a_strReportName, int a_nIncCount = 1, string a_strType = "")
	{
		DataManager.shared().appData.server.ReportStatistics(a_strReportName, a_nIncCount, a_strType);
	}

	public static void ReportBcatsStatistics(string a_strReportName, int a_nIncCount = 1, string a_strType = "")
	{
		DataManager.shared().appData.server.ReportBcatsStatistics(a_strReportName, a_nIncCount, a_strType);
	}
	#endregion
}
#endregion
