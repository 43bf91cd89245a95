/*
 * Holds the player's account, currency and item ownership. It saves a subset of fields to
 * PlayerPrefs through DataManager and rebuilds lookup sets from backtick-separated lists in a
 * server reply. FromUserDataString parses the reply and calls the Update methods, which fill the
 * int arrays and HDecTree sets behind HasItem, HasEvent, HasPage and HasApp. Items granted through
 * AddTemporaryItem are kept under USER_NON_CONSUMABLE_ITEM and merged back on every item rebuild.
 * Mission progress is either counted from owned items or read from per-mission PlayerPrefs
 * counters.
 */
using UnityEngine;
using System.Collections.Generic;

#region USER DataBase
public class UserData
{
	#region AUTO LOGIN TYPE
	public const int ACCOUNT_TYPE_GUEST = 0;
	public const int ACCOUNT_TYPE_GOOGLE = 1;
	public const int ACCOUNT_TYPE_FACEBOOK = 2;
	#endregion

	public string strUserAcntID = string.Empty;
	public string strUserLoginKey = string.Empty;
	public int nUserNo = 0;
	public int nUserMSGNo = 0;
	public int nUserAcntType = ACCOUNT_TYPE_GUEST;
	public bool bLogin = false;
	public int nUserGiftCount = 0;
	public string strUserGiftItems = string.Empty;
	public int nUserGold = 0;
	public bool bBannerOff = false;
	public Dictionary<string, bool> isSkipList  = new Dictionary<string, bool>();
	#region SAVE SLOT VALUES
	/// <summary>
	/// UpdateUserItems resets the slot count to this value and adds one for each owned item in the
	/// 15000 to 15999 range.
	/// </summary>
	public const int nDefaultSaveSlotCount = 5; 
	private int m_nSaveSlotCount = nDefaultSaveSlotCount;
	/// <summary>
	/// Number of the next save-slot item; UpdateUserItems starts it at MISSION_FREE_CHARGE and
	/// moves it to one past the highest owned 15000 to 15999 item.
	/// </summary>
	private int m_nSaveSlotResIndexCur = MISSION_FREE_CHARGE;
	#endregion
	#region USER ITEM VALUES
	private string strUserItems = string.Empty;
	private int[] m_userItems = null;
	private HDecTree m_treeUserItems = null;
	#endregion
	#region USER EVENT VALUES
	private string strUserEvents = string.Empty;
	private int[] m_userEvents = null;
	private HDecTree m_treeUserEvents = null;
	#endregion
	#region USER APP VALUES
	private string strUserApps = string.Empty;
	private string[] m_userApps = null;
	public int nAttractionPointTmp = 0;
    #endregion
    #region USER PAGE VALUES
    public int saveVersion = 0;
	public int nNewMessage = 0; 
	public int userAttendanceCount = 0;
	public string strUserPages = string.Empty;
	public int nUserCur2 = 0;
	public int nUserCur3 = 0;
	private int[] m_userPages = null;
	private HDecTree m_treeUserPages = null;
	public int nUserMiege = 0;
	public List<AttendanceItem> Attlist = new List<AttendanceItem>();
	public bool isAttendance = false;
	//Default Mission Item
	public const int MISSION_FREE_CHARGE = 15001;
	public const int MISSION_GACHA = 15100;
    #endregion

    #region LAST SELECTHERO VALUES

    public int nLastSelectHero = 1;


    #endregion

    public int nSaveSlotCount
	{
		get
		{
			return m_nSaveSlotCount;
		}
	}

	public int nSaveSlotItemResNo
	{
		get
		{
			return m_nSaveSlotResIndexCur;
		}
	}

	public int[] UserItems
	{
		get
		{
			return m_userItems;
		}
	}

	/// <summary>
	/// Reads only the locally saved fields; events, pages, apps and the second and third currencies
	/// arrive only through FromUserDataString.
	/// </summary>
	public void LoadData()
	{
		nUserNo = DataManager.GetInt("USER_NO", 0);
		nUserMSGNo = DataManager.GetInt("USER_MSGNO", 0);
		strUserAcntID = DataManager.GetString("USER_ACNT_ID", string.Empty);
		nUserAcntType = DataManager.GetInt("USER_ACNT_TYPE", ACCOUNT_TYPE_GUEST);
		strUserLoginKey = DataManager.GetString("USER_LOGIN_KEY", string.Empty);
		m_nSaveSlotCount = DataManager.GetInt("SAVE_SLOT_COUNT", 2);
		nUserGold = DataManager.GetInt("USER_GOLD", 0);
		strUserItems = DataManager.GetString("USER_ITEMS", string.Empty);
		saveVersion = DataManager.GetInt("SAVE_VERSION", 0);
        nLastSelectHero = DataManager.GetInt("LAST_SELECTHERO",1);
        // Has to run after USER_ITEMS is read, because it rebuilds ownership from strUserItems. It
        // also recomputes m_nSaveSlotCount, which replaces the SAVE_SLOT_COUNT value read above.
        UpdateUserItems();
	}

	/// <summary>
	/// Writes the same keys LoadData reads; each DataManager setter calls PlayerPrefs.Save, so
	/// every key is flushed on its own.
	/// </summary>
	public void SaveData()
	{
		DataManager.SetInt("USER_NO", nUserNo);
		DataManager.SetInt("USER_MSGNO", nUserMSGNo);
		DataManager.SetString("USER_ACNT_ID", strUserAcntID);
		DataManager.SetInt("USER_ACNT_TYPE", nUserAcntType);
		DataManager.SetString("USER_LOGIN_KEY", strUserLoginKey);
		DataManager.SetInt("SAVE_SLOT_COUNT", m_nSaveSlotCount);
		DataManager.SetInt("USER_GOLD", nUserGold);
		DataManager.SetString("USER_ITEMS", strUserItems);
		DataManager.SetInt("SAVE_VERSION", saveVersion);
        DataManager.SetInt("LAST_SELECTHERO", nLastSelectHero);
    }

	public void FromUserDataString(string a_strUserData)
	{
		// An empty string leaves every field unchanged, and so does a reply with no usdt content.
		if (a_strUserData.Length < 1) return;

		HString usdt = HString.ParsingXml(a_strUserData, "usdt");
		if (usdt.ToString().Length > 0)
		{
			nUserGold = HString.ParsingXml(usdt.ToString(), "ug").ToAtoi(0); //유저 골드
			nUserCur2 = HString.ParsingXml(usdt.ToString(), "ug2").ToAtoi(0); //핑크젬
			nUserCur3 = HString.ParsingXml(usdt.ToString(), "ug3").ToAtoi(0); //엘리시안 크리스탈
			bBannerOff = (HString.ParsingXml(usdt.ToString(), "bo").ToAtoi(0) == 1);
			nUserGiftCount = HString.ParsingXml(usdt.ToString(), "gc").ToAtoi(0);
			strUserItems = HString.ParsingXml(usdt.ToString(), "uis").ToString();
			strUserEvents = HString.ParsingXml(usdt.ToString(), "ues").ToString();
			strUserApps = HString.ParsingXml(usdt.ToString(), "uaps").ToString();
			strUserPages = HString.ParsingXml(usdt.ToString(), "ups").ToString();
			nUserMiege = HString.ParsingXml(usdt.ToString(), "upexs").ToAtoi(0);
			// Each Update method splits its list on backticks; the item rebuild has to come after
			// strUserItems is assigned above.
			UpdateUserItems();
			UpdateUserPages();
			UpdateUserEvents();
			UpdateUserApps();

			// The UI refresh runs only after a usdt block was parsed, and each target is skipped
			// when it is absent.
			if (AppManager.current != null)
			{
				AppManager.current.UpdateUserInfo();
			}
			if (GameObject.Find("TopBar"))
			{
				GameObject.Find("TopBar").GetComponent<TopViewManager>().RepreshGold();
			}
		}
	}

	/// <summary>
	/// Example: strUserItems holding 15002, 15005 and 21001 separated by backticks gives three
	/// items. Two of them are in 15000 to 15999, so the slot count becomes 5 + 2 = 7, and the next
	/// slot item goes 15001, then 15003, then 15006. The tree is created once and never cleared
	/// here, so items from earlier rebuilds or from AddTemporaryItem stay owned.
	/// </summary>
	private void UpdateUserItems()
	{
		m_nSaveSlotCount = nDefaultSaveSlotCount;
		m_nSaveSlotResIndexCur = MISSION_FREE_CHARGE;

		string[] strItemList = strUserItems.Split('`');
		m_userItems = new int[strItemList.Length];
		if (m_treeUserItems == null)
			m_treeUserItems = new HDecTree();
		
		for (int i = 0; i < strItemList.Length; i++)
		{
			m_userItems[i] = HString.ToAtoi(strItemList[i]);
			m_treeUserItems.Set(true, m_userItems[i]);

			if (m_userItems[i] / 1000 == 15)
			{
				++m_nSaveSlotCount;

				if (m_userItems[i] >= m_nSaveSlotResIndexCur)
					m_nSaveSlotResIndexCur = m_userItems[i] + 1;
			}
		}

		// Locally granted items are stored separated by commas, unlike the backtick list from the
		// server.
		string strUserNonConsumableItems = DataManager.GetString("USER_NON_CONSUMABLE_ITEM", string.Empty);
		string[] NonConsumableItemlist = strUserNonConsumableItems.Split(',');

		for (int i = 0; i < NonConsumableItemlist.Length; i++)
		{
			m_treeUserItems.Set(true, HString.ToAtoi(NonConsumableItemlist[i]));
		}
	}

	/// <summary>
	/// An item that is already owned returns early, which keeps duplicates out of the stored list.
	/// When a_bNonConsumableITem is false, the item goes only into the in-memory set and nothing is
	/// written to PlayerPrefs.
	/// </summary>
	public void AddTemporaryItem(int a_nItemResNo, bool a_bNonConsumableITem = true)
	{
		if (HasItem(a_nItemResNo))
			return;

		if (a_bNonConsumableITem == true)
		{
			string strNonConsumableITems = DataManager.GetString("USER_NON_CONSUMABLE_ITEM", string.Empty);
			if (strNonConsumableITems.Length > 0)
			{
				strNonConsumableITems = strNonConsumableITems + "," + a_nItemResNo;
			}
			else
			{
				strNonConsumableITems = a_nItemResNo.ToString();
			}

			DataManager.SetString("USER_NON_CONSUMABLE_ITEM", strNonConsumableITems);
		}

		if (m_treeUserItems == null)
			m_treeUserItems = new HDecTree();

		m_treeUserItems.Set(true, a_nItemResNo);
	}

	/// <summary>
	/// Clears only the stored list; items already in the in-memory set stay there.
	/// </summary>
	public void ResetTemporaryItem()
	{
		DataManager.SetString("USER_NON_CONSUMABLE_ITEM", string.Empty);
	}

	public bool HasItem(int a_nItemResNo)
	{
		// The set maps item numbers to true, so an absent entry or a null set reads as not owned.
		return (m_treeUserItems != null && m_treeUserItems.Get(a_nItemResNo) != null) ? (bool) m_treeUserItems.Get(a_nItemResNo) : false;
	}

	/// <summary>
	/// Check has all the items.
	/// </summary>
	/// <returns><c>true</c>, if pkg items was hased, <c>false</c> otherwise.</returns>
	/// <param name="a_strPkgItems">A_str package items.</param>
	public bool HasPackageItems(string a_strPkgItems)
	{
		// Every comma-separated number has to be owned; the first missing one ends the loop with
		// false.
		bool bRet = true;

		string[] strPkgItems = a_strPkgItems.Split(',');
		if (strPkgItems.Length < 1) return false;

		for (int i = 0; i < strPkgItems.Length; i++)
		{
			if (HasItem(HString.ToAtoi(strPkgItems[i])) == false)
			{
				bRet = false;
				break;
			}
		}

		return bRet;
	}

	public bool HasVoice(StorydataItem a_item)
	{
		if (null == a_item) return false;

		// Owning item 21001 unlocks every voice line.
		if (HasItem(21001)) return true;

		//나머지 일단 개별로 체크 하고, 서원 선택씬만 예외 처리 한다.
		string[] arrActor = { "blank", "서원", "아인", "진후", "차유성", "이현", "록산" };
		bool bRet = false;
		// nActor[0] is used first. When it is below 1, the speaker's name is matched in order
		// against arrActor entries 1 to 6, and the index of the first match is used.
		int nActor = a_item.nActor[0];
		string strName = a_item.strName;

		if (nActor < 1)
		{
			for (int i = 1; i < arrActor.Length; ++i)
			{
				if (strName.Contains(arrActor[i]))
				{
					nActor = i;
					break;
				}
			}
		}

		// Actor 6 needs at least two of the five items 21002 to 21006. Any other actor k needs
		// item 21001 + k, so actor 2 needs 21003.
		if (nActor > 0)
		{
			//서원 선택 이외는 아이템도 체크한다.
			if (nActor == 6)
			{
				int cnt = 0;
				for (int i = 0; i < 5; ++i)
				{
					if (HasItem(21002 + i))
					{
						++cnt;
					}
				}

				if (cnt >= 2) bRet = true;
			}
			else
			{
				if (HasItem(21001 + nActor)) bRet = true;
			}
		}

		return bRet;

	}

	private void UpdateUserEvents()
	{
		string[] strEventList = strUserEvents.Split('`');
		m_userEvents = new int[strEventList.Length];
		// Unlike the item set, the event set is rebuilt from scratch, so events missing from the
		// latest reply no longer count.
		m_treeUserEvents = new HDecTree();
		for (int i = 0; i < strEventList.Length; i++)
		{
			m_userEvents[i] = HString.ToAtoi(strEventList[i]);
			m_treeUserEvents.Set(true, m_userEvents[i]);
		}
	}

	/// <summary>
	/// Determines whether this instance has event the specified a_nEventNo.
	/// </summary>
	/// <returns><c>true</c> if this instance has event the specified a_nEventNo; otherwise, <c>false</c>.</returns>
	/// <param name="a_nEventNo">A_n event no.</param>
	public bool HasEvent(int a_nEventNo)
	{
		if (m_treeUserEvents == null) return false;
		return (m_treeUserEvents.Get(a_nEventNo) != null) ? (bool) m_treeUserEvents.Get(a_nEventNo) : false;
	}

	private void UpdateUserApps()
	{
		string[] strAppList = strUserApps.Split('`');
		m_userApps = new string[strAppList.Length];
		for (int i = 0; i < strAppList.Length; i++)
		{
			m_userApps[i] = strAppList[i];
		}
	}

	/// <summary>
	/// Looks for an exact string match in the last parsed app list, and returns false before any
	/// reply has been parsed.
	/// </summary>
	public bool HasApp(string a_strAppPkgName)
	{
		if (m_userApps == null) return false;
		for (int i = 0; i < m_userApps.Length; i++)
		{
			if (m_userApps[i].CompareTo(a_strAppPkgName) == 0)
				return true;
		}

		return false;
	}

	private void UpdateUserPages()
	{
		string[] strPageList = strUserPages.Split('`');
		m_userPages = new int[strPageList.Length];
        // Rebuilt from scratch on every parse, like the event set.
        m_treeUserPages = new HDecTree();
        for (int i = 0; i < strPageList.Length; i++)
        {
            m_userPages[i] = HString.ToAtoi(strPageList[i]);
            m_treeUserPages.Set(true, m_userPages[i]);
        }
		}

    public bool HasPage(int a_nItemResNo)
	{
        if (m_treeUserPages == null || m_treeUserPages.Get(a_nItemResNo) == null)
            return false;

        return (bool)(m_treeUserPages.Get(a_nItemResNo));
	}

	/// <summary>
	/// Resource numbers that have a case get their count from current ownership or the ad counter.
	/// All others read the MISSON_&lt;resNo&gt;_NOW counter kept by PlusMissionCount and
	/// ResetMissionCount, so those three key strings have to stay identical.
	/// </summary>
	public int GetMissionCount(int a_nResNo)
	{
		int nMissionCount = 0;

		switch (a_nResNo)
		{
		case 15002:
			//하루에 광고를 본 횟수
			nMissionCount = AppManager.current.GetMovieAdCountToday();
			break;

		// Counts owned items in 70001 to 70400, then for each hero index i both 31004 + i*1000 and
		// 11003 + i*10. With four heroes these are 31004, 32004, 33004, 34004 and 11003, 11013,
		// 11023, 11033.
		case MISSION_GACHA:
			//교류 뽑기 체크
			for (int i = 70001; i <= 70400; ++i)
			{
				if (HasItem(i)) ++nMissionCount;
			}

			//히로인 노말 출석 뽑기 체크
			for (int i = 0; i < DataManager.shared().appData.game.HeroInfos.Length; ++i)
			{
				if (HasItem(31004 + (i * 1000))) ++nMissionCount;
			}

			//Time Event1 뽑기 체크
			for (int i = 0; i < DataManager.shared().appData.game.HeroInfos.Length; ++i)
			{
				if (HasItem(11003 + (i * 10))) ++nMissionCount;
			}

			//총 9회 중 1개라도 획득 했다고 체크함.
			break;

		// Cases 15101 to 15104 each count up to three items, in the blocks 31001 to 31003 through
		// 34001 to 34003.
		case 15101:
			//스페셜 출석 뽑기 체크
			for (int i = 31001; i <= 31003; ++i)
			{
				if (HasItem(i)) ++nMissionCount;
			}
			break;

		case 15102:
			//진후루트 스페셜 뽑기 체크
			for (int i = 32001; i <= 32003; ++i)
			{
				if (HasItem(i)) ++nMissionCount;
			}
			break;

		case 15103:
			//이현루트 스페셜 뽑기 체크
			for (int i = 33001; i <= 33003; ++i)
			{
				if (HasItem(i)) ++nMissionCount;
			}
			break;

		case 15104:
			//차유성 스페셜 뽑기 체크
			for (int i = 34001; i <= 34003; ++i)
			{
				if (HasItem(i)) ++nMissionCount;
			}
			break;

		case 15105:
			//진후 해피 뽑기 체크
			if (HasItem(60003))
                ++nMissionCount;
			break;

		case 15106:
            //이현 해피 뽑기 체크
            if (HasItem(60006))
				++nMissionCount;
			break;

		case 15107:
            //유성 해피 뽑기 체크
            if (HasItem(60009))
				++nMissionCount;
			break;

		case 15108:
            //록산 해피 뽑기 체크
            if (HasItem(60012))
				++nMissionCount;
			break;

		// Adds up the four items that cases 15105 to 15108 check one at a time, so the result is 0
		// to 4.
		case 15009:
			//타임 이벤트 뽑기 체크(히로인 뽑기 다 체크)

            //진후루트 해피 체크
            if (HasItem(60003))
            {
                ++nMissionCount;
            }
            //이현 해피 체크
            if (HasItem(60006))
            {
                ++nMissionCount;
            }
            //차유성 해피 체크
            if (HasItem(60009))
            {
                ++nMissionCount;
            }
            //록산 해피 체크
            if (HasItem(60012))
            {
                ++nMissionCount;
            }
			break;

		default:
			nMissionCount = DataManager.GetInt("MISSON_" + a_nResNo + "_NOW", 0);
			break;
		}

		return nMissionCount;
	}

	/// <summary>
	/// Reads the counter, adds one, saves it at once and returns the new value, so a stored 2
	/// becomes 3.
	/// </summary>
	public int PlusMissionCount(int a_nResNo)
	{
		int nMissionCount = DataManager.GetInt("MISSON_" + a_nResNo + "_NOW", 0) + 1;

		DataManager.SetInt("MISSON_" + a_nResNo + "_NOW", nMissionCount);

		return nMissionCount;
	}

	public void ResetMissionCount(int a_nResNo)
	{
		DataManager.SetInt("MISSON_" + a_nResNo + "_NOW", 0);
	}

	public bool HasHappyEnding(int a_nHeroNo)
	{
		// Hero n maps to item 60000 + 3n, so hero 1 is 60003 and hero 4 is 60012, the same items
		// GetMissionCount counts.
		return HasItem(60000 + (a_nHeroNo * 3));
	}

	public bool HasHappyEndingAll()
	{
		// Heroes are numbered from 1, so index i checks hero i + 1, and any missing ending returns
		// false.
		for (int i = 0; i < ResManager.shared().HeroInfoItems.Length; i++)
		{
			if (!HasHappyEnding(i + 1))
				return false;
		}

		return true;
	}

	/// <summary>
	/// Reset the Save data.
	/// </summary>
	public void ResetData()
	{
		// Story
		DataManager.shared().appData.game.ResetGameData();

		// Mission Count
		for (int i = 15001; i <= 15014; ++i)
		{
			// Writes zero counters; the PlayerPrefs.DeleteAll below then removes them along with
			// every other key.
			ResetMissionCount(i);
		}

		// Save
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();

		// Memory
		nUserNo = 0;
		// After the wipe, the in-memory fields are reset and SaveData rewrites the user keys.
		// Fields not reset here, such as nUserMSGNo and nLastSelectHero, are written back with
		// their current values.
		strUserAcntID = string.Empty;
		nUserAcntType = ACCOUNT_TYPE_GUEST;
		strUserLoginKey = string.Empty;

		m_nSaveSlotCount = nDefaultSaveSlotCount;
		nUserGold = 0;
		strUserItems = string.Empty;
		saveVersion = 0;

		ResetTemporaryItem();

		// With the set null, HasItem returns false for every item and UserItems returns null until
		// the next rebuild.
		m_userItems = null;
		m_treeUserItems = null;

		SaveData();
	}
}
#endregion
