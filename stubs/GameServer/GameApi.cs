// Stand-in for the game's own server: the API calls, dispatched by the form field "f" (the other
// fields tell apart the few names that two endpoints share). Each reply is the flat tag text the client parses,
// computed from the request and the saved state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace GameServerStandIn
{
	public class GameApi
	{
		public class UploadFile
		{
			public string strFileName = string.Empty;
			public byte[] data = null;
		}

		private Content m_content = null;
		private ServerState m_state = null;
		private Random m_random = new Random();

		public GameApi(Content a_content, ServerState a_state)
		{
			m_content = a_content;
			m_state = a_state;
		}

		public string Call(Dictionary<string, string> a_args, List<UploadFile> a_ltFiles)
		{
			lock (m_state)
			{
				string strReply = Dispatch(a_args, a_ltFiles);
				m_state.Save();
				return strReply;
			}
		}

		private string Dispatch(Dictionary<string, string> a_args, List<UploadFile> a_ltFiles)
		{
			switch (a_args["f"])
			{
				// bootstrap API (its getAppData sends pn, its reportStatistics n and t)
				case "getAppData":
					return a_args.ContainsKey("pn") ? GetBootstrapValues(a_args) : AppData(a_args);
				case "reportStatistics":
					return Statistics(a_args.ContainsKey("rn") ? Arg(a_args, "rn") + "." + Arg(a_args, "tp") : "platform." + Arg(a_args, "n") + "." + Arg(a_args, "t"), a_args);
				case "verify_android_iab":
					return VerifyIAB(a_args);
				// game API
				case "userAppLaunch":
					return AppLaunch(a_args);
				case "login":
					return Login(a_args);
				case "writeLog":
					return WriteLog(a_args);
				case "getUserInfo":
					return a_args.ContainsKey("appUserNo") ? MsgUserInfo(a_args) : UserInfo(a_args);
				case "checkCoupon":
					return CheckCoupon(a_args);
				case "buyItem":
					return BuyItem(a_args);
				case "buyGachaItem":
					return BuyGachaItem(a_args);
				case "movieAdReward":
					return MovieAdReward(a_args);
				case "diceReward":
					return DiceReward(a_args);
				case "eventReward":
					return EventReward(a_args);
				case "reportIAB":
					m_state.ltLogs.Add("IAB " + Arg(a_args, "uno") + " " + Arg(a_args, "pid") + " " + Arg(a_args, "oid"));
					return "<rc>1</rc>";
				case "procIAB":
					return ProcIAB(a_args);
				case "procFreecharge":
					return ProcFreeCharge(a_args);
				case "updatePushInfo":
					return UpdatePushInfo(a_args);
				case "getUserGiftList":
					return GiftList(a_args);
				case "recvGift":
					return RecvGift(a_args);
				case "recvGiftAll":
					return RecvGiftAll(a_args);
				case "setAppData":
				case "plusAppData":
				case "attachAppData":
					return AppData(a_args);
				case "recvAttReward":
					return RecvAttReward(a_args);
				// saved game (HJ) API
				case "ReportGameData":
					return ReportGameData(a_args);
				case "GetGameData":
					return GetGameData(a_args);
				// messenger API
				case "getAppInfo":
					return "<rc>1</rc>" + Tags.Get(m_content.strServerConfig, "msgapp");
				case "getAvatarList":
					return "<rc>1</rc>" + Tags.Get(m_content.strServerConfig, "avatars");
				case "getMessages":
					return GetMessages(a_args);
				case "sendMessage":
					return SendMessage(a_args);
				// file API
				case "uploadFile":
					return Upload(a_args, a_ltFiles);
			}
			return "<rc>0</rc>";
		}

		#region helpers
		private static string Arg(Dictionary<string, string> a_args, string a_strKey)
		{
			string strValue = null;
			return a_args.TryGetValue(a_strKey, out strValue) ? strValue : string.Empty;
		}

		private static int ArgInt(Dictionary<string, string> a_args, string a_strKey)
		{
			int nValue = 0;
			int.TryParse(Arg(a_args, a_strKey), out nValue);
			return nValue;
		}

		private static string Today()
		{
			return DateTime.Now.ToString("yyyyMMdd");
		}

		/// <summary>
		/// The complete user block; the client overwrites every field from it.
		/// </summary>
		private string UserData(Account a_user)
		{
			int nGiftCount = OpenGifts(a_user).Count;
			return "<usdt><ug>" + a_user.nGold + "</ug><ug2>" + a_user.nCur2 + "</ug2><ug3>" + a_user.nCur3 + "</ug3>"
				+ "<bo>" + (a_user.bBannerOff ? 1 : 0) + "</bo><gc>" + nGiftCount + "</gc>"
				+ "<uis>" + string.Join("`", a_user.ltItems) + "</uis><ues>" + string.Join("`", a_user.ltEvents) + "</ues>"
				+ "<uaps></uaps><ups></ups><upexs>0</upexs></usdt>";
		}

		/// <summary>
		/// Daily counters start again on a new day.
		/// </summary>
		private static void CheckDay(Account a_user)
		{
			if (a_user.strDailyDate != Today())
			{
				a_user.strDailyDate = Today();
				a_user.nMovieAdCount = 0;
				a_user.nDiceCount = 0;
			}
		}

		private static void AddItems(Account a_user, string a_strItems)
		{
			foreach (int nItemNo in ParseItemNos(a_strItems))
			{
				if (!a_user.ltItems.Contains(nItemNo))
					a_user.ltItems.Add(nItemNo);
			}
		}

		/// <summary>
		/// "5,10-12" gives 5, 10, 11, 12; "N" or empty gives none.
		/// </summary>
		private static List<int> ParseItemNos(string a_strItems)
		{
			List<int> lt = new List<int>();
			if (a_strItems.Length < 1 || a_strItems == "N")
				return lt;
			foreach (string strPart in a_strItems.Split(','))
			{
				string[] arrRange = strPart.Trim().Split('-');
				int nFrom = int.Parse(arrRange[0]);
				int nTo = arrRange.Length > 1 ? int.Parse(arrRange[1]) : nFrom;
				for (int i = nFrom; i <= nTo; i++)
					lt.Add(i);
			}
			return lt;
		}

		private Gift AddGift(Account a_user, string a_strSender, string a_strMessage, int a_nRewardType, string a_strRewardData, string a_strToast, int a_nDays)
		{
			Gift gift = new Gift();
			gift.nGiftNo = ++m_state.nLastGiftNo;
			gift.nUserNo = a_user.nUserNo;
			gift.strSender = a_strSender;
			gift.strMessage = a_strMessage;
			gift.nRewardType = a_nRewardType;
			gift.strRewardData = a_strRewardData;
			gift.strRewardExtra = "<toast>" + a_strToast + "</toast>";
			gift.nRewardNo = gift.nGiftNo;
			gift.strEndDt = DateTime.Now.AddDays(a_nDays).ToString("yyyy-MM-dd HH:mm:ss");
			m_state.ltGifts.Add(gift);
			return gift;
		}

		private static bool IsOpen(Gift a_gift)
		{
			return !a_gift.bClaimed && string.CompareOrdinal(a_gift.strEndDt, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) > 0;
		}

		/// <summary>
		/// The user's gifts not yet claimed nor expired.
		/// </summary>
		private List<Gift> OpenGifts(Account a_user)
		{
			return m_state.ltGifts.FindAll(a_gift => a_gift.nUserNo == a_user.nUserNo && IsOpen(a_gift));
		}

		private string GiftsBlock(Account a_user)
		{
			StringBuilder sb = new StringBuilder("<gifts>");
			foreach (Gift gift in OpenGifts(a_user))
			{
				sb.Append("<gift><UserGiftNo>" + gift.nGiftNo + "</UserGiftNo><Sender>" + gift.strSender + "</Sender><Message>" + gift.strMessage + "</Message>"
					+ "<RewardType>" + gift.nRewardType + "</RewardType><RewardData>" + gift.strRewardData + "</RewardData>"
					+ "<RewardExtra>" + gift.strRewardExtra + "</RewardExtra><RewardNo>" + gift.nRewardNo + "</RewardNo><EndDt>" + gift.strEndDt + "</EndDt></gift>");
			}
			return sb.Append("</gifts>").ToString();
		}

		private static void ApplyGift(Account a_user, Gift a_gift)
		{
			if (a_gift.nRewardType == 0)
				a_user.nGold += int.Parse(a_gift.strRewardData);
			else
				AddItems(a_user, a_gift.strRewardData);
			a_gift.bClaimed = true;
		}
		#endregion

		#region bootstrap and launch
		private string GetBootstrapValues(Dictionary<string, string> a_args)
		{
			if (Arg(a_args, "pn").Length < 1)
				return "<rc>0</rc>";
			return "<rc>1</rc><AppValues>" + m_content.strBootstrapValues + "</AppValues>";
		}

		private string Statistics(string a_strKey, Dictionary<string, string> a_args)
		{
			AddStat(a_strKey, Math.Max(1, ArgInt(a_args, "ia")));
			return "<rc>1</rc>";
		}

		private void AddStat(string a_strKey, long a_lCount)
		{
			long lCount = 0;
			m_state.dicStats.TryGetValue(a_strKey, out lCount);
			m_state.dicStats[a_strKey] = lCount + a_lCount;
		}

		/// <summary>
		/// ld holds the unreported launches per day: yyyyMMdd`count`firstOfDay joined by commas.
		/// </summary>
		private string AppLaunch(Dictionary<string, string> a_args)
		{
			string strLaunches = Arg(a_args, "ld");
			if (strLaunches.Length < 1)
				return "<rc>0</rc>";
			foreach (string strDay in strLaunches.Split(','))
			{
				string[] arrValue = strDay.Split('`');
				AddStat("launch." + arrValue[0], arrValue.Length > 1 ? long.Parse(arrValue[1]) : 1);
			}
			if (Arg(a_args, "fly") == "1")
				AddStat("launch.firstyear." + DateTime.Now.ToString("yyyy"), 1);
			if (Arg(a_args, "flm") == "1")
				AddStat("launch.firstmonth." + DateTime.Now.ToString("yyyyMM"), 1);

			// The news feed counters that plusAppData raises reach the client in <AppData>.
			StringBuilder sbAppData = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in m_state.dicAppData)
				sbAppData.Append("<" + kv.Key + ">" + kv.Value + "</" + kv.Key + ">");
			string strValues = m_content.strLaunchValues.Replace("<AppData></AppData>", "<AppData>" + sbAppData + "</AppData>");
			return "<rc>1</rc><AppValues>" + strValues + "</AppValues>";
		}

		/// <summary>
		/// getAppData / setAppData / plusAppData / attachAppData on the shared app data.
		/// </summary>
		private string AppData(Dictionary<string, string> a_args)
		{
			string strName = Arg(a_args, "n");
			if (strName.Length < 1)
				return "<rc>0</rc>";
			string strValue = null;
			m_state.dicAppData.TryGetValue(strName, out strValue);
			switch (a_args["f"])
			{
				case "setAppData":
					strValue = Arg(a_args, "v");
					break;
				case "plusAppData":
					long lValue = 0;
					long.TryParse(strValue, out lValue);
					strValue = (lValue + 1).ToString();
					break;
				case "attachAppData":
					strValue = string.IsNullOrEmpty(strValue) ? Arg(a_args, "v") : strValue + "`" + Arg(a_args, "v");
					break;
			}
			if (strValue == null)
				return "<rc>101</rc>";
			m_state.dicAppData[strName] = strValue;
			return "<rc>1</rc><n>" + strName + "</n><v>" + strValue + "</v>";
		}
		#endregion

		#region account
		/// <summary>
		/// "guest" makes a new account with its own id for later auto-logins; Google and Facebook ids
		/// are found or made; every login gets a new login key.
		/// </summary>
		private string Login(Dictionary<string, string> a_args)
		{
			string strID = Arg(a_args, "ui");
			int nType = ArgInt(a_args, "uat");
			Account user = null;
			if (nType == 0 && strID == "guest")
			{
				user = NewUser("guest-" + Guid.NewGuid().ToString("N").Substring(0, 12), 0);
			}
			else if (strID.Length > 0)
			{
				foreach (Account acnt in m_state.dicUsers.Values)
				{
					if (acnt.nAcntType == nType && acnt.strAcntID == strID)
						user = acnt;
				}
				if (user == null && nType != 0)
					user = NewUser(strID, nType);
			}
			if (user == null)
				return "<rc>100</rc>";

			user.strLoginKey = Guid.NewGuid().ToString("N");
			if (Arg(a_args, "dvid").Length > 0)
				user.strDeviceID = Arg(a_args, "dvid");
			if (Arg(a_args, "dvif").Length > 0)
				user.strDeviceInfo = Arg(a_args, "dvif");
			CheckAttendanceCycle(user);

			bool bAttPending = user.strAttLastDate != Today();
			StringBuilder sb = new StringBuilder();
			sb.Append("<rc>1</rc><uno>" + user.nUserNo + "</uno><uid>" + user.strAcntID + "</uid><uat>" + user.nAcntType + "</uat><ulk>" + user.strLoginKey + "</ulk>");
			sb.Append("<Result>" + (bAttPending ? 1 : 0) + "</Result>");
			sb.Append(UserData(user));
			if (bAttPending)
			{
				// The client takes every <item> of this reply as an attendance day, so nothing else
				// here holds an <item>.
				sb.Append("<att>");
				foreach (string strDay in m_content.ltAttendanceDays)
					sb.Append("<item>" + strDay + "</item>");
				sb.Append("<AttRewardInfo>" + m_content.ltAttendanceDays[user.nAttCount] + "</AttRewardInfo></att>");
			}
			sb.Append(GiftsBlock(user));
			return sb.ToString();
		}

		private Account NewUser(string a_strID, int a_nType)
		{
			Account user = new Account();
			user.nUserNo = ++m_state.nLastUserNo;
			user.strAcntID = a_strID;
			user.nAcntType = a_nType;
			user.nGold = Tags.GetInt(m_content.strServerConfig, "startgold", 0);
			m_state.dicUsers[user.nUserNo] = user;

			string strWelcome = Tags.Get(m_content.strServerConfig, "welcomegift");
			if (strWelcome.Length > 0)
				AddGift(user, Tags.Get(strWelcome, "Sender"), Tags.Get(strWelcome, "Message"), Tags.GetInt(strWelcome, "RewardType", 0), Tags.Get(strWelcome, "RewardData"), Tags.Get(strWelcome, "toast"), 30);
			return user;
		}

		/// <summary>
		/// A finished cycle starts again at day 1 on the next day.
		/// </summary>
		private void CheckAttendanceCycle(Account a_user)
		{
			if (a_user.nAttCount >= m_content.ltAttendanceDays.Count && a_user.strAttLastDate != Today())
				a_user.nAttCount = 0;
		}

		private string UserInfo(Dictionary<string, string> a_args)
		{
			Account user = m_state.GetUser(ArgInt(a_args, "uno"));
			if (user == null)
				return "<rc>100</rc>";
			return "<rc>1</rc>" + UserData(user);
		}

		private string UpdatePushInfo(Dictionary<string, string> a_args)
		{
			Account user = m_state.GetUser(ArgInt(a_args, "uno"));
			if (user == null)
				return "<rc>100</rc>";
			user.strPushToken = Arg(a_args, "ptkn");
			user.nPushYn = ArgInt(a_args, "pyn");
			if (Arg(a_args, "dvid").Length > 0)
				user.strDeviceID = Arg(a_args, "dvid");
			return "<rc>1</rc>";
		}

		private string WriteLog(Dictionary<string, string> a_args)
		{
			m_state.ltLogs.Add(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + Arg(a_args, "tag") + " " + Arg(a_args, "text"));
			return "<rc>1</rc>";
		}

		/// <summary>
		/// Today's attendance reward goes to the gift box; rt=1 (after an ad) doubles it.
		/// </summary>
		private string RecvAttReward(Dictionary<string, string> a_args)
		{
			Account user = m_state.GetUser(ArgInt(a_args, "uno"));
			if (user == null)
				return "<rc>100</rc>";
			CheckAttendanceCycle(user);
			if (user.strAttLastDate == Today())
				return "<rc>102</rc>";

			string strDay = m_content.ltAttendanceDays[user.nAttCount];
			int nType = Tags.GetInt(strDay, "RewardType", 0);
			string strData = Tags.Get(strDay, "RewardData");
			string strToast = Tags.Get(Tags.Get(strDay, "RewardExtra"), "text2");
			if (nType == 0 && Arg(a_args, "rt") == "1")
			{
				strData = (int.Parse(strData) * 2).ToString();
				strToast = strData + " 별";
			}
			user.nAttCount++;
			user.strAttLastDate = Today();
			AddGift(user, "출석부", user.nAttCount + "일차 출석 보상", nType, strData, strToast, 7);
			return "<rc>1</rc>" + UserData(user) + GiftsBlock(user);
		}
		#endregion

		#region economy
		private string CheckCoupon(Dictionary<string, string> a_args)
		{
			Account user = m_state.GetUser(ArgInt(a_args, "uno"));
			if (user == null)
				return "<rc>100</rc>";
			string strCode = Arg(a_args, "ccd").Trim().ToUpperInvariant();
			foreach (string strCoupon in Tags.Nodes(Tags.Get(m_content.strServerConfig, "coupons"), "coupon"))
			{
				if (Tags.Get(strCoupon, "code") != strCode)
					continue;
				if (user.ltCoupons.Contains(strCode))
					return "<rc>102</rc>";
				if (string.CompareOrdinal(Tags.Get(strCoupon, "expire"), DateTime.Now.ToString("yyyy-MM-dd")) < 0)
					return "<rc>103</rc>";
				user.ltCoupons.Add(strCode);
				int nGold = Tags.GetInt(strCoupon, "gold", 0);
				user.nGold += nGold;
				AddItems(user, Tags.Get(strCoupon, "items"));
				return "<rc>1</rc><ag>" + nGold + "</ag>" + UserData(user);
			}
			return "<rc>101</rc>";
		}

		/// <summary>
		/// rc 1 bought, 100 unknown user, 101 not enough gold, 102 all already owned, 103 a weekend
		/// package on a weekday.
		/// </summary>
		private string BuyItem(Dictionary<string, string> a_args)
		{
			Account user = m_state.GetUser(ArgInt(a_args, "uno"));
			if (user == null)
				return "<rc>100</rc>";
			List<int> ltItems = ParseItemNos(Arg(a_args, "sino"));
			if (ltItems.Count < 1)
				return "<rc>0</rc>";
			string strFirst = "<sino>" + ltItems[0] + "</sino>";

			List<int> ltNew = new List<int>();
			int nTotal = 0;
			foreach (int nItemNo in ltItems)
			{
				if (user.ltItems.Contains(nItemNo) || ltNew.Contains(nItemNo))
					continue;
				string strPkg = m_content.GetPackage(nItemNo);
				if (Tags.GetInt(Tags.Get(strPkg, "Extra"), "weekend", 0) == 1 && DateTime.Now.DayOfWeek != DayOfWeek.Saturday && DateTime.Now.DayOfWeek != DayOfWeek.Sunday)
					return "<rc>103</rc>" + strFirst + UserData(user);
				ltNew.Add(nItemNo);
				nTotal += m_content.GetPrice(nItemNo);
			}
			if (ltNew.Count < 1)
				return "<rc>102</rc>" + strFirst + UserData(user);
			if (user.nGold < nTotal)
				return "<rc>101</rc>" + strFirst + UserData(user);

			user.nGold -= nTotal;
			foreach (int nItemNo in ltNew)
			{
				user.ltItems.Add(nItemNo);
				AddItems(user, Tags.Get(m_content.GetPackage(nItemNo), "PackageItems"));
			}
			return "<rc>1</rc>" + strFirst + UserData(user);
		}

		/// <summary>
		/// Pays the first price the user can afford (1 = ticket ug2, 2 = cash ug3, 3 = gold ug) and
		/// draws one row by its weight.
		/// </summary>
		private string BuyGachaItem(Dictionary<string, string> a_args)
		{
			Account user = m_state.GetUser(ArgInt(a_args, "uno"));
			if (user == null)
				return "<rc>100</rc>";
			string strGacha = m_content.GetGacha(ArgInt(a_args, "gano"));
			if (strGacha.Length < 1)
				return "<rc>103</rc>";

			bool bPaid = false;
			foreach (string strPrice in Tags.Get(strGacha, "Price").Split(','))
			{
				string[] arrPrice = strPrice.Split('=');
				int nAmount = int.Parse(arrPrice[1]);
				int nType = int.Parse(arrPrice[0]);
				if (nType == 1 && user.nCur2 >= nAmount) { user.nCur2 -= nAmount; bPaid = true; }
				else if (nType == 2 && user.nCur3 >= nAmount) { user.nCur3 -= nAmount; bPaid = true; }
				else if (nType == 3 && user.nGold >= nAmount) { user.nGold -= nAmount; bPaid = true; }
				if (bPaid)
					break;
			}
			if (!bPaid)
				return "<rc>101</rc>" + UserData(user);

			List<string> ltRows = Tags.Nodes(Tags.Get(strGacha, "GachaItems"), "gachaItem");
			int nTotal = 0;
			foreach (string strRow in ltRows)
				nTotal += Tags.GetInt(strRow, "Prob", 0);
			int nPick = m_random.Next(nTotal);
			string strDrawn = ltRows[ltRows.Count - 1];
			foreach (string strRow in ltRows)
			{
				nPick -= Tags.GetInt(strRow, "Prob", 0);
				if (nPick < 0)
				{
					strDrawn = strRow;
					break;
				}
			}
			string strItems = Tags.Get(strDrawn, "ShopItemNo");
			AddItems(user, strItems);
			return "<rc>1</rc><GachaItemNo>" + Tags.Get(strDrawn, "GachaItemNo") + "</GachaItemNo><sino>" + strItems + "</sino>" + UserData(user);
		}

		private Account RewardUser(Dictionary<string, string> a_args, out string a_strError)
		{
			Account user = m_state.GetUser(ArgInt(a_args, "uno"));
			a_strError = null;
			if (user == null)
				a_strError = "<rc>100</rc>";
			else if (user.strLoginKey.Length < 1 || user.strLoginKey != Arg(a_args, "ulk"))
				a_strError = "<rc>101</rc>";
			else
				CheckDay(user);
			return user;
		}

		private string MovieAdReward(Dictionary<string, string> a_args)
		{
			string strError = null;
			Account user = RewardUser(a_args, out strError);
			if (strError != null)
				return strError;
			if (user.nMovieAdCount >= m_content.GetLaunchInt("MOVIE_AD_MAX_COUNT_PER_DAY", 5))
				return "<rc>102</rc>" + UserData(user);
			int nGold = m_content.GetLaunchInt("MOVIE_AD_REWARD", 300);
			user.nMovieAdCount++;
			user.nGold += nGold;
			return "<rc>1</rc><ag>" + nGold + "</ag>" + UserData(user);
		}

		private string DiceReward(Dictionary<string, string> a_args)
		{
			string strError = null;
			Account user = RewardUser(a_args, out strError);
			if (strError != null)
				return strError;
			if (user.nDiceCount >= m_content.GetLaunchInt("DICE_MAX_COUNT_PER_DAY", 1))
				return "<rc>102</rc>" + UserData(user);
			int nDice = m_random.Next(1, 7);
			int nGold = nDice * Tags.GetInt(m_content.strServerConfig, "dicegold", 10);
			user.nDiceCount++;
			user.nGold += nGold;
			return "<rc>1</rc><dice>" + nDice + "</dice><ag>" + nGold + "</ag>" + UserData(user);
		}

		/// <summary>
		/// rc 1 rewarded, 101 wrong login key, 102 limit reached (per day when LimitType is 2, else in
		/// all), 103 no such event.
		/// </summary>
		private string EventReward(Dictionary<string, string> a_args)
		{
			int nEventNo = ArgInt(a_args, "evno");
			string strEno = "<eno>" + nEventNo + "</eno>";
			string strError = null;
			Account user = RewardUser(a_args, out strError);
			if (strError != null)
				return strError + strEno;
			string strEvent = m_content.GetEvent(nEventNo);
			if (strEvent.Length < 1)
				return "<rc>103</rc>" + strEno;

			int nLimitType = Tags.GetInt(strEvent, "LimitType", 0);
			int nLimitCount = Tags.GetInt(strEvent, "LimitCount", 1);
			string strKey = nEventNo + (nLimitType == 2 ? "_" + Today() : string.Empty);
			int nCount = 0;
			user.dicEventClaims.TryGetValue(strKey, out nCount);
			if (nCount >= nLimitCount)
				return "<rc>102</rc>" + strEno + "<et>" + nLimitType + "</et><elc>" + nLimitCount + "</elc>" + UserData(user);

			int nGold = Tags.GetInt(strEvent, "RewardGold", 0);
			user.dicEventClaims[strKey] = nCount + 1;
			user.nGold += nGold;
			// A lifetime event used up is done for good; a daily one opens again tomorrow.
			if (nLimitType != 2 && nCount + 1 >= nLimitCount && !user.ltEvents.Contains(nEventNo))
				user.ltEvents.Add(nEventNo);
			return "<rc>1</rc>" + strEno + "<ag>" + nGold + "</ag>" + UserData(user);
		}
		#endregion

		#region in-app purchase and free charge
		/// <summary>
		/// The store's purchase data (JSON) must name a product of this app; the order then counts as
		/// verified for procIAB.
		/// </summary>
		private string VerifyIAB(Dictionary<string, string> a_args)
		{
			if (Arg(a_args, "signature").Length < 1)
				return "<rc>101</rc>";
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(Arg(a_args, "data")))
				{
					JsonElement root = doc.RootElement;
					string strPID = root.GetProperty("productId").GetString();
					string strOrder = root.GetProperty("orderId").GetString();
					JsonElement pkg;
					if (root.TryGetProperty("packageName", out pkg) && pkg.GetString() != Arg(a_args, "pkgname"))
						return "<rc>102</rc>";
					if (m_content.GetIabProduct(strPID).Length < 1)
						return "<rc>103</rc>";
					if (!m_state.ltVerifiedOrders.Contains(strOrder))
						m_state.ltVerifiedOrders.Add(strOrder);
					return "<rc>1</rc>";
				}
			}
			catch (Exception)
			{
				return "<rc>101</rc>";
			}
		}

		/// <summary>
		/// rc 1 credited, 102 order already credited, 101 order not verified, 103 unknown product.
		/// </summary>
		private string ProcIAB(Dictionary<string, string> a_args)
		{
			Account user = m_state.GetUser(ArgInt(a_args, "uno"));
			if (user == null)
				return "<rc>100</rc>";
			string strOrder = Arg(a_args, "oid");
			if (user.ltOrders.Contains(strOrder))
				return "<rc>102</rc>";
			if (!m_state.ltVerifiedOrders.Contains(strOrder))
				return "<rc>101</rc>";
			string strProduct = m_content.GetIabProduct(Arg(a_args, "pid"));
			if (strProduct.Length < 1)
				return "<rc>103</rc>";

			int nGold = Tags.GetInt(strProduct, "GoldAmt", 0);
			user.ltOrders.Add(strOrder);
			user.nGold += nGold;
			AddItems(user, Tags.Get(strProduct, "ShopItemNo"));
			return "<rc>1</rc><agamt>" + nGold + "</agamt>" + UserData(user);
		}

		/// <summary>
		/// An offerwall credit is claimed against what the offerwall reported to the server; the
		/// offerwall stand-ins report none, so every claim is unknown (101).
		/// </summary>
		private string ProcFreeCharge(Dictionary<string, string> a_args)
		{
			if (m_state.GetUser(ArgInt(a_args, "uno")) == null)
				return "<rc>100</rc>";
			return "<rc>101</rc>";
		}
		#endregion

		#region gifts
		private string GiftList(Dictionary<string, string> a_args)
		{
			Account user = m_state.GetUser(ArgInt(a_args, "UserNo"));
			if (user == null)
				return "<rc>100</rc>";
			return "<rc>1</rc>" + GiftsBlock(user);
		}

		/// <summary>
		/// Result 1 claimed, 100 unknown user, 101 no such open gift of this user.
		/// </summary>
		private string RecvGift(Dictionary<string, string> a_args)
		{
			Account user = m_state.GetUser(ArgInt(a_args, "UserNo"));
			if (user == null)
				return "<Result>100</Result>";
			int nGiftNo = ArgInt(a_args, "UserGiftNo");
			Gift gift = m_state.ltGifts.Find(a_gift => a_gift.nGiftNo == nGiftNo && a_gift.nUserNo == user.nUserNo);
			if (gift == null || !IsOpen(gift))
				return "<Result>101</Result>";
			ApplyGift(user, gift);
			return "<Result>1</Result><IsRandomBox>0</IsRandomBox><RewardExtra>" + gift.strRewardExtra + "</RewardExtra><UserData>" + UserData(user) + "</UserData>";
		}

		private string RecvGiftAll(Dictionary<string, string> a_args)
		{
			Account user = m_state.GetUser(ArgInt(a_args, "UserNo"));
			if (user == null)
				return "<Result>100</Result>";
			StringBuilder sb = new StringBuilder();
			foreach (Gift gift in OpenGifts(user))
			{
				ApplyGift(user, gift);
				sb.Append("<item><RewardExtra>" + gift.strRewardExtra + "</RewardExtra></item>");
			}
			if (sb.Length < 1)
				return "<Result>101</Result>";
			return "<Result>1</Result>" + sb + "<UserData>" + UserData(user) + "</UserData>";
		}
		#endregion

		#region saved game
		/// <summary>
		/// Keeps the upload only when its version is newer than the stored one (else rc 102).
		/// </summary>
		private string ReportGameData(Dictionary<string, string> a_args)
		{
			Account user = m_state.GetUser(ArgInt(a_args, "uno"));
			if (user == null)
				return "<rc>100</rc>";
			int nVersion = ArgInt(a_args, "version");
			if (user.save != null && nVersion <= user.save.nVersion)
				return "<rc>102</rc>";
			SavedGame save = new SavedGame();
			save.nVersion = nVersion;
			save.strHeroNum = Arg(a_args, "heronum");
			for (int i = 0; i < save.arrPoints.Length; i++)
				save.arrPoints[i] = Arg(a_args, "point" + (i + 1));
			save.strExtra = Arg(a_args, "extra");
			user.save = save;
			return "<rc>1</rc>";
		}

		/// <summary>
		/// The download names the fields cn and lp1..lp4 (the upload heronum and point1..point4).
		/// </summary>
		private string GetGameData(Dictionary<string, string> a_args)
		{
			Account user = m_state.GetUser(ArgInt(a_args, "uno"));
			if (user == null)
				return "<rc>100</rc>";
			if (user.save == null)
				return "<rc>101</rc>";
			StringBuilder sb = new StringBuilder("<rc>1</rc><version>" + user.save.nVersion + "</version><cn>" + user.save.strHeroNum + "</cn>");
			for (int i = 0; i < user.save.arrPoints.Length; i++)
				sb.Append("<lp" + (i + 1) + ">" + user.save.arrPoints[i] + "</lp" + (i + 1) + ">");
			sb.Append("<extra>" + user.save.strExtra + "</extra>");
			return sb.ToString();
		}
		#endregion

		#region messenger
		/// <summary>
		/// The game user's messenger number, made on first use with a greeting from the first avatar.
		/// </summary>
		private string MsgUserInfo(Dictionary<string, string> a_args)
		{
			int nAppUserNo = ArgInt(a_args, "appUserNo");
			if (m_state.GetUser(nAppUserNo) == null)
				return "<rc>100</rc><UserNo>0</UserNo>";
			string strKey = ArgInt(a_args, "appNo") + ":" + nAppUserNo;
			int nMsgUserNo = 0;
			if (!m_state.dicMsgUsers.TryGetValue(strKey, out nMsgUserNo))
			{
				nMsgUserNo = ++m_state.nLastMsgUserNo;
				m_state.dicMsgUsers[strKey] = nMsgUserNo;
				string strGreeting = Tags.Get(m_content.strServerConfig, "greeting");
				AddMessage(Tags.GetInt(strGreeting, "SendUserNo", 1), nMsgUserNo, 0, Tags.Get(strGreeting, "Data"));
			}
			return "<rc>1</rc><UserNo>" + nMsgUserNo + "</UserNo>";
		}

		private Message AddMessage(int a_nSend, int a_nRecv, int a_nType, string a_strData)
		{
			Message msg = new Message();
			msg.nMessageNo = ++m_state.nLastMessageNo;
			msg.nSendUserNo = a_nSend;
			msg.nRecvUserNo = a_nRecv;
			msg.nType = a_nType;
			msg.strData = a_strData;
			msg.strSendDt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			m_state.ltMessages.Add(msg);
			return msg;
		}

		private string GetMessages(Dictionary<string, string> a_args)
		{
			int nUserNo = ArgInt(a_args, "recvUserNo");
			if (nUserNo < 1)
				return "<rc>101</rc>";
			int nLast = ArgInt(a_args, "lastDispatchMsgNo");
			StringBuilder sb = new StringBuilder("<rc>1</rc>");
			foreach (Message msg in m_state.ltMessages)
			{
				if (msg.nMessageNo <= nLast || (msg.nSendUserNo != nUserNo && msg.nRecvUserNo != nUserNo))
					continue;
				sb.Append("<message><MessageNo>" + msg.nMessageNo + "</MessageNo><SendUserNo>" + msg.nSendUserNo + "</SendUserNo><RecvUserNo>" + msg.nRecvUserNo + "</RecvUserNo>"
					+ "<Type>" + msg.nType + "</Type><Data>" + msg.strData + "</Data><SendDt>" + msg.strSendDt + "</SendDt></message>");
			}
			return sb.ToString();
		}

		private string SendMessage(Dictionary<string, string> a_args)
		{
			int nSend = ArgInt(a_args, "sendUserNo");
			if (!m_state.dicMsgUsers.ContainsValue(nSend))
				return "<rc>101</rc>";
			Message msg = AddMessage(nSend, ArgInt(a_args, "recvUserNo"), ArgInt(a_args, "type"), Arg(a_args, "data"));
			return "<rc>1</rc><MessageNo>" + msg.nMessageNo + "</MessageNo>";
		}
		#endregion

		#region files
		/// <summary>
		/// Stores file1..fileN under the folder dn; they are served back at /files/&lt;dn&gt;/&lt;name&gt;.
		/// </summary>
		private string Upload(Dictionary<string, string> a_args, List<UploadFile> a_ltFiles)
		{
			string strDir = Path.GetFileName(Arg(a_args, "dn"));
			if (strDir.Length < 1 || a_ltFiles.Count < 1 || a_ltFiles.Count != ArgInt(a_args, "fc"))
				return "<rc>0</rc>";
			string strPath = Path.Combine(m_state.strStateDir, "files", strDir);
			Directory.CreateDirectory(strPath);
			StringBuilder sb = new StringBuilder("<rc>1</rc>");
			foreach (UploadFile file in a_ltFiles)
			{
				string strName = Path.GetFileName(file.strFileName);
				File.WriteAllBytes(Path.Combine(strPath, strName), file.data);
				sb.Append("<file><name>" + strName + "</name><url>" + "/files/" + strDir + "/" + strName + "</url></file>");
			}
			return sb.ToString();
		}

		public byte[] GetUploadedFile(string a_strPath)
		{
			string[] arrPath = a_strPath.Trim('/').Split('/');
			if (arrPath.Length != 3 || arrPath[0] != "files")
				return null;
			string strFile = Path.Combine(m_state.strStateDir, "files", Path.GetFileName(arrPath[1]), Path.GetFileName(Uri.UnescapeDataString(arrPath[2])));
			return File.Exists(strFile) ? File.ReadAllBytes(strFile) : null;
		}
		#endregion
	}
}
