/*
 * Holds the game's save state: per-heroine progress (HeroInfo), sound and push options
 * (OptionData), and a save slot (SaveDataItem) that turns everything into XML-like tag strings
 * stored in PlayerPrefs. SaveDataItem.ToDataString first writes each field into a key/value store,
 * including every HeroInfo's own tag string, and then emits that store as kvitem nodes.
 * LoadFromDataString rebuilds the store before reading the fields back. HeroInfo also copies
 * max-scene, max-love-point and skipped-scene values to and from DataManager. Love and attraction
 * totals add bonuses from owned shop items, checked on every call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 히로인 정보.
/// </summary>
public class HeroInfo
{
	public int nHeroNo;
	public int nScene = 2;
	public int nLine = 1;
	public int nBG = 1;
	public int nBGM = 1;
	public int nHeroclothe = 0;
	/// <summary>
	/// Base love point only; the dress and substory bonuses are added when read and are never
	/// stored here.
	/// </summary>
	private int nLovePoint;
	/// <summary>
	/// Fixed at two entries; ToDataString joins them with commas and FromDataString reads back at
	/// most two.
	/// </summary>
	public int[] nHeroItem = new int[2];

	public HeroInfo(int a_nHeroNo)
	{
		Reset(a_nHeroNo);
	}

	/// <summary>
	/// 게임 리셋시 데이터 초기화
	/// </summary>
	/// <param name="a_nHeroNo">캐릭터 번호</param>
	public void Reset(int a_nHeroNo)
	{
		nHeroNo = a_nHeroNo;
		nScene = 2;
		nLine = 1;
		nBG = 1;
		nBGM = 1;
		nLovePoint = 0;
		nHeroclothe = 0;

		nHeroItem = new int[2];
	}

	/// <summary>
	/// Passing false returns only the stored base, which is the value ToDataString writes.
	/// </summary>
	public int GetLovePoint(bool a_bIncludeDressPoint = true)
	{
		int nLP = nLovePoint;
		if (a_bIncludeDressPoint)
		{
			nLP += GetLovePointByDress();
			nLP += GetLovePointBySubstory();
		}

		return nLP;
	}

	// 착용한 옷에 따른 호감도
	public int GetLovePointByDress()
	{
		int nLP = 0;
		for (int i = 0; i < ResManager.shared().DressShopItems.Length; i++)
		{
			ItemShopItem item = ResManager.shared().DressShopItems[i];
			// Counts only dress items tied to this heroine's number that the user owns.
			if (item.nHeroNo == nHeroNo && 
				DataManager.shared().appData.user.HasItem(item.nResNo))
			{
				// The nAttraction branch applies only when this heroine's number is 0; otherwise
				// each matched item adds its nLovePoint.
				nLP += (item.nHeroNo == 0) ? item.nAttraction : item.nLovePoint;					// 호감도지만 헤로인정보에는 주인공의 호감도는 없으므로 매력도로 저장되도록 한다.
			}
		}
		return nLP;
	}

	// 서브스토리 정보에 따른 호감도
	public int GetLovePointBySubstory()
	{
		int nLP = 0;
		// Heroine 1 checks item 11003 and heroine 3 checks 11023.
		int nUnlockItemNo = 11003 + (nHeroNo - 1) * 10;
		int nLPPerStory = 10;

		// nGetCount is 1, so only one item is checked and the bonus is either 0 or 10.
		for( int nGetCount = 1, i = 0; i < nGetCount; ++i )
		{
			if( DataManager.shared().appData.user.HasItem(nUnlockItemNo+i) )
			{
				nLP += nLPPerStory;
			}
		}

		return nLP;
	}

	public void AddLovePoint(int a_nLovePoint)
	{
		nLovePoint += a_nLovePoint;
	}

	public void SetLovePoint(int a_nLovePoint)
	{
		nLovePoint = a_nLovePoint;
	}

	/// <summary>
	/// Writes the base love point without the bonuses; max values and skip flags are read from
	/// DataManager, not from fields.
	/// </summary>
	public string ToDataString()
	{
		string strData = string.Empty;

		strData += "<nHeroNo>" + nHeroNo + "</nHeroNo>";
		strData += "<nScene>" + nScene + "</nScene>";
		strData += "<nLine>" + nLine + "</nLine>";
		strData += "<nBG>" + nBG + "</nBG>";
		strData += "<nBGM>" + nBGM + "</nBGM>";
		strData += "<nLovePoint>" + nLovePoint + "</nLovePoint>";

		string strItem = string.Empty;
		for (int i = 0; i < nHeroItem.Length; i++)
		{
			if (i > 0)
				strItem += ",";
			strItem += nHeroItem[i].ToString();
		}

		strData += "<nHeroItem>" + strItem + "</nHeroItem>";
		strData += "<nHeroCloth>" + nHeroclothe + "</nHeroCloth>";

		strData += "<maxscene_" + nHeroNo + ">" + DataManager.GetInt("MAX_SCENE_" + nHeroNo, 0) + "</maxscene_" + nHeroNo + ">";
		strData += "<maxlovepoint_" + nHeroNo + ">" + DataManager.GetInt("MAX_LOVEPOINT_" + nHeroNo, 0) + "</maxlovepoint_" + nHeroNo + ">";
		
		// Falls back to 100 scenes when HeroInfoItems is not loaded; otherwise nHeroNo - 1 must
		// index that array.
		int nLastScene = (ResManager.shared().HeroInfoItems == null) ? 100 : ResManager.shared().HeroInfoItems[nHeroNo - 1].nLastScene;
		for (int i = 0; i < nLastScene; i++)	// NOTE: SCENE 프로롤그 번호는 0이다.
		{
			// Index 0 maps to SKIP_SCENE_PROLOGUE_1; for heroine 2 with i = 4 the key is
			// SKIP_SCENE_2_5, written out as skipscene_2_5.
			bool bSkipped = DataManager.GetBool("SKIP_SCENE_" + ((i == 0) ? "PROLOGUE" : nHeroNo.ToString()) + "_" + (i + 1), false);
			// Only skipped scenes are written, so every emitted value is "1".
			if(!bSkipped)	continue;
			string name = "skipscene_" + nHeroNo + "_" + (i + 1);
			strData += "<" + name + ">" + ((bSkipped) ? "1" : "0") + "</" + name + ">";
		}

		return strData;
	}

	public void FromDataString(string a_strData)
	{
		// An empty string, for example a missing heroitem key, leaves all fields as they are.
		if (a_strData.Length < 1)
			return;

		// nHeroNo is parsed first because the maxscene, maxlovepoint and skipscene tag names below
		// depend on it.
		nHeroNo = HString.ParsingXml(a_strData, "nHeroNo").ToAtoi(nHeroNo);
		nScene = HString.ParsingXml(a_strData, "nScene").ToAtoi(nScene);
		nLine = HString.ParsingXml(a_strData, "nLine").ToAtoi(nLine);
		nBG = HString.ParsingXml(a_strData, "nBG").ToAtoi(nBG);
		nBGM = HString.ParsingXml(a_strData, "nBGM").ToAtoi(nBGM);
		nLovePoint = HString.ParsingXml(a_strData, "nLovePoint").ToAtoi(nLovePoint);

		string strItem = HString.ParsingXml(a_strData, "nHeroItem").ToString();
		string[] items = strItem.Split(',');
		// Recreated with two zeros; extra comma entries are ignored and missing ones stay 0.
		nHeroItem = new int[2];
		for (int i = 0; i < nHeroItem.Length; i++)
		{
			if (items.Length > i)
				nHeroItem[i] = HString.ToAtoi(items[i]);
		}

		int nMxSc = HString.ParsingXml(a_strData, "maxscene_" + nHeroNo).ToAtoi(0);
		int nMxLP = HString.ParsingXml(a_strData, "maxlovepoint_" + nHeroNo).ToAtoi(0);
		
		int nOldMxSc = DataManager.GetInt("MAX_SCENE_" + nHeroNo, 0);
		int nOldMxLP = DataManager.GetInt("MAX_LOVEPOINT_" + nHeroNo, 0);

		// Keeps the larger value, so loading an older save never lowers a recorded maximum.
		if (nMxSc > nOldMxSc) 		DataManager.SetInt("MAX_SCENE_" + nHeroNo, nMxSc);
		if (nMxLP > nOldMxLP) 	DataManager.SetInt("MAX_LOVEPOINT_" + nHeroNo, nMxLP);

		int nLastScene = (ResManager.shared().HeroInfoItems == null) ? 100 : ResManager.shared().HeroInfoItems[nHeroNo - 1].nLastScene;
		for (int i = 0; i < nLastScene; i++)	// NOTE: SCENE 프로롤그 번호는 0이다.
		{
			string name = "skipscene_" + nHeroNo + "_" + (i + 1);
			bool bSkipped = HString.ParsingXml(a_strData, name).ToAtoi(0) == 1 ? true : false;
			if (!bSkipped)		continue;	
			// Only sets flags to true; a skip flag already in DataManager is never cleared by
			// loading.
			DataManager.SetBool("SKIP_SCENE_" + ((i == 0) ? "PROLOGUE" : nHeroNo.ToString()) + "_" + (i + 1), true);
		}
		nHeroclothe = HString.ParsingXml(a_strData, "nHeroCloth").ToAtoi(0);
	}
}

/// <summary>
/// 옵션 정보.
/// </summary>
public class OptionData
{
	public float BGMVolume = 0.5f;
	public float EffectVolume = 1.0f;
	public float VoiceVolume = 1.0f;
	public bool bPushEnable = true;

    /// <summary>
    /// Reads the DataManager keys that SaveData writes, with defaults of 0.5, 1, 1 and true.
    /// </summary>
    public OptionData()
	{
		LoadData();
	}

	public void LoadData()
	{
		BGMVolume = DataManager.GetFloat("BGM_VOLUME", 0.5f);
		EffectVolume = DataManager.GetFloat("EFFECT_VOLUME", 1.0f);
		VoiceVolume = DataManager.GetFloat("VOICE_VOLUME", 1.0f);
		bPushEnable = DataManager.GetBool("PUSH_ON", true);
	}

	public void SaveData()
	{
		DataManager.SetFloat("BGM_VOLUME", BGMVolume);
		DataManager.SetFloat("EFFECT_VOLUME", EffectVolume);
		DataManager.SetFloat("VOICE_VOLUME", VoiceVolume);
		DataManager.SetBool("PUSH_ON", bPushEnable);
	}
}

/// <summary>
/// One save slot whose fields are stored as string key/values and kept in PlayerPrefs under
/// SAVE_GAME_DATA.
/// </summary>
public class SaveDataItem
{
	private bool DEBUG_MODE = false;

	public int nItemIndex;	
	public string strPlayerName = string.Empty;
	public string strPlayerLastName = string.Empty;

	public int nHeroIndex = 1;
	/// <summary>
	/// Indexed by hero number minus 1 and filled in the constructor.
	/// </summary>
	public HeroInfo[] HeroInfos = new HeroInfo[DataManager.HERO_COUNT];

	private int nAttractionPoint;

	public int nReplay = 1;
	public int nReLovePoint = 0;
	public int nReHeroIndex = 0;
	public bool isReplay;

	public int[] nPlayerItem = new int[1];

	public string strDate = string.Empty;

	public bool bPrologue = true;

	public bool bHeroSelected = false;

	/// <summary>
	/// While this is set, SaveData and LoadData return false without touching PlayerPrefs.
	/// </summary>
	public SubStoryInfoItem subStoryItem = null;
	
    /// <summary>
    /// The list and the dictionary hold the same entries: the list keeps output order and the
    /// dictionary serves lookups. SetKeyValue updates both.
    /// </summary>
    public List<KeyValueData> ltKeyValueData = new List<KeyValueData>();
	public Dictionary<string, KeyValueData> dicKeyValueData = new Dictionary<string, KeyValueData>();

	public SaveDataItem()
	{
		for (int i = 0; i < HeroInfos.Length; i++)
		{
			HeroInfos[i] = new HeroInfo(i +1);
		}
	}

	/// <summary>
	/// Numbers below 1 give 0; callers must keep a_nHeroNo at most HERO_COUNT.
	/// </summary>
	public int GetLovePoint(int a_nHeroNo, bool a_bIncludeDressPoint = true)
	{
		if (a_nHeroNo < 1)
			return 0;

		return HeroInfos[a_nHeroNo - 1].GetLovePoint(a_bIncludeDressPoint);
	}

	// 착용한 옷에 따른 호감도
	public int GetLovePointByDress(int a_nHeroNo)
	{
		if (a_nHeroNo < 1)
			return 0;

		return HeroInfos[a_nHeroNo - 1].GetLovePointByDress();
	}

	public int GetLovePointBySubstory(int a_nHeroNo)
	{
		if (a_nHeroNo < 1)
			return 0;

		return HeroInfos[a_nHeroNo - 1].GetLovePointBySubstory();
	}

	public void AddLovePoint(int a_nHeroNo, int a_nLovePoint)
	{
		if (a_nHeroNo < 1)
			return;

		HeroInfos[a_nHeroNo - 1].AddLovePoint(a_nLovePoint);
	}

	public void SetLovePoint(int a_nHeroNo, int a_nLovePoint)
	{
		if (a_nHeroNo < 1)
			return;

		HeroInfos[a_nHeroNo - 1].SetLovePoint(a_nLovePoint);
	}

	// 착용한 옷에 따른 매력도
	public int GetAtrractionPoint(bool a_bIncludeDressPoint = true)
	{
		int nAP = nAttractionPoint;

		if (a_bIncludeDressPoint)
		{
			// NOTE: 매력도는 차후 재생될 관계로 읽어들을때마다 체크하도록 한다.
			for (int i = 0; i < ResManager.shared().DressShopItems.Length; i++)
			{
				ItemShopItem item = ResManager.shared().DressShopItems[i];
				if (item.nHeroNo == 0 && DataManager.shared().appData.user.HasItem(item.nResNo))
				{
					nAP += (item.nHeroNo == 0) ? item.nAttraction : item.nLovePoint;					// 호감도지만 헤로인정보에는 주인공의 호감도는 없으므로 매력도로 저장되도록 한다.
				}
			}
		}
		return nAP;
	}

	public void SetAtrractionPoint(int a_nAttractionPoint)
	{
		nAttractionPoint = a_nAttractionPoint;
	}

	/// <summary>
	/// A valid hero number resets only that heroine; -1 or any out-of-range number resets all of
	/// them and clears the player item. Either way it ends with a local-only save.
	/// </summary>
	public void ResetGameData(int a_nHeroNo = -1)
	{
		if (a_nHeroNo > 0 && a_nHeroNo <= HeroInfos.Length)
		{
			HeroInfos[a_nHeroNo - 1].Reset(a_nHeroNo);
		}
		else
		{
			for (int i = 0; i < HeroInfos.Length; i++)
				HeroInfos[i].Reset(i + 1);

			nPlayerItem[0] = 0;
		}

		SaveData();
	}

	/// <summary>
	/// Stamps the date as yyyy.MM.dd before writing. With isServer, saveVersion rises even when
	/// offline, but the report is sent only when connected.
	/// </summary>
	public bool SaveData(bool isServer = false)
	{
		if (subStoryItem != null)
			return false;

		strDate = System.DateTime.Now.ToString("yyyy.MM.dd");

		string strData = ToDataString();
		PlayerPrefs.SetString("SAVE_GAME_DATA", strData);
		PlayerPrefs.Save();
		if (DEBUG_MODE)	Debug.Log("SaveData => " + strData);

		if (isServer)
		{
			DataManager.AppData data = DataManager.shared().appData;

			++data.user.saveVersion;
			if (HUtil.IsConnectedInternet() && isServer)
			{
				data.server.ReportGameData(data.user.nUserNo, null);
			}

			if (DEBUG_MODE)	Debug.Log("Save");
		}

		return true;
	}

	public bool LoadData()
	{
		if (subStoryItem != null)
			return false;

		string strData = PlayerPrefs.GetString("SAVE_GAME_DATA");
		if (strData.Length < 1)
			return false;

		LoadFromDataString(strData);
		if (DEBUG_MODE)	Debug.Log("LoadData => " + strData);
		return true;
	}

	/// <summary>
	/// Uses a_bSave false because SaveData calls this method, and saving from here would recurse.
	/// Keys left over from an earlier load are written out again too.
	/// </summary>
	public string ToDataString()
	{
		SetInt("idx", nItemIndex, false);
		SetString("pnm", strPlayerName, false);
		SetString("plnm", strPlayerLastName, false);
		SetInt("hidx", nHeroIndex, false);
		SetInt("apt", nAttractionPoint, false);
		SetString("date", strDate, false);
		SetBool("prologue", bPrologue, false);
		SetBool("heroselected", bHeroSelected, false);

		for (int i = 0; i < nPlayerItem.Length; i++)
			SetInt("pitm" + i, nPlayerItem[i], false);

		for (int i = 0; i < HeroInfos.Length; i++)
			SetString("heroitem" + i, HeroInfos[i].ToDataString(), false);

		string strData = string.Empty;

		string strKVData = string.Empty;
		for (int i = 0; i < ltKeyValueData.Count; i++)
		{
			strKVData += "<kvitem>";
			strKVData += "<k>" + ltKeyValueData[i].strKey + "</k>";
			strKVData += "<v>" + ltKeyValueData[i].strValue + "</v>";
			strKVData += "</kvitem>";
		}
		strData += "<keyvaluedata>" + strKVData + "</keyvaluedata>";

		return strData;
	}

	/// <summary>
	/// Both collections are cleared first. A duplicated key in the data makes Dictionary.Add throw.
	/// </summary>
	public void LoadFromDataString(string a_strData)
	{
		ltKeyValueData.Clear();
		dicKeyValueData.Clear();
		string strKVData = HString.ParsingXml(a_strData, "keyvaluedata").ToString();

		List<HString> ltKVDatas = HString.ParsingXmlAllNodes(strKVData, "kvitem");
		for (int i = 0; i < ltKVDatas.Count; i++)
		{
			KeyValueData newData = new KeyValueData();
			newData.strKey = ltKVDatas[i].ParsingXml("k").ToString();
			newData.strValue = ltKVDatas[i].ParsingXml("v").ToString();
			ltKeyValueData.Add(newData);
			dicKeyValueData.Add(newData.strKey, newData);
		}

		nItemIndex = GetInt("idx", nItemIndex);
		strPlayerName = GetString("pnm", strPlayerName);
		strPlayerLastName = GetString("plnm", strPlayerLastName);
		nHeroIndex = GetInt("hidx", nHeroIndex);
		nAttractionPoint = GetInt("apt", nAttractionPoint);
		strDate = GetString("date", strDate);
		bPrologue = GetBool("prologue", bPrologue);
		bHeroSelected = GetBool("heroselected", bHeroSelected);

		// An out-of-range heroine index becomes 1.
		nHeroIndex = (nHeroIndex < 1 || nHeroIndex > DataManager.HERO_COUNT) ? 1 : nHeroIndex;

		for (int i = 0; i < nPlayerItem.Length; i++)
			nPlayerItem[i] = GetInt("pitm" + i, nPlayerItem[i]);

		// The array is new, so every entry is null and a fresh HeroInfo is built before its data
		// is applied.
		HeroInfos = new HeroInfo[DataManager.HERO_COUNT];
		for (int i = 0; i < HeroInfos.Length; i++)
		{
			if (HeroInfos[i] == null)
				HeroInfos[i] = new HeroInfo(i + 1);
			string heroitem = GetString("heroitem" + i);
			HeroInfos[i].FromDataString(heroitem);
		}
	}

	/// <summary>
	/// For example, the keyword "pitm" matches "pitm0". The loop runs backwards because each update
	/// moves an entry to the end of the list, and the moved entry is then not visited again. An
	/// empty value deletes the matched keys.
	/// </summary>
	public void SetKeyValueIncludeKeyword(string a_strKeyword, string a_strValue, bool a_bSave = true)
	{
		for (int i = ltKeyValueData.Count - 1; i >= 0; i--)
		{
			if (ltKeyValueData[i].strKey.IndexOf(a_strKeyword) >= 0)
				SetKeyValue(ltKeyValueData[i].strKey, a_strValue, false);
		}
		if (a_bSave)
			SaveData();
	}

	/// <summary>
	/// An update removes the old entry and appends a new one, so a changed key moves to the end of
	/// the list. An empty value only deletes.
	/// </summary>
	void SetKeyValue(string a_strKey, string a_strValue, bool a_bSave = true)
	{
		if (dicKeyValueData.ContainsKey(a_strKey))
		{
			for (int i = 0; i < ltKeyValueData.Count; i++)
			{
				if (ltKeyValueData[i].strKey.CompareTo(a_strKey) == 0)
				{
					ltKeyValueData.Remove(ltKeyValueData[i]);
					break;
				}
			}
			dicKeyValueData.Remove(a_strKey);
		}

		if (a_strValue.Length > 0)
		{
			KeyValueData newData = new KeyValueData(a_strKey, a_strValue);
			ltKeyValueData.Add(newData);
			dicKeyValueData.Add(a_strKey, newData);
		}

		if (a_bSave)
			SaveData();
	}

	string GetKeyValue(string a_strKey, string a_strDefault = "")
	{
		if (dicKeyValueData.ContainsKey(a_strKey))
			return dicKeyValueData[a_strKey].strValue;

		return a_strDefault;
	}

	public void ResetData()
	{
	}

	public void SetString(string a_strKey, string a_strValue, bool a_bSave = true)
	{
		SetKeyValue(a_strKey, a_strValue, a_bSave);
	}

	public string GetString(string a_strKey, string a_strDefaultValue = "")
	{
		if (dicKeyValueData.ContainsKey(a_strKey))
			return dicKeyValueData[a_strKey].strValue;
		return a_strDefaultValue;
	}

	/// <summary>
	/// Values are stored as text: ints and floats through ToString, and bools as "1" or "0".
	/// </summary>
	public void SetInt(string a_strKey, int a_nValue, bool a_bSave = true)
	{
		SetKeyValue(a_strKey, a_nValue.ToString(), a_bSave);
	}

	public int GetInt(string a_strKey, int a_nDefaultValue = 0)
	{
		if (dicKeyValueData.ContainsKey(a_strKey))
			return HString.ToAtoi(dicKeyValueData[a_strKey].strValue);
		return a_nDefaultValue;
	}

	public void SetFloat(string a_strKey, float a_fValue, bool a_bSave = true)
	{
		SetKeyValue(a_strKey, a_fValue.ToString(), a_bSave);
	}

	public float GetFloat(string a_strKey, float a_fDefaultValue = 0)
	{
		if (dicKeyValueData.ContainsKey(a_strKey))
			return HString.ToAtof(dicKeyValueData[a_strKey].strValue);
		return a_fDefaultValue;
	}

	public void SetBool(string a_strKey, bool a_bValue, bool a_bSave = true)
	{
		SetKeyValue(a_strKey, (a_bValue) ? "1" : "0", a_bSave);
	}

	/// <summary>
	/// Any stored value other than 1 reads as false.
	/// </summary>
	public bool GetBool(string a_strKey, bool a_bDefaultValue = false)
	{
		if (dicKeyValueData.ContainsKey(a_strKey))
			return (HString.ToAtoi(dicKeyValueData[a_strKey].strValue) == 1) ? true : false;
		return a_bDefaultValue;
	}

	// inner class
	public class KeyValueData
	{
		public string strKey = string.Empty;
		public string strValue = string.Empty;

		public KeyValueData()
		{ }

		public KeyValueData(string a_strKey, string a_strValue)
		{
			strKey = a_strKey;
			strValue = a_strValue;
		}
	}
}
