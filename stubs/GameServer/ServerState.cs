// Stand-in for the game's own server: its saved state (accounts and login keys, currencies, items,
// claimed events, daily counters, attendance, gifts, saved games, messenger users and messages, app
// data and statistics), kept as one JSON file in the state folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServerStandIn
{
	public class Account
	{
		public int nUserNo = 0;
		public string strAcntID = string.Empty;
		public int nAcntType = 0;
		public string strLoginKey = string.Empty;
		public string strDeviceID = string.Empty;
		public string strDeviceInfo = string.Empty;
		public string strPushToken = string.Empty;
		public int nPushYn = 0;
		public int nGold = 0;
		public int nCur2 = 0;
		public int nCur3 = 0;
		public bool bBannerOff = false;
		public List<int> ltItems = new List<int>();
		public List<int> ltEvents = new List<int>();
		public Dictionary<string, int> dicEventClaims = new Dictionary<string, int>();	// "evno" or "evno_yyyyMMdd" -> count
		public string strDailyDate = string.Empty;
		public int nMovieAdCount = 0;
		public int nDiceCount = 0;
		public int nAttCount = 0;						// attendance days claimed in the current cycle
		public string strAttLastDate = string.Empty;
		public List<string> ltOrders = new List<string>();
		public List<string> ltCoupons = new List<string>();
		public SavedGame save = null;
	}

	public class SavedGame
	{
		public int nVersion = 0;
		public string strHeroNum = string.Empty;
		public string[] arrPoints = new string[4];
		public string strExtra = string.Empty;
	}

	public class Gift
	{
		public int nGiftNo = 0;
		public int nUserNo = 0;
		public string strSender = string.Empty;
		public string strMessage = string.Empty;
		public int nRewardType = 0;						// 0 = gold amount, 1 = shop item list
		public string strRewardData = string.Empty;
		public string strRewardExtra = string.Empty;
		public int nRewardNo = 0;
		public string strEndDt = string.Empty;			// yyyy-MM-dd HH:mm:ss
		public bool bClaimed = false;
	}

	public class Message
	{
		public int nMessageNo = 0;
		public int nSendUserNo = 0;
		public int nRecvUserNo = 0;
		public int nType = 0;
		public string strData = string.Empty;
		public string strSendDt = string.Empty;
	}

	public class ServerState
	{
		public int nLastUserNo = 0;
		public int nLastGiftNo = 0;
		public int nLastMessageNo = 0;
		public int nLastMsgUserNo = 1000;				// messenger users; avatars keep the numbers below
		public Dictionary<int, Account> dicUsers = new Dictionary<int, Account>();
		public List<Gift> ltGifts = new List<Gift>();
		public List<Message> ltMessages = new List<Message>();
		public Dictionary<string, int> dicMsgUsers = new Dictionary<string, int>();		// "appNo:appUserNo" -> messenger user
		public Dictionary<string, string> dicAppData = new Dictionary<string, string>();
		public Dictionary<string, long> dicStats = new Dictionary<string, long>();
		public List<string> ltVerifiedOrders = new List<string>();		// store orders that passed verify_android_iab
		public List<string> ltLogs = new List<string>();

		private string m_strFile = string.Empty;
		private static JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

		/// <summary>
		/// The state saved in the folder, or a new one when none is saved yet.
		/// </summary>
		public static ServerState Load(string a_strStateDir)
		{
			Directory.CreateDirectory(a_strStateDir);
			string strFile = Path.Combine(a_strStateDir, "state.json");
			ServerState state = File.Exists(strFile) ? JsonSerializer.Deserialize<ServerState>(File.ReadAllText(strFile), s_options) : new ServerState();
			state.m_strFile = strFile;
			return state;
		}

		public string strStateDir { get { return Path.GetDirectoryName(m_strFile); } }

		public void Save()
		{
			string strTmp = m_strFile + ".tmp";
			File.WriteAllText(strTmp, JsonSerializer.Serialize(this, s_options));
			File.Move(strTmp, m_strFile, true);
		}

		public Account GetUser(int a_nUserNo)
		{
			Account user = null;
			dicUsers.TryGetValue(a_nUserNo, out user);
			return user;
		}
	}
}
