using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Holds the settings the server sends, parsed from one XML-like string. FromDataString must run
/// with non-empty data before any query method, because the item arrays start as null and the
/// queries loop over them directly.
/// </summary>
public class AppValues
{
	public const string RenletoApiUrl = "http://api.example/platform/api/common/platform_api.php";

	public class FileUrlItem
	{
		public int nFileUrlNo = 0;
		public string strName = string.Empty;
		public string strUrl = string.Empty;
		public string strExtra = string.Empty;

		public FileUrlItem() {}
		/// <summary>
		/// Missing tags leave numbers at 0 and strings empty.
		/// </summary>
		public void FromDataString(string a_strData)
		{
			nFileUrlNo = HString.ParsingXml(a_strData, "FileUrlNo", 0, -1, string.Empty).ToAtoi(0);
			strName = HString.ParsingXml(a_strData, "Name", 0, -1, string.Empty).ToString();
			strUrl = HString.ParsingXml(a_strData, "Url", 0, -1, string.Empty).ToString();
			strExtra = HString.ParsingXml(a_strData, "Extra", 0, -1, string.Empty).ToString();
		}
	}

	public class ResItem
	{
		public int nResNo = 0;											// 리소스 번호
		public string strCategory = string.Empty;						// 카테고리
		public int nItemNo = 0;											// 아이템 번호
		public string strName = string.Empty;							// 리소스 이름
		public string strResName = string.Empty;						// 리소스 번들 이름
		public string strParams = string.Empty;							// 파라미터
		public string strExtra = string.Empty;							// 기타 정보
		public object[] objArgs = null;                                 // 임시 저장 변수

		public ResItem() {}

		public void FromDataString(string a_strData)
		{
			nResNo = HString.ParsingXml(a_strData, "ResNo", 0, -1, string.Empty).ToAtoi(0);
			strCategory = HString.ParsingXml(a_strData, "Category", 0, -1, string.Empty).ToString();
			nItemNo = HString.ParsingXml(a_strData, "ItemNo", 0, -1, string.Empty).ToAtoi(0);
			strName = HString.ParsingXml(a_strData, "Name", 0, -1, string.Empty).ToString();
			strResName = HString.ParsingXml(a_strData, "ResName", 0, -1, string.Empty).ToString();
			strParams = HString.ParsingXml(a_strData, "Params", 0, -1, string.Empty).ToString();
			strExtra = HString.ParsingXml(a_strData, "Extra", 0, -1, string.Empty).ToString();
		}
	}

	public class EventItem
	{
		public const int EVENT_TYPE_LINK_URL = 0;															// 일반 링크
		public const int EVENT_TYPE_POST_TWITTER = 10;														// 트위터 포스팅
		public const int EVENT_TYPE_POST_FACEBOOK = 11;														// 페이스북 포스팅
		public const int EVENT_TYPE_POST_KAKAO_STORY = 12;													// 카카오스토리 포스팅
		public const int EVENT_TYPE_POST_KAKAO_TALK = 13;													// 카카오톡 포스팅
		public const int EVENT_TYPE_APP_INSTALL = 20;														// 앱 설치
		public const int EVENT_TYPE_MISSION = 30;															// 미션
		public const int EVENT_TYPE_FREECHARGE = 50;														// 무료 충전
		public const int EVENT_TYPE_MOVIE_AD = 60;															// 동영상 광고 보기
		
		public int nEventNo = 0;																			// 이벤트 번호
		public string strName = string.Empty;																// 이벤트 이름
		public string strCategory = string.Empty;															// 카테고리 문자열
		public int nType = 0;																				// 이벤트 타입
		public string strIconUrl = string.Empty;															// 아이콘 Url
		public string strParams = string.Empty;																// 파라미터 xml
		public int nRewardGold = 0;																			// 획득 골드
		public int nLimitType = 0;																			// 제한 타입
		public int nLimitCount = 0;																			// 제한 횟수
		public int nFixed = 0;																				// 처리 상태
		public int nSortOrder = 0;																			// 정렬 순서
		public string strExtra = string.Empty;																// 기타 정보
		public object[] objArgs = null;                                                                     // 임시 저장 변수

		public EventItem() {}

		public void FromDataString(string a_strData)
		{
			nEventNo = HString.ParsingXml(a_strData, "EventNo", 0, -1, string.Empty).ToAtoi(0);
			strName = HString.ParsingXml(a_strData, "Name", 0, -1, string.Empty).ToString();
			strCategory = HString.ParsingXml(a_strData, "Category", 0, -1, string.Empty).ToString();
			nType = HString.ParsingXml(a_strData, "Type", 0, -1, string.Empty).ToAtoi(0);
			strIconUrl = HString.ParsingXml(a_strData, "IconUrl", 0, -1, string.Empty).ToString();
			strParams = HString.ParsingXml(a_strData, "Params", 0, -1, string.Empty).ToString();
			nRewardGold = HString.ParsingXml(a_strData, "RewardGold", 0, -1, string.Empty).ToAtoi(0);
			nLimitType = HString.ParsingXml(a_strData, "LimitType", 0, -1, string.Empty).ToAtoi(0);
			nLimitCount = HString.ParsingXml(a_strData, "LimitCount", 0, -1, string.Empty).ToAtoi(0);
			nFixed = HString.ParsingXml(a_strData, "Fixed", 0, -1, string.Empty).ToAtoi(0);
			nSortOrder = HString.ParsingXml(a_strData, "SortOrder", 0, -1, string.Empty).ToAtoi(0);
			strExtra = HString.ParsingXml(a_strData, "Extra", 0, -1, string.Empty).ToString();

			// 파라미터중에 줄바꿈 전처리
			strParams = strParams.Replace("\\n", "\n");
		}

		/// <summary>
		/// Looks up one tag inside the Params text. A missing tag gives an empty string.
		/// </summary>
		public string GetParamXmlData(string a_strXmlKey)
		{
			return HString.ParsingXml(strParams, a_strXmlKey, 0, -1, string.Empty).ToString();
		}

		public string GetExtraXmlData(string a_strXmlKey)
		{
			return HString.ParsingXml(strExtra, a_strXmlKey, 0, -1, string.Empty).ToString();
		}

	}

	public class PackageItem
	{
		public int nResNo = 0;																				// 리소스 번호
		public string strName = string.Empty;																// 이름
		public string strCategory = string.Empty;															// 카테고리
		public string strInfo = string.Empty;																// 설명
		public string strResName = string.Empty;															// 리소스 이름
		public string strIabPID = string.Empty;																// iab 상품 코드
		public string strIabPrice = string.Empty;															// 실결제 금액
		public int nGoldPrice = 0;																			// 골드 결제 금액
		public int nBuyItemNo = 0;																			// 구입 아이템 번호
		public int nSortOrder = 0;																			// 정렬 순서
		public string strExpireDt = string.Empty;															// 판매 기간 (~2015-09-12 00:00:00)
		public string strExtra = string.Empty;																// 기타 정보
		public string strPkgItems = string.Empty;															// 아이템 정보

		public PackageItem() {}

		public void FromDataString(string a_strData)
		{
			nResNo = HString.ParsingXml(a_strData, "ResNo", 0, -1, string.Empty).ToAtoi(0);
			strName = HString.ParsingXml(a_strData, "Name", 0, -1, string.Empty).ToString();
			strCategory = HString.ParsingXml(a_strData, "Category", 0, -1, string.Empty).ToString();
			strInfo = HString.ParsingXml(a_strData, "Info", 0, -1, string.Empty).ToString();
			strResName = HString.ParsingXml(a_strData, "ResName", 0, -1, string.Empty).ToString();
			strIabPID = HString.ParsingXml(a_strData, "IabPID", 0, -1, string.Empty).ToString();
			strIabPrice = HString.ParsingXml(a_strData, "IabPrice", 0, -1, string.Empty).ToString();
			nGoldPrice = HString.ParsingXml(a_strData, "GoldPrice", 0, -1, string.Empty).ToAtoi(0);
			nBuyItemNo = HString.ParsingXml(a_strData, "BuyItemNo", 0, -1, string.Empty).ToAtoi(0);
			strExpireDt = HString.ParsingXml(a_strData, "ExpireDt", 0, -1, string.Empty).ToString();
			strExtra = HString.ParsingXml(a_strData, "Extra", 0, -1, string.Empty).ToString();
			nSortOrder = HString.ParsingXml(a_strData, "SortOrder", 0, -1, string.Empty).ToAtoi(0);
			strPkgItems = HString.ParsingXml(a_strData, "PackageItems", 0, -1, string.Empty).ToString();
		}

		public string GetExtraXmlData(string a_strXmlKey)
		{
			return HString.ParsingXml(strExtra, a_strXmlKey, 0, -1, string.Empty).ToString();
		}
	}

	public class GachaDataItem
	{
		public int nGachaNo = 0;																			// 가챠 번호
		public string strName = string.Empty;																// 가챠 이름
		public int[] nPrice = null;																			// 구매가격([1]="ticket"),[2]="cash",[3]="gold"
		public int[] nPriceType = null;																		// 실제 가격타입 1 : 티켓, 2 : 캐시, 3 : 골드
		public string strExtra = string.Empty;                                                              // 기타 정보
		public List<GachaSubDataItem> ltGachaItems = new List<GachaSubDataItem>();

		public GachaDataItem() { }

		public void FromDataString(string a_strData)
		{
			// Empty input leaves every field at its previous value, and nPrice and nPriceType stay
			// null on a new object.
			if (a_strData.Length > 0)
			{
				nGachaNo = HString.ParsingXml(a_strData, "GachaNo", 0, -1, string.Empty).ToAtoi(0);
				strName = HString.ParsingXml(a_strData, "Name", 0, -1, string.Empty).ToString();
				strExtra = HString.ParsingXml(a_strData, "Extra", 0, -1, string.Empty).ToString();

				string strPriceXmlData = HString.ParsingXml(a_strData, "Price", 0, -1, string.Empty).ToString();
				// Price is a comma list of type=amount pairs. For example, "1=100,3=50" gives
				// nPriceType {1, 3} and nPrice {100, 50}. A pair without "=" gets amount 0. An
				// empty Price still yields one entry with type 0 and amount 0, because Split
				// always returns at least one element.
				string[] arrPriceData = strPriceXmlData.Split(',');
				if (arrPriceData.Length > 0)
				{
					nPrice = new int[arrPriceData.Length];
					nPriceType = new int[arrPriceData.Length];
					for (int ii = 0; ii < arrPriceData.Length; ++ii)
					{
						string[] arrPriceInfoData = arrPriceData[ii].Split('=');
						nPriceType[ii] = HString.ToAtoi(arrPriceInfoData[0], 0);
						nPrice[ii] = (arrPriceInfoData.Length > 1) ? HString.ToAtoi(arrPriceInfoData[1], 0) : 0;
					}
				}

				// The list is cleared first, so parsing the same object again replaces its draws
				// instead of appending to them.
				ltGachaItems.Clear();
				string strSubListData = HString.ParsingXml(a_strData, "GachaItems", 0, -1, string.Empty).ToString();
				List<HString> ltSubData = HString.ParsingXmlAllNodes(strSubListData, "gachaItem", 0, -1);
				for (int ii = 0; ii < ltSubData.Count; ++ii)
				{
					GachaSubDataItem kSubItem = new GachaSubDataItem();
					kSubItem.FromDataString(ltSubData[ii].ToString());
					ltGachaItems.Add(kSubItem);
				}
			}
		}
	}

	public class GachaSubDataItem
	{
		public int nGachaSubDataItemNo = 0;																	// 가챠 상세 아이템 번호
		public int nGachaNo = 0;																			// 가챠 번호
		/// <summary>
		/// This is a weight, not a percentage. Its meaning depends on the sum over all draws in the
		/// same gacha.
		/// </summary>
		public int nProb = 0;																				// 가중치
		public string strShopItemNo = string.Empty;															// 상점 아이템 코드 문자열
		public int[] nShopItemNos = new int[0];																// 상점 아이템 코드( -, , 로 파싱 함)
		public string strExtra = string.Empty;                                                              // 기타 정보

		public GachaSubDataItem() {}

		public void FromDataString(string a_strData)
		{
			if (a_strData.Length > 0)
			{
				nGachaSubDataItemNo = HString.ParsingXml(a_strData, "GachaItemNo", 0, -1, string.Empty).ToAtoi(0);
				nGachaNo = HString.ParsingXml(a_strData, "GachaNo", 0, -1, string.Empty).ToAtoi(0);
				strShopItemNo = HString.ParsingXml(a_strData, "ShopItemNo", 0, -1, string.Empty).ToString();
				nProb = HString.ParsingXml(a_strData, "Prob", 0, -1, string.Empty).ToAtoi(0);				
				strExtra = HString.ParsingXml(a_strData, "Extra", 0, -1, string.Empty).ToString();

				if (strShopItemNo.Length > 0)
				{
					List<int> ltShopItemNo = new List<int>(0);

					// ShopItemNo mixes single numbers and inclusive ranges. For example, "5,10-12"
					// gives {5, 10, 11, 12}. A range whose start is above its end adds nothing. A
					// part with more than one "-" is ignored.
					string[] arrItems = strShopItemNo.Split(',');
					for (int ii = 0; ii < arrItems.Length; ++ii)
					{
						string[] arrItemRange = arrItems[ii].Split('-');
						if (arrItemRange.Length == 1)
						{
							// 넘버 하나만 온 경우
							int nItemNo = HString.ToAtoi(arrItemRange[0], 0);
							ltShopItemNo.Add(nItemNo);
						}
						else if (arrItemRange.Length == 2)
						{
							// 범위 지정의 경우
							int nItemNoStart = HString.ToAtoi(arrItemRange[0], 0);
							int nItemNoEnd = HString.ToAtoi(arrItemRange[1], 0);
							for (int jj = nItemNoStart; jj <= nItemNoEnd; ++jj)
							{
								ltShopItemNo.Add(jj);
							}
						}
					}

					// nShopItemNos stays an empty array when nothing was parsed.
					if (ltShopItemNo.Count > 0)
					{
						nShopItemNos = new int[ltShopItemNo.Count];
						for (int ii = 0; ii < ltShopItemNo.Count; ++ii)
						{
							nShopItemNos[ii] = ltShopItemNo[ii];
						}
					}
				}
			}
		}
	}

	// 서버에서 전달받는 데이터
	public int nResFileType = 0;																			// 리소스 파일(낮은 해상도,중간,고해상도)
	public string strNoticeList = string.Empty;																// 공지 리스트
	public string[] strCardEventUrlLists = null;															// 캐릭터 이벤트 카드 리소스 URL
	public string strCardEventVoiceUrlList = string.Empty;													// 캐릭터 이벤트 카드 보이스 리소스 URL
	public string[] strCardEventSaveImgUrlLists = null;														// 캐릭터 이벤트 카드 갤러리 대체 섬네일 이미지 URL
	public string[] strCardEventUrlListsType2 = null;														// 캐릭터 이벤트 카드 리소스 URL(TYPE2)
	public string strCardEventVoiceUrlListType2 = string.Empty;												// 캐릭터 이벤트 카드 보이스 리소스 URL(TYPE2)
	public string[] strCardEventSaveImgUrlListsType2 = null;												// 캐릭터 이벤트 카드 갤러리 대체 섬네일 이미지 URL(TYPE2)
	public long lNeedDiskFreeSpace = 0;																		// 생성시 필요한 저장공간(단위: 바이트, 조사하지 않았으면 0)
	/// <summary>
	/// 0 means use as many as were received, and -1 means unlimited.
	/// </summary>
	public int nMovieAdSceneCount = 0;																		// 동영상 광고 보여주기 횟수 표시 숫자(0일 경우 광고 받은 횟수만큼 적용, -1일 경우 무한)
	public int nFadSceneCount = 0;																			// FAD 보여주기 횟수 표시 숫자(0일 경우 광고 받은 횟수만큼 적용, -1일 경우 무한)
	/// <summary>
	/// 1 is video, 2 is Unity, 3 is rewarded, and 4 is in-app review. The iOS build reads its own
	/// key.
	/// </summary>
	public int nFreeChargeMainIndex = 1;																	// 무료충전소(메인) 인덱스(1:동영상,2:유니티,3:보상형,4:인앱리뷰)
	private FileUrlItem[] m_arrFileUrlItems = null;
	private ResItem[] m_arrResItems = null;
	private EventItem[] m_arrEventItems = null;
	private PackageItem[] m_arrPackageItems = null;
	private GachaDataItem[] m_arrGachaDataItems = null;
	private string m_strOriginData = string.Empty;															// 서버에서 받아온 원본 데이터
	private string m_strOriginAppData = string.Empty;													    // 서버에서 받아온 원본 데이터 중 AppData 항목만 따로 처리
	private float m_fAppVer = 1f;																			// 앱 버전

	public string strAppVer = "1.0";																		// 앱 버전 문자열
	public string strAppVerLatest = "0.5";																	// 최신 앱 버전 문자열
	public string strAppName = string.Empty;																// 앱 이름
	public string strAppPackageName = string.Empty;															// 앱 패키지 이름
	public string[] strLobbyBubbleMessages = null;                                                          // 로비 말풍선 멘트

	private string m_strRenletoApiBaseURL = string.Empty;														// 서버 API 기본 URL
	private string m_strRenletoCdnBaseURL = string.Empty;														// 서버 CDN 기본 URL
	private string m_strRenletoFileBaseURL = string.Empty;													// 서버 파일 기본 URL

	private string m_strRenleToApiHJURL = string.Empty;														// 플랫폼 API 기본 URL
	private string m_strGameApiURL = string.Empty;															// 게임 API 기본 URL
	private string m_strGameApiHJURL = string.Empty;														// 게임 API 기본 URL
	private string m_strMSGApiURL = string.Empty;															// 메세지 API 기본 URL
	private string m_strFileApiURL = string.Empty;															// 파일 API 기본 URL
	private string m_strUploadFileURL = string.Empty;														// 파일 업로드 기본 URL
	private string m_strAssetbundleURL = string.Empty;														// AssetBundle URL

	private string m_strAppCDNUrl = string.Empty;															// 앱 CDN URL
	private string m_strAppFileUrl = string.Empty;															// 앱 File URL

	private string m_strResInfoUrl = string.Empty;															// Resource Info URL
	private string m_strAppInfoUrl = string.Empty;															// App Info URL

	public string strMarketUrlAnd = string.Empty;															// 안드로이드 시장 Url
	public string strMarketUrlIos = string.Empty;															// iOS 시장 Url
	public string strUpdatePopupMessage = string.Empty;														// 업데이트 팝업 메세지

	/// <summary>
	/// Used only as key suffixes for the card event URL lists. Unlike nResFileResolution, server
	/// data never replaces it.
	/// </summary>
	public int[] nResFileResolutionDev = { 450, 720, 900 };													// 리소스 파일 해상도 기준(Test-Server고, Tag-deploy에 상관없이 값은 바뀌지 않는다)
	/// <summary>
	/// Default preset heights, ascending. OnParsingResFile may replace this and the arrays below
	/// with server lists of a different length, and then they must all share one length.
	/// </summary>
	public int[] nResFileResolution = { 450, 720, 1080 };													// 리소스 파일 해상도 기준(기본값)
	public float[] fResFileScaleBG = { 2f, 1.25f, 1.25f };													// 리소스 파일 BG SpriteRenderer.drawMode
	public float[] fResFileScaleActor = { 2f, 1.25f, 1f };													// 리소스 파일 Actor SpriteRenderer.drawMode
	public float[] fResFileScaleExtra = { 2f, 1.25f, 1.25f };												// 리소스 파일 Extra SpriteRenderer.drawMode
	public float[] fResFileScaleIllust = { 2f, 1.25f, 1f };													// 리소스 파일 Illust SpriteRenderer.drawMode
	public long[] lResFileSpriteCacheSize = { 10000000, 20000000, 30000000};								// 리소스 파일 이미지 캐시 크기
	public long[] lResFileAudioCacheSize = { 1000000, 1000000, 1000000 };									// 리소스 파일 오디오 캐시 크기
	public int[] nResFilePreloadLineCount = { 2, 6, 10 };													// 리소스 파일 프리로드 대사 단위

	public string strResInfoKey = string.Empty;																// 리소스 정보 키
	public string strAppInfoKey = string.Empty;																// 앱 정보 키
	public string strFacebookAppId = string.Empty;															// 페이스북 ANID
	public int nSaveSlotItemMaxCount = 5;																	// 세이브/로드 슬롯 아이템 최대 갯수
	public int nDiceMaxCountPerDay = 1;																		// 일별 주사위 던질 수 있는 최대 횟수
	public int nMovieAdMaxCountPerDay = 5;																	// 일별 동영상 광고 보기 최대 횟수
	public int nMovieAdRewardAmount = 300;																	// 동영상 광고 보기 1회 보상 골드
	public int[] nFreeChargeIndex = new int[]{1,2,3,4};														// 무료충전소 인덱스(1:동영상,2:유니티,3:보상형,4:인앱리뷰)
	public bool bUseFad = true;																				// FAD 사용 유무
	public bool bUseQuitPopup = true;																		// QUIT 팝업 사용 유무
	public bool bUseAdmobBanner = true;																		// ADMOB 배너 사용 유무
	public bool bUseAdmobFad = true;																		// ADMOB 광고 사용 유무
	public string strAdmobBannerAdid = string.Empty;														// ADMOB 배너 광고 유닛 ID
	public string strAdmobFadAdid = string.Empty;															// ADMOB FAD 광고 유닛 ID
	public string strAdmobVideoAdid = string.Empty;															// ADMOB 동영상 광고 유닛 ID
	public string strAdmobBannerHeight = string.Empty;														// ADMOB 베너 높이 사이즈(폰트 관련해서 추가함, 160혹은 200으로 등록하고 DataManager에서 사용한다.)

	public string strVungleAppKey = string.Empty;															// Vungle 광고 APP KEY
	public string strVunglePlacementIDs = string.Empty;														// Vungle 광고 Placement ID

	public string strUnityAdsKey = string.Empty;															// Unity Ads 광고 KEY
	public string strUnityAdsZoneID = string.Empty;															// Unity Ads 광고 Zone ID

	public string strMovieAdPriority = string.Empty;														// 동영상 광고 플랫폼 우선순위(沃?,? 단위,저장되있는 리스트를 임의의 갯수만큼 매칭, 해당 플랫폼 문자열 매칭[admob, chartboost, vungle, unityads, adcolony], 없는 플랫폼 문자열은 무시)

	private HDecTree m_treeResItems = new HDecTree();														// 리소스 정보 트리
	private HDecTree m_treeEventItems = new HDecTree();														// 이벤트 정보 트리
	private HDecTree m_treePackageItems = new HDecTree();													// 패키지 상품 정보 트리

	/// <summary>
	/// Constructor values come from Language strings. The market URLs read here are overwritten by
	/// FromDataString, even with empty values when the keys are missing.
	/// </summary>
	public AppValues()
	{
		strAppName = Language.GetString("APP_NAME");
		strAppPackageName = Language.GetString("APP_PACKAGE_NAME");

		// 서버별 URL 등록
		m_strRenleToApiHJURL = Language.GetString("RENLETO_API_HJ_URL");
		m_strGameApiURL = Language.GetString("GAME_API_URL");
		m_strGameApiHJURL = Language.GetString("GAME_API_HJ_URL");
		m_strMSGApiURL = Language.GetString("MSG_API_URL");
		m_strFileApiURL = Language.GetString("FILE_API_URL");
		m_strUploadFileURL = Language.GetString("UPLOAD_FILE_URL");
		strMarketUrlAnd = Language.GetString("MARKET_URL_AND");
		strMarketUrlIos = Language.GetString("MARKET_URL_IOS");
		strUpdatePopupMessage = Language.GetString("UPDATE_POPUP_MESSAGE");
	}

	public string OriginData { get { return m_strOriginData; } }
	public string OriginAppData { get { return m_strOriginAppData; } }


	public HString ParsingXmlData(string a_strKey)
	{
		return HString.ParsingXml(m_strOriginData, a_strKey, 0, -1, string.Empty);
	}
	public HString ParsingXmlAppData(string a_strKey)
	{
		return HString.ParsingXml(m_strOriginAppData, a_strKey, 0, -1, string.Empty);
	}
	/// <summary>
	/// A non-numeric version string reads as 0.
	/// </summary>
	public float fAppVer { get { return HString.ToAtof(strAppVer, 0f); } }
	public float fAppVerLatest { get { return HString.ToAtof(strAppVerLatest, 0f); } }
	public string strRenletoApiBaseURL { get { return m_strRenletoApiBaseURL; } }						// 서버 API 기본 URL
	public string strRenletoCdnBaseURL { get { return m_strRenletoCdnBaseURL; } }						// 서버 CDN 기본 URL
	public string strRenletoFileBaseURL { get { return m_strRenletoFileBaseURL; } }						// 서버 파일 기본 URL

	public string strRenleToApiHJURL { get { return ConvertUrl(m_strRenleToApiHJURL); } }				// 플랫폼 API 기본 URL
	public string strGameApiURL { get { return ConvertUrl(m_strGameApiURL); } }						// 게임 API 기본 URL
	public string strGameApiHJURL { get { return ConvertUrl(m_strGameApiHJURL); } }					// 게임 API 기본 URL
	public string strMSGApiURL { get { return ConvertUrl(m_strMSGApiURL); } }						// 메세지 API 기본 URL
	public string strFileApiURL { get { return ConvertUrl(m_strFileApiURL); } }						// 파일 API 기본 URL
	public string strUploadFileURL { get { return ConvertUrl(m_strUploadFileURL); } }				// 파일 업로드 기본 URL
	public string strAssetbundleURL { get { return ConvertUrl(m_strAssetbundleURL); } }				// AssetBundle URL
	public string strAppCDNUrl { get { return ConvertUrl(m_strAppCDNUrl); } }						// 앱 CDN
	public string strAppFileUrl { get { return ConvertUrl(m_strAppFileUrl); } }						// 앱 파일

	/// <summary>
	/// These getters index by nResFileType, so it must be a valid index into each preset array.
	/// </summary>
	public float fSprRenScaleBG { get { return fResFileScaleBG[nResFileType]; } }					// 리소스 파일 BG SpriteRenderer.drawMode
	public float fSprRenScaleActor { get { return fResFileScaleActor[nResFileType]; } }				// 리소스 파일 Actor SpriteRenderer.drawMode
	public float fSprRenScaleExtra { get { return fResFileScaleExtra[nResFileType]; } }				// 리소스 파일 Extra SpriteRenderer.drawMode
	public float fSprRenScaleIllust { get { return fResFileScaleIllust[nResFileType]; } }			// 리소스 파일 Illust SpriteRenderer.drawMode
	public long lSpriteCacheSize { get { return lResFileSpriteCacheSize[nResFileType]; } }			// 리소스 파일 이미지 캐시 크기
	public long lAudioCacheSize { get { return lResFileAudioCacheSize[nResFileType]; } }			// 리소스 파일 오디오 캐시 크기
	public int nPreloadLineCount { get { return nResFilePreloadLineCount[nResFileType]; } }			// 리소스 파일 프리로드 대사 단위

	/// <summary>
	/// These are null until FromDataString has run with non-empty data.
	/// </summary>
	public string strCardEventUrlList { get { return strCardEventUrlLists[Mathf.Min(nResFileType, strCardEventUrlLists.Length - 1)]; } }						// 캐릭터 이벤트 카드 리소스 URL
	public string strCardEventSaveImgUrlList { get { return strCardEventSaveImgUrlLists[Mathf.Min(nResFileType, strCardEventSaveImgUrlLists.Length - 1)]; } }			// 캐릭터 이벤트 카드 갤러리 대체 섬네일 이미지 URL
	public string strCardEventUrlListType2 { get { return strCardEventUrlListsType2[Mathf.Min(nResFileType, strCardEventUrlListsType2.Length - 1)]; } }				// 캐릭터 이벤트 카드 리소스 URL(타입2)
	public string strCardEventSaveImgUrlListType2 { get { return strCardEventSaveImgUrlListsType2[Mathf.Min(nResFileType, strCardEventSaveImgUrlListsType2.Length - 1)]; } }	// 캐릭터 이벤트 카드 갤러리 대체 섬네일 이미지 URL(타입2)

	public string strResInfoUrl { get { return ConvertUrl(m_strResInfoUrl); } }						// 리소스 인포 URL
	public string strAppInfoUrl { get { return ConvertUrl(m_strAppInfoUrl); } }						// 앱 인포 URL

	// 리소스 & 이벤트 쿼리
	public string GetFileUrl(string a_strName)
	{
		for (int ii = 0; ii < m_arrFileUrlItems.Length; ++ii)
		{
			// The first entry with an equal name wins. A missing name returns an empty string, not
			// null.
			if (m_arrFileUrlItems[ii].strName.CompareTo(a_strName) == 0)
			{
				return ConvertUrl(m_arrFileUrlItems[ii].strUrl);
			}
		}
		return string.Empty;
	}
	public string GetFileExtra(string a_strName)
	{
		for (int ii = 0; ii < m_arrFileUrlItems.Length; ++ii)
		{
			// Extra is returned unconverted. ConvertUrl is applied only to the Url field.
			if (m_arrFileUrlItems[ii].strName.CompareTo(a_strName) == 0)
			{
				return m_arrFileUrlItems[ii].strExtra;
			}
		}
		return string.Empty;
	}
	public List<ResItem> GetResItems(string a_strCategory = "")
	{
		List<ResItem> ltResItems = new List<ResItem>();
		for (int ii = 0; ii < m_arrResItems.Length; ++ii)
		{
			// An empty category returns every item in server order.
			if (a_strCategory.Length < 1 || m_arrResItems[ii].strCategory.CompareTo(a_strCategory) == 0)
			{
				ltResItems.Add(m_arrResItems[ii]);
			}
		}
		return ltResItems;
	}
	public ResItem GetResItem(int a_nResNo)
	{
		return (ResItem)m_treeResItems.Get(a_nResNo);
	}

	public List<EventItem> GetEventItems(string a_strCategory = "")
	{
		List<EventItem> ltEventItems = new List<EventItem>();
		for (int ii = 0; ii < m_arrEventItems.Length; ++ii)
		{
			// An empty category returns every event in server order.
			if (a_strCategory.Length < 1 || m_arrEventItems[ii].strCategory.CompareTo(a_strCategory) == 0)
			{
				ltEventItems.Add(m_arrEventItems[ii]);
			}
		}
		return ltEventItems;
	}

	public EventItem GetEventItem(int a_nEventNo)
	{
		return (EventItem)m_treeEventItems.Get(a_nEventNo);
	}

	/// <summary>
	/// 공유 이벤트(일러스트) 가져오기
	/// </summary>
	/// <param name="a_nIllustResNo">일러스트 리소스 번호</param>
	/// <param name="a_nType">일러스트 이벤트 타입(Twitter = 10, Facebook = 11, Kakaostory = 12, Kakaotalk = 13)</param>
	/// <returns>null = 이벤트 없음, 기타 = 이벤트 아이템</returns>
	public EventItem GetIllustShareEventItem(int a_nIllustResNo, int a_nType)
	{
		EventItem kEventItem = null;
		List<EventItem> ltIllustEvent = GetEventItems("IllustShare");
		for (int ii = 0; ii < ltIllustEvent.Count; ++ii)
		{ 
			// The event's Extra field holds the resource number as a number. A non-numeric Extra
			// reads as 0, so it matches a resource number of 0. The first event matching both the
			// resource and the type wins.
			int nItemExtra = HString.ToAtoi(ltIllustEvent[ii].strExtra, 0);
			if (nItemExtra == a_nIllustResNo && ltIllustEvent[ii].nType == a_nType)
			{
				kEventItem = ltIllustEvent[ii];
				break;
			}
		}
		return kEventItem;
	}

	/// <summary>
	/// 공유 이벤트(장비) 가져오기
	/// </summary>
	/// <param name="a_nIllustResNo">장비 리소스 번호</param>
	/// <param name="a_nType">장비 이벤트 타입(Twitter = 10, Facebook = 11, Kakaostory = 12, Kakaotalk = 13)</param>
	/// <returns>null = 이벤트 없음, 기타 = 이벤트 아이템</returns>
	public EventItem GetItemShareEventItem(int a_nIllustResNo, int a_nType)
	{
		EventItem kEventItem = null;
		List<EventItem> ltIllustEvent = GetEventItems("ItemShare");
		for (int ii = 0; ii < ltIllustEvent.Count; ++ii)
		{
			// Same matching as the illustration share lookup, but over the "ItemShare" category.
			int nItemExtra = HString.ToAtoi(ltIllustEvent[ii].strExtra, 0);
			if (nItemExtra == a_nIllustResNo && ltIllustEvent[ii].nType == a_nType)
			{
				kEventItem = ltIllustEvent[ii];
				break;
			}
		}
		return kEventItem;
	}

    /// <summary>
    /// Returns the "Mission" events that should be shown. A mission with a "need" parameter
    /// replaces its predecessor once that predecessor is done, and it is hidden while the
    /// predecessor is not done. Completed non-fixed missions are removed afterwards.
    /// </summary>
    public List<EventItem> GetMissionItems()
    {
        List<EventItem> ltMissions = GetEventItems("Mission");

        for (int i = 0; i < ltMissions.Count; i++)
        {
            EventItem eventItem = ltMissions[i];

            int needEventNo = HString.ToAtoi(eventItem.GetParamXmlData("need"), 0);

            //선행 미션이 있다면
            if (needEventNo > 0)
            {
                //선행 미션이 완료한 상태가 되었다면
                if (DataManager.shared().appData.user.HasEvent(needEventNo))
                {
                    //선행 미션을 찾아서 리스트에서 뺀다
                    for (int needIndex = 0; needIndex < ltMissions.Count; needIndex++)
                    {
                        if(ltMissions[needIndex].nEventNo == needEventNo)
                        {
                            // Removing an entry that sits before the current position shifts the
                            // current mission down by one, so i is stepped back to avoid skipping
                            // the next entry.
                            ltMissions.RemoveAt(needIndex);
                            if (needIndex < i)
                            {
                                --i;
                            }
                            break;
                        }
                    }
                }
                else
                {
                    //선행 미션이 완료되지 않았는데 이 미션이 나온다는건 말도 안되는 상황이므로 그냥 뺀다.
                    ltMissions.RemoveAt(i);
                    // The current entry was removed, so i steps back and the loop revisits the
                    // same slot.
                    --i;
                }

                continue;
            }
        }

        for (int index = 0; index < ltMissions.Count; index++)
        {
			EventItem eventItem = ltMissions[index];

			int nProceedCount = DataManager.shared().appData.user.GetMissionCount(eventItem.nEventNo);
			int nMaxCount = HString.ToAtoi(eventItem.GetParamXmlData("maxcnt"), 0);

			// Missions with nFixed other than 0 stay in the list even after completion. Only
			// completed missions with nFixed 0 are removed.
			if (DataManager.shared().appData.user.HasEvent(eventItem.nEventNo)		// 이미 해당 이벤트를 완료 처리했고
				&& eventItem.nFixed == 0											// 고정형 미션이 아니고
				)
			{
				// The post-decrement keeps the index on the slot that now holds the next mission.
				ltMissions.RemoveAt(index--);
			}
		}

		return ltMissions;
	}

	public List<PackageItem> GetPackageItems(string a_strCategory = "")
	{
		List<PackageItem> ltPackageItems = new List<PackageItem>();
		for (int ii = 0; ii < m_arrPackageItems.Length; ++ii)
		{
			// A package whose expiry date has passed is left out. An empty or unparsable date
			// never expires the item. The parse and the comparison both use the device's local
			// clock and culture.
			if (m_arrPackageItems[ii].strExpireDt.Length > 0)
			{
				System.DateTime dtExpire = new System.DateTime();
				if (System.DateTime.TryParse(m_arrPackageItems[ii].strExpireDt, out dtExpire))
				{
					if (System.DateTime.Now.CompareTo(dtExpire) > 0)
					{
						continue;
					}
				}
			}

			// An empty category matches every package that has not expired.
			if (a_strCategory.Length < 1 || m_arrPackageItems[ii].strCategory.CompareTo(a_strCategory) == 0)
			{
				ltPackageItems.Add(m_arrPackageItems[ii]);
			}
		}
		return ltPackageItems;
	}
	public PackageItem GetPackageItem(int a_nPackageResNo)
	{
		return (PackageItem)m_treePackageItems.Get(a_nPackageResNo);
	}

	public GachaDataItem GetGachaItem(int a_nGachaNo)
	{
		GachaDataItem kGachaItem = null;
		// This is a linear search. The first gacha with the number wins, and an unknown number
		// returns null.
		for (int ii = 0; ii < m_arrGachaDataItems.Length; ++ii)
		{
			if (m_arrGachaDataItems[ii].nGachaNo == a_nGachaNo)
			{
				kGachaItem = m_arrGachaDataItems[ii];
				break;
			}
		}
		return kGachaItem;
	}

	/// <summary>
	/// 플랫폼 서버에서 받아온 데이터로 기본값 설정하기
	/// </summary>
	/// <param name="a_strData">플랫폼 서버 Data</param>
	public void FromBcatsDataString(string a_strData)
	{
		m_strRenletoApiBaseURL = HString.ParsingXml(a_strData, "API_URL", 0, -1, string.Empty).ToString();
		// The key is suffixed with the integer value of the device's SystemLanguage enum, for
		// example CDN_URL_ followed by that number. If that key is absent, the plain CDN_URL key
		// is used instead.
		m_strRenletoCdnBaseURL = HString.ParsingXml(a_strData, "CDN_URL_" + (int)Application.systemLanguage, 0, -1, string.Empty).ToString();
		m_strRenletoFileBaseURL = HString.ParsingXml(a_strData, "FILE_URL", 0, -1, string.Empty).ToString();

		// 보조 처리
		if (m_strRenletoCdnBaseURL.Length < 1)
		{
			m_strRenletoCdnBaseURL = HString.ParsingXml(a_strData, "CDN_URL", 0, -1, string.Empty).ToString();
		}

		// Each base URL may list alternatives separated by backticks. One is picked at random each
		// time this runs. A value with no backtick is kept as is, and an empty value stays empty.
		string[] arrTmp = m_strRenletoApiBaseURL.Split('`');
		m_strRenletoApiBaseURL = arrTmp[UnityEngine.Random.Range(0, arrTmp.Length)];
		arrTmp = m_strRenletoCdnBaseURL.Split('`');
		m_strRenletoCdnBaseURL = arrTmp[UnityEngine.Random.Range(0, arrTmp.Length)];
		arrTmp = m_strRenletoFileBaseURL.Split('`');
		m_strRenletoFileBaseURL = arrTmp[UnityEngine.Random.Range(0, arrTmp.Length)];
	}
	public string ConvertUrl(string a_strUrl)
	{
		// An empty input is returned unchanged, so no placeholder handling runs on it.
		if (a_strUrl.Length < 1)
		{
			return a_strUrl;
		}
		string strUrl = a_strUrl;
		// The two fixed hosts are rewritten to the chosen CDN base before the bracket placeholders
		// are filled in. Any placeholder inside a base URL is not expanded again, because each
		// Replace runs only once in this order.
		strUrl = strUrl.Replace("http://cdn1.example", m_strRenletoCdnBaseURL);
		strUrl = strUrl.Replace("http://cdn2.example", m_strRenletoCdnBaseURL);
		strUrl = strUrl.Replace("[API_URL]", m_strRenletoApiBaseURL);
		strUrl = strUrl.Replace("[CDN_URL]", m_strRenletoCdnBaseURL);
		strUrl = strUrl.Replace("[FILE_URL]", m_strRenletoFileBaseURL);
		strUrl = strUrl.Replace("[PKG_NAME]", strAppPackageName);
		// The [RESOLUTION] text comes from this fixed three-entry table, not from
		// nResFileResolution. A preset index past it (the server sent more presets) takes its
		// last entry.
		string[] strRes = { "450", "720", "900" };
		string strReplaceRes = strRes[Mathf.Min(this.nResFileType, strRes.Length - 1)];
		strUrl = strUrl.Replace("[RESOLUTION]", strReplaceRes);
		return strUrl;
	}
	/// <summary>
	/// 원본 데이터 저장 및 초기 값 설정
	/// </summary>
	/// <param name="a_strData">서버에서 수신 받은 문자열 데이터(XML Type)</param>
	public void FromDataString(string a_strData)
	{
		// Empty input leaves every field and list untouched, including the arrays that may still
		// be null.
		if (a_strData.Length > 0)
		{
			m_strOriginData = a_strData;
			m_strOriginAppData = HString.ParsingXml(m_strOriginData, "AppData", 0, -1, string.Empty).ToString();

			// This must run before the asset bundle URL is built below, because that URL and every
			// ConvertUrl call read nResFileType, which is set here.
			OnParsingResFile(a_strData);

			strAppVerLatest = HString.ParsingXml(a_strData, "APP_LATEST_VER", 0, -1, string.Empty).ToString();

			// Any non-zero value enables the option. A missing key reads as 0 and disables it,
			// overriding the true default.
			bUseFad = (HString.ParsingXml(a_strData, "USE_FAD_POPUP", 0, -1, string.Empty).ToAtoi(0) == 0 ? false : true);
			bUseQuitPopup = (HString.ParsingXml(a_strData, "USE_QUIT_POPUP", 0, -1, string.Empty).ToAtoi(0) == 0 ? false : true);

			bUseAdmobBanner = (HString.ParsingXml(a_strData, "ADMOB_USE_BANNER", 0, -1, string.Empty).ToAtoi(0) == 0 ? false : true);
			bUseAdmobFad = (HString.ParsingXml(a_strData, "ADMOB_USE_FAD", 0, -1, string.Empty).ToAtoi(0) == 0 ? false : true);
			strAdmobBannerAdid = HString.ParsingXml(a_strData, "ADMOB_BANNER_ADID", 0, -1, string.Empty).ToString();
			strAdmobFadAdid = HString.ParsingXml(a_strData, "ADMOB_FAD_ADID", 0, -1, string.Empty).ToString();
			strAdmobVideoAdid = HString.ParsingXml(a_strData, "ADMOB_VIDEO_ADID", 0, -1, string.Empty).ToString();
			strAdmobBannerHeight = HString.ParsingXml(a_strData, "ADMOB_BANNER_HEIGHT", 0, -1, string.Empty).ToString();
			// 유니티광고 키, 존 아이디
			strUnityAdsKey = HString.ParsingXml(a_strData, "UNITY_ADS_KEY", 0, -1, string.Empty).ToString();
			strUnityAdsZoneID = HString.ParsingXml(a_strData, "UNITY_ADS_ZONE_ID", 0, -1, string.Empty).ToString();
			// 디폴트 아이디 처리
			if (strUnityAdsZoneID.Length < 1)
			{
				strUnityAdsZoneID = "rewardedVideo";
			}

			strVungleAppKey = HString.ParsingXml(a_strData, "VUNGLE_APP_KEY", 0, -1, string.Empty).ToString();
			strVunglePlacementIDs = HString.ParsingXml(a_strData, "VUNGLE_PLACEMENT_IDS", 0, -1, string.Empty).ToString();

			strMovieAdPriority = HString.ParsingXml(a_strData, "MOVIE_AD_PRIORITY", 0, -1, string.Empty).ToString();

			m_strResInfoUrl = HString.ParsingXml(a_strData, "RES_INFO_URL", 0, -1, string.Empty).ToString();
			strResInfoKey = HString.ParsingXml(a_strData, "RES_INFO_KEY", 0, -1, string.Empty).ToString();

			strMarketUrlAnd = HString.ParsingXml(a_strData, "MARKET_URL_AND", 0, -1, string.Empty).ToString();
			strMarketUrlIos = HString.ParsingXml(a_strData, "MARKET_URL_IOS", 0, -1, string.Empty).ToString();

			strFacebookAppId = HString.ParsingXml(a_strData, "FACEBOOK_APP_ID", 0, -1, string.Empty).ToString();
			// The defaults passed here match the field initializers, so a missing key keeps the
			// same values as before parsing.
			nSaveSlotItemMaxCount = HString.ParsingXml(a_strData, "SAVE_SLOT_ITEM_MAX_COUNT", 0, -1, string.Empty).ToAtoi(5);

			nDiceMaxCountPerDay = HString.ParsingXml(a_strData, "DICE_MAX_COUNT_PER_DAY", 0, -1, string.Empty).ToAtoi(1);
			nMovieAdMaxCountPerDay = HString.ParsingXml(a_strData, "MOVIE_AD_MAX_COUNT_PER_DAY", 0, -1, string.Empty).ToAtoi(5);
			nMovieAdRewardAmount = HString.ParsingXml(a_strData, "MOVIE_AD_REWARD", 0, -1, string.Empty).ToAtoi(300);

			nMovieAdSceneCount = HString.ParsingXml(a_strData, "MOVIEADS_SCENE_COUNT", 0, -1, string.Empty).ToAtoi(0);
			nFadSceneCount = HString.ParsingXml(a_strData, "FAD_SCENE_COUNT", 0, -1, string.Empty).ToAtoi(0);

			// The value goes through the int parser, so it is limited to the int range even though
			// the field is a long.
			lNeedDiskFreeSpace = HString.ParsingXml(a_strData, "NEED_DISK_FREESPACE", 0, -1, string.Empty).ToAtoi(0);

			string strLobbyBubbleMessage = HString.ParsingXml(a_strData, "LOBBY_BUBBLE_MESSAGE", 0, -1, string.Empty).ToString();
			// Split always returns at least one element, so a missing message yields one empty
			// string, not null.
			strLobbyBubbleMessages = strLobbyBubbleMessage.Split('`');

			// 공지 리스트
			strNoticeList = HString.ParsingXml(a_strData, "NOTICE_LIST", 0, -1, string.Empty).ToString();
			// The remaining-notice list is replaced only when the server sends a non-empty list.
			// Otherwise the previous entries stay.
			if (strNoticeList.Length > 0)
			{
				string[] arrTmp = strNoticeList.Split('`');
				if (arrTmp.Length > 0)
				{
					DataManager.shared().appData.tmp.ltRemainNotices.Clear();
					for (int ii = 0; ii < arrTmp.Length; ++ii)
					{
						// Non-numeric notice entries are stored as 0.
						DataManager.shared().appData.tmp.ltRemainNotices.Add(HString.ToAtoi(arrTmp[ii], 0));
					}
				}
			}

			// On iOS the _IOS key is read instead. When the key is missing, the default is 1.
			nFreeChargeMainIndex = HString.ParsingXml(a_strData, ((DataManager.bIsIOS)? "FREE_CHARGE_MAIN_INDEX_IOS" : "FREE_CHARGE_MAIN_INDEX"), 0, -1, string.Empty).ToAtoi(1);

			for (int ii = 0; ii < nFreeChargeIndex.Length; ++ii)
			{
				// The keys run from FREE_CHARGE_INDEX_1 (or FREE_CHARGE_INDEX_IOS_1) to the array
				// length. A missing key keeps its slot's default of ii + 1, so the defaults
				// reproduce {1, 2, 3, 4}.
				nFreeChargeIndex[ii] = HString.ParsingXml(a_strData, ((DataManager.bIsIOS) ? "FREE_CHARGE_INDEX_IOS_" + (ii+1) : "FREE_CHARGE_INDEX_" + (ii + 1)), 0, -1, string.Empty).ToAtoi(ii + 1);
			}


			// 캐릭터 이벤트 리소스 및 갤러리 이미지 저장
			strCardEventUrlLists = new string[nResFileResolutionDev.Length];
			// These arrays are sized by nResFileResolutionDev, and the keys are suffixed with its
			// values. They are read back by nResFileType; a preset index past them takes the last
			// entry.
			strCardEventSaveImgUrlLists = new string[nResFileResolutionDev.Length];
			for (int ii = 0; ii < strCardEventUrlLists.Length; ++ii)
			{
				strCardEventUrlLists[ii] = HString.ParsingXml(a_strData, "CARD_EVENT_URLS_" + nResFileResolutionDev[ii], 0, -1, string.Empty).ToString();
				strCardEventSaveImgUrlLists[ii] = HString.ParsingXml(a_strData, "CARD_EVENT_SAVE_IMG_URLS_" + nResFileResolutionDev[ii], 0, -1, string.Empty).ToString();
			}

			// 캐릭터 이벤트 보이스 리소스 저장
			strCardEventVoiceUrlList = HString.ParsingXml(a_strData, "CARD_EVENT_URLS_VOICE", 0, -1, string.Empty).ToString();

			// 캐릭터 이벤트 리소스 및 갤러리 이미지 저장(TYPE2)
			strCardEventUrlListsType2 = new string[nResFileResolutionDev.Length];
			strCardEventSaveImgUrlListsType2 = new string[nResFileResolutionDev.Length];
			for (int ii = 0; ii < strCardEventUrlListsType2.Length; ++ii)
			{
				strCardEventUrlListsType2[ii] = HString.ParsingXml(a_strData, "CARD_EVENT_URLS_TYPE2_" + nResFileResolutionDev[ii], 0, -1, string.Empty).ToString();
				strCardEventSaveImgUrlListsType2[ii] = HString.ParsingXml(a_strData, "CARD_EVENT_SAVE_IMG_URLS_TYPE2_" + nResFileResolutionDev[ii], 0, -1, string.Empty).ToString();
			}

			// 캐릭터 이벤트 보이스 리소스 저장(TYPE2)
			strCardEventVoiceUrlListType2 = HString.ParsingXml(a_strData, "CARD_EVENT_URLS_VOICE_TYPE2", 0, -1, string.Empty).ToString();

			// The same fixed three-entry table as in ConvertUrl. With nResFileType 1 the bundle
			// URL becomes ASSET_BUNDLE_URL + "/720/"; an index past the table takes "/900/".
			string[] strFileRes = { "450", "720", "900" };
			string strCurFileRes = strFileRes[Mathf.Min(nResFileType, strFileRes.Length - 1)];
			m_strAssetbundleURL = HString.ParsingXml(a_strData, "ASSET_BUNDLE_URL", 0, -1, string.Empty).ToString() + "/" + strCurFileRes + "/";

			m_strAppInfoUrl = HString.ParsingXml(a_strData, "APP_INFO_URL", 0, -1, string.Empty).ToString();
			strAppInfoKey = HString.ParsingXml(a_strData, "APP_INFO_KEY", 0, -1, string.Empty).ToString();
			m_strAppCDNUrl = HString.ParsingXml(a_strData, "APP_CDN_URL", 0, -1, string.Empty).ToString();
			m_strAppFileUrl = HString.ParsingXml(a_strData, "APP_FILE_URL", 0, -1, string.Empty).ToString();

			Debug.Log("RES_INFO_URL : " + this.strResInfoUrl);
			Debug.Log("APP_INFO_URL : " + this.strAppInfoUrl);

			string strUrlItems = HString.ParsingXml(a_strData, "FileUrlItems", 0, -1, string.Empty).ToString();
			List<HString> ltUrlItems = HString.ParsingXmlAllNodes(strUrlItems, "fileurlitem", 0, -1);
			// The arrays are rebuilt from scratch on each call, so items missing from new data
			// disappear from the list queries.
			m_arrFileUrlItems = new FileUrlItem[ltUrlItems.Count];
			for (int ii = 0; ii < ltUrlItems.Count; ++ii)
			{
				m_arrFileUrlItems[ii] = new FileUrlItem();
				m_arrFileUrlItems[ii].FromDataString(ltUrlItems[ii].ToString());
			}

			strUrlItems = HString.ParsingXml(a_strData, "ResItems", 0, -1, string.Empty).ToString();
			ltUrlItems = HString.ParsingXmlAllNodes(strUrlItems, "resitem", 0, -1);
			m_arrResItems = new ResItem[ltUrlItems.Count];
			for (int ii = 0; ii < ltUrlItems.Count; ++ii)
			{
				m_arrResItems[ii] = new ResItem();
				m_arrResItems[ii].FromDataString(ltUrlItems[ii].ToString());
				// Items are also registered by number for GetResItem, and the array keeps server
				// order for the list queries.
				m_treeResItems.Set(m_arrResItems[ii], m_arrResItems[ii].nResNo);
			}

			strUrlItems = HString.ParsingXml(a_strData, "EventItems", 0, -1, string.Empty).ToString();
			ltUrlItems = HString.ParsingXmlAllNodes(strUrlItems, "eventitem", 0, -1);
			m_arrEventItems = new EventItem[ltUrlItems.Count];
			for (int ii = 0; ii < ltUrlItems.Count; ++ii)
			{
				m_arrEventItems[ii] = new EventItem();
				m_arrEventItems[ii].FromDataString(ltUrlItems[ii].ToString());
				// Registered by event number for GetEventItem.
				m_treeEventItems.Set(m_arrEventItems[ii], m_arrEventItems[ii].nEventNo);
			}

			strUrlItems = HString.ParsingXml(a_strData, "PkgItems", 0, -1, string.Empty).ToString();
			ltUrlItems = HString.ParsingXmlAllNodes(strUrlItems, "pkgitem", 0, -1);
			m_arrPackageItems = new PackageItem[ltUrlItems.Count];
			for (int ii = 0; ii < ltUrlItems.Count; ++ii)
			{
				m_arrPackageItems[ii] = new PackageItem();
				m_arrPackageItems[ii].FromDataString(ltUrlItems[ii].ToString());
				// Keyed by nResNo, which is the number GetPackageItem expects.
				m_treePackageItems.Set(m_arrPackageItems[ii], m_arrPackageItems[ii].nResNo);
			}

			strUrlItems = HString.ParsingXml(a_strData, "GachaListItems", 0, -1, string.Empty).ToString();
			ltUrlItems = HString.ParsingXmlAllNodes(strUrlItems, "gachalistitem", 0, -1);
			m_arrGachaDataItems = new GachaDataItem[ltUrlItems.Count];
			for (int ii = 0; ii < ltUrlItems.Count; ++ii)
			{
				m_arrGachaDataItems[ii] = new GachaDataItem();
				m_arrGachaDataItems[ii].FromDataString(ltUrlItems[ii].ToString());
			}
		}
	}
	private void OnParsingResFile(string a_strData)
	{
		string strSrcResFileResolution = HString.ParsingXml(a_strData, "RES_FILE_RESOLUTION", 0, -1, string.Empty).ToString();
		string strSrcResFileScaleBG = HString.ParsingXml(a_strData, "RES_FILE_SCALE_BG", 0, -1, string.Empty).ToString();
		string strSrcResFileScaleActor = HString.ParsingXml(a_strData, "RES_FILE_SCALE_ACTOR", 0, -1, string.Empty).ToString();
		string strSrcResFileScaleExtra = HString.ParsingXml(a_strData, "RES_FILE_SCALE_EXTRA", 0, -1, string.Empty).ToString();
		string strSrcResFileScaleIllust = HString.ParsingXml(a_strData, "RES_FILE_SCALE_ILLUST", 0, -1, string.Empty).ToString();
		string strSrcResFileSpriteCacheSize = HString.ParsingXml(a_strData, "RES_FILE_SPRITE_CACHE_SIZE", 0, -1, string.Empty).ToString();
		string strSrcResFileAudioCacheSize = HString.ParsingXml(a_strData, "RES_FILE_AUDIO_CACHE_SIZE", 0, -1, string.Empty).ToString();
		string strSrcResFilePreloadLineCount = HString.ParsingXml(a_strData, "RES_FILE_PRELOAD_LINE_COUNT", 0, -1, string.Empty).ToString();

		string[] arrResFileResolution = strSrcResFileResolution.Split(',');
		string[] arrResFileScaleBG = strSrcResFileScaleBG.Split(',');
		string[] arrResFileScaleActor = strSrcResFileScaleActor.Split(',');
		string[] arrResFileScaleExtra = strSrcResFileScaleExtra.Split(',');
		string[] arrResFileScaleIllust = strSrcResFileScaleIllust.Split(',');
		string[] arrResFileSpriteCacheSize = strSrcResFileSpriteCacheSize.Split(',');
		string[] arrResFileAudioCacheSize = strSrcResFileAudioCacheSize.Split(',');
		string[] arrResFilePreloadLineCount = strSrcResFilePreloadLineCount.Split(',');

		// All eight comma lists must have the same number of entries. With no resolution list or on
		// any mismatch the method returns early, and the built-in defaults and the previously chosen nResFileType are
		// kept. That return also skips the preset selection at the end.
		if (strSrcResFileResolution.Length < 1 || arrResFileResolution.Length != arrResFileScaleBG.Length || arrResFileResolution.Length != arrResFileScaleActor.Length || arrResFileResolution.Length != arrResFileScaleExtra.Length
			|| arrResFileResolution.Length != arrResFileScaleIllust.Length
			|| arrResFileResolution.Length != arrResFileSpriteCacheSize.Length || arrResFileResolution.Length != arrResFileAudioCacheSize.Length || arrResFileResolution.Length != arrResFilePreloadLineCount.Length)
		{
			return;
		}

		nResFileResolution = new int[arrResFileResolution.Length];
		for (int ii = 0; ii < arrResFileResolution.Length; ++ii)
		{
			nResFileResolution[ii] = HString.ToAtoi(arrResFileResolution[ii], 0);
		}
		fResFileScaleBG = new float[arrResFileScaleBG.Length];
		for (int ii = 0; ii < arrResFileScaleBG.Length; ++ii)
		{
			fResFileScaleBG[ii] = HString.ToAtof(arrResFileScaleBG[ii], 0);
		}
		fResFileScaleActor = new float[arrResFileScaleActor.Length];
		for (int ii = 0; ii < arrResFileScaleActor.Length; ++ii)
		{
			fResFileScaleActor[ii] = HString.ToAtof(arrResFileScaleActor[ii], 0);
		}
		fResFileScaleIllust = new float[arrResFileScaleIllust.Length];
		for (int ii = 0; ii < arrResFileScaleIllust.Length; ++ii)
		{
			fResFileScaleIllust[ii] = HString.ToAtof(arrResFileScaleIllust[ii], 0);
		}
		fResFileScaleExtra = new float[arrResFileScaleExtra.Length];
		for (int ii = 0; ii < arrResFileScaleExtra.Length; ++ii)
		{
			fResFileScaleExtra[ii] = HString.ToAtof(arrResFileScaleExtra[ii], 0);
		}
		lResFileSpriteCacheSize = new long[arrResFileSpriteCacheSize.Length];
		for (int ii = 0; ii < arrResFileSpriteCacheSize.Length; ++ii)
		{
			lResFileSpriteCacheSize[ii] = HString.ToAtol(arrResFileSpriteCacheSize[ii], 0);
		}
		lResFileAudioCacheSize = new long[arrResFileAudioCacheSize.Length];
		for (int ii = 0; ii < arrResFileAudioCacheSize.Length; ++ii)
		{
			lResFileAudioCacheSize[ii] = HString.ToAtol(arrResFileAudioCacheSize[ii], 0);
		}
		nResFilePreloadLineCount = new int[arrResFilePreloadLineCount.Length];
		for (int ii = 0; ii < arrResFilePreloadLineCount.Length; ++ii)
		{
			nResFilePreloadLineCount[ii] = HString.ToAtoi(arrResFilePreloadLineCount[ii], 0);
		}

		// The chosen preset index is stored under RES_FILE_TYPE_CUR. Once stored, it is reused on
		// every later run whatever the screen size, so the screen is measured only on the first
		// run. The stored index must stay within every per-preset array, or the preset getters and
		// ConvertUrl will index out of range.
		nResFileType = DataManager.GetInt("RES_FILE_TYPE_CUR", -1);
		if (nResFileType < 0)
		{
			// This picks the first preset whose height is at least the screen height. For example,
			// with {450, 720, 1080} and Screen.height 800, it picks index 2. A taller screen than
			// every preset falls through to the largest preset below.
			for (int ii = 0; ii < nResFileResolution.Length; ++ii)
			{
				if (Screen.height <= nResFileResolution[ii])
				{
					nResFileType = ii;
					break;
				}
			}
			if (nResFileType < 0)
			{
				nResFileType = nResFileResolution.Length - 1;
			}
			DataManager.SetInt("RES_FILE_TYPE_CUR", nResFileType);
		}

		Debug.Log("RES_FILE_TYPE_CUR : " + nResFileType);
	}
}
