using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System;


public class ResManager : MonoBehaviour
{
	public static bool DEBUG_MODE = false;
	
	public delegate void CallbackFuncInit(int nRcode, System.Object a_obj);
	public delegate void CallbackFuncCheckFileList(int a_nResult);
	
	public delegate void CallbackFuncSprite(LoadSpriteItem a_sprite, LoadSpriteItem.LoadSpriteItemCallback a_cbInfo);
	public delegate void CallbackFuncAudioClip(LoadAudioClipItem a_item, LoadAudioClipItem.LoadAudioClipCallback a_cbInfo);
	public delegate void CallbackFuncAssetBundle (LoadItem a_loadItem, AssetBundleRequest a_asset);
	public delegate void CallbackFuncVoid();
	
	public class LoadItem
	{
		public byte[] bytes;
		public string strResourceName = string.Empty;
		
		public string strCacheFilePath = string.Empty;
		
		public int nItemType;
	}
	
	public class LoadSpriteItem : LoadItem
	{
		public Sprite sprite;
		public long lMemSize;
		public int nUseLine;
		public int nLayerOrder;
			
		
		public bool bLoadSuccess;
		
		public string strResourceRelPath = string.Empty;
		public Rect rcPos = new Rect();
		public Vector3 vtScale = Vector3.one;
		
		public class LoadSpriteItemCallback
		{
			public LoadSpriteItemCallback(System.Object a_objArg, int a_nIntArg, CallbackFuncSprite a_cb)
			{
				objArg = a_objArg;
				nIntArg = a_nIntArg;
				callback = a_cb;
			}
			
			public System.Object objArg;
			public int nIntArg;
			public CallbackFuncSprite callback;
		}

		public List<LoadSpriteItemCallback> ltCallback = new List<LoadSpriteItemCallback>();
		
		public LoadSpriteItem()
		{
			nItemType = 0;
		}
	}
	
	public class LoadAudioClipItem : LoadItem
	{
		public AudioClip audioClip;
		public long lFileSize;
		public int nUseLine;
		
		public string strFilePath = string.Empty;
		public string strTmpFilePath = string.Empty;
		
		public class LoadAudioClipCallback
		{
			public LoadAudioClipCallback(CallbackFuncAudioClip a_cb, System.Object a_objArg, int a_nIntArg, 
			                             SoundManager.CallbackFunc a_cbPlayEnd = null, float a_fPlayEndDelay = 0f, System.Object a_objPlayEndArg = null)
			{
				objArg = a_objArg;
				nIntArg = a_nIntArg;
				callback = a_cb;
				
				callbackPlayEnd = a_cbPlayEnd;
				callbackPlayEndDelay = a_fPlayEndDelay;
				callbackPlayEndArg = a_objPlayEndArg;
			}
			
			public System.Object objArg;
			public int nIntArg;
			public CallbackFuncAudioClip callback;
			public SoundManager.CallbackFunc callbackPlayEnd;
			public float callbackPlayEndDelay;
			public System.Object callbackPlayEndArg;
		}
		
		public List<LoadAudioClipCallback> ltCallback = new List<LoadAudioClipCallback>();
		
		public LoadAudioClipItem()
		{
			nItemType = 1;
		}
	}
	
	public class CustomWebServerSendItem
	{
		public string strName;
		public byte[] bytes;
		public bool bRemoveAfterUse = true;
	};

	private Sprite m_emptySprite = null;
	public Sprite EmptySprite
	{
		get
		{
			if(m_emptySprite == null)
				m_emptySprite = HUtil.GetEmptySprite();

			return m_emptySprite;		
		}
	}

	HDecTree m_treeResItems = new HDecTree();
	List<ResItem> m_ltResInfoItems = new List<ResItem>();
#region product_variables
	List<IabInfoItem> m_iabInfoItems = null;
	List<NewsFeedDataItem> m_ltAllNewsFeeds = null;
	List<NewsFeedDataItem>[] m_ltNewsFeeds = null;
	List<DocumentDataItem>[] m_ltDocuments = null;
	
	AppInfoDBItem m_dbAppInfo = null;
	EventBannerItem[] m_eventBannerItems = null;
	
	HeroInfoItem[] m_heroInfoItems = null;
	SubStoryInfoItem[] m_subStoryInfoItems = null;
	ItemShopItem[] m_dressShopItems = null;
	IllustItem[] m_illustItems = null;
	HintItem[] m_hintItems = null;
	IlluAnswer[] m_illustAnswerItems = null;
	CheckEndingItem[] m_checkEndingItems = null;
	EpisodeTextItem[] m_episodeTextItems = null;
	InGameCallItem[] m_ingameCallItems = null;
	InGameCallItem[] m_ingameMessageItems = null;
	PromotionPopupItem[] m_promotionPopupItems = null;
	ScenePromotionItem[] m_scenePromotionItems = null;

	public EventBannerItem[] EventBannerItems
	{
		get{ return m_eventBannerItems;}
	}

	public HeroInfoItem[] HeroInfoItems
	{
		get{ return m_heroInfoItems;}
	}
	
	public List<IabInfoItem> IabInfoItems
	{
		get
		{
			if(m_iabInfoItems == null)
			{
				int nIntIabType = 10;
				m_iabInfoItems = new List<IabInfoItem>();
				List<AppValues.ResItem> ltResItems = m_appData.appValue.GetResItems("Iab");
				
				for(int i=0; i<ltResItems.Count; i++)
				{
					IabInfoItem item = new IabInfoItem();
					item.FromResItem(ltResItems[i]);
					if(m_treeResItems.Get(item.nResNo) != null)
					{
						Debug.Log("already exist res no => " + item.nResNo);
						continue;
					}
					
					if(item.nType != nIntIabType)
						continue;
					m_iabInfoItems.Add(item);
					m_treeResItems.Set(item, item.nResNo);
				}
				
				ltResItems = m_appData.appValue.GetResItems("Iabs");
				for(int i=0; i<ltResItems.Count; i++)
				{
					List<HString> lt = HString.ParsingXmlAllNodes(ltResItems[i].strParams, "item", 0);
					for(int j=0; j<lt.Count; j++)
					{
						IabInfoItem item = new IabInfoItem();
						item.FromDataString(lt[j].ToString());
						if(m_treeResItems.Get(item.nResNo) != null)
						{
							Debug.Log("already exist res no => " + item.nResNo);
							continue;
						}
						
						if(item.nType != nIntIabType)
							continue;
						m_iabInfoItems.Add(item);
						m_treeResItems.Set(item, item.nResNo);
					}
				}
			}
			return m_iabInfoItems;
		}
	}

	public SubStoryInfoItem[] SubStoryInfoItems
	{
		get{ return m_subStoryInfoItems;}
	}
	
	public ItemShopItem[] DressShopItems
	{
		get{ return m_dressShopItems;}
	}

	public IllustItem[] IllustItems
	{
		get{ return m_illustItems;}
	}
	
	public HintItem[] HintItems
	{
		get{ return m_hintItems;}
	}
	
	public IlluAnswer[] IllustAnswerItems
	{
		get{ return m_illustAnswerItems;}
	}
	
	public CheckEndingItem[] CheckEndingItems
	{
		get{ return m_checkEndingItems;}
	}
	
	public EpisodeTextItem[] EpisodeTextItems
	{
		get{ return m_episodeTextItems;}
	}

	public InGameCallItem[] InGameCallItems
	{
		get{ return m_ingameCallItems;}
	}
	
	public InGameCallItem[] InGameMessageItems
	{
		get{ return m_ingameMessageItems;}
	}

	public PromotionPopupItem[] PromotionPopupItems
	{
		get{ return m_promotionPopupItems;}
	}
	
	public ScenePromotionItem[] ScenePromotionItems
	{
		get{ return m_scenePromotionItems;}
	}

	public List<NewsFeedDataItem>[] NewsFeedItems
	{
		get
		{
			CheckNewsFeeds();
			return m_ltNewsFeeds;
		}
	}
	
	public List<NewsFeedDataItem> AllNewsFeedItems
	{
		get
		{
			CheckNewsFeeds();
			return m_ltAllNewsFeeds;
		}
	}
	
	void CheckNewsFeeds()
	{
		if(m_ltAllNewsFeeds == null || m_ltNewsFeeds == null)
		{
			List<HString.SearchXmlItem> ltSI = HString.SearchXmlAllNodes(DataManager.shared().appData.appValue.OriginAppData, "FEED_");
			
			m_ltAllNewsFeeds = new List<NewsFeedDataItem>();
			m_ltNewsFeeds = new List<NewsFeedDataItem>[m_appData.game.HeroInfos.Length];
			for(int i = 0; i < m_ltNewsFeeds.Length; i++)
			{
				m_ltNewsFeeds[i] = new List<NewsFeedDataItem>();
			}
			
			string strText = LoadText("newsfeed") ?? string.Empty;
			strText = strText.Replace("&lt;", "<");
			strText = strText.Replace("&gt;", ">");
			strText = strText.Replace("&amp;", "&");
			List<HString> ltHStr = HString.ParsingXmlAllNodes(strText, "item", 0);
			for(int i = 0; i < ltHStr.Count; i++)
			{
				NewsFeedDataItem item = new NewsFeedDataItem();
				item.FromDataString(ltHStr[i].ToString());
				m_ltNewsFeeds[item.nHeroNo - 1].Add(item);
				m_ltAllNewsFeeds.Add(item);

				string strKeyTC = "FEED_TWEET_COUNT_" + item.nResNo + "-" + item.nLine;
				string strKeyLC = "FEED_LIKE_COUNT_" + item.nResNo + "-" + item.nLine;
				for(int j = 0; j < ltSI.Count; j++)
				{
					HString.SearchXmlItem si = ltSI[j];
					if(strKeyTC.CompareTo(si.strKey) == 0)
					{
						item.nRetweetCount = HString.ToAtoi(si.strValue);
					}
					if(strKeyLC.CompareTo(si.strKey) == 0)
					{
						item.nLikeCount = HString.ToAtoi(si.strValue);
					}
				}
			}
		}
	}

	public List<DocumentDataItem> GetDocumentItems(int a_nHeroNo)
	{
		int nHeroNo = a_nHeroNo - 1;
		if(m_ltDocuments == null)
		{
			m_ltDocuments = new List<DocumentDataItem>[m_appData.game.HeroInfos.Length];
		}
		
		if(nHeroNo < 0 || nHeroNo >= m_appData.game.HeroInfos.Length)
		{
			return null;
		}
		
		if(m_ltDocuments[nHeroNo] == null)
		{
			m_ltDocuments[nHeroNo] = new List<DocumentDataItem>();
			
			string strText = LoadText("board-" + (nHeroNo + 1)) ?? string.Empty;
			strText = strText.Replace("&lt;", "<");
			strText = strText.Replace("&gt;", ">");
			strText = strText.Replace("&amp;", "&");
			List<DocumentDataParsingItem> ltDataParsing = new List<DocumentDataParsingItem>();
			List<HString> ltHStr = HString.ParsingXmlAllNodes(strText, "item", 0);
			
			for(int i = 0; i < ltHStr.Count; i++)
			{
				DocumentDataParsingItem item = new DocumentDataParsingItem();
				item.FromDataString(ltHStr[i].ToString());
				ltDataParsing.Add(item);
			}
			
			for(int i = 0; i < ltDataParsing.Count; i++)
			{
				DocumentDataParsingItem item = ltDataParsing[i];
				DocumentDataItem docuItem = null;
				if(item.nResNo > 0)
				{
					for(int j = 0; j < m_ltDocuments[nHeroNo].Count; j++)
					{
						if(m_ltDocuments[nHeroNo][j].nResNo == item.nResNo)
						{
							docuItem = m_ltDocuments[nHeroNo][j];
							break;
						}
					}
				}
				
				if(docuItem == null)
				{
					docuItem = new DocumentDataItem();
					docuItem.nResNo = item.nResNo;
					m_ltDocuments[nHeroNo].Add(docuItem);
				}
				
				switch(item.strType.Replace(" ", string.Empty))
				{
				case "공지":
					docuItem.nType = 1;
					docuItem.strComment += item.strComment;
					break;
				case "불판제목":
					docuItem.nType = 0;
					docuItem.strTitle = item.strComment;
					docuItem.strWriter = item.strWriter;
					docuItem.strTime = item.strTime;
					docuItem.nViewCount = item.nViewCount;
					docuItem.nCheckScene = item.nScene;
					break;
				case "불판내용":
					docuItem.nType = 0;
					if(docuItem.strComment.Length > 0)
					{
						docuItem.strComment = docuItem.strComment + "\n\n" + item.strComment;
					}
					else
					{
						docuItem.strComment += item.strComment;
					}
					break;
				default :
					if(item.nReplyNo > 0)
					{
						DocumentDataItem docuReplyItem = new DocumentDataItem();
						docuReplyItem.nResNo = item.nResNo;
						if(item.strComment.IndexOf("∟") == 0)
						{
							item.strComment = item.strComment.Replace("∟", string.Empty);
							docuReplyItem.nType = 11;
						}
						else
						{
							docuReplyItem.nType = 10;
						}
						docuReplyItem.strComment = item.strComment;
						docuReplyItem.strWriter = item.strWriter;
						docuReplyItem.strTime = item.strTime;
						docuItem.ltReply.Add(docuReplyItem);
					}
					break;
				}
			}
		}
		return m_ltDocuments[nHeroNo];
	}
#endregion

	public AppInfoDBItem AppInfoDB
	{
		get
		{
			return m_dbAppInfo;
		}
	}
	
	#region shared_instance
	private static ResManager m_instance = null;
	private static GameObject m_container = null;
	
	public static ResManager shared()
	{
		if(m_instance == null)
		{
			m_container = new GameObject ();
			m_container.name = "ResManager";
			m_instance = m_container.AddComponent(typeof(ResManager)) as ResManager;
		}
		return m_instance;
	}
	#endregion
	
	HAsyncDownloader m_asyncDownloader = null;
	DataManager.AppData m_appData = null;
	
	string m_strResDirName = "Binary/";
	string m_strTmpDirName = "Temp/";
	string m_strCacheDirName = ".Caches/";
	
	string m_strAppDirPath = string.Empty;
	string m_strResDirPath = string.Empty;
	string m_strTmpDirPath = string.Empty;
	string m_strCacheDirPath = string.Empty;
	
	int m_nResFileItemsTotalCount = 1000;
	
	void Awake()
	{
		m_appData = DataManager.shared().appData;
		m_appData.resManager = this;

		m_strAppDirPath = Application.persistentDataPath + "/";
		m_strResDirPath = m_strAppDirPath + m_strResDirName;
		m_strTmpDirPath = m_strAppDirPath + m_strTmpDirName;
		m_strCacheDirPath = m_strAppDirPath + m_strCacheDirName;
		
		if(DEBUG_MODE)
		{
			Debug.Log(m_strResDirPath);
		}

		if(!Directory.Exists(m_strResDirPath))
		{
			Directory.CreateDirectory(m_strResDirPath);
		}
		
		if(!Directory.Exists(m_strTmpDirPath))
		{
			Directory.CreateDirectory(m_strTmpDirPath);
		}
		
		if(!Directory.Exists(m_strCacheDirPath))
		{
			Directory.CreateDirectory(m_strCacheDirPath);
		}

		ClearCache();
	}
	
	CallbackFuncInit m_cbInit = null;
	bool m_bParsingResInfoSuccess = false;
	
	HttpListener m_listener = null;

	public string GetAppHomeDirPath()
	{
		return m_strAppDirPath;	
	}
	
	public string LoadText(string a_strResourceName)
	{
		if(DEBUG_MODE)
			Debug.Log("LoadText => " + a_strResourceName);

		string strResName = a_strResourceName;
		string strConvURL = m_appData.appValue.GetFileUrl(strResName);
		if(strConvURL.Length > 0)
		{
			strResName = strConvURL;
			Debug.Log("ResName Converted : " + a_strResourceName + " => " + strResName);
		}
		
		string strText = null;
		if(strResName.Contains("://"))
		{
			LoadItem item = new LoadItem();
			item.strResourceName = strResName;

			item = OnDownloadLoadItem(item);
			if(item.bytes != null && item.bytes.Length > 0)
				strText = UTF8Encoding.UTF8.GetString(item.bytes);
		}
		else
		{
			strText = GetAssetbundleText(a_strResourceName);
		}
		return strText;
	}
	
	int m_nResinfoFailedCount = 0;
	public void Init(CallbackFuncInit a_cb)
	{
		m_cbInit = a_cb;
		m_bParsingResInfoSuccess = false;
		m_bAssetBundleChecked = false;

		m_treeResItems.Clear();
		m_ltResInfoItems.Clear();
		
		m_ltSpriteCache.Clear();
		m_ltAudioClipCache.Clear();

		bool bOverwrite = DataManager.GetBool("OVERWRITE_RES_INFO", false);
		string strFileCachePath = HUtil.MD5(m_appData.appValue.strResInfoUrl);
		StartCoroutine("SetAssetBundle");
		HDownloadManager.DownloadFileFromURL (m_appData.appValue.strResInfoUrl, OnReceiveResInfo, 0, bOverwrite, strFileCachePath, m_strResDirName);
	}
	
	private List<LoadSpriteItem> m_ltSpriteCache = new List<LoadSpriteItem>();
	private List<LoadSpriteItem> m_ltPreparingSprites = new List<LoadSpriteItem>();

	public int GetPreparingCacheCount()
	{
		return m_ltPreparingAudioClips.Count + m_ltPreparingSprites.Count;
	}
	
	void AddSpriteCache(LoadSpriteItem a_item)
	{
		if(a_item == null || !a_item.bLoadSuccess)
			return;
		
		bool bAdded = false;
		lock(m_ltSpriteCache)
		{
			for(int i = 0; i < m_ltSpriteCache.Count; i++)
			{
				if(a_item.nUseLine <= m_ltSpriteCache[i].nUseLine)
				{
					m_ltSpriteCache.Insert(i, a_item);
					bAdded = true;
					break;
				}
			}
			if(!bAdded)
				m_ltSpriteCache.Add(a_item);
		}

		RefreshSpriteCache();
	}
	
	LoadSpriteItem GetSpriteCache(string a_strResourceName)
	{
		string strResName = a_strResourceName;
		string strConvURL = m_appData.appValue.GetFileUrl(strResName);
		if(strConvURL.Length > 0)
		{
			strResName = strConvURL;
			Debug.Log("ResName Converted : " + a_strResourceName + " => " + strResName);
		}

		LoadSpriteItem foundItem = null;
		lock(m_ltSpriteCache)
		{
			for(int i = 0; i < m_ltSpriteCache.Count; i++)
			{
				if(m_ltSpriteCache[i].strResourceName.CompareTo(strResName) == 0)
				{
					foundItem = m_ltSpriteCache[i];
					break;
				}
			}
		}
		return foundItem;
	}
	
	void ClearSpriteCache()
	{
		lock(m_ltSpriteCache)
		{
			m_ltSpriteCache.Clear();
		}
	}
	
	long RefreshSpriteCache()
	{
		long lMemSize = 0;
		lock(m_ltSpriteCache)
		{
			for(int i = 0; i < m_ltSpriteCache.Count; i++)
			{
				LoadSpriteItem item = m_ltSpriteCache[i];
				if(item.nUseLine < 1)
				{
					if(item.nUseLine == 0)
						lMemSize += item.lMemSize;
					else
					{
						m_ltSpriteCache.Remove(item);
						i--;
						continue;
					}
				}
				else if(lMemSize + item.lMemSize > m_appData.appValue.lSpriteCacheSize)
				{
					m_ltSpriteCache.Remove(item);
					i--;
				}
				else
				{
					lMemSize += item.lMemSize;
				}
			}
		}
		
		return lMemSize;
	}
	
	public long GetSpriteCacheSize()
	{
		long lMemSize = 0;
		lock(m_ltPreparingSprites)
		{
			for(int i = 0; i < m_ltPreparingSprites.Count; i++)
			{
				lMemSize += m_ltPreparingSprites[i].lMemSize;
			}
		}
		
		lock(m_ltSpriteCache)
		{
			for(int i = 0; i < m_ltSpriteCache.Count; i++)
			{
				LoadSpriteItem item = m_ltSpriteCache[i];
				lMemSize += item.lMemSize;
			}
		}
		return lMemSize;
	}

	bool CouldInsertSpriteCache(LoadSpriteItem a_item)
	{
		if(a_item == null)
			return false;

		if(a_item.nUseLine == 0 || m_ltSpriteCache.Count < 1)
			return true;
		
		int nCacheInsertPos = -1;
		long lCacheMemSize = 0L;

		lock(m_ltPreparingSprites)
		{
			for(int i = 0; i < m_ltPreparingSprites.Count; i++)
			{
				lCacheMemSize += m_ltPreparingSprites[i].lMemSize * (10L);
			}
		}
		
		lock(m_ltSpriteCache)
		{
			for(int i = 0; i < m_ltSpriteCache.Count; i++)
			{
				LoadSpriteItem item = m_ltSpriteCache[i];
				
				// 사용하지 않는 리소스는 무시한다.
				if(item.nUseLine < 0)
					continue;
				
				// 현재 캐시 메모리 크기를 조사해서 사용량을 초과했다면 중지해 처리한다.
				if(lCacheMemSize > m_appData.appValue.lSpriteCacheSize)
					break;
				
				// 우선 순위에 의해서 캐싱 순서를 결정해 둔다.
				// 우선 순위가 높은 리소스일수록 캐시 목록의 후위에 존재하게 된다.
				if(a_item.nUseLine <= item.nUseLine && nCacheInsertPos < 0)
					nCacheInsertPos = i;
				
				// 캐시 메모리 크기 정보 갱신
				lCacheMemSize += item.lMemSize;
			}
			
			// 캐시 메모리 공간이 부족하지 않다면 가장 마지막 위치로 아이템을 밀어 넣는다.
			if(lCacheMemSize < m_appData.appValue.lSpriteCacheSize)
				nCacheInsertPos = m_ltSpriteCache.Count;
		}
		
		return nCacheInsertPos >= 0 ? true : false;
	}

	public LoadSpriteItem PrepareSprite(string a_strResourceName, CallbackFuncSprite a_cb, System.Object a_objArg = null, int a_nIntArg = 0, int a_nUseLine = 0)
	{
		if(m_appData.appValue.lSpriteCacheSize < 1 && a_nUseLine != 0)
			return null;

		string strResName = a_strResourceName;
		string strConvURL = m_appData.appValue.GetFileUrl(strResName);
		if(strConvURL.Length > 0)
		{
			strResName = strConvURL;
			Debug.Log("ResName Converted : " + a_strResourceName + " => " + strResName);
		}
		
		LoadSpriteItem preparingItem = null;
		
		lock(m_ltPreparingSprites)
		{
			for(int i = 0; i < m_ltPreparingSprites.Count; i++)
			{
				if(m_ltPreparingSprites[i].strResourceName.CompareTo(strResName) == 0)
				{
					preparingItem = m_ltPreparingSprites[i];
					break;
				}
			}
		}

		if(preparingItem != null)
		{
			if(a_nUseLine > preparingItem.nUseLine)
				preparingItem.nUseLine = a_nUseLine;
			if(a_cb != null)
				preparingItem.ltCallback.Add(new LoadSpriteItem.LoadSpriteItemCallback(a_objArg, a_nIntArg, a_cb));
			
			return preparingItem;
		}
	
		LoadSpriteItem item = GetSpriteCache(strResName);
		if(item != null)
		{
			if(a_cb == null)
				return item;
			
			if(a_nUseLine > item.nUseLine)
				item.nUseLine = a_nUseLine;
			
			if(item.nUseLine == 0)
				item.nUseLine = -1;
		
			if(a_cb != null)
				item.ltCallback.Add(new LoadSpriteItem.LoadSpriteItemCallback(a_objArg, a_nIntArg, a_cb));
			
			HProcManager.RunOnMainThread(OnProcLoadSpriteCallbackOnMainThread, item);
			return item;
		}
		
		item = new LoadSpriteItem();
		item.strResourceName = strResName;
		item.nUseLine = a_nUseLine;

		if(!CouldInsertSpriteCache(item))
		{
			if(DEBUG_MODE)
				Debug.Log("Sprite Cache is full => cache count = " + (m_ltPreparingSprites.Count + m_ltSpriteCache.Count));
				
			return null;
		}

		if(a_cb != null)
			item.ltCallback.Add(new LoadSpriteItem.LoadSpriteItemCallback(a_objArg, a_nIntArg, a_cb));
		
		lock(m_ltPreparingSprites)
		{
			m_ltPreparingSprites.Add(item);
		}
		
		if(item.strResourceName.Contains("://"))
		{
			HProcManager.RunInThread (OnLoadSpriteOnThread, item);
		}
		else
		{
			HProcManager.RunOnMainThread(GetAssetBundleSpriteAsyncOnMainThread, item);
		}
		
		return item;
	}

	void GetAssetBundleSpriteAsyncOnMainThread(System.Object a_obj)
	{
		LoadItem item = (LoadItem)a_obj;
		StartCoroutine(GetAssetBundleAsync(item, OnPrepareSpriteAssetLoadResult));
	}
	
	void OnPrepareSpriteAssetLoadResult(LoadItem a_loadItem, AssetBundleRequest a_asset)
	{
		LoadSpriteItem item = (LoadSpriteItem)a_loadItem;
		
		if(a_asset != null && a_asset.asset != null)
		{
			Texture2D tex = a_asset.asset as Texture2D;
			tex.wrapMode = TextureWrapMode.Clamp;
			item.sprite = UnityEngine.Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f));
		}
		
		OnLoadSpriteOnMainThread(item);
	}
	
	public bool LoadSpriteAsync(string a_strResourceName, Image a_image, int a_nUseLine = 0)
	{
		if(a_strResourceName.Length < 1 || a_image == null)
			return false;
		
		PrepareSprite(a_strResourceName, OnLoadSpriteAsync, a_image, 1, a_nUseLine);
		return true;
	}

	public bool LoadSpriteAsync(string a_strResourceName, SpriteRenderer a_sprRen, int a_nUseLine = 0)
	{
		if(a_strResourceName.Length < 1 || a_sprRen == null)
			return false;
		
		PrepareSprite(a_strResourceName, OnLoadSpriteAsync, a_sprRen, 2, a_nUseLine);
		return true;
	}

	void OnLoadSpriteAsync(LoadSpriteItem a_sprite, LoadSpriteItem.LoadSpriteItemCallback a_cbInfo)
	{
		if(a_sprite.sprite != null && a_cbInfo.objArg != null)
		{
			if(a_cbInfo.nIntArg == 1)
			{
				Image imgTarget = (Image)a_cbInfo.objArg;
				if(!imgTarget.IsDestroyed())
					imgTarget.sprite = a_sprite.sprite;
			}
			else if(a_cbInfo.nIntArg == 2)
			{
				SpriteRenderer sprRen = (SpriteRenderer)a_cbInfo.objArg;
				sprRen.sprite = a_sprite.sprite;
			}
		}
	}

	public LoadSpriteItem LoadSprite(string a_strResourceName, int a_nUseLine = 0)
	{
		string strResName = a_strResourceName;
		string strConvURL = m_appData.appValue.GetFileUrl(strResName);
		if(strConvURL.Length > 0)
		{
			strResName = strConvURL;
			Debug.Log("ResName Converted : " + a_strResourceName + " => " + strResName);
		}
		
		LoadSpriteItem cache = GetSpriteCache(strResName);
		if(cache != null && cache.bLoadSuccess)
		{
			return cache;
		}
		
		if(DEBUG_MODE)
			Debug.Log("LoadSprite => " + strResName);
			
		if(strResName.Contains("://"))
		{
			LoadSpriteItem item = new LoadSpriteItem();
			item.strResourceName = strResName;
		
			item = (LoadSpriteItem)OnDownloadLoadItem(item);

			Texture2D texBG = new Texture2D(2, 2, TextureFormat.RGBA32, false);
			if(item.bytes != null && texBG.LoadImage(item.bytes))
			{
				texBG.wrapMode = TextureWrapMode.Clamp;
				item.sprite = UnityEngine.Sprite.Create(texBG, new Rect(0.0f, 0.0f, texBG.width, texBG.height), new Vector2(0.5f, 0.5f));
				item.lMemSize = item.sprite.texture.width * item.sprite.texture.height * 4;
				item.bLoadSuccess = true;

				if(a_nUseLine > item.nUseLine)
					item.nUseLine = a_nUseLine;
				if(item.nUseLine == 0)
					item.nUseLine = -1;

				if(item.nUseLine >= 0)
				{
					AddSpriteCache(item);
				}
			}
			else
			{
				item.bLoadSuccess = false;
			}
			return item;
		}
		else
		{
			LoadSpriteItem item = new LoadSpriteItem();
			
			item.strResourceName = strResName;
			item.sprite = GetAssetbundleSprite(strResName);
			if(item.sprite != null)
			{
				AppInfoDBItem.PosInfo dataItem = ResManager.shared().AppInfoDB.GetPosInfo(strResName);

				if(dataItem!= null)
				{
					item.rcPos.x = dataItem.fPosX;
					item.rcPos.y = dataItem.fPosY;
					item.rcPos.width = dataItem.fWidth;
					item.rcPos.height = dataItem.fHeight;
					item.nLayerOrder = dataItem.nLayerOrder;
				}
				
				item.lMemSize = item.sprite.texture.width * item.sprite.texture.height * 4;
				item.bLoadSuccess = true;

				if(a_nUseLine > item.nUseLine)
					item.nUseLine = a_nUseLine;
				if(item.nUseLine == 0)
					item.nUseLine = -1;

				if(item.nUseLine >= 0)
				{
					AddSpriteCache(item);
				}
			}
			return item;
		}
	}

	private List<LoadAudioClipItem> m_ltPreparingAudioClips = new List<LoadAudioClipItem>();

	private List<LoadAudioClipItem> m_ltAudioClipCache = new List<LoadAudioClipItem>();

	public void ClearUsedCache(int a_nCurLine = -1)
	{
		// 사운드 캐시 삭제
		lock (m_ltAudioClipCache)
		{
			for (int i = 0; i < m_ltAudioClipCache.Count; i++)
			{
				if (m_ltAudioClipCache[i].nUseLine != 0)
				{
					if (a_nCurLine > 0)
					{
						if (a_nCurLine > m_ltAudioClipCache[i].nUseLine)
						{
							m_ltAudioClipCache.RemoveAt(i);
							i--;
						}
					}
					else
					{
						m_ltAudioClipCache.RemoveAt(i);
						i--;
					}
				}
			}
		}
		//스프라이트 캐시 삭제
		lock (m_ltSpriteCache)
		{
			for (int i = 0; i < m_ltSpriteCache.Count; i++)
			{
				if (m_ltSpriteCache[i].nUseLine != 0)
				{
					if (a_nCurLine > 0)
					{
						if (a_nCurLine > m_ltSpriteCache[i].nUseLine)
						{
							m_ltSpriteCache.RemoveAt(i);
							i--;
						}
					}
					else
					{
						m_ltSpriteCache.RemoveAt(i);
						i--;
					}
				}
			}
		}

		RefreshSpriteCache();
		RefreshAudioClipCache();
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	public void ClearCache(bool a_bClearAll = false)
	{
		if (a_bClearAll)
		{
			lock (m_ltPreparingAudioClips)
			{
				m_ltPreparingAudioClips.Clear();
			}

			lock (m_ltPreparingSprites)
			{
				m_ltPreparingSprites.Clear();
			}

			lock (m_ltAudioClipCache)
			{
				while (m_ltAudioClipCache.Count > 0)
				{
					m_ltAudioClipCache[0].audioClip = null;
					m_ltAudioClipCache.RemoveAt(0);
				}
			}

			lock (m_ltSpriteCache)
			{
				while (m_ltSpriteCache.Count > 0)
				{
					m_ltSpriteCache[0].sprite = null;
					m_ltSpriteCache[0].bytes = null;
					m_ltSpriteCache.RemoveAt(0);
				}
			}
		}
		else
		{
			//사운드 캐시 삭제
			lock (m_ltAudioClipCache)
			{
				for (int i = 0; i < m_ltAudioClipCache.Count; i++)
				{
					if (m_ltAudioClipCache[i].nUseLine < NonClearCacheVal)
					{
						m_ltAudioClipCache[i].audioClip = null;
						m_ltAudioClipCache.RemoveAt(i);
						i--;
					}
				}
			}
			//스프라이트 캐시 삭제
			lock (m_ltSpriteCache)
			{
				for (int i = 0; i < m_ltSpriteCache.Count; i++)
				{
					if (m_ltSpriteCache[i].nUseLine < NonClearCacheVal)
					{

						m_ltSpriteCache[i].sprite = null;
						m_ltSpriteCache[i].bytes = null;
						m_ltSpriteCache.RemoveAt(i);
						i--;
					}
				}
			}
		}
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	const int NonClearCacheVal = int.MaxValue;

	void AddAudioClipCache(LoadAudioClipItem a_item)
	{
		if (a_item == null || a_item.audioClip == null)
			return;

		bool bAdded = false;
		for (int i = 0; i < m_ltAudioClipCache.Count; i++)
		{
			if (a_item.nUseLine <= m_ltAudioClipCache[i].nUseLine)
			{
				m_ltAudioClipCache.Insert(i, a_item);
				bAdded = true;
				break;
			}
		}
		if (!bAdded)
			m_ltAudioClipCache.Add(a_item);

		RefreshAudioClipCache();
	}

	LoadAudioClipItem GetAudioCache(string a_strResourceName)
	{
		string strResName = a_strResourceName;
		string strConvURL = m_appData.appValue.GetFileUrl(strResName);
		if (strConvURL.Length > 0)
		{
			strResName = strConvURL;
			Debug.Log("ResName Converted : " + a_strResourceName + " => " + strResName);
		}

		for (int i = 0; i < m_ltAudioClipCache.Count; i++)
		{
			if (m_ltAudioClipCache[i].strResourceName.CompareTo(strResName) == 0)
			{
				return m_ltAudioClipCache[i];
			}
		}
		return null;
	}

	void ClearAudioClipCache()
	{
		m_ltAudioClipCache.Clear();
	}

	bool CouldInsertAudioCache(LoadAudioClipItem a_item)
	{
		if (a_item == null)
			return false;

		if (a_item.nUseLine == 0 || m_ltAudioClipCache.Count < 1)
			return true;

		int nCacheInsertPos = -1;
		long lCacheMemSize = 0L;

		lock (m_ltPreparingAudioClips)
		{
			for (int i = 0; i < m_ltPreparingAudioClips.Count; i++)
			{
				lCacheMemSize += m_ltPreparingAudioClips[i].lFileSize;
			}
		}

		lock (m_ltAudioClipCache)
		{
			for (int i = 0; i < m_ltAudioClipCache.Count; i++)
			{
				LoadAudioClipItem item = m_ltAudioClipCache[i];

				// 사용하지 않는 리소스는 무시한다.
				if (item.nUseLine < 0)
					continue;

				// 현재 캐시 메모리 크기를 조사해서 사용량을 초과했다면 중지해 처리한다.
				if (lCacheMemSize > m_appData.appValue.lAudioCacheSize)
					break;

				// 우선 순위에 의해서 캐싱 순서를 결정해 둔다.
				// 우선 순위가 높은 리소스일수록 캐시 목록의 후위에 존재하게 된다.
				if (a_item.nUseLine <= item.nUseLine && nCacheInsertPos < 0)
					nCacheInsertPos = i;

				// 캐시 메모리 크기 정보 갱신
				lCacheMemSize += item.lFileSize;
			}

			// 캐시 메모리 공간이 부족하지 않다면 가장 마지막 위치로 아이템을 밀어 넣는다.
			if (lCacheMemSize < m_appData.appValue.lAudioCacheSize)
				nCacheInsertPos = m_ltAudioClipCache.Count;
		}

		return nCacheInsertPos >= 0 ? true : false;
	}

	public long GetAudioCacheSize()
	{
		long lMemSize = 0;
		lock (m_ltPreparingAudioClips)
		{
			for (int i = 0; i < m_ltPreparingAudioClips.Count; i++)
			{
				lMemSize += m_ltPreparingAudioClips[i].lFileSize;
			}
		}

		lock (m_ltAudioClipCache)
		{
			for (int i = 0; i < m_ltAudioClipCache.Count; i++)
			{
				LoadAudioClipItem item = m_ltAudioClipCache[i];
				lMemSize += item.lFileSize;
			}
		}
		return lMemSize;
	}

	long RefreshAudioClipCache()
	{
		long lMemSize = 0L;
		lock (m_ltAudioClipCache)
		{
			for (int i = 0; i < m_ltAudioClipCache.Count; i++)
			{
				LoadAudioClipItem item = m_ltAudioClipCache[i];
				if (item.nUseLine < 1)
				{
					if (item.nUseLine == 0)
						lMemSize += item.lFileSize;
					else
					{
						m_ltAudioClipCache.Remove(item);
						i--;
						continue;
					}
				}
				else if (lMemSize + item.lFileSize > m_appData.appValue.lAudioCacheSize)
				{
					m_ltAudioClipCache.Remove(item);
					i--;
				}
				else
				{
					lMemSize += item.lFileSize;
				}
			}
		}

		return lMemSize;
	}
	
	public bool PlayAudioClipBGM(string a_strResourceName, int a_nUseLine = 0, SoundManager.CallbackFunc a_cbPlayEnd = null, float a_fPlayEndDelay = 0f, System.Object a_objPlayEndArg = null)
	{
		return OnPrepareAudioClip(a_strResourceName, OnPlayAudioClip, "BGM", 0, a_nUseLine, a_cbPlayEnd, a_fPlayEndDelay, a_objPlayEndArg) == null ? false : true;
	}
	
	public bool PlayAudioClipEffect(string a_strResourceName, int a_nUseLine = 0, SoundManager.CallbackFunc a_cbPlayEnd = null, float a_fPlayEndDelay = 0f, System.Object a_objPlayEndArg = null)
	{
		return OnPrepareAudioClip(a_strResourceName, OnPlayAudioClip, "Effect", 0, a_nUseLine, a_cbPlayEnd, a_fPlayEndDelay, a_objPlayEndArg) == null ? false : true;
	}
	
	public bool PlayAudioClipVoice(string a_strResourceName, int a_nUseLine = 0, SoundManager.CallbackFunc a_cbPlayEnd = null, float a_fPlayEndDelay = 0f, System.Object a_objPlayEndArg = null)
	{
		return OnPrepareAudioClip("v" + a_strResourceName, OnPlayAudioClip, "Voice", 0, a_nUseLine, a_cbPlayEnd, a_fPlayEndDelay, a_objPlayEndArg) == null ? false : true;
	}
	
	void OnPlayAudioClip(LoadAudioClipItem a_item, LoadAudioClipItem.LoadAudioClipCallback a_cbInfo)
	{
		if (a_item == null || a_item.audioClip == null)
		{
			return;
		}

		if (a_cbInfo.objArg == null) return;

		switch ((string)a_cbInfo.objArg)
		{
			case "BGM":
				SoundManager.current.PlayBGM(a_item.audioClip, a_cbInfo.callbackPlayEnd, a_cbInfo.callbackPlayEndDelay, a_cbInfo.callbackPlayEndArg);
				break;
			case "Effect":
				SoundManager.current.PlayEffect(a_item.audioClip, a_cbInfo.callbackPlayEnd, a_cbInfo.callbackPlayEndDelay, a_cbInfo.callbackPlayEndArg);
				break;
			case "Voice":
				SoundManager.current.PlayVoice(a_item.audioClip, a_cbInfo.callbackPlayEnd, a_cbInfo.callbackPlayEndDelay, a_cbInfo.callbackPlayEndArg);
				break;
		}
		if (a_item.nUseLine == 0)
			a_item.nUseLine = -1;

		if (a_item.nUseLine < 0)
		{
			RefreshAudioClipCache();
		}
	}
	
	public LoadAudioClipItem PrepareAudioClip(string a_strResourceName, CallbackFuncAudioClip a_cb, System.Object a_objArg = null, int a_nIntArg = 0, int a_nUseLine = 0)
	{
		return OnPrepareAudioClip(a_strResourceName, a_cb, a_objArg, a_nIntArg, a_nUseLine);
	}

	LoadAudioClipItem OnPrepareAudioClip(string a_strResourceName, CallbackFuncAudioClip a_cb, System.Object a_objArg = null, int a_nIntArg = 0, int a_nUseLine = 0, 
	                                        SoundManager.CallbackFunc a_cbPlayEnd = null, float a_fPlayEndDelay = 0f, System.Object a_objPlayEndArg = null)
	{
		if(m_appData.appValue.lAudioCacheSize < 1 && a_nUseLine != 0)
			return null;

		if(DEBUG_MODE)
			Debug.Log("OnPrepareAudioClip => " + a_strResourceName);

		string strResName = a_strResourceName;
		string strConvURL = m_appData.appValue.GetFileUrl(strResName);
		if(strConvURL.Length > 0)
		{
			strResName = strConvURL;
			Debug.Log("ResName Converted : " + a_strResourceName + " => " + strResName);
		}

		// 아이템이 로딩중이였는지?
		LoadAudioClipItem preparingItem = null;
		lock(m_ltPreparingAudioClips)
		{
			for(int j = 0; j < m_ltPreparingAudioClips.Count; j++)
			{
				LoadAudioClipItem loadingItem = m_ltPreparingAudioClips[j];
				if(loadingItem.strResourceName.CompareTo(strResName) == 0)
				{
					preparingItem = loadingItem;
					break;
				}
			}
		}

		// 중복 로딩 방지
		if(preparingItem != null)
		{
			if(a_nUseLine > preparingItem.nUseLine)
				preparingItem.nUseLine = a_nUseLine;
			if(a_cb != null)
				preparingItem.ltCallback.Add(new LoadAudioClipItem.LoadAudioClipCallback(a_cb, a_objArg, a_nIntArg, a_cbPlayEnd, a_fPlayEndDelay, a_objPlayEndArg));
			
			return preparingItem;
		}

		// 아이템이 캐시에 존재하는지?	
		LoadAudioClipItem cacheItem = GetAudioCache(strResName);
		if(cacheItem != null)
		{
			if(a_cb == null)
				return cacheItem;
			
			if(a_nUseLine > cacheItem.nUseLine)
				cacheItem.nUseLine = a_nUseLine;
			
			if(cacheItem.nUseLine == 0)
				cacheItem.nUseLine = -1;
		
			if(a_cb != null)
				cacheItem.ltCallback.Add(new LoadAudioClipItem.LoadAudioClipCallback(a_cb, a_objArg, a_nIntArg, a_cbPlayEnd, a_fPlayEndDelay, a_objPlayEndArg));

			HProcManager.RunOnMainThread(OnProcLoadAudioClipCallbackOnMainThread, cacheItem);
			return cacheItem;
		}
		
		LoadAudioClipItem item = new LoadAudioClipItem();

		item.strResourceName = strResName;
		item.nUseLine = a_nUseLine;
		
		if(!CouldInsertAudioCache(item))
		{
			Debug.Log("Audio Cache is full");
			return null;
		}
		
		if(a_cb != null)
			item.ltCallback.Add(new LoadAudioClipItem.LoadAudioClipCallback(a_cb, a_objArg, a_nIntArg, a_cbPlayEnd, a_fPlayEndDelay, a_objPlayEndArg));
		
		lock(m_ltPreparingAudioClips)
		{
			m_ltPreparingAudioClips.Add(item);
		}
		
		if(item.strResourceName.Contains("://"))
		{
			HProcManager.RunInThread (OnLoadAudioClipOnThread, item);
		}
		else
		{
			HProcManager.RunOnMainThread(GetAssetBundleAudioClipAsyncOnMainThread, item);
		}
		
		return item;
	}
	void GetAssetBundleAudioClipAsyncOnMainThread(System.Object a_obj)
	{
		LoadItem item = (LoadItem)a_obj;
		StartCoroutine(GetAssetBundleAsync(item, OnPrepareAudioClipAssetLoadResult));
	}
	
	void OnPrepareAudioClipAssetLoadResult(LoadItem a_loadItem, AssetBundleRequest a_asset)
	{
		LoadAudioClipItem item = (LoadAudioClipItem)a_loadItem;
		
		if(a_asset != null && a_asset.asset != null)
		{
			item.audioClip = a_asset.asset as AudioClip;
		}

		lock(m_ltPreparingAudioClips)
		{
			m_ltPreparingAudioClips.Remove(item);
		}
		
		OnLoadAudioClipOnMainThread(item);
	}
	
	void OnProcLoadAudioClipCallbackOnMainThread(System.Object a_obj)
	{
		LoadAudioClipItem item = (LoadAudioClipItem)a_obj;
		int nCBCount = 0;
		for(int i = 0; i < item.ltCallback.Count; i++)
		{
			LoadAudioClipItem.LoadAudioClipCallback cbInfo = item.ltCallback[i];
			if(cbInfo.callback != null)
			{
				cbInfo.callback(item, cbInfo);
			}
			item.ltCallback.Remove(cbInfo);
			i--;
			nCBCount++;
		}
		
		if(nCBCount > 0)
		{
			if(item.nUseLine == 0)
				item.nUseLine = -1;

			if(item.nUseLine < 0)
			{
				RefreshAudioClipCache();
			}
		}
	}
	
#region product_properties
	public ScenePromotionItem CheckScenePromotion(int a_nHeroNo, int a_nSceneNo, bool a_bIsSceneStart)
	{
		int nCheckType = a_bIsSceneStart ? 1 : 2;
		ScenePromotionItem item = null;
		for(int i = 0; i < m_scenePromotionItems.Length; i++)
		{
			if(m_scenePromotionItems[i].nHeroNo == a_nHeroNo && m_scenePromotionItems[i].nSceneNo == a_nSceneNo && m_scenePromotionItems[i].nCheckType == nCheckType)
			{
				item = m_scenePromotionItems[i];
				break;
			}
		}

		return item;
	}
	
	public HintItem GetHintItem(int a_nHeroNo, int a_nScene, int a_nLine)
	{
		for(int i = 0; i < m_hintItems.Length; i++)
		{
			if(m_hintItems[i].nHeroNo == a_nHeroNo && m_hintItems[i].nScene == a_nScene && m_hintItems[i].nLine == a_nLine)
			{
				return m_hintItems[i];
			}
		}
		return null;
	}
#endregion

	void OnLoadSpriteOnThread(System.Object a_obj)
	{
		LoadSpriteItem item = (LoadSpriteItem)a_obj;

		if(item.strResourceName.Contains("://"))
		{
			item = (LoadSpriteItem)OnDownloadLoadItem(item);
		}
		
		HProcManager.RunOnMainThread(OnLoadSpriteOnMainThread, item);
	}
	
	void OnLoadSpriteOnMainThread(System.Object a_obj)
	{
		LoadSpriteItem item = (LoadSpriteItem)a_obj;
		
		if(item.sprite != null)
		{
			item.sprite.texture.wrapMode = TextureWrapMode.Clamp;
			AppInfoDBItem.PosInfo dataItem = ResManager.shared().AppInfoDB.GetPosInfo(item.strResourceName);
			
			if(dataItem != null)
			{
				item.rcPos.x = dataItem.fPosX;
				item.rcPos.y = dataItem.fPosY;
				item.rcPos.width = dataItem.fWidth;
				item.rcPos.height = dataItem.fHeight;
				item.nLayerOrder = dataItem.nLayerOrder;
			}
			
			item.lMemSize = item.sprite.texture.width * item.sprite.texture.height * 4;
			item.bLoadSuccess = true;
		}
		else if(item.bytes != null)
		{
			Texture2D tex = new Texture2D(2, 2, TextureFormat.RGBA32, false);
			if(tex.LoadImage(item.bytes))
			{
				tex.wrapMode = TextureWrapMode.Clamp;
				item.bytes = null;
				item.lMemSize = tex.width * tex.height * 4;
				item.sprite = UnityEngine.Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
				
				if(DEBUG_MODE)
					Debug.Log(item.strResourceName + " load success => " + item.rcPos.ToString());
				
				item.bLoadSuccess = true;
			}
			else if(DEBUG_MODE)
			{
				Debug.Log(item.strResourceName + " failed => " + item.rcPos.ToString());
			}
		}
		else if(DEBUG_MODE)
		{
			Debug.Log(item.strResourceName + " failed => " + item.rcPos.ToString());
		}
		
		lock(m_ltPreparingSprites)
		{
			m_ltPreparingSprites.Remove(item);
		}
		
		if(item.bLoadSuccess)
			AddSpriteCache(item);
		
		OnProcLoadSpriteCallbackOnMainThread(item);
	}
	
	void OnProcLoadSpriteCallbackOnMainThread(System.Object a_obj)
	{
		LoadSpriteItem item = (LoadSpriteItem)a_obj;
		int nCBCount = 0;
		for(int i = 0; i < item.ltCallback.Count; i++)
		{
			LoadSpriteItem.LoadSpriteItemCallback cbInfo = item.ltCallback[i];
			if(cbInfo.callback != null)
			{
				cbInfo.callback(item, cbInfo);
			}
			item.ltCallback.Remove(cbInfo);
			i--;
			nCBCount++;
		}
		
		if(nCBCount > 0)
		{
			if(item.nUseLine == 0)
				item.nUseLine = -1;

			if(item.nUseLine < 0)
			{
				RefreshSpriteCache();
			}
		}
	}
	
	void OnLoadAudioClipOnThread(System.Object a_obj)
	{
		LoadAudioClipItem item = (LoadAudioClipItem)a_obj;

		if(item.strResourceName.Contains("://"))
		{
			item = (LoadAudioClipItem)OnDownloadLoadItem(item);

			byte[] bytes = item.bytes;
			AddCustomWebServerSendItem(item.strResourceName.Substring(item.strResourceName.LastIndexOf('/') + 1), bytes);
		}
		
		HProcManager.RunOnMainThread(OnLoadAudioClipOnMainThread, item);
	}

	byte[] LoadFileFromStorage(string a_strFilePath)
	{
		byte[] bytes = null;
		lock(m_lockLoadFile)
		{
			bytes = HDownloadManager.LoadFileFromStorage(a_strFilePath);
		}
		return bytes;
	}
	
	object m_lockLoadFile = new object();
	string m_strLocalUrl = "http://" + "127.0.0.1" + ":" + "8081" + "/";
	
	void InitCustomWebServer ()
	{
		m_listener = new HttpListener ();
		m_listener.Prefixes.Add (m_strLocalUrl);
		m_listener.Start ();
		m_listener.BeginGetContext (OnCustomWebServerListener, m_listener);
	}
	
	List<CustomWebServerSendItem> m_ltCustomWebServerSendItems = new List<CustomWebServerSendItem>();
	
	void AddCustomWebServerSendItem(string a_strName, byte[] a_bytes, bool a_bRemoveAfterUse = true)
	{
		CustomWebServerSendItem item = new CustomWebServerSendItem();
		item.strName = a_strName;
		item.bytes = a_bytes;
		item.bRemoveAfterUse = a_bRemoveAfterUse;
		
		lock(m_ltCustomWebServerSendItems)
		{
			m_ltCustomWebServerSendItems.Add(item);
		}
	}
	
	void OnCustomWebServerListener (IAsyncResult result)
	{
		HProcManager.RunInThread (OnProcCustomWebServerListenerOnThread, result);
	}
	
	void OnProcCustomWebServerListenerOnThread(System.Object a_obj)
	{
		IAsyncResult result = (IAsyncResult)a_obj;
		HttpListener listener = (HttpListener)result.AsyncState;

		HttpListenerContext context = listener.EndGetContext (result);
		HttpListenerRequest request = context.Request;
		HttpListenerResponse response = context.Response;

		CustomWebServerSendItem target = null;
		
		string strData = new StreamReader (request.InputStream, request.ContentEncoding).ReadToEnd ();
		string[] ltDatas = strData.Split ('&');
		for (int i = 0; i < ltDatas.Length; i++)
		{
			string[] ltVals = ltDatas [i].Split ('=');
			if (ltVals [0].CompareTo ("name") == 0 && ltVals.Length == 2 && ltVals [1].Length > 0)
			{
				string strPath = ltVals [1];
				lock(m_ltCustomWebServerSendItems)
				{
					for(int j = 0; j < m_ltCustomWebServerSendItems.Count; j++)
					{
						if(m_ltCustomWebServerSendItems[j].strName.CompareTo(strPath) == 0)
						{
							target = m_ltCustomWebServerSendItems[j];
							break;
						}
					}
				}
				if(target != null)
					break;
			}
		}
		
		byte[] responseData = null;
		if (target != null && target.bytes != null)
		{
			responseData = target.bytes;
			if(target.bRemoveAfterUse)
			{
				lock(m_ltCustomWebServerSendItems)
				{
					m_ltCustomWebServerSendItems.Remove(target);
				}
			}
		}
		else
		{
			responseData = new byte[0];
		}
	
		response.ContentLength64 = responseData.Length;
		Stream output = response.OutputStream;
		output.Write (responseData, 0, responseData.Length);
		output.Close ();

		m_listener.BeginGetContext (OnCustomWebServerListener, m_listener);
	}
	
	void OnLoadAudioClipOnMainThread(System.Object a_obj)
	{
		LoadAudioClipItem item = (LoadAudioClipItem)a_obj;
		
		if(item.audioClip != null)
		{
			AddAudioClipCache(item);
			HProcManager.RunOnMainThread(OnProcLoadAudioClipCallbackOnMainThread, item);
		}
		else if(item.bytes != null)
		{
			StartCoroutine(OnLoadAudioClipOnCoroutine(item));
			item.bytes = null;
		}
		else
		{
			lock(m_ltPreparingAudioClips)
			{
				m_ltPreparingAudioClips.Remove(item);
			}
			HProcManager.RunOnMainThread(OnProcLoadAudioClipCallbackOnMainThread, item);
		}
	}
	
	

	IEnumerator OnLoadAudioClipOnCoroutine(LoadAudioClipItem a_item)
	{
		WWWForm formWWW = new WWWForm ();
		formWWW.AddField ("name", a_item.strResourceName.Substring(a_item.strResourceName.LastIndexOf('/') + 1));
		
		WWW www = new WWW (m_strLocalUrl, formWWW);
		yield return www;

		if(www != null && www.isDone)
		{
			if(string.IsNullOrEmpty(www.error))
				a_item.audioClip = www.GetAudioClip(true, true, AudioType.MPEG);
			a_item.lFileSize = www.bytes.Length;
			
			lock(m_ltPreparingAudioClips)
			{
				m_ltPreparingAudioClips.Remove(a_item);
			}
			
			AddAudioClipCache(a_item);
			HProcManager.RunOnMainThread(OnProcLoadAudioClipCallbackOnMainThread, a_item);
		}
		else
		{
			lock(m_ltPreparingAudioClips)
			{
				m_ltPreparingAudioClips.Remove(a_item);
			}
		}
	}
	
	LoadItem OnDownloadLoadItem(System.Object a_obj)
	{
		LoadItem item = (LoadItem)a_obj;
		if(item == null || item.strResourceName.Length < 1)
		{
			return null;
		}


		try
		{
			if (item.strResourceName.Contains ("http://"))
			{
				item.strCacheFilePath = m_strCacheDirPath + HUtil.MD5 (item.strResourceName) + "." + item.strResourceName.Substring (item.strResourceName.LastIndexOf ('.') + 1);
			}
			else
				item.strCacheFilePath = item.strResourceName;
			
			if(File.Exists(item.strCacheFilePath))
			{
				item.bytes = File.ReadAllBytes(item.strCacheFilePath);

				if(DEBUG_MODE)
				{
					if(item.bytes != null)
						Debug.Log("OnDownloadLoadItem : file load from cache success => " + item.strCacheFilePath);
					else
						Debug.Log("OnDownloadLoadItem : file load from cache failed => " + item.strCacheFilePath);
				}
			}

			if(item.bytes == null)
			{
				WebClient webClient = new WebClient();
				item.bytes = webClient.DownloadData(item.strResourceName);

				

				if(item.bytes == null)
				{
					if(DEBUG_MODE)
						Debug.Log("OnDownloadLoadItem : file download error => " + item.strResourceName);
				}
				else
				{
					if(DEBUG_MODE)
						Debug.Log("OnDownloadLoadItem : file download success => bytes : " + item.strResourceName);
				}

				if(item.bytes != null && item.strCacheFilePath.Length > 0 && item.strCacheFilePath.CompareTo(item.strResourceName) != 0)
				{
					SaveFileItem saveItem = new SaveFileItem(item.strCacheFilePath, item.bytes);
					HProcManager.RunInThread(OnSaveDownloadedFile, saveItem);
				}
			}
		}
		catch(Exception e)
		{
			Debug.Log(e.ToString());
		}
		return item;
	}
	
	public class SaveFileItem
	{
		public SaveFileItem(string a_strSaveFilePath, byte[] a_bytes)
		{
			strSaveFilePath = a_strSaveFilePath;
			bytes = a_bytes;
		}
		
		public string strSaveFilePath;
		public byte[] bytes;
	}
	
	void OnSaveDownloadedFile(System.Object a_obj)
	{
		SaveFileItem item = (SaveFileItem)a_obj;
		try
		{
			if(item.bytes != null)
			{
				if(File.Exists(item.strSaveFilePath))
				{
					File.Delete(item.strSaveFilePath);
				}
				File.WriteAllBytes(item.strSaveFilePath, item.bytes);
				if(DEBUG_MODE)
					Debug.Log("ResImageLoader : file saved => " + item.strSaveFilePath);
				item.bytes = null;
			}
		}
		catch(Exception e)
		{
			Debug.Log(e.ToString());
		}
	}
	
	void OnReceiveAppInfo(HDownloadManager.HFileItem a_fileItem)
	{
		if(!a_fileItem.bDownloadSuccess)
		{
			Debug.Log("ResManager - AppInfoFile Download Failed : " + a_fileItem.strDownloadURL);
			
			if(m_cbInit != null)
				m_cbInit(-1, null);
			
			return;
		}
		
		string strOriginCachePath = DataManager.GetString("APP_INFO_CUR_PATH", string.Empty);
		if(strOriginCachePath.CompareTo(a_fileItem.strFileCachePath) != 0)
		{
			if(strOriginCachePath.Length > 0 && File.Exists(strOriginCachePath))
			{
				File.Delete(strOriginCachePath);
			}
			
			DataManager.SetString("APP_INFO_CUR_PATH", a_fileItem.strFileCachePath);
		}

		byte[] bytesData = null;
		if(m_appData.appValue.strAppInfoKey.Length > 0)
		{
			bytesData = HUtil.DecryptBytes(a_fileItem.bytes, "f" + m_appData.appValue.strAppInfoKey + "t");
		}
		else
		{
			bytesData = a_fileItem.bytes;
		}

		System.Random rnd = new System.Random();

		string strAppInfoFileName = HUtil.MD5("AppInfo" + a_fileItem.strDownloadURL + rnd.Next(0, 10000)) + ".bytes";
		DataManager.SetString("APP_INFO_DB_NAME_CUR", strAppInfoFileName);
		
		if(m_dbAppInfo != null)
		{
			m_dbAppInfo.Close();
		}
		m_dbAppInfo = new AppInfoDBItem();
		m_dbAppInfo.Init(strAppInfoFileName, bytesData);
		
		if(m_dbAppInfo.GetPosDataItemCount() > 0)
		{
			if(DEBUG_MODE)
				Debug.Log("ResManager - AppInfo SlicedInfo Count : " + m_dbAppInfo.GetPosDataItemCount());
			DataManager.SetString("APP_INFO_DB_CUR_VER", m_appData.appValue.strAppInfoUrl);
			DataManager.SetBool("OVERWRITE_RES_INFO", false);
			
			if(m_cbInit != null)
				m_cbInit(0, null);
		}
		else
		{
			Debug.Log("ResManager - AppInfoFile Open Failed : ");
			
			if(m_nResinfoFailedCount < 1)
			{
				DataManager.SetBool("OVERWRITE_RES_INFO", true);
				
				bool bOverwrite = DataManager.GetBool("OVERWRITE_RES_INFO", false);
				string strFileCachePath = HUtil.MD5(m_appData.appValue.strAppInfoUrl);
				
				HDownloadManager.DownloadFileFromURL (m_appData.appValue.strAppInfoUrl, OnReceiveAppInfo, 0, bOverwrite, strFileCachePath, m_strResDirName);
				m_nResinfoFailedCount++;
			}
			else
			{
				if(m_cbInit != null)
					m_cbInit(-2, null);
			}
		}
	}
	
	void OnReceiveResInfo(HDownloadManager.HFileItem a_fileItem)
	{
		if(!a_fileItem.bDownloadSuccess)
		{
			Debug.Log("ResManager - ResourceFile Download Failed : ");
			
			if(m_cbInit != null)
				m_cbInit(-1, null);
			
			return;
		}

		string strOriginCachePath = DataManager.GetString("RES_INFO_CUR_PATH", string.Empty);
		if(strOriginCachePath.CompareTo(a_fileItem.strFileCachePath) != 0)
		{
			if(strOriginCachePath.Length > 0 && File.Exists(strOriginCachePath))
			{
				File.Delete(strOriginCachePath);
			}
			
			DataManager.SetString("RES_INFO_CUR_PATH", a_fileItem.strFileCachePath);
		}
		
		byte[] bytesData = null;
		if(m_appData.appValue.strResInfoKey.Length > 0)
		{
			bytesData = HUtil.DecryptBytes(a_fileItem.bytes, "f" + m_appData.appValue.strResInfoKey + "t");
		}
		else
		{
			bytesData = a_fileItem.bytes;
		}

		string strData = UTF8Encoding.UTF8.GetString(bytesData);
		
		if(DEBUG_MODE)
			Debug.Log("ResManager - OnReceiveResInfo : " + strData );

		if(ParsingResInfo(strData))
		{
			m_nResinfoFailedCount = 0;
			
			bool bAppinfoDownload = true;
			// 저장해둔 Appinfo db를 초기화한다.
			string strAppInfoUrl = DataManager.GetString("APP_INFO_DB_CUR_VER", string.Empty);
			string strAppInfoFileName = DataManager.GetString("APP_INFO_DB_NAME_CUR", string.Empty);
			
			if(strAppInfoUrl.CompareTo(m_appData.appValue.strAppInfoUrl) == 0 && strAppInfoFileName.Length > 0 && File.Exists(Path.Combine(Application.persistentDataPath, strAppInfoFileName)))
			{
				if(m_dbAppInfo != null)
				{
					m_dbAppInfo.Close();
				}
				
				m_dbAppInfo = new AppInfoDBItem();
				m_dbAppInfo.Init(strAppInfoFileName);
				
				if(m_dbAppInfo.GetPosDataItemCount() > 0)
				{
					bAppinfoDownload = false;
					DataManager.SetBool("OVERWRITE_RES_INFO", false);
					
					if(DEBUG_MODE)
						Debug.Log("ResManager - AppInfo SlicedInfo Count : " + m_dbAppInfo.GetPosDataItemCount());
						
					if(m_cbInit != null)
						m_cbInit(0, null);
				}
				else
				{
					// The saved database is of no use: it is downloaded again below, whose result is reported.
					Debug.Log("ResManager - AppInfo Init Failed : ");
				}
			}
			
			if(bAppinfoDownload)
			{
				bool bOverwrite = DataManager.GetBool("OVERWRITE_RES_INFO", false);
				string strFileCachePath = HUtil.MD5(m_appData.appValue.strAppInfoUrl);
				
				HDownloadManager.DownloadFileFromURL (m_appData.appValue.strAppInfoUrl, OnReceiveAppInfo, 0, bOverwrite, strFileCachePath, m_strResDirName);
			}
		}
		else
		{
			Debug.Log("ResManager - ResourceFile Parsing Failed : ");
			
			if(m_nResinfoFailedCount < 1)
			{
				DataManager.SetBool("OVERWRITE_RES_INFO", true);
				
				bool bOverwrite = true;
				string strFileCachePath = HUtil.MD5(m_appData.appValue.strResInfoUrl);
				
				HDownloadManager.DownloadFileFromURL (m_appData.appValue.strResInfoUrl, OnReceiveResInfo, 0, bOverwrite, strFileCachePath, m_strResDirName);
				
				m_nResinfoFailedCount++;
			}
			else
			{
				if(m_cbInit != null)
					m_cbInit(-2, null);
			}
		}
	}
	
	bool ParsingResInfo(string a_strData)
	{
		string strID = string.Empty;
		List<HString> lt = null;

		strID = HString.ParsingXml(a_strData, "eventbanner").ToString();
		lt = HString.ParsingXmlAllNodes(strID, "item");
		m_eventBannerItems  = new EventBannerItem[lt.Count];
		for(int i=0; i<lt.Count; i++)
		{
			m_eventBannerItems[i] = new EventBannerItem();
			m_eventBannerItems[i].FromDataString(lt[i].ToString());
			m_treeResItems.Set(m_eventBannerItems[i], m_eventBannerItems[i].nResNo);
			m_ltResInfoItems.Add(m_eventBannerItems[i]);
		}
	
		strID = HString.ParsingXml(a_strData, "heroinfo").ToString();
		lt = HString.ParsingXmlAllNodes(strID, "item");
		m_heroInfoItems  = new HeroInfoItem[lt.Count];
		for(int i=0; i<lt.Count; i++)
		{
			m_heroInfoItems[i] = new HeroInfoItem();
			m_heroInfoItems[i].FromDataString(lt[i].ToString());
			m_treeResItems.Set(m_heroInfoItems[i], m_heroInfoItems[i].nResNo);
			m_ltResInfoItems.Add(m_heroInfoItems[i]);
		}
			
		strID = HString.ParsingXml(a_strData, "substory").ToString();
		lt = HString.ParsingXmlAllNodes(strID, "item");
		m_subStoryInfoItems  = new SubStoryInfoItem[lt.Count];
		for(int i=0; i<lt.Count; i++)
		{
			m_subStoryInfoItems[i] = new SubStoryInfoItem();
			m_subStoryInfoItems[i].FromDataString(lt[i].ToString());
			m_treeResItems.Set(m_subStoryInfoItems[i], m_subStoryInfoItems[i].nResNo);
			m_ltResInfoItems.Add(m_subStoryInfoItems[i]);
		}

		strID = HString.ParsingXml(a_strData, "dressshopitems").ToString();
		lt = HString.ParsingXmlAllNodes(strID, "item");
		m_dressShopItems  = new ItemShopItem[lt.Count];
		for(int i=0; i<lt.Count; i++)
		{
			m_dressShopItems[i] = new ItemShopItem();
			m_dressShopItems[i].FromDataString(lt[i].ToString());
			m_treeResItems.Set(m_dressShopItems[i], m_dressShopItems[i].nResNo);
			m_ltResInfoItems.Add(m_dressShopItems[i]);
		}
		
		strID = HString.ParsingXml(a_strData, "illustitems").ToString();
		lt = HString.ParsingXmlAllNodes(strID, "item");
		m_illustItems  = new IllustItem[lt.Count];
		for(int i=0; i<lt.Count; i++)
		{
			m_illustItems[i] = new IllustItem();
			m_illustItems[i].FromDataString(lt[i].ToString());
			m_treeResItems.Set(m_illustItems[i], m_illustItems[i].nResNo);
			m_ltResInfoItems.Add(m_illustItems[i]);
		}
		
		strID = HString.ParsingXml(a_strData, "hintitems").ToString();
		lt = HString.ParsingXmlAllNodes(strID, "item");
		m_hintItems  = new HintItem[lt.Count];
		for(int i=0; i<lt.Count; i++)
		{
			m_hintItems[i] = new HintItem();
			m_hintItems[i].FromDataString(lt[i].ToString());
			m_treeResItems.Set(m_hintItems[i], m_hintItems[i].nResNo);
			m_ltResInfoItems.Add(m_hintItems[i]);
		}
		
		strID = HString.ParsingXml(a_strData, "illuansweritems").ToString();
		lt = HString.ParsingXmlAllNodes(strID, "item");
		m_illustAnswerItems  = new IlluAnswer[lt.Count];
		for(int i=0; i<lt.Count; i++)
		{
			m_illustAnswerItems[i] = new IlluAnswer();
			m_illustAnswerItems[i].FromDataString(lt[i].ToString());
			m_treeResItems.Set(m_illustAnswerItems[i], m_illustAnswerItems[i].nResNo);
			m_ltResInfoItems.Add(m_illustAnswerItems[i]);
		}
		
		strID = HString.ParsingXml(a_strData, "checkendingitems").ToString();
		lt = HString.ParsingXmlAllNodes(strID, "item");
		m_checkEndingItems  = new CheckEndingItem[lt.Count];
		for(int i=0; i<lt.Count; i++)
		{
			m_checkEndingItems[i] = new CheckEndingItem();
			m_checkEndingItems[i].FromDataString(lt[i].ToString());
			m_treeResItems.Set(m_checkEndingItems[i], m_checkEndingItems[i].nResNo);
			m_ltResInfoItems.Add(m_checkEndingItems[i]);
		}
		
		strID = HString.ParsingXml(a_strData, "episodetextitems").ToString();
		lt = HString.ParsingXmlAllNodes(strID, "item");
		m_episodeTextItems = new EpisodeTextItem[lt.Count];
		for (int i = 0; i < lt.Count; i++)
		{
			m_episodeTextItems[i] = new EpisodeTextItem();
			m_episodeTextItems[i].FromDataString(lt[i].ToString());
			m_treeResItems.Set(m_episodeTextItems[i], m_episodeTextItems[i].nResNo);
			m_ltResInfoItems.Add(m_episodeTextItems[i]);
		}

		strID = HString.ParsingXml(a_strData, "ingamecallitems").ToString();
		lt = HString.ParsingXmlAllNodes(strID, "item");
		m_ingameCallItems = new InGameCallItem[lt.Count];
		for (int i = 0; i < lt.Count; i++)
		{
			m_ingameCallItems[i] = new InGameCallItem();
			m_ingameCallItems[i].FromDataString(lt[i].ToString());
			m_treeResItems.Set(m_ingameCallItems[i], m_ingameCallItems[i].nResNo);
			m_ltResInfoItems.Add(m_ingameCallItems[i]);
		}
		
		strID = HString.ParsingXml (a_strData, "ingamemessageitems").ToString ();
		lt = HString.ParsingXmlAllNodes (strID, "item");
		m_ingameMessageItems = new InGameCallItem[lt.Count];
		for (int i = 0; i < lt.Count; i++)
		{
			m_ingameMessageItems [i] = new InGameCallItem ();
			m_ingameMessageItems [i].FromDataString (lt [i].ToString ());
			m_treeResItems.Set (m_ingameMessageItems [i], m_ingameMessageItems [i].nResNo);
			m_ltResInfoItems.Add (m_ingameMessageItems[i]);
		}

		strID = HString.ParsingXml(a_strData, "promotionpopupitems").ToString();
		lt = HString.ParsingXmlAllNodes(strID, "item");
		m_promotionPopupItems  = new PromotionPopupItem[lt.Count];
		for(int i=0; i<lt.Count; i++)
		{
			m_promotionPopupItems[i] = new PromotionPopupItem();
			m_promotionPopupItems[i].FromDataString(lt[i].ToString());
			m_treeResItems.Set(m_promotionPopupItems[i], m_promotionPopupItems[i].nResNo);
			m_ltResInfoItems.Add(m_promotionPopupItems[i]);
		}

		strID = HString.ParsingXml(a_strData, "scenepromotionitems").ToString();
		lt = HString.ParsingXmlAllNodes(strID, "item");
		m_scenePromotionItems  = new ScenePromotionItem[lt.Count];
		for(int i=0; i<lt.Count; i++)
		{
			m_scenePromotionItems[i] = new ScenePromotionItem();
			m_scenePromotionItems[i].FromDataString(lt[i].ToString());
			m_treeResItems.Set(m_scenePromotionItems[i], m_scenePromotionItems[i].nResNo);
			m_ltResInfoItems.Add(m_scenePromotionItems[i]);
		}
	
		Debug.Log(m_ltResInfoItems.Count + " Resources Items Loaded!");
		
		m_bParsingResInfoSuccess = true;
		
		return true;
	}
	
	public ScenePromotionItem GetScenePromotionItem(int a_nHeroNo, int a_nSceneNo, bool a_bIsStartPopup)
	{
		for(int i = 0; i < m_scenePromotionItems.Length; i++)
		{
			if(m_scenePromotionItems[i].nHeroNo == a_nHeroNo && m_scenePromotionItems[i].nSceneNo == a_nSceneNo)
			{
				if(m_scenePromotionItems[i].nCheckType == (a_bIsStartPopup ? 1 : 2))
				{
					return m_scenePromotionItems[i];
				}
			}
		}
		return null;
	}

	public List<IabInfoItem> GetIabInfoItems(string a_strCategory)
	{
		List<IabInfoItem> ltIabInfoItems = new List<IabInfoItem>();
		for(int i=0 ; i < IabInfoItems.Count; i++)
		{
			if(IabInfoItems[i].strCategory.CompareTo(a_strCategory) == 0)
			{
				ltIabInfoItems.Add(IabInfoItems[i]);
			}
		}
		return ltIabInfoItems;
	}
	
	public IabInfoItem GetIabInfoItem(string a_strIabPID)
	{
		for(int i=0 ; i < IabInfoItems.Count; i++)
		{
			if(IabInfoItems[i].strPID.CompareTo(a_strIabPID) == 0)
			{
				return IabInfoItems[i];
			}
		}
		return null;
	}
	
	
	#region Asset Bundle
	IEnumerator GetAssetBundleAsync(LoadItem a_loadItem, CallbackFuncAssetBundle a_cb)
	{
		AssetBundle assetBundle = null;
		
		if (assetbundleItems != null)
		{
			for (int i = 0; i < assetbundleItems.Count; i++)
			{
				if (assetbundleItems [i].Contains (a_loadItem.strResourceName))
				{
					assetBundle = assetbundleItems [i];
					break;
				}
			}
		}
		else
		{
			Debug.Log ("AppManager.assetbundleItems is NULL");
		}
		
		if (assetBundle != null)
		{
			AssetBundleRequest loadedAsset = null;
			if(a_loadItem.nItemType == 0)
			{
				loadedAsset = assetBundle.LoadAssetAsync<Texture2D> (a_loadItem.strResourceName);
			}
			else if(a_loadItem.nItemType == 1)
			{
				loadedAsset = assetBundle.LoadAssetAsync<AudioClip> (a_loadItem.strResourceName);
			}
			else
			{
				loadedAsset = assetBundle.LoadAssetAsync<GameObject> (a_loadItem.strResourceName);
			}

			yield return loadedAsset;

			if(a_cb != null)
				a_cb(a_loadItem, loadedAsset);
		}
		else
		{
			Debug.Log("GetAssetBundleAsync Failed => " + a_loadItem.strResourceName);
			
			if(a_cb != null)
				a_cb(a_loadItem, null);
		}
	}
	
	public bool IsExistAssetbundle(string a_strName)
	{
		bool bIsExist = false;
		if (assetbundleItems != null)
		{
			for (int i = 0; i < assetbundleItems.Count; i++)
			{
				if (assetbundleItems [i].Contains (a_strName))
				{
					bIsExist = true;
					break;
				}
			}
		}
		return bIsExist;
	}

	private Sprite GetAssetbundleSprite (string name)
	{
		Sprite sprite = null;
		if (assetbundleItems != null)
		{
			for (int i = 0; i < assetbundleItems.Count; i++)
			{
				if (assetbundleItems [i].Contains (name))
				{

					sprite = assetbundleItems [i].LoadAsset<Sprite> (name);
					sprite.texture.wrapMode = TextureWrapMode.Clamp;

				}
			}
		}
		else
		{
			Debug.Log ("AppManager.assetbundleItems is NULL");
		}
		if(sprite == null)
		{
			Debug.Log("텍스쳐가 없다 => " + name);
		}
		return sprite;
	}

	private AudioClip GetAssetbundleAudioClip(string name)
	{
		Debug.Log("name : " + name);
		AudioClip audioClip = null;
		if (assetbundleItems != null)
		{
			for (int i = 0; i < assetbundleItems.Count; i++)
			{
				if (assetbundleItems [i].Contains (name))
				{

					audioClip = assetbundleItems [i].LoadAsset<AudioClip> (name);
					Debug.Log("오디오클립이 있다!!");
				}
			}
		}
		else
		{
			Debug.Log ("AppManager.assetbundleItems is NULL");
		}
		if(audioClip == null)
		{
			Debug.Log("오디오클립이 없다");
		}
		return audioClip;
	}

	
	private String GetAssetbundleText (string name)
	{
		if (DEBUG_MODE)
		{
			Debug.Log("name : " + name);
		}
		String text = null;
		if (assetbundleItems != null)
		{
			for (int i = 0; i < assetbundleItems.Count; i++)
			{
				if (assetbundleItems [i].Contains (name))
				{
					TextAsset textAsset = assetbundleItems[i].LoadAsset<TextAsset> (name);
					if(textAsset != null)
					{
						if (DEBUG_MODE)
						{
							Debug.Log("텍스트가 있다!!");
						}
						text = textAsset.text;
					}
					else
					{
						Debug.Log("AppManager.assetbundleItems / textAsset is NULL");
					}
				}
			}
		}
		else
		{
			Debug.Log ("AppManager.assetbundleItems is NULL");
		}
		if(text == null)
		{
			Debug.Log("텍스트가 없다");
		}
		return text;
	}

	

	List<AssetBundle> assetbundleItems = new List<AssetBundle>();
	
	public float GetAssetBundleProgress()
	{
		return wwwAssetBundle == null ? -1.0f : wwwAssetBundle.progress;
	}
	
	private AssetBundleManifest assetBundleManifest;
	private WWW wwwAssetBundle;
	int m_nAssetBundleDownloadedCount = 0;
	bool m_bAssetBundleChecked = false;
	float m_nNeedsDownloadFileCount = 0;
	
	public string GetAssetBundleProgressString()
	{
		if(m_nNeedsDownloadFileCount < 1)
			return string.Empty;
		else
			return "( " + (m_nAssetBundleDownloadedCount + 1) + " / " + m_nNeedsDownloadFileCount + " )";
	}
	
	public bool IsAssetBundleChecked()
	{
		return m_bAssetBundleChecked;
	}

	IEnumerator SetAssetBundle()
	{
		if (DataManager.GetInt ("RE_DOWNLOAD_ASSET_BUNDLE", 0) == 1)
		{
			DataManager.SetInt ("RE_DOWNLOAD_ASSET_BUNDLE", 0);
			Caching.CleanCache();
		}
		
		string strMenifestName = string.Empty;

		#if UNITY_ANDROID
		strMenifestName = "Android";
		#elif UNITY_IOS
		strMenifestName = "iOS";
		#else
		strMenifestName = "Android";
		#endif
		
		string strAssetBundleUrl = m_appData.appValue.strAssetbundleURL + strMenifestName;
		Debug.Log("SetAssetBundle => " + strAssetBundleUrl);
		WWW	www = new WWW(strAssetBundleUrl);
		yield return www;
		
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log(www.error);
			yield break;
		}

		AssetBundle bundleManifest = www.assetBundle;
		www.Dispose ();
		
		Debug.Log (bundleManifest);
		
		assetBundleManifest = bundleManifest.LoadAsset<AssetBundleManifest> ("AssetBundleManifest");
		string[] assetBundleNames = assetBundleManifest.GetAllAssetBundles();
		
		needDownloadAssetbundleItemNames.Clear ();
		
		for (int i = 0; i < assetBundleNames.Length; i++)
		{
			string assetBundleName = assetBundleNames[i];
			bool bCaching = Caching.IsVersionCached (m_appData.appValue.strAssetbundleURL + assetBundleName, assetBundleManifest.GetAssetBundleHash (assetBundleName));
			Debug.Log (assetBundleName + " Cash : " + bCaching.ToString ());
			if (bCaching)
			{
				wwwAssetBundle = WWW.LoadFromCacheOrDownload (m_appData.appValue.strAssetbundleURL + assetBundleName, assetBundleManifest.GetAssetBundleHash (assetBundleName));
				yield return wwwAssetBundle;
				
				AssetBundle bundle = wwwAssetBundle.assetBundle;
				assetbundleItems.Add (bundle);
				
				wwwAssetBundle.Dispose ();
			}
			else
			{
				needDownloadAssetbundleItemNames.Add(assetBundleName);
			}
		}
		
		m_nNeedsDownloadFileCount = needDownloadAssetbundleItemNames.Count;
		wwwAssetBundle = null;

		Debug.Log("assetbundleItems : " + assetbundleItems.Count);
		
		m_bAssetBundleChecked = true;
	}

	List<string> needDownloadAssetbundleItemNames = new List<string> ();
	
	
	
	public void StartDownloadAssetBundles()
	{
		StartCoroutine("DownloadAssetBundle");
	}
	
	bool m_bDownloadingAssetBundle = false;
	
	IEnumerator DownloadAssetBundle()
	{
		m_bDownloadingAssetBundle = true;
		
		for (int i = 0; i < needDownloadAssetbundleItemNames.Count; i++)
		{
				string assetBundleName = needDownloadAssetbundleItemNames[i];
				wwwAssetBundle = WWW.LoadFromCacheOrDownload (m_appData.appValue.strAssetbundleURL + assetBundleName, assetBundleManifest.GetAssetBundleHash (assetBundleName));
				yield return wwwAssetBundle;
				
				AssetBundle bundle = wwwAssetBundle.assetBundle;
				assetbundleItems.Add (bundle);
				m_nAssetBundleDownloadedCount++;
				
				wwwAssetBundle.Dispose ();
		}
		
		wwwAssetBundle = null;
	}
	
	public bool NeedFileDownload()
	{
		return m_nNeedsDownloadFileCount > 0 ? true : false;
	}

	public float GetAssetBundleDownloadProgress ()
	{
		if (m_nNeedsDownloadFileCount < 1)
		{
			return 100;
		}
		
		if (!m_bDownloadingAssetBundle)
		{
			return 0;
		}
		
		float oneStepProgress = 100f / (m_nNeedsDownloadFileCount);
		float progress = m_nAssetBundleDownloadedCount * oneStepProgress + oneStepProgress * (wwwAssetBundle == null ? 0 : wwwAssetBundle.progress);
		
		if (m_nAssetBundleDownloadedCount == m_nNeedsDownloadFileCount || progress >= 100)
		{
			progress = 100;
			m_nNeedsDownloadFileCount = 0;
			m_bDownloadingAssetBundle = false;
		}
		
		return progress;
	}
	

	public bool IsDownloadingAssetBundles()
	{
		return m_bDownloadingAssetBundle;
	}
	#endregion
}
