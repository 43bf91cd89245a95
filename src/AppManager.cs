using UnityEngine;
using System.Collections.Generic;
#if UNITY_5
using UnityEngine.UI;
#endif

using System.Text;
using System;

public class AppManager : MonoBehaviour {
	public delegate void CallbackFuncBool(bool a_bBool);
	public delegate void CallbackFuncInt(int a_nResult);
    public delegate void CallbackFuncString(string a_strData);
	public enum RESULT { ERROR = -1, ERROR_CASH_DUPLICATE = 10 }	// InAppBilling 결과

	public class ProcDataItem {
		public string strData = string.Empty;
		public bool bActive = true;
		
		public ProcDataItem( string a_strData ) {
			strData = a_strData;
		}
	}
	
	
	public const bool DevMode = false;
	public const bool DevPopup = false;
	public const bool DevLogin = false;
	public const string DevLoginID = "dev.tester@mail.example";
	public const int DevLoginType = 1; // 0 : username, 1 : google id, 2 : facebook id

	public const int ApiVer = 2;
	
	public SuperView m_objSuperView;
	
    public static AppManager current = null;

    public static bool DEBUG_MODE = false;
    
    private DataManager.AppData m_appData;
	
	private float m_fCheckChargeInterval = 0.5f;
	private float m_fCheckChargeTimeCur = 0.0f;
	
	private string m_strInAppBillingIdCur = string.Empty;
	
	private bool m_bBuyItemSilentSuccess = false;
	private bool m_bBuyItemSilentFailed = false;

	private bool m_bEventRewardShowResultPopup = true;

	private int m_nMovieAdTodayCountCur = 0;
	private string m_strMovieAdTodayDate = string.Empty;

	private List<ProcDataItem> m_ltProcIABQueue = new List<ProcDataItem>();
	private List<ProcDataItem> m_ltProcIABEndedList = new List<ProcDataItem>();
	
	private List<ProcDataItem> m_ltProcFreeChargeQueue = new List<ProcDataItem>();
	private List<ProcDataItem> m_ltProcFreeChargeEndedList = new List<ProcDataItem>();

	private CallbackFuncInt m_cbInAppBilling = null;
	private ServerData.CallbackFuncResponse m_cbEventReward = null;
	
	private CallbackFuncBool m_cbLogin = null; //( bool )

	private ServerData.CallbackFuncResponse m_cbBuyItem = null;
	private ServerData.CallbackFuncResponse m_cbAddIllust = null;
	private ServerData.CallbackFuncResponse m_cbAddNewsFeed = null;
	
	private bool m_bFreeChargeLoading = false;
	private bool m_bProcessingCharge = false;

	private object m_objLockPushInfo = new object();
	
	private AppValues.EventItem m_selEventItem;
	
	void Awake() {
		m_appData = DataManager.shared().appData;

		current = this;

		HCamera.DefaultSize = 4.0f;

		HScreen.SetDevScreenSize( 450.0f, 800.0f ); // iPhone 5 이상 대응
		HProcManager.Init();
		HProcManager.InitThread();
        NativeManager.Init();
		HDownloadManager.Init();
		ResManager.shared();
		SocialManager.Init();

        Screen.sleepTimeout = -1;
		
		LoadChargeList();

        OnInit();

        Input.multiTouchEnabled = false;
    }
	
    void OnDestroy() {
        if( current == this ) {
            current = null;
        }
    }
	
	// Update is called once per frame
	void Update() {
		m_fCheckChargeTimeCur += Time.deltaTime;
        if (m_fCheckChargeTimeCur >= m_fCheckChargeInterval)
        {
            m_fCheckChargeTimeCur = 0.0f;

            OnCheckChargeList();
        }
    }
	
	public void OnInit() {
        m_appData.LoadData();
        
        if (m_appData.user.nUserNo > 0)
        {
            NativeManager.CallUserLogin(m_appData.user.nUserNo.ToString());
        }

		HProcManager.RunNextFrameOnMainThread( OnInitSuperView, "none" );
    }
	
	public void OnResume() {
		if( m_bFreeChargeLoading ) {
			m_bFreeChargeLoading = false;

			SuperView.current.HidePopupLoading();
		}
	}

	public void OnUpdatePushInfo() {
	}
	
	void OnInitSuperView() {
		Instantiate( m_objSuperView );
	}

    public void WriteServerLog(string a_strLogText)
    {
        m_appData.server.WriteServerLog(a_strLogText);
    }

    public void OnPushView(string a_strPopupName)
    {
		switch( a_strPopupName ) {
			case "UIPackagePopup":
				SuperView.current.PushPackagePopup();
				break;
            case "UIBuyGoldPopup":
                SuperView.current.PushBuyGoldPopup();
                break;
		}
    }
	
	public void CheckAppVersion() {
	}
	
	public void UpdateUserInfo() {
		if( UILobby.current != null ) {
			UILobby.current.UpdateView();
		}
		if( UIGame.current != null ) {
			UIGame.current.UpdateView();
		}
		if( UIBuyGoldPopup.current != null ) {
			UIBuyGoldPopup.current.UpdateView();
		}
        if (UIDate.current != null)
        {
            UIDate.current.UpdateView();
        }
	}
	
	public void CallFreeCharge( int a_nFreeChargeIndex = -1 ) {
        if (a_nFreeChargeIndex < 0 || a_nFreeChargeIndex >= m_appData.appValue.nFreeChargeIndex.Length)
        {
            OnCallFreeCharge(m_appData.appValue.nFreeChargeMainIndex);
        }
        else
        {
            if (!OnCallFreeCharge(m_appData.appValue.nFreeChargeIndex[a_nFreeChargeIndex]))
            {
                SuperView.current.PushPopupAlert(Language.GetString("NOT_READY_YET"), null, Language.GetString("POPUP_OK"));
            }
        }
	}
	
	public void TryAutoLogin( CallbackFuncBool a_cb ) {
        if (m_appData.user.nUserNo <= 0)
        {
            // 자동로그인 실패
        }
        else if (m_appData.user.strUserAcntID.Length > 0)
        {
			SuperView.current.ShowPopupLoading( true );
			
			m_cbLogin = a_cb;
			
            m_appData.server.Login(m_appData.user.strUserAcntID, m_appData.user.nUserAcntType, OnUserLoginResult);
        }
	}
	
	public void InAppBilling( string a_strIabID, CallbackFuncInt a_cb ) {
        Debug.Log("InAppBilling => " + a_strIabID);

		IabInfoItem iabInfoItem = ResManager.shared().GetIabInfoItem( a_strIabID );
		if( iabInfoItem == null ) {
			a_cb( -1 );
			
			return;
		}

		if( HasIabItem( a_strIabID ) ) {
			a_cb( 10 ); // 이미 구매한 제품입니다.
			
			return;
		}
		
		m_cbInAppBilling = a_cb;
		m_strInAppBillingIdCur = a_strIabID;

        NativeManager.CallBuyItemIAB(m_strInAppBillingIdCur);
	}

	public bool HasIabItem( string a_strIabID ) {
		IabInfoItem iabInfoItem = ResManager.shared().GetIabInfoItem( a_strIabID );
		if( iabInfoItem == null ) {
			return false;
		}
		
		if( iabInfoItem.nShopItemNo != null && iabInfoItem.nShopItemNo.Length > 0 ) {
			bool bRet = true;
			
			for( int i = 0; i < iabInfoItem.nShopItemNo.Length; i++ ) {
				if( !m_appData.user.HasItem(iabInfoItem.nShopItemNo[ i ]) ) {
					bRet = false;
					break;
				}
			}

			return bRet;
		}
		
		return false;
	}

	public void BuyItem( int a_nShopItemResNo, ServerData.CallbackFuncResponse a_cb, bool a_bSilentSuccess = false, bool a_bSilentFailed = false ) {
		if( !HUtil.IsConnectedInternet() ) {
			SuperView.current.PushPopupAlert( Language.GetString( "CHECK_INTERNET" ), null, "확인" );
			
			return;
		}
		
		m_bBuyItemSilentSuccess = a_bSilentSuccess;
		m_bBuyItemSilentFailed = a_bSilentFailed;

		m_cbBuyItem = a_cb;
		
		SuperView.current.ShowPopupLoading( true );
			
		m_appData.server.BuyItem( a_nShopItemResNo, OnBuyItemResponse );
	}

	public void AddIllust( int a_nResNo, ServerData.CallbackFuncResponse a_cb = null ) {
		if( m_appData.user.HasItem( a_nResNo ) ) {
            if (a_cb != null)
            {
				a_cb(1, string.Empty);
            }
			
			return;
		}
        else
        {
            DataManager.SetBool("ILLUST_" + a_nResNo, true);

            m_appData.user.AddTemporaryItem(a_nResNo, false); 
        }

        if (!HUtil.IsConnectedInternet())
        {
			SuperView.current.PushPopupAlert( Language.GetString("CHECK_INTERNET_ADD_ILLUST") , null, "확인" );
			
			return;
		}
		
		m_cbAddIllust = a_cb;
		
		m_appData.server.BuyItem( a_nResNo, OnAddIllustResponse );
	}

    public bool IsAddedIllust( int a_nResNo )
    {
        bool bIsReal = m_appData.user.HasItem(a_nResNo);
        bool bIsTemp = DataManager.GetBool("ILLUST_" + a_nResNo, false);
        if (!bIsReal && bIsTemp)
        {
            if (HUtil.IsConnectedInternet())
            {
                AddIllust(a_nResNo, null);
            }
        }
        else if (bIsReal && !bIsTemp)
        {
            DataManager.SetBool("ILLUST_" + a_nResNo, true);
        }

        if (bIsTemp || bIsReal)
        {
            return true;
        }

        return false;
    }

	public void AddNewsFeed(int a_nResNo, ServerData.CallbackFuncResponse a_cb)
    {
		if( m_appData.user.HasItem( a_nResNo ) ) {
            if (a_cb != null)
            {
				a_cb(1, string.Empty);
            }
			
			return;
        }
		
		AddNewsFeeds(new int[] {a_nResNo}, a_cb);
	}
	
	public void AddNewsFeeds( int [] a_nResNos, ServerData.CallbackFuncResponse a_cb) {
		for( int i = 0; i < a_nResNos.Length; i++ ) {
			DataManager.SetBool("NEWSFEED_" + a_nResNos[ i ], true);
		}
		
		if (!HUtil.IsConnectedInternet()) 	{
			SuperView.current.PushPopupAlert( Language.GetString("CHECK_INTERNET_ADD_ILLUST") , null, "확인" );
			
			return;
		}
		
        m_cbAddNewsFeed = a_cb;
		
		m_appData.server.BuyItems( a_nResNos, OnAddNewsFeedResponse );
	}

    public bool IsAddedNewsFeed(int a_nResNo) {
        bool bIsReal = m_appData.user.HasItem(a_nResNo);
        bool bIsTemp = DataManager.GetBool("NEWSFEED_" + a_nResNo, false);
        if (!bIsReal && bIsTemp)
        {
            if (HUtil.IsConnectedInternet())
            {
                AddNewsFeed(a_nResNo, null);
            }
        }
        else if (bIsReal && !bIsTemp)
        {
            DataManager.SetBool("NEWSFEED_" + a_nResNo, true);
        }

        if (bIsTemp || bIsReal)
        {
            return true;
        }

        return false;
    }

	public void EventReward( int a_nEventNo, ServerData.CallbackFuncResponse a_cb = null, bool a_bShowResultPopup = true ) {
		m_bEventRewardShowResultPopup = a_bShowResultPopup;
		
		m_cbEventReward = a_cb;
		
		if (!HUtil.IsConnectedInternet()) {
			if( m_bEventRewardShowResultPopup ) {
				SuperView.current.PushPopupAlert( Language.GetString("CHECK_INTERNET"), null, "확인" );
			}

			if( m_cbEventReward != null ) {
				m_cbEventReward( 104, string.Empty );
			}
			
			return;
		}
		
		// 제한 체크
		AppValues.EventItem eventItem = m_appData.appValue.GetEventItem( a_nEventNo );
		
		string strLimitKey = "EVENT_REWARD_STATUS_" + m_appData.user.nUserNo + "_" + eventItem.nLimitType + "_" + a_nEventNo;
		if( eventItem.nLimitType == 2 ) { // 1일단위
			string strToday = DateTime.Now.ToString( "yyyyMMdd" );

			strLimitKey = strLimitKey + "_" + strToday;
		}
		
		int nRewardStatus = DataManager.GetInt( strLimitKey, 0 );
		if( nRewardStatus >= eventItem.nLimitCount ) { // 제한 횟수 초과
			if( eventItem.nLimitType == 2 ) { // 1일단위 초과
				if( m_bEventRewardShowResultPopup ) {
					SuperView.current.PushPopupAlert( Language.GetString("EVENT_DAILY_LIMIT_MESSAGE"), null, "확인" );
				}
			}
			else { // 총
				if( m_bEventRewardShowResultPopup ) {
					SuperView.current.PushPopupAlert( Language.GetString("EVENT_LIMIT_MESSAGE"), null, "확인" );
				}
			}
			
			
			if( m_cbEventReward != null ) {
				m_cbEventReward( 102, "<et>" + eventItem.nLimitType + "</et><elc>" + eventItem.nLimitCount + "</elc>" );
			}
			
			return;
		}
		
		SuperView.current.ShowPopupLoading( true );
		
		m_appData.server.EventReward( a_nEventNo, new ServerData.CallbackFuncResponse( OnEventRewardResult ) );
	}
	
	void OnEventRewardResult( int a_nRcode, string a_strData ) {
		SuperView.current.HidePopupLoading();
		
		// eno, ag
		int nRewardedEventNo = HString.ParsingXml( a_strData, "eno" ).ToAtoi();

		if( a_nRcode == 1 ) {
			AppValues.EventItem eventItem = m_appData.appValue.GetEventItem( nRewardedEventNo );
			
			string strLimitKey = "EVENT_REWARD_STATUS_" + m_appData.user.nUserNo + "_" + eventItem.nLimitType + "_" + nRewardedEventNo;
			if( eventItem.nLimitType == 2 ) { // 1일단위
				string strToday = DateTime.Now.ToString( "yyyyMMdd" );

				strLimitKey = strLimitKey + "_" + strToday;
			}
			
			int nRewardStatus = DataManager.GetInt( strLimitKey, 0 );
			nRewardStatus += 1;
			
			DataManager.SetInt( strLimitKey, nRewardStatus );
			
			// 보상 획득
			int nGoldAmount = HString.ParsingXml( a_strData, "ag" ).ToAtoi();

            if (nGoldAmount > 0)
            {
				if( m_bEventRewardShowResultPopup ) {
					string strMessage = "[" + eventItem.strName + "] " + Language.GetString("EVENT_REWARD_MESSAGE");
					strMessage = strMessage.Replace( "[AMOUNT]", HString.ToItoa(nGoldAmount) );
					
					SoundManager.current.PlayRecvGoldEffect();
				
					SuperView.current.PushPopupAlert( strMessage, null, "확인" );
				}
                
                // data update
                UpdateUserInfo();
            }
			else {
				if( m_bEventRewardShowResultPopup ) {
					SuperView.current.PushPopupAlert( Language.GetString("EVENT_NO_REWARD_MESSAGE"), null, "확인" );
				}
			}
		}
		else if( a_nRcode == 101 ) {
			if( m_bEventRewardShowResultPopup ) {
				SuperView.current.PushPopupAlert( Language.GetString("LOGIN_KEY_FAIL_MESSAGE"), null, "확인" );
			}
		}
		else if( a_nRcode == 102 ) {
			int nLimitType = HString.ParsingXml( a_strData, "et", 0, -1, string.Empty ).ToAtoi();
			int nLimitCount = HString.ParsingXml( a_strData, "elc", 0, -1, string.Empty ).ToAtoi();
			
			if( nLimitType == 2 ) { // 1일단위 초과
				if( m_bEventRewardShowResultPopup ) {
					SuperView.current.PushPopupAlert( Language.GetString("EVENT_DAILY_LIMIT_MESSAGE"), null, "확인" );
				}
			}
			else { // 총
				if( m_bEventRewardShowResultPopup ) {
					SuperView.current.PushPopupAlert( Language.GetString("EVENT_LIMIT_MESSAGE"), null, "확인" );
				}
			}
		}
		else if( a_nRcode == 103 ) {
			if( m_bEventRewardShowResultPopup ) {
				SuperView.current.PushPopupAlert( Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null, "확인" );
			}
		}
		else {
			if( m_bEventRewardShowResultPopup ) {
				SuperView.current.PushPopupAlert( Language.GetString("EVENT_FAILED_MESSAGE"), null, "확인" );
			}
		}
		
		if( m_cbEventReward != null ) {
			m_cbEventReward( a_nRcode, a_strData );
		}
	}
	
	public void ProcLink( string a_strLinkParam ) {
		if( a_strLinkParam.Length < 1 ) {
			return;
		}
		
		if( a_strLinkParam.Contains("http://") ) {
			Application.OpenURL( a_strLinkParam );
		}
		else {
			string strViewName = HString.ParsingXml( a_strLinkParam, "view" ).ToString();
			string strViewLinkParam = HString.ParsingXml( a_strLinkParam, "linkparam" ).ToString();
			
			switch( strViewName ) {
				case "UIPopupNotice":
					break;
				case "UIEventCard":
					break;
			}
		}
	}
	
	public int GetMovieAdCountToday() {
		string strLastDate = DataManager.GetString( "LAST_MOVIE_AD_DATE", string.Empty );
		
		string strToday = DateTime.Now.ToString( "yyyyMMdd" );

		int nTodayCount = DataManager.GetInt( "MOVIE_AD_TODAY_COUNT", 0 );

		if( strToday.CompareTo( strLastDate ) != 0 ) {
			DataManager.SetString( "LAST_MOVIE_AD_DATE", strToday );
			
			DataManager.SetInt( "MOVIE_AD_TODAY_COUNT", 0 );
			
			nTodayCount = 0;
		}
		

		return nTodayCount;
	}

	public void CallMovieAd( bool a_bShowMessagePopup = true ) {
		if (!HUtil.IsConnectedInternet())
        {
			if( a_bShowMessagePopup ) {
				SuperView.current.PushPopupAlert( Language.GetString("CHECK_INTERNET"), null, "확인" );
			}
			return;
		}
		
		int nCountToday = GetMovieAdCountToday();

		if( nCountToday >= m_appData.appValue.nMovieAdMaxCountPerDay ) {
			string strMessage = Language.GetString( "MOVIE_AD_LIMIT_MESSAGE" );
			strMessage = strMessage.Replace( "[AMOUNT]", HString.ToItoa( m_appData.appValue.nMovieAdMaxCountPerDay ) );
			
			if( a_bShowMessagePopup ) {
				SuperView.current.PushPopupAlert( strMessage, null, "확인" );
			}
            return;
		}
		

		string strDateToday = DateTime.Now.ToString( "yyyyMMdd" );
		
		m_nMovieAdTodayCountCur = nCountToday;
		m_strMovieAdTodayDate = strDateToday;
		bool bRet = AdManager.current.ShowMovieAd(OnMovieAdsResult);
	}
	
	void OnMovieAdsResult( int a_nRcode )
	{
		SuperView.current.HidePopupLoading();
		
		if (a_nRcode == 1) // Success, still need to check reward-status
		{   
			SuperView.current.ShowPopupLoading(true);
			
			m_appData.server.MovieAdReward(false, OnMovieAdResult);
		}
		else if( a_nRcode == 2 ) { // Success, has reward
			SuperView.current.ShowPopupLoading(true);
			
			m_appData.server.MovieAdReward(true, OnMovieAdResult);
		}
		else if (a_nRcode < 0) // failed
		{   
			if (a_nRcode == -1) {
                if (DataManager.bIsAndroid) {
                    NativeManager.CallToast(Language.GetString("MOVIE_AD_FAILED_1_MESSAGE"));
                }
			    else {
				    SuperView.current.PushPopupAlert(Language.GetString("MOVIE_AD_FAILED_1_MESSAGE"), null, "확인");
			    }
            }
            else if (a_nRcode == -10) {
                if (DataManager.bIsAndroid) {
                    NativeManager.CallToast(Language.GetString("MOVIE_AD_NO_REWARD_MESSAGE"));
                }
                else {
                    SuperView.current.PushPopupAlert(Language.GetString("MOVIE_AD_NO_REWARD_MESSAGE"), null, "확인");
                }
            }
			else {
				if( DataManager.bIsAndroid ) {
					NativeManager.CallToast(Language.GetString("MOVIE_AD_FAILED_MESSAGE"));
				}
				else {
					SuperView.current.PushPopupAlert(Language.GetString("MOVIE_AD_FAILED_MESSAGE"), null, "확인");
				}
			}
		}
	}
	
	void OnMovieAdResult(int a_nRcode, string a_strData)
	{
        SuperView.current.HidePopupLoading();

        if( a_nRcode == 1 ) { // success
			m_nMovieAdTodayCountCur += 1;
			
			DataManager.SetInt("MOVIE_AD_TODAY_COUNT", m_nMovieAdTodayCountCur);
			
			DataManager.SetString("LAST_MOVIE_AD_DATE", m_strMovieAdTodayDate);
			

			int nGoldAmount = HString.ParsingXml(a_strData, "ag").ToAtoi();

			SoundManager.current.PlayRecvGoldEffect();

			string strMessage = Language.GetString( "MOVIE_AD_REWARD_MESSAGE" );
			strMessage = strMessage.Replace( "[AMOUNT]", HString.ToItoa( nGoldAmount ) );

            SuperView.current.PushPopupAlert(strMessage, null, "확인");

            // data update
			UpdateUserInfo();

			if( UIBuyGoldPopup.current != null ) {
				UIBuyGoldPopup.current.UpdateView();
			}
        } else if (a_nRcode == 101) // login key fail
		{
            SuperView.current.PushPopupAlert( Language.GetString("LOGIN_KEY_FAIL_MESSAGE"), null, "확인" );
        } else if (a_nRcode == 102) // reward not active
		{
			string strMessage = Language.GetString( "MOVIE_AD_LIMIT_MESSAGE" );
			strMessage = strMessage.Replace( "[AMOUNT]", HString.ToItoa( m_appData.appValue.nMovieAdMaxCountPerDay ) );
			
            SuperView.current.PushPopupAlert(strMessage, null, "확인");
        } else {
            SuperView.current.PushPopupAlert(Language.GetString("MOVIE_AD_FAILED_MESSAGE"), null, "확인");
		}
	}
	
	public void CallDice() {
		if( UIDice.current == null ) {
			return;
		}
		
 		if (!HUtil.IsConnectedInternet())
		{
			SuperView.current.PushPopupAlert( Language.GetString("CHECK_INTERNET"), null, "확인" );
			return;
		}
		
		string strLastDate = DataManager.GetString( "LAST_DICE_DATE", string.Empty );
		
		string strToday = DateTime.Now.ToString( "yyyyMMdd" );
        
		int nTodayCount = DataManager.GetInt( "DICE_TODAY_COUNT", 0 );

		if( strToday.CompareTo( strLastDate ) != 0 ) {
			DataManager.SetString( "LAST_DICE_DATE", strToday );
			
			DataManager.SetInt( "DICE_TODAY_COUNT", 0 );
			
			nTodayCount = 0;
		}
		

		if( nTodayCount >= m_appData.appValue.nDiceMaxCountPerDay ) {
			string strMessage = Language.GetString( "DICE_LIMIT_MESSAGE" );
			strMessage = strMessage.Replace( "[AMOUNT]", HString.ToItoa( m_appData.appValue.nDiceMaxCountPerDay ) );
			
			SuperView.current.PushPopupAlert( strMessage, null, "확인" );
			return;
		}
		
		m_appData.server.DiceReward( UIDice.current.OnDiceRewardResult );
	}
	
	public void TryGuestLogin( CallbackFuncBool a_cb ) {
        SuperView.current.ShowPopupLoading(true);

		m_cbLogin = a_cb;
		
        string strInputEncrypted = "guest";
		int nUserAcntType = UserData.ACCOUNT_TYPE_GUEST;

        m_appData.server.Login(strInputEncrypted, nUserAcntType, OnUserLoginResult);
	}
	
	public void TryGoogleLogin( CallbackFuncBool a_cb ) {
		m_cbLogin = a_cb;
		
		NativeManager.CallGoogleLogin( OnLoginGoogleResult );
	}
	
	void OnLoginGoogleResult( string a_strResult ) {
		if( DEBUG_MODE ) Debug.Log("OnLoginGoogleResult => " + a_strResult);
        
		int nResult = HString.ParsingXml(a_strResult, "rc").ToAtoi();
		if( nResult == 1 ) {
			string strGoogleID = HString.ParsingXml(a_strResult, "email").ToString();
			
			string strInputEncrypted = strGoogleID;
			int nUserAcntType = UserData.ACCOUNT_TYPE_GOOGLE; // 구글 계정
			
			SuperView.current.ShowPopupLoading( true );

			m_appData.server.Login( strInputEncrypted, nUserAcntType, OnUserLoginResult );
		}
		else {
			SuperView.current.HidePopupLoading();
		}
	}
	
	public void TryFacebookLogin( CallbackFuncBool a_cb ) {
		m_cbLogin = a_cb;

		SocialManager.share().FacebookLogin( OnFacebookLoginResult );
	}

	void OnFacebookLoginResult( string a_strResult, object a_obj ) {
		if( DEBUG_MODE ) Debug.Log("OnFacebookGoogleResult => " + a_strResult);
        
		if( a_strResult.Length > 0 ) {
			int nResult = HString.ParsingXml(a_strResult, "rc").ToAtoi();
			if( nResult == 1 ) { // 성공
				string strFacebookNumericID = HString.ParsingXml(a_strResult, "userid").ToString();
				
				string strInputEncrypted = strFacebookNumericID;
				int nUserAcntType = UserData.ACCOUNT_TYPE_FACEBOOK; // 페이스북 계정
				
				SuperView.current.ShowPopupLoading( true );

				m_appData.server.Login( strInputEncrypted, nUserAcntType, OnUserLoginResult );
			}
			else {
				SuperView.current.PushPopupAlert( Language.GetString("FACEBOOK_LOGIN_FAILED_MESSAGE"), null, "확인" );
			}
		}
		else {
			SuperView.current.HidePopupLoading();
		}
	}
	
	void OnUserLoginResult( int a_nResult, string a_strResponse ) {
        SuperView.current.HidePopupLoading();

        if (m_cbLogin != null)
        {
		    if (a_nResult == 1)
            {   // success
                try {
                    if (!m_appData.user.bBannerOff)
                    {
                        AdManager.current.InitAds(m_appData.appValue.bUseAdmobBanner, m_appData.appValue.bUseAdmobFad, m_appData.appValue.strAdmobBannerAdid, m_appData.appValue.strAdmobFadAdid);
                    }

                    if (m_appData.appValue.strUnityAdsKey.Length > 0)
                    {
                        AdManager.current.InitUnityMovieAd(m_appData.appValue.strUnityAdsKey, m_appData.appValue.strUnityAdsZoneID);
                    }

                    if (m_appData.appValue.strAdmobVideoAdid.Length > 0)
                    {
                        AdManager.current.InitAdmobMovieAd(m_appData.appValue.strAdmobVideoAdid);
                    }

                    AdManager.current.SetMovieAdPriority(m_appData.appValue.strMovieAdPriority);
                }
                catch (Exception se) {
                    current.WriteServerLog("[" + this.name + "] " + se.ToString());
                }

                NativeManager.CallGetPushInfo();
			}
		
        	m_cbLogin(a_nResult == 1 ? true : false);
		}
    }

	void OnCheckAppVersionPopupResult( int a_nResult, object a_objArg ) {
		if( a_nResult == 0 ) {
			if( DataManager.bIsAndroid ) {
				Application.OpenURL( m_appData.appValue.strMarketUrlAnd );
			}
			else if( DataManager.bIsIOS ) {
				Application.OpenURL( m_appData.appValue.strMarketUrlIos );
			}
		}
	}

	void OnBuyItemResponse( int a_nRcode, string a_strData ) {
		SuperView.current.HidePopupLoading();

		if( a_nRcode == 1 ) { // success
            //  구매 성공
            //( shop_item_no = Promotion - story_no * 1000 + section_no ) / 1000
            if (!m_bBuyItemSilentSuccess)
            {
                int nShopItemNo = HString.ParsingXml(a_strData, "sino").ToAtoi();
                int nShopItemGroup = nShopItemNo / 1000;
                if (nShopItemGroup == 6)
                {   // Promotion
                    SuperView.current.PushPopupAlert(Language.GetString("BUY_ITEM_SUCCESS_SUBSTORY"), null, "확인");
                }
                else
                {
                    SuperView.current.PushPopupAlert(Language.GetString("BUY_ITEM_SUCCESS"), null, "확인");
                }
            }
            
			UpdateUserInfo();
		}
        else if (a_nRcode == 102)
        {   // 이미 구매한 상품(첫번째 구매 조건 응답 실패가 구매한 상품인 경우)
            if (!m_bBuyItemSilentSuccess)
            {
                SuperView.current.PushPopupAlert(Language.GetString("BUY_ITEM_102"), null, "확인");
            }
		}
        else
        {
            if (!m_bBuyItemSilentFailed)
            {
                if (a_nRcode == 100)
                {   // 로그인 실패
                    SuperView.current.PushPopupAlert(Language.GetString("BUY_ITEM_100"), null, "확인");
                }
                else if (a_nRcode == 101)
                {   // 첫번째 구매 조건 응답 실패 : 골드 부족
                    SoundManager.current.PlayNeedGoldEffect();
                    SuperView.current.PushPopupAlert(Language.GetString("BUY_ITEM_101"), OnNotEnoughGoldPopupResult, "확인");
                }
                else if (a_nRcode == 103)
                {   // 첫번째 구매 조건 응답 실패 : 주말 한정 패키지
                    SuperView.current.PushPopupAlert(Language.GetString("BUY_ITEM_103"), null, "확인");
                }
            }
		}
		
		if( m_cbBuyItem != null ) {
			m_cbBuyItem( a_nRcode, a_strData );
		}
	}
    void OnNotEnoughGoldPopupResult(int a_nButtonIndex, object a_obj)
    {
        SuperView.current.PushBuyGoldPopup();
    }

	void OnAddIllustResponse( int a_nRcode, string a_strData ) {
		if( m_cbAddIllust != null ) {
			m_cbAddIllust( a_nRcode, a_strData );
		}
	}

	void OnAddNewsFeedResponse( int a_nRcode, string a_strData ) {
		if( m_cbAddNewsFeed != null ) {
			m_cbAddNewsFeed( a_nRcode, a_strData );
		}
	}

	bool OnCallFreeCharge( int a_nIndex ) {
		bool bRet = false;
		
        if (a_nIndex >= 1 && a_nIndex <= 4)
        {
            m_bFreeChargeLoading = true;

            SuperView.current.ShowPopupLoading(true);
        }

		switch( a_nIndex ) {
            case 1: // NAS
                NativeManager.CallNAS();
                bRet = true;

                break;

            case 2: // 팝콘
                NativeManager.CallAdPOPcorn();
                bRet = true;

                break;

            case 3: // Tapjoy
                NativeManager.CallTapjoy();
                bRet = true;

                break;

            case 4: // TNK
                NativeManager.CallTNK();
                bRet = true;

                break;
        }
		
		return bRet;
	}

    void SaveChargeList() {
        string strSaveData = string.Empty;
        for (int i = 0; i < m_ltProcIABQueue.Count; i++) {
            strSaveData = strSaveData + "<iabitem>" + m_ltProcIABQueue[i].strData + "</iabitem>";
        }
		DataManager.SetString( "IAB_QUEUE", strSaveData );
		
        strSaveData = string.Empty;
        for (int i = 0; i < m_ltProcIABEndedList.Count; i++)
        {
            strSaveData = strSaveData + "<iabitem>" + m_ltProcIABEndedList[i].strData + "</iabitem>";
        }
		DataManager.SetString( "IAB_QUEUE_END_LIST", strSaveData );
		
		
		
		// free charge
        strSaveData = string.Empty;
        for (int i = 0; i < m_ltProcFreeChargeQueue.Count; i++) {
            strSaveData = strSaveData + "<fcitem>" + m_ltProcFreeChargeQueue[i].strData + "</fcitem>";
        }
		DataManager.SetString( "FREE_CHARGE_QUEUE", strSaveData );
		
        strSaveData = string.Empty;
        for (int i = 0; i < m_ltProcFreeChargeEndedList.Count; i++)
        {
            strSaveData = strSaveData + "<fcitem>" + m_ltProcFreeChargeEndedList[i].strData + "</fcitem>";
        }
		DataManager.SetString( "FREE_CHARGE_END_LIST", strSaveData );
    }

    void LoadChargeList() {
        m_ltProcIABQueue.Clear();
        m_ltProcIABEndedList.Clear();
		
		m_ltProcFreeChargeQueue.Clear();
        m_ltProcFreeChargeEndedList.Clear();
		
        
        string strSaveData = DataManager.GetString( "IAB_QUEUE" , string.Empty );
        List<HString> stringsList = HString.ParsingXmlAllNodes(strSaveData, "iabitem");
        for (int i = 0; i < stringsList.Count; i++) {
            m_ltProcIABQueue.Add(new ProcDataItem(stringsList[i].ToString()));
        }
		
        strSaveData = DataManager.GetString( "IAB_QUEUE_END_LIST" , string.Empty );
        stringsList = HString.ParsingXmlAllNodes(strSaveData, "iabitem");
        for (int i = 0; i < stringsList.Count; i++)
        {
            m_ltProcIABEndedList.Add(new ProcDataItem(stringsList[i].ToString()));
        }
		
        
        
        
        // free charge
        strSaveData = DataManager.GetString( "FREE_CHARGE_QUEUE" , string.Empty );
        stringsList = HString.ParsingXmlAllNodes(strSaveData, "fcitem");
        for (int i = 0; i < stringsList.Count; i++) {
            m_ltProcFreeChargeQueue.Add(new ProcDataItem(stringsList[i].ToString()));

            Debug.Log("LoadChargeList => IAB_QUEUE => " + stringsList[i].ToString());
        }
		
        strSaveData = DataManager.GetString( "FREE_CHARGE_END_LIST" , string.Empty );
        stringsList = HString.ParsingXmlAllNodes(strSaveData, "fcitem");
        for (int i = 0; i < stringsList.Count; i++)
        {
            m_ltProcFreeChargeEndedList.Add(new ProcDataItem(stringsList[i].ToString()));
        }
		
        if( DEBUG_MODE ) Debug.Log("LoadChargeList => IAB_QUEUE item count = " + m_ltProcIABQueue.Count);
        if( DEBUG_MODE ) Debug.Log("LoadChargeList => FREE_CHARGE_QUEUE item count = " + m_ltProcFreeChargeQueue.Count);
    }

    void OnCheckChargeList() {
		if(m_bProcessingCharge){
			return;
		}
		if(m_appData.user.nUserNo < 1){
			return;
		}
		
		if(!m_appData.user.bLogin){
			return;
		}

		if( m_ltProcFreeChargeQueue.Count > 0 ) {
			if( !m_ltProcFreeChargeQueue[ 0 ].bActive ) {
				m_ltProcFreeChargeQueue.Add( m_ltProcFreeChargeQueue[ 0 ] );
				m_ltProcFreeChargeQueue.RemoveAt( 0 );
			}
			else {
	            m_bProcessingCharge = true;

	            string strResultText = m_ltProcFreeChargeQueue[0].strData;

	            // 끝난거 리스트랑 비교
	            for (int i = 0; i < m_ltProcFreeChargeEndedList.Count; i++)
	            {
	                if (strResultText.CompareTo(m_ltProcFreeChargeEndedList[i].strData) == 0)
	                {   // 이전에 이미 끝나서 추가되어있는 아이템!
	                    // 큐에서 삭제하고 나간다
	                    m_ltProcFreeChargeQueue.RemoveAt(0);
	                    SaveChargeList();

	                    m_bProcessingCharge = false;
	                    return;
	                }
	            }
	            
	            m_appData.server.ProcFreeCharge( strResultText, OnReceiveFreeChargeResult );
	            
	            return;
			}
		}
		
        if (m_ltProcIABQueue.Count > 0)
        {
            if( !m_ltProcIABQueue[ 0 ].bActive ) {
				m_ltProcIABQueue.Add( m_ltProcIABQueue[ 0 ] );
				m_ltProcIABQueue.RemoveAt( 0 );
			}
			else {
	            m_bProcessingCharge = true;

	            string strResultText = m_ltProcIABQueue[0].strData;

	            m_appData.server.VerifyIAB(strResultText, OnIABResultConfirm );
	            
	            return;
			}
        }
	}
    
	void OnReceiveFreeChargeResult(int a_nResult, string a_strData)
    {
		if( a_nResult > 0 ) {
			m_ltProcFreeChargeEndedList.Add(m_ltProcFreeChargeQueue[0]);
			
			m_ltProcFreeChargeQueue.RemoveAt(0);
			
			SaveChargeList();
			
            SoundManager.current.PlayRecvGoldEffect();
            
            string strResultPopupMessage = Language.GetString("FREECHARGE_RESULT_POPUP_MESSAGE");
            strResultPopupMessage = strResultPopupMessage.Replace("[FROM]", a_strData);
            strResultPopupMessage = strResultPopupMessage.Replace("[GOLD_AMOUNT]", HString.ToItoa(a_nResult));

			SuperView.current.PushPopupAlert(strResultPopupMessage, null, "확인");

			m_appData.user.PlusMissionCount( UserData.MISSION_FREE_CHARGE ); // 게임 외 무료충전
			
			UpdateUserInfo();
		}
		else {
			// 활성 재확인을 위해 리스트 맨 끝으로 이동 시킴
			m_ltProcFreeChargeQueue[ 0 ].bActive = false;
			
			m_ltProcFreeChargeQueue.Add( m_ltProcFreeChargeQueue[ 0 ] );
			m_ltProcFreeChargeQueue.RemoveAt( 0 );
			
			SaveChargeList();
		}
		
		m_bProcessingCharge = false;
	}
	
	public void OnReceiveFreeCash(string a_strParam) {
        // 리소스에 프리캐시 지급 응답을 받았음
        SuperView.current.HidePopupLoading();
        
        if (a_strParam != null && a_strParam.Length > 0)
        {
            // check exist
            for (int i = 0; i < m_ltProcFreeChargeQueue.Count; i++)
            {
                if (a_strParam.CompareTo(m_ltProcFreeChargeQueue[i].strData) == 0)
                {
                    return;
                }
            }

            for (int i = 0; i < m_ltProcFreeChargeEndedList.Count; i++)
            {
                if (a_strParam.CompareTo(m_ltProcFreeChargeEndedList[i].strData) == 0)
                {
                    return;
                }
            }

            m_ltProcFreeChargeQueue.Insert( 0, new ProcDataItem( a_strParam ) );
			
			SaveChargeList();
        }
	}
    public void OnReceiveIABReport(string a_strParam)
    {
        // parsing
        string strPid = HString.ParsingXml(a_strParam, "pid").ToString();
        string strOrderID = HString.ParsingXml(a_strParam, "orderid").ToString();

        m_appData.server.ReportIAB(strPid, strOrderID);
    }
    public void OnReceiveIAB(string a_strParam)
    {
        // 리소스에 인앱 요청을 받았음
        SuperView.current.HidePopupLoading();

        if (a_strParam != null && a_strParam.Length > 0)
        {
            // parsing
            string strResultCode = HString.ParsingXml(a_strParam, "rc").ToString();
            if (strResultCode.Length > 0)
            {
                // check exist
                int nResultCode = HString.ToAtoi(strResultCode, 0);
                if (nResultCode == 0 || nResultCode == 7777)
                {
                    for (int i = 0; i < m_ltProcIABQueue.Count; i++)
                    {
                        if (a_strParam.CompareTo(m_ltProcIABQueue[i].strData) == 0)
                        { // 이미 리스트에 추가되어 있는 같은 정보!
                            return;
                        }
                    }

                    for (int i = 0; i < m_ltProcIABEndedList.Count; i++)
                    {
                        if (a_strParam.CompareTo(m_ltProcIABEndedList[i].strData) == 0)
                        { // 이미 리스트에 추가되어 있는 같은 정보!
                            return;
                        }
                    }

                    m_ltProcIABQueue.Insert(0, new ProcDataItem(a_strParam));
                    SaveChargeList();
                }
            }
        }
    }
    private void OnIABResultConfirm(int a_nResult, string a_strResult) {
        Debug.Log("OnIABResultConfirm : " + a_strResult);


        if (a_nResult == 1) {
            string strData = m_ltProcIABQueue[0].strData;
            string strResultCode = HString.ParsingXml(strData, "rc").ToString();
            string strPid = HString.ParsingXml(strData, "pid").ToString();
            string strOrderID = HString.ParsingXml(strData, "orderid").ToString();

            IabInfoItem iabInfoItem = ResManager.shared().GetIabInfoItem( strPid );
            if( iabInfoItem.nConsumableType == 1 ) { // non-consumable
                for( int i = 0; i < iabInfoItem.nShopItemNo.Length; i++ ) {
					m_appData.user.AddTemporaryItem( iabInfoItem.nShopItemNo[ i ], true );
				}
      
				if (HString.ToAtoi(strResultCode, 0) == 7777) {		// restore
					Debug.Log("OnIABResultConfirm : Item Restored. IabPID => " + strPid);

                    string strResultMessage = iabInfoItem.strName + " " + Language.GetString("IAB_RESTORED_POPUP_MESSAGE");

					SuperView.current.PushPopupAlert( strResultMessage, null, "확인" );

					m_ltProcIABEndedList.Add( m_ltProcIABQueue[ 0 ] );
					m_ltProcIABQueue.RemoveAt( 0 );
					
					SaveChargeList();
					
                    m_bProcessingCharge = false;

                    return;
				}
            }

            m_appData.server.ProcIAB(strPid, strOrderID, OnIABRequestResult );
        }
        else {
            m_ltProcIABEndedList.Add(m_ltProcIABQueue[0]);
            m_ltProcIABQueue.RemoveAt(0);
            
            SaveChargeList();

            m_bProcessingCharge = false;
        }
    }
	public void OnIABRequestResult(int a_nRcode, string a_strData) {
        // 인앱 요청 결과를 받음

        if (a_strData.Length > 0) {
            AppManager.ProcDataItem procData = m_ltProcIABQueue[0];
            string strPid = HString.ParsingXml(procData.strData, "pid").ToString();

            if (a_nRcode == 1) {
                m_ltProcIABEndedList.Add(m_ltProcIABQueue[0]);
                m_ltProcIABQueue.RemoveAt(0);
                
                SaveChargeList();

                SoundManager.current.PlayRecvGoldEffect();
                
                int nGoldAmount = HString.ParsingXml(a_strData, "agamt").ToAtoi();
				
				string strPopupMessage = HString.ParsingXml( a_strData, "pm" ).ToString();
				if( strPopupMessage.Length > 0 ) {
					SuperView.current.PushPopupAlert( strPopupMessage, null, "확인" );
				}
				else {
					string strResultGold = HString.ToMoneyString(nGoldAmount);
					
					string strResultMessage = Language.GetString("IAB_RESULT_POPUP_MESSAGE");
					strResultMessage = strResultMessage.Replace("[GOLD]", strResultGold);

					SuperView.current.PushPopupAlert( strResultMessage, null, "확인" );
				}

				if( strPid.CompareTo( m_strInAppBillingIdCur ) == 0 ) {
					m_cbInAppBilling( a_nRcode );
				}

				UpdateUserInfo();
            }
			else if( a_nRcode == 102 ) { // 이미구매한 상품
				m_ltProcIABEndedList.Add(m_ltProcIABQueue[0]);
				m_ltProcIABQueue.RemoveAt(0);
				
				SaveChargeList();
			}
            else {
                // 활성 재확인을 위해 리스트 맨 끝으로 이동 시킴
                m_ltProcIABQueue[0].bActive = false;
                
                m_ltProcIABQueue.Add( m_ltProcIABQueue[ 0 ] );
                m_ltProcIABQueue.RemoveAt( 0 );
                
                SaveChargeList();

				if( strPid.CompareTo( m_strInAppBillingIdCur ) == 0 ) {
					m_cbInAppBilling( a_nRcode );
				}
            }
        }
        else {
            // 활성 재확인을 위해 리스트 맨 끝으로 이동 시킴
            m_ltProcIABQueue[0].bActive = false;
            
            m_ltProcIABQueue.Add( m_ltProcIABQueue[ 0 ] );
            m_ltProcIABQueue.RemoveAt( 0 );
            
            SaveChargeList();
        }

        m_bProcessingCharge = false;
    }

	public void OnPushInfo( bool a_bPushEnable, string a_strPushKey, string a_strUUID ) {
		lock( m_objLockPushInfo ) {
			m_appData.device.strDeviceID = a_strUUID;

			if( m_appData.user.nUserNo > 0 && a_strPushKey.Length > 0 ) {
				string strCurrPushKey = DataManager.GetString( "PUSH_KEY_NEW", string.Empty );
				
				// 서버단의 유저 정보에 저장된 푸시정보 보다 마지막에 리소스에 저장된 것보다 다를 경우 리소스의 최신정보로
				if( a_bPushEnable != m_appData.option.bPushEnable || a_strPushKey.CompareTo( strCurrPushKey ) != 0 ) {
					DataManager.SetBool( "PUSH_ON", a_bPushEnable );
					DataManager.SetString( "PUSH_KEY_NEW", a_strPushKey );

					m_appData.server.UpdatePushInfo( m_appData.user.nUserNo, m_appData.device.strDeviceID, a_strPushKey, a_bPushEnable ? 1 : 0 );
					
					m_appData.option.bPushEnable = a_bPushEnable;
					m_appData.device.strPushToken = a_strPushKey;
					
					OnUpdatePushInfo();
				}
			}
		}
	}
	
	public void OnReceivePush( object a_obj ) {
		string strData = (string)a_obj;
    }
	
	public void OnGetMessageResult( int a_nRcode, string a_strResponse ) {

	}

	public void ProcEvent( AppValues.EventItem a_eventItem ) {
		m_selEventItem = a_eventItem;
		
		if( m_selEventItem == null ) {
			return;
		}
		
		if( m_selEventItem.nType == AppValues.EventItem.EVENT_TYPE_LINK_URL ) { // link
			OnProcEventLink();
		}
		else if( m_selEventItem.nType == AppValues.EventItem.EVENT_TYPE_POST_TWITTER ) { // twitter
			OnProcEventPostTwitter();
		}
		else if( m_selEventItem.nType == AppValues.EventItem.EVENT_TYPE_POST_FACEBOOK ) { // facebook
			OnProcEventPostFacebook();
		}
		else if( m_selEventItem.nType == AppValues.EventItem.EVENT_TYPE_POST_KAKAO_STORY ) { // kakao story link
			OnProcEventKakaoStoryLink();
		}
		else if( m_selEventItem.nType == AppValues.EventItem.EVENT_TYPE_POST_KAKAO_TALK ) { // kakao link
			OnProcEventKakaoLink();
		}
		else if( m_selEventItem.nType == 14 ) { // image share
			OnProcEventImageShare();
		}
		else if( m_selEventItem.nType == AppValues.EventItem.EVENT_TYPE_APP_INSTALL ) { // app install
			UIBuyGoldPopup.RefreshAppList = true;
			
			OnProcEventAppInstall();
		}
		else if( m_selEventItem.nType == AppValues.EventItem.EVENT_TYPE_MOVIE_AD ) { // movie ad
			OnProcEventMovieAd();
		}
	}
	
	void OnProcEventAppInstall() {
		if( UIBuyGoldPopup.current == null ) {
			return;
		}

		UIBuyGoldPopup.current.OnCheckInstalledAppList();
		
		if( m_selEventItem == null || m_selEventItem.strParams.Length < 1 ) {
			SuperView.current.PushPopupAlert( Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null, "확인" );
			return;
		}
		
		string strMarketUrl = m_selEventItem.strExtra;
		if( strMarketUrl.Length < 1 ) {
			SuperView.current.PushPopupAlert( Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null, "확인" );
			return;
		}
		
		// android app install at least google logined
        if (m_appData.user.nUserAcntType != UserData.ACCOUNT_TYPE_GOOGLE) {
			SuperView.current.PushPopupAlert( Language.GetString("SHOULD_GOOGLE_LOGIN_MESSAGE"), ShouldGoogleLoginPopupResult, Language.GetString("POPUP_OK"), string.Empty, strMarketUrl );
			return;
        }
        
		Application.OpenURL( strMarketUrl );
		
		HProcManager.RunOnMainThread( OnProcEventAppInstallResult, 3.0f, 0 );
	}
	
	void ShouldGoogleLoginPopupResult( int a_nIndex, object a_obj ) {
		string strMarketUrl = (string)a_obj;

		Application.OpenURL( strMarketUrl );
	}

	void OnProcEventAppInstallResult() {
		if( UIBuyGoldPopup.current == null ) {
			return;
		}
		
		UIBuyGoldPopup.current.OnCheckInstalledAppList();
	}
	
	void OnProcEventLink() {
		if( m_selEventItem == null || m_selEventItem.strParams.Length < 1 ) {
			SuperView.current.PushPopupAlert( Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null, "확인" );
			return;
		}
		
		string strLink = m_selEventItem.strParams;
		if( strLink.Length < 1 ) {
			SuperView.current.PushPopupAlert( Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null, "확인" );
			return;
		}
		
		Application.OpenURL( strLink );

		HProcManager.RunOnMainThread( OnProcEventLinkResult, 7.0f, 0 );
	}
	
	void OnProcEventLinkResult() {
		if( !m_appData.user.HasEvent( m_selEventItem.nEventNo ) ) {
			current.EventReward( m_selEventItem.nEventNo, UIBuyGoldPopup.current == null ? null : (ServerData.CallbackFuncResponse)UIBuyGoldPopup.current.OnEventRewardedEnd );
		}
	}
	
	void OnProcEventKakaoLink() {
		if( m_selEventItem == null || m_selEventItem.strParams.Length < 1 ) {
			SuperView.current.PushPopupAlert( Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null, "확인" );
			return;
		}
		
		NativeManager.CallKakaoLink( m_selEventItem.strParams );
		
		HProcManager.RunOnMainThread( OnProcEventKakaoLinkResult, 7.0f, 0 );
	}
	
	void OnProcEventKakaoLinkResult() {
		if( !m_appData.user.HasEvent( m_selEventItem.nEventNo ) ) {
			current.EventReward( m_selEventItem.nEventNo, UIBuyGoldPopup.current == null ? null : (ServerData.CallbackFuncResponse)UIBuyGoldPopup.current.OnEventRewardedEnd );
		}
	}
	
	void OnProcEventImageShare() {
		if( m_selEventItem == null || m_selEventItem.strParams.Length < 1 ) {
			SuperView.current.PushPopupAlert( Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null, "확인" );
			return;
		}
		
		string [] arrLanPostFix = new string[] { "ko", "en", "tw", "jp" };
		
		string strParamLan = HString.ParsingXml( m_selEventItem.strParams, arrLanPostFix[ Language.LANGUAGE_TYPE ] ).ToString();
		string strImageUrl = HString.ParsingXml( strParamLan, "imgurl" ).ToString();
		if( strImageUrl.Length < 5 ) {
			SuperView.current.PushPopupAlert( Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null, "확인" );
			return;
		}
		
		SuperView.current.ShowPopupLoading( true );
		
		HDownloadManager.DownloadImageFromURL( strImageUrl, OnShareImageDownloadEnd, 0, true, string.Empty, string.Empty, 10, null );
	}
	
	void OnShareImageDownloadEnd( HDownloadManager.HFileItem a_fileItem ) {
		if( a_fileItem.bytes != null ) {
			Debug.Log(a_fileItem.strFileCachePath);

			NativeManager.CallShareImage( a_fileItem.strFileCachePath );
		}
		
		SuperView.current.HidePopupLoading();
		
		current.EventReward( m_selEventItem.nEventNo );
	}
	
	void OnProcEventKakaoStoryLink() {
		if( m_selEventItem == null || m_selEventItem.strParams.Length < 1 ) {
			SuperView.current.PushPopupAlert( Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null, "확인" );
			return;
		}
		
		NativeManager.CallKakaoStory( m_selEventItem.strParams );
		
		HProcManager.RunOnMainThread( OnProcEventKakaoStoryLinkResult, 7.0f, 0 );
	}
	
	void OnProcEventKakaoStoryLinkResult() {
		if( !m_appData.user.HasEvent( m_selEventItem.nEventNo ) ) {
			current.EventReward( m_selEventItem.nEventNo, UIBuyGoldPopup.current == null ? null : (ServerData.CallbackFuncResponse)UIBuyGoldPopup.current.OnEventRewardedEnd );
		}
	}
	
	void OnProcEventPostFacebook() {
		if( m_selEventItem == null || m_selEventItem.strParams.Length < 1 ) {
			SuperView.current.PushPopupAlert( Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null, "확인" );
			return;
		}

		string strParams = m_selEventItem.strParams;
		SocialManager.share().FacebookFeedShare( DataManager.shared().appData.appValue.strAppCDNUrl + "/fbshare/" + m_selEventItem.nEventNo + ".html", OnProcEventPostFacebookResult );
	}

	void OnProcEventPostFacebookResult( string a_strData, object a_obj ) {
		int nResult = HString.ParsingXml( a_strData, "rc" ).ToAtoi();
		if( nResult == 1 ) { // 공유 성공
			if( !m_appData.user.HasEvent( m_selEventItem.nEventNo ) ) {
				current.EventReward( m_selEventItem.nEventNo, UIBuyGoldPopup.current.OnEventRewardedEnd );
			}
		}
	}

	void OnProcEventPostTwitter() {
		if( m_selEventItem == null || m_selEventItem.strParams.Length < 1 ) {
			SuperView.current.PushPopupAlert( Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null, "확인" );
			return;
		}

		m_selEventItem.strExtra = m_selEventItem.strParams;
		
		string strImageUrl = HString.ParsingXml( m_selEventItem.strExtra, "imgurl" ).ToString();
		string strText = HString.ParsingXml( m_selEventItem.strExtra, "text" ).ToString();

		SuperView.current.PushPostTwitterPopup( strText, strImageUrl, m_selEventItem, OnProcEventPostTwitterResult );
	}
	
	void OnProcEventPostTwitterResult( string a_strData, object a_obj ) {
		int nResult = HString.ParsingXml( a_strData, "rc" ).ToAtoi();
		if( nResult == 1 ) { // 공유 성공
			if( !m_appData.user.HasEvent( m_selEventItem.nEventNo ) ) {
				current.EventReward( m_selEventItem.nEventNo, UIBuyGoldPopup.current.OnEventRewardedEnd );
			}
		}
	}
	
	void OnProcEventMovieAd() {
		current.CallMovieAd();
	}
	
	public void CheckSceneNewsfeed() {
        if (m_appData.game.nHeroIndex > 0 && m_appData.game.nHeroIndex <= DataManager.HERO_COUNT)
        {
            HeroInfo heroInfo = m_appData.game.HeroInfos[m_appData.game.nHeroIndex - 1];
            List<NewsFeedDataItem> newsfeedList = ResManager.shared().NewsFeedItems[m_appData.game.nHeroIndex - 1];
            for (int i = 0; i < newsfeedList.Count; i++)
            {   // 만들어진 내용중
                if (newsfeedList[i].nType == 2 && newsfeedList[i].nCheckScene == heroInfo.nScene)
                {   // 체크하는 씬이 현재 씬과 같다면
                    current.AddNewsFeed(newsfeedList[i].nResNo, null);
                }
            }
        }
    }

	public bool IsNewFeedExist() {
		if(m_appData.user.UserItems == null) {
			return false;
		}
		
	    int lastReadFeedIndex = DataManager.GetInt("LAST_FEED_RES_NO_" + m_appData.game.nHeroIndex, 0);
		bool bIsNew = true;
		
		List<NewsFeedDataItem> newsfeedList = ResManager.shared().NewsFeedItems[m_appData.game.nHeroIndex - 1];
		List<NewsFeedDataItem> showingFeedList = new List<NewsFeedDataItem>();

		if(m_appData.user.HasHappyEndingAll()){
			// 히든해피엔딩에 생성된 
			for(int i = newsfeedList.Count - 1; i >= 0; i--) {
				if(newsfeedList[i].nType == 4) {
					// 이미 같은 건이 있으면 skip
					bool bExist = false;
					for(int n=0;n<showingFeedList.Count;n++){
						if( showingFeedList[n].nResNo==newsfeedList[i].nResNo && showingFeedList[n].nLine==newsfeedList[i].nLine){
							bExist = true;
							break;
						}
					}
					
					if(!bExist){
						showingFeedList.Add(newsfeedList[i]);
					}
					
					// new check 
					if(lastReadFeedIndex == newsfeedList[i].nResNo) {
						bIsNew = false;
					}
					
					newsfeedList[i].bIsNew = bIsNew;
				}
			}
		}
		
		if(m_appData.user.HasHappyEnding(m_appData.game.nHeroIndex)){
			// 해피엔딩에 생성된 
			for(int i = newsfeedList.Count - 1; i >= 0; i--) {
				if(newsfeedList[i].nType == 3) {
					// 이미 같은 건이 있으면 skip
					bool bExist = false;
					for(int n=0;n<showingFeedList.Count;n++){
						if( showingFeedList[n].nResNo==newsfeedList[i].nResNo && showingFeedList[n].nLine==newsfeedList[i].nLine){
							bExist = true;
							break;
						}
					}
					
					if(!bExist){
						showingFeedList.Add(newsfeedList[i]);
					}
					
					// new check 
					if(lastReadFeedIndex == newsfeedList[i].nResNo) {
						bIsNew = false;
					}
					
					newsfeedList[i].bIsNew = bIsNew;
				}
			}
		}
		
		// 구매한 캐릭터의 아이템
		for(int i = m_appData.user.UserItems.Length - 1; i >= 0 ; i--) {
			int nItem = m_appData.user.UserItems[i];
			if(nItem >= 70000 && nItem < 75000) {	// 타이틀 아이템
				for (int j = newsfeedList.Count - 1; j >= 0; j--) {
					if(nItem == newsfeedList[j].nResNo) {
						if(newsfeedList[j].nType == 1 || newsfeedList[j].nType == 2) {
							// 이미 같은 건이 있으면 skip
							bool bExist = false;
							for(int n=0;n<showingFeedList.Count;n++){
								if( showingFeedList[n].nResNo==newsfeedList[j].nResNo && showingFeedList[n].nLine==newsfeedList[j].nLine){
									bExist = true;
									break;
								}
							}
							
							if(!bExist){
								showingFeedList.Add(newsfeedList[j]);
							}
						}
						
						// new check 
						if(lastReadFeedIndex == newsfeedList[j].nResNo) {
							bIsNew = false;
						}
						
						newsfeedList[j].bIsNew = bIsNew;
					}
				}
			}
		}
		
		// 구매한게 없다면 무료 
		if(showingFeedList.Count < 1){
			for(int i = newsfeedList.Count - 1; i >= 0; i--) {
				if(newsfeedList[i].nType == 5) {
					// 이미 같은 건이 있으면 skip
					bool bExist = false;
					for(int n=0;n<showingFeedList.Count;n++){
						if( showingFeedList[n].nResNo==newsfeedList[i].nResNo && showingFeedList[n].nLine==newsfeedList[i].nLine){
							bExist = true;
							break;
						}
					}
					
					if(!bExist){
						showingFeedList.Add(newsfeedList[i]);
					}
					
					// new check 
					if(lastReadFeedIndex == newsfeedList[i].nResNo) {
						bIsNew = false;
					}
					
					newsfeedList[i].bIsNew = bIsNew;
				}
            }
		}

		if(showingFeedList.Count<1){
			return false;
		}

		return (showingFeedList[0].nResNo==lastReadFeedIndex)?false:true;
	}
}
