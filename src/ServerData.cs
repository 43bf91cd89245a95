using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using P31;

/// <summary>
/// 서버 데이터 컨트롤러
/// </summary>
public class ServerData : ServerDataBase
{
	public enum RESULT_CODE { RC_SUCCESS = 1, RC_ITEM_DUPed = 102 }
	/// <summary>
	/// 파일 업로드를 위한 아이템 클래스
	/// </summary>
	public class UploadFileItem
	{
		/// <summary>
		/// Name and data of one file for FileUpload; a file with an empty name or null data stops
		/// the upload.
		/// </summary>
		public string strFileName = string.Empty;
		public byte[] byteData = null;

		public UploadFileItem ( string a_strFilename, byte[] a_byteData )
		{
			strFileName = a_strFilename;
			byteData = a_byteData;
		}
	}

	// 기본 리턴
	public delegate void CallbackFuncInt( int a_nResult );				// 응답 코드
	public delegate void CallbackFuncBool( bool a_bResult );			// 성공/실패
	public delegate void CallbackFuncResponse( int a_nRcode, string a_strResponse );	// 응답 코드, 응답 데이터
	public delegate void CallbackFuncIntArr( int[] a_nResult );			// 응답 코드
	public delegate void CallbackFuncIntString( int a_nResult, string a_strData );	// 응답 코드, 데이터

	/// <summary>
	/// 데이터 매니저 객체
	/// </summary>
	
	private DataManager.AppData m_appData = null;

	/// <summary>
	/// 초기화 콜백 함수
	/// </summary>
	private CallbackFuncBool m_cbInitBcats = null;

	/// <summary>
	/// 앱 실행 정보 전송 여부
	/// </summary>
	private static bool m_bAppLaunched = false;

	/// <summary>
	/// 앱 실행 정보 전송 콜백 함수
	/// </summary>
	private CallbackFuncBool m_cbAppLaunch = null;

	/// <summary>
	/// 로그인 콜백 함수
	/// </summary>
	private CallbackFuncResponse m_cbLogin = null;

	/// <summary>
	/// 사용자 정보 갱신 콜백 함수
	/// </summary>
	private CallbackFuncResponse m_cbUpdateUserInfo = null;

	/// <summary>
	/// 쿠폰 코드 확인 콜백 함수
	/// </summary>
	private CallbackFuncResponse m_cbCheckCoupon = null;

	/// <summary>
	/// 아이템 일괄 구매 콜백 함수
	/// </summary>
	private CallbackFuncResponse m_cbBuyItems = null;

	/// <summary>
	/// 뽑기 아이템 구매 콜백 함수
	/// </summary>
	private CallbackFuncResponse m_cbBuyGachaItem = null;

	/// <summary>
	/// 광고 보고 보상 획득 콜백 함수
	/// </summary>
	private CallbackFuncResponse m_cbMovieAdReward = null;

	/// <summary>
	/// 주사위 보상 획득 콜백 함수
	/// </summary>
	private CallbackFuncResponse m_cbDiceReward = null;

	/// <summary>
	/// 이벤트 보상 획득 콜백 함수
	/// </summary>
	private CallbackFuncResponse m_cbEventReward = null;

	/// <summary>
	/// 안드로이드 인앱 결제 프로세스 요청 콜백 함수
	/// </summary>
	private CallbackFuncIntString m_cbProcIAB = null;

	/// <summary>
	/// 프리차지 아이템 구매 요청 콜백 함수
	/// </summary>
	private CallbackFuncIntString m_cbProcFreeCharge = null;

	/// <summary>
	/// 사용자정보 변경 콜백 함수
	/// </summary>
	private CallbackFuncInt m_cbUpdatePushInfo = null;

	/// <summary>
	/// 안드로이드 인앱 결제 영수증 확인 콜백 함수
	/// </summary>
	private CallbackFuncIntString m_cbVerifyIAB = null;

	/// <summary>
	/// 파일 업로드 콜백 함수
	/// </summary>
	private CallbackFuncResponse m_cbFileUpload = null;

	/// <summary>
	/// 게임 데이터 리포트 콜백 함수
	/// </summary>
	private CallbackFuncResponse m_cbReportGameData = null;

	/// <summary>
	/// 게임 데이터 조회 콜백 함수
	/// </summary>
	private CallbackFuncResponse m_cbGetGameData = null;

	/// <summary>
	/// 배터쿡 메시지 콜백 함수
	/// </summary>
	private CallbackFuncResponse m_cbGetMessage = null;

	/// <summary>
	/// 메시지 전송 콜백 함수
	/// </summary>
	private CallbackFuncResponse m_cbSetNewMessages = null;

	/// <summary>
	/// 메신저 앱 정보 콜백 함수
	/// </summary>
	private CallbackFuncResponse m_cbGetMSGInfo = null;

	/// <summary>
	/// 메신저 아바타 목록 콜백 함수
	/// </summary>
	private CallbackFuncResponse m_cbGetMSGAvatarInfo = null;

	/// <summary>
	/// KaTalk 사용자 정보 콜백 함수
	/// </summary>
	private CallbackFuncResponse m_cbGetMSGUserInfo = null;


	/// <summary>
	/// 사용자 선물 목록 가져오기 콜백 함수
	/// </summary>
	private CallbackFuncResponse m_cbGetGiftList = null;

	/// <summary>
	/// 선물 수령 처리 완료 콜백 함수
	/// </summary>
	private CallbackFuncResponse m_cbRecvGift = null;

	/// <summary>
	/// 선물 일괄 수령 처리 완료 콜백 함수
	/// </summary>
	private CallbackFuncResponse m_cbRecvGiftAll = null;


	/// <summary>
	/// Avatars filled by GetMSGAvatarInfo; GetMessage matches incoming messages against these by
	/// avatar number.
	/// </summary>
	private List<MessageItem> Avatars = new List<MessageItem>();

	// 디버그 모드 설정
	public static bool DEBUG_MODE = true;

	/// <summary>
	/// 생성자
	/// </summary>
	public ServerData ()
	{
		// The base class debug flag is copied once here, so changing DEBUG_MODE later does not
		// reach it.
		ServerDataBase._DEBUG_MODE = DEBUG_MODE;
	}

	/// <summary>
	/// 데이터 매니저 객체 설정
	/// </summary>
	/// <param name="a_appData"></param>
	public void SetAppData ( DataManager.AppData a_appData )
	{
		m_appData = a_appData;
	}

	/// <summary>
	/// API 호출하기
	/// </summary>
	/// <param name="a_strParams">파라미터</param>
	/// <param name="a_obj">전달할 객체</param>
	/// <param name="a_bCB">콜백 함수</param>
	public void CallServerApi ( string a_strParams, object a_obj = null, ServerDataBase.CallbackFuncObj a_bCB = null )
	{
		// All app data calls go to the game API address, so the settings must be loaded first.
		CallServerApi( m_appData.appValue.strGameApiURL, a_strParams, a_obj, a_bCB );
	}

	/// <summary>
	/// 어플리케이션 데이터 가져오기
	/// </summary>
	/// <param name="a_strName">가져올 데이터의 이름</param>
	/// <param name="a_obj">전달할 객체</param>
	/// <param name="a_bCB">콜백 함수</param>
	public void GetServerAppData ( string a_strName, object a_obj = null, ServerDataBase.CallbackFuncObj a_bCB = null )
	{
		// Names and values are joined as they are, without escaping.
		string strParams = "f=getAppData" + "&n=" + a_strName;

		CallServerApi( strParams, a_obj, a_bCB );
	}

	/// <summary>
	/// 어플리케이션 데이터 변경
	/// </summary>
	/// <param name="a_strName">변경할 데이터의 이름</param>
	/// <param name="a_strValue">변경할 데이터의 값</param>
	/// <param name="a_obj">전달할 객체</param>
	/// <param name="a_bCB">콜백 함수</param>
	public void SetServerAppData ( string a_strName, string a_strValue, object a_obj = null, ServerDataBase.CallbackFuncObj a_bCB = null )
	{
		string strParams = "f=setAppData" + "&n=" + a_strName + "&v=" + a_strValue;

		CallServerApi( strParams, a_obj, a_bCB );
	}

	/// <summary>
	/// 어플리케이션 데이터 +1 증가
	/// </summary>
	/// <param name="a_strName">값을 증가시킬 데이터의 이름</param>
	/// <param name="a_obj">전달할 객체</param>
	/// <param name="a_bCB">콜백 함수</param>
	public void PlusServerAppData ( string a_strName, object a_obj = null, ServerDataBase.CallbackFuncObj a_bCB = null )
	{
		string strParams = "f=plusAppData" + "&n=" + a_strName;

		CallServerApi( strParams, a_obj, a_bCB );
	}

	/// <summary>
	/// 어플리케이션 데이터 추가
	/// </summary>
	/// <param name="a_strName">추가할 데이터의 이름</param>
	/// <param name="a_strValue">추가할 데이터의 값</param>
	/// <param name="a_obj">전달할 객체</param>
	/// <param name="a_bCB">콜백 함수</param>
	public void AttachServerAppData ( string a_strName, string a_strValue, object a_obj = null, ServerDataBase.CallbackFuncObj a_bCB = null )
	{
		string strParams = "f=attachAppData" + "&n=" + a_strName + "&v=" + a_strValue;

		CallServerApi( strParams, a_obj, a_bCB );
	}



	/// <summary>
	/// [배터쿡 API] 초기화 하기
	/// </summary>
	/// <param name="a_cb">완료 후 호출할 콜백 함수</param>
	public void InitBcats ( CallbackFuncBool a_cb )
	{
		m_cbInitBcats = a_cb;

		// A launch was already reported in this process, so only the game API address has to be
		// present; it is restored from the cached settings if the current one is empty.
		if(m_bAppLaunched == true)
		{
			if(m_appData.appValue.strGameApiURL.Length > 0)
			{
				AppLaunch( a_cb );
			}
			else
			{
				string strData = DataManager.GetString("LastBcatsValues", string.Empty);
				if(strData.Length > 0)
				{
					m_appData.appValue.FromBcatsDataString( strData );
				}

				if(m_appData.appValue.strGameApiURL.Length > 0)
				{
					AppLaunch( a_cb );
				}
				else
				{
					m_cbInitBcats( false );
				}
			}
			// Returning here skips the settings request entirely; the settings fetched earlier in
			// this process stay in effect.
			return;
		}

		// 네트워크에 연결되어 있지 못하다면 마지막 데이터로 처리함.
		if(HUtil.IsConnectedInternet() == false)
		{
			string strData = DataManager.GetString("LastBcatsValues", string.Empty);
			if(strData.Length > 0)
			{
				m_appData.appValue.FromBcatsDataString( strData );

				if(m_appData.appValue.strGameApiURL.Length > 0)
				{
					AppLaunch( a_cb );
				}
				else
				{
					m_cbInitBcats ( false );
				}
			}
			else
			{
				m_cbInitBcats ( false );
			}

			return;
		}

		try
		{
			// 요청 데이터
			string strUrlAPI = "https://api.platform.example/bcats/api/common/bcats_api.php";

			// 환경 변수를 받아옵니다.
			HURLRequest objCall = new HURLRequest( strUrlAPI );
			objCall.AddArgument( "f", "getAppData" );
			objCall.AddArgument( "pn", Language.GetString("APP_PACKAGE_NAME") );
			objCall.AddArgument( "apiver", AppManager.ApiVer );

			if(DEBUG_MODE == true)
			{
				Debug.Log("InitBcats => " + objCall.ToArgumentsString() );
			}

			// The reply arrives later on a coroutine of AppManager.current, so this method returns
			// before m_cbInitBcats is called.
			AppManager.current.StartCoroutine( objCall.RequestPost( OnInitBcatsResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );
		}
	}

	/// <summary>
	/// 환경 변수를 불러온다.
	/// </summary>
	/// <param name="a_response">서버 응답 데이터</param>
	private void OnInitBcatsResponse ( WWW a_response )
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( a_response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "OnInitBcatsResponse => " + strResponse.ToString() );
			}

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();

			// Only rc 1 replaces and re-caches the settings; any other code falls back to the last
			// cached settings, so a failed request can still lead on to AppLaunch.
			if (nRcode == (int)RESULT_CODE.RC_SUCCESS)		// 성공
			{
				string strData = strResponse.ParsingXml("AppValues", 0).ToString();
				m_appData.appValue.FromBcatsDataString ( strData );
				// The raw settings string is cached so the offline and failure paths above can
				// rebuild the same values later.
				DataManager.SetString("LastBcatsValues", strData);

				if(m_appData.appValue.strGameApiURL != null && m_appData.appValue.strGameApiURL.Length > 0)
				{
					AppLaunch( m_cbInitBcats );
				}
				else
				{
					m_cbInitBcats( false );
				}
			}
			else
			{
				string strData = DataManager.GetString("LastBcatsValues", string.Empty);
				if(strData.Length > 0)
				{
					m_appData.appValue.FromBcatsDataString( strData );
				}

				if(m_appData.appValue.strGameApiURL != null && m_appData.appValue.strGameApiURL.Length > 0)
				{
					AppLaunch( m_cbInitBcats );
				}
				else
				{
					m_cbInitBcats( false );
				}
			}

		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );
			m_cbInitBcats( false );
		}
	}

	/// <summary>
	/// [게임 API] 어플리케이션 실행 정보를 보냅니다.
	/// </summary>
	/// <param name="a_cb">완료 후 호출할 콜백 함수</param>
	private void AppLaunch ( CallbackFuncBool a_cb )
	{
		m_cbAppLaunch = a_cb;

		// 이미 요청하여 성공했다면 바로 리턴합니다.
		if(m_bAppLaunched == true)
		{
			if(m_appData.appValue.strAssetbundleURL.Length > 0)
			{
				m_cbAppLaunch ( true );
			}
			else
			{
				m_cbAppLaunch ( false );
			}
			return;
		}

		// 앱 실행 처리
		m_appData.dbItem.AppLaunch();
		m_bAppLaunched = true;

		if(HUtil.IsConnectedInternet() == false)
		{
			m_cbAppLaunch ( false );
			return;
		}

		try
		{
			string strLaunchData = m_appData.dbItem.GetNotReportedLaunchData();
			// With nothing left unreported, this returns without calling m_cbAppLaunch, so the
			// InitBcats callback is not called on this path.
			if(strLaunchData.Length < 1)
			{
				return;
			}

			bool	bFirstMonth = false;
			bool	bFirstYear = false;
			string	strYear  = DateTime.Now.ToString("yyyy");
			string	strMonth = DateTime.Now.ToString("yyyyMM");

			string	strLastYear  = DataManager.GetString("LAST_LAUNCH_YEAR", string.Empty);
			string	strLastMonth = DataManager.GetString("LAST_LAUNCH_MONTH", string.Empty);
			// An empty stored value never equals the current year or month, so the first report on
			// a device sends fly=1 and flm=1. For example, a last month of "202312" and a current
			// month of "202401" give flm=1 and fly=1.
			if(strYear.CompareTo(strLastYear) != 0)
			{
				bFirstYear = true;
			}
			if(strMonth.CompareTo(strLastMonth) != 0)
			{
				bFirstMonth = true;
			}

			string strUrlAPI = m_appData.appValue.strGameApiURL;

			HURLRequest objCall = new HURLRequest( strUrlAPI );
			objCall.AddArgument( "f", "userAppLaunch" );
			objCall.AddArgument( "fly", bFirstYear ? "1" : "0" );
			objCall.AddArgument( "flm", bFirstMonth ? "1" : "0" );
			objCall.AddArgument( "ld", strLaunchData );
			objCall.AddArgument( "aver", m_appData.appValue.strAppVer );
			objCall.AddArgument( "pt", DataManager.nSystemType );
			objCall.AddArgument( "apiver", AppManager.ApiVer );

			if( DEBUG_MODE == true )
			{
				Debug.Log("AppLaunch => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( OnAppLaunchResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );
		}
	}

	/// <summary>
	/// [게임 API] 어플리케이션 실행 정보 보내기 응답 함수
	/// </summary>
	/// <param name="a_response">서버 응답 데이터</param>
	private void OnAppLaunchResponse ( WWW a_response )
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( a_response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "OnAppLaunchResponse => " + strResponse.ToString() );
			}

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();

			// The launch year and month are stored, and the queued launches marked reported, only
			// on rc 1; on any other code they are sent again at the next launch.
			if (nRcode == (int)RESULT_CODE.RC_SUCCESS)
			{
				string strData = strResponse.ParsingXml( "AppValues", 0 ).ToString();
				// This reply is read with FromDataString, while the settings reply is read with
				// FromBcatsDataString; the two formats are handled apart.
				m_appData.appValue.FromDataString ( strData );

				string	strYear  = DateTime.Now.ToString("yyyy");
				string	strMonth = DateTime.Now.ToString("yyyyMM");
				DataManager.SetString("LAST_LAUNCH_YEAR", strYear);
				DataManager.SetString("LAST_LAUNCH_MONTH", strMonth);

				m_appData.dbItem.ReportLaunchDataSuccess();

				// Success for the caller depends on an asset bundle address being known, not on rc
				// alone, so a failed report still returns true when an address was already loaded.
				if(m_appData.appValue.strAssetbundleURL != null && m_appData.appValue.strAssetbundleURL.Length > 0)
				{
					m_cbAppLaunch( true );
				}
				else
				{
					m_cbAppLaunch( false );
				}
			}
			else
			{
				if(m_appData.appValue.strAssetbundleURL != null && m_appData.appValue.strAssetbundleURL.Length > 0)
				{
					m_cbAppLaunch( true );
				}
				else
				{
					m_cbAppLaunch( false );
				}
			}
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );
			m_cbAppLaunch( false );
		}
	}

	/// <summary>
	/// [게임 API] 유저 로그인 처리
	/// </summary>
	/// <param name="a_strUserAcntID">유저의 계정테이블 아이디</param>
	/// <param name="a_nUserAcntType">유저의 계정타입(이동방법)</param>
	/// <param name="a_bCB">처리 완료 후 호출될 함수</param>
	public void Login ( string a_strUserAcntID, int a_nUserAcntType, CallbackFuncResponse a_bCB = null )
	{
		if(HUtil.IsConnectedInternet() == false)
		{
			if(a_bCB != null)
			{
				a_bCB ( -1, string.Empty );
			}
			return;
		}

		m_cbLogin = a_bCB;

		try
		{
			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strGameApiURL;

			HURLRequest objCall = new HURLRequest( strUrlAPI );

			objCall.AddArgument( "f", "login" );
			objCall.AddArgument( "ui", a_strUserAcntID );
			objCall.AddArgument( "uat", a_nUserAcntType );
			objCall.AddArgument( "aver", m_appData.appValue.strAppVer );
			objCall.AddArgument( "dvid", m_appData.device.strDeviceID );
			objCall.AddArgument( "dvif", m_appData.device.strDeviceInfo );
			objCall.AddArgument( "pt", DataManager.nSystemType );
			objCall.AddArgument( "apiver", AppManager.ApiVer );

			if(DEBUG_MODE == true)
			{
				Debug.Log("Login => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( OnLoginResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbLogin != null)
			{
				m_cbLogin ( -1, string.Empty );
			}
		}
	}

	/// <summary>
	/// [게임 API] 로그인 요청 응답 함수
	/// </summary>
	/// <param name="a_response">서버 응답 데이터</param>
	private void OnLoginResponse ( WWW a_response )
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( a_response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "OnLoginResponse => " + strResponse.ToString() );
			}

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();
			
			if (nRcode == (int)RESULT_CODE.RC_SUCCESS)
			{
				m_appData.user.nUserNo = strResponse.ParsingXml( "uno", 0).ToAtoi();
				m_appData.user.strUserAcntID = strResponse.ParsingXml( "uid", 0 ).ToString();
				m_appData.user.nUserAcntType = strResponse.ParsingXml( "uat", 0 ).ToAtoi();
				m_appData.user.strUserLoginKey = strResponse.ParsingXml( "ulk", 0 ).ToString();
				m_appData.user.strUserGiftItems = strResponse.ParsingXml( "gifts", 0 ).ToString();

				// The gift count is the number of <gift> nodes in the gifts block; an empty block
				// gives zero.
				List<HString> ltNodes = HString.ParsingXmlAllNodes( m_appData.user.strUserGiftItems, "gift", 0 );
				m_appData.user.nUserGiftCount = ltNodes.Count;

				if(strResponse.ParsingXml( "Result", 0 ).ToAtoi() == 1)
				{
					HString att = strResponse.ParsingXml( "att", 0 );
					// Every <item> node in the whole reply is collected, not just those inside
					// <att>, so any other <item> in the reply also becomes an attendance entry.
					List<HString> ltItems = HString.ParsingXmlAllNodes ( strResponse.ToString(), "item", 0 );

					List<AttendanceItem> ltAtts = new List<AttendanceItem>();

					for (int i = 0; i < ltItems.Count; i++)
					{
						ltAtts.Add ( new AttendanceItem { Amount = ltItems[i].ParsingXml("RewardData", 0).ToString(), Day = ltItems[i].ParsingXml("DayNo", 0).ToAtoi(), ItemType = ltItems[i].ParsingXml("RewardType", 0).ToString(), Extra = ltItems[i].ParsingXml("RewardExtra", 0).ToString() } );
					}

					// The AttRewardInfo entry is added after the daily items, so it is always the
					// last element of Attlist.
					HString attReward = att.ParsingXml("AttRewardInfo", 0);
					ltAtts.Add ( new AttendanceItem { Amount = attReward.ParsingXml("RewardData", 0).ToString(), Day = attReward.ParsingXml("DayNo", 0).ToAtoi(), ItemType = attReward.ParsingXml("RewardType", 0).ToString(), Extra = attReward.ParsingXml("RewardExtra", 0).ToString() } );

					// 유저 데이터 정리
					m_appData.user.Attlist = ltAtts;
				}
				else
				{
					// 출석부 데이타 삭제
					m_appData.user.Attlist.Clear();
				}

				// 로그인 성공
				m_appData.user.bLogin = true;

				// 서버에서 내려준 유저 정보를 반영
				m_appData.user.FromUserDataString ( strResponse.ToString() );

				// 푸시 등록
				if(m_appData.user.nUserNo > 0)
				    NativeManager.CallUserLogin ( m_appData.user.nUserNo.ToString() );

				// 유저 정보 저장
				m_appData.user.SaveData();
			}

			// The callback gets every rc, not only success, so callers decide how to treat the
			// other codes.
			if ( m_cbLogin != null )
			{
				m_cbLogin( nRcode, strResponse.ToString() );
			}
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbLogin != null)
			{
				m_cbLogin( -1, string.Empty );
			}
		}
	}

	/// <summary>
	/// [게임 API] 로그 데이터 보내기
	/// </summary>
	/// <param name="a_strLogData">전송할 로그 데이터</param>
	public void WriteServerLog ( string a_strLogData )
	{
		if(HUtil.IsConnectedInternet() == false)
			return;

		try
		{
			// The tag has the form package.platform.version.userNo, for example "pkg.And.1.0.42"
			// on Android with user 42.
			string strTag = Language.GetString("APP_PACKAGE_NAME") + "." + ( DataManager.bIsIOS ? "iOS" : "And" ) + "." + m_appData.appValue.strAppVer + "." + m_appData.user.nUserNo.ToString();

			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strGameApiURL;

			HURLRequest objCall = new HURLRequest( strUrlAPI );
			objCall.AddArgument( "f", "writeLog" );
			objCall.AddArgument( "tag", strTag );
			objCall.AddArgument( "text", a_strLogData );
			objCall.AddArgument( "apiver", AppManager.ApiVer );

			if(DEBUG_MODE == true)
			{
				Debug.Log("WriteServerLog => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( OnWriteServerLogResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );
		}
	}

	/// <summary>
	/// [게임 API] 로그 데이터 보내기 응답 함수
	/// </summary>
	/// <param name="a_response">서버 응답 데이터</param>
	private void OnWriteServerLogResponse ( WWW a_response )
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( a_response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "OnWriteServerLogResponse => " + strResponse.ToString() );
			}

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();

			if (nRcode == (int)RESULT_CODE.RC_SUCCESS)
			{
			}
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );
		}
	}


	/// <summary>
	/// [게임 API] 유저 정보 갱신하기
	/// </summary>
	/// <param name="a_bCB">처리 완료 후 호출될 함수</param>
	public void UpdateUserInfo ( CallbackFuncResponse a_bCB = null )
	{
		if (HUtil.IsConnectedInternet() == false)
		{
			if (a_bCB != null)
			{
				a_bCB(-1, string.Empty);
			}
			return;
		}

		// Each request kind keeps one callback slot, so a second call before the first reply
		// replaces the callback and both replies go to the newer one.
		m_cbUpdateUserInfo = a_bCB;

		try
		{
			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strGameApiURL;

			// 환경 변수를 받아옵니다.
			HURLRequest objCall = new HURLRequest( strUrlAPI );

			objCall.AddArgument( "f", "getUserInfo" );
			objCall.AddArgument( "uno", m_appData.user.nUserNo );
			objCall.AddArgument( "apiver", AppManager.ApiVer );

			if(DEBUG_MODE == true)
			{
				Debug.Log("UpdateUserInfo => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( OnUpdateUserInfoResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbUpdateUserInfo != null)
			{
				m_cbUpdateUserInfo( -1, string.Empty );
			}
		}
	}

	/// <summary>
	/// [게임 API] 유저 정보 갱신하기 응답 함수
	/// </summary>
	/// <param name="a_response">서버 응답 데이터</param>
	private void OnUpdateUserInfoResponse ( WWW a_response )
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( a_response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "OnUpdateUserInfoResponse => " + strResponse.ToString() );
			}

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();

			if (nRcode == (int)RESULT_CODE.RC_SUCCESS)
			{
				// 서버에서 내려준 유저 정보를 반영
				m_appData.user.FromUserDataString ( strResponse.ToString() );

				// 유저 정보 저장
				m_appData.user.SaveData();
			}

			if ( m_cbUpdateUserInfo != null )
			{
				m_cbUpdateUserInfo( nRcode, strResponse.ToString() );
			}
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbUpdateUserInfo != null)
			{
				m_cbUpdateUserInfo( -1, string.Empty );
			}
		}
	}


	/// <summary>
	/// [게임 API] 쿠폰 코드 확인 처리
	/// </summary>
	/// <param name="a_strCouponCode">입력한 쿠폰 코드</param>
	/// <param name="a_strMemo">메모</param>
	/// <param name="a_bCB">처리 완료 후 호출될 함수</param>
	public void CheckCoupon ( string a_strCouponCode, string a_strMemo, CallbackFuncResponse a_bCB = null )
	{
		if (HUtil.IsConnectedInternet() == false)
		{
			if (a_bCB != null)
			{
				a_bCB(-1, string.Empty);
			}
			return;
		}

		m_cbCheckCoupon = a_bCB;

		try
		{
			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strGameApiURL;

			// 환경 변수를 받아옵니다.
			HURLRequest objCall = new HURLRequest( strUrlAPI );

			objCall.AddArgument( "f", "checkCoupon" );
			objCall.AddArgument( "ccd", a_strCouponCode );
			objCall.AddArgument( "uno", m_appData.user.nUserNo );
			objCall.AddArgument( "memo", a_strMemo );
			objCall.AddArgument( "pt", DataManager.nSystemType );
			objCall.AddArgument( "apiver", AppManager.ApiVer );

			if(DEBUG_MODE == true)
			{
				Debug.Log("CheckCoupon => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( OnCheckCouponResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbCheckCoupon != null)
			{
				m_cbCheckCoupon( -1, string.Empty );
			}
		}
	}

	/// <summary>
	/// [게임 API] 쿠폰 코드 확인 처리 응답 함수
	/// </summary>
	/// <param name="a_response">서버 응답 데이터</param>
	private void OnCheckCouponResponse ( WWW a_response )
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( a_response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "OnCheckCouponResponse => " + strResponse.ToString() );
			}

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();

			if (nRcode == (int)RESULT_CODE.RC_SUCCESS)
			{
				// 서버에서 내려준 유저 정보를 반영
				m_appData.user.FromUserDataString ( strResponse.ToString() );

				// 유저 정보 저장
				m_appData.user.SaveData();
			}

			if ( m_cbCheckCoupon != null )
			{
				m_cbCheckCoupon( nRcode, strResponse.ToString() );
			}
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbCheckCoupon != null)
			{
				m_cbCheckCoupon( -1, string.Empty );
			}
		}
	}

	/// <summary>
	/// [게임 API] 구매 처리
	/// </summary>
	/// <param name="a_nShopItemNo">배터쿡 구매하기 아이템 번호</param>
	/// <param name="a_bCB">처리 완료 후 호출될 함수</param>
	public void BuyItem ( int a_nShopItemNo, CallbackFuncResponse a_bCB = null )
	{
		BuyItems ( new int[] { a_nShopItemNo }, a_bCB );
	}

	/// <summary>
	/// [게임 API] 아이템 구매 처리(여러개)
	/// </summary>
	/// <param name="a_nShopItemNos">배터쿡 구매하기 아이템 번호들</param>
	/// <param name="a_bCB">처리 완료 후 호출될 함수</param>
	public void BuyItems ( int[] a_nShopItemNos, CallbackFuncResponse a_bCB = null )
	{
		if (HUtil.IsConnectedInternet() == false)
		{
			if (a_bCB != null)
			{
				a_bCB(-1, string.Empty);
			}
			return;
		}

		m_cbBuyItems = a_bCB;

		try
		{
			string strItemNos = string.Empty;
			for(int i=0; i<a_nShopItemNos.Length; i++)
			{
				// The numbers are joined with commas, for example {3, 7, 9} becomes "3,7,9"; an
				// empty array sends an empty string.
				if(i == 0)
				{
					strItemNos = a_nShopItemNos[i].ToString();
				}
				else
				{
					strItemNos = strItemNos + "," + a_nShopItemNos[i].ToString();
				}
			}

			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strGameApiURL;

			// 환경 변수를 받아옵니다.
			HURLRequest objCall = new HURLRequest( strUrlAPI );

			objCall.AddArgument( "f", "buyItem" );
			objCall.AddArgument( "sino", strItemNos );
			objCall.AddArgument( "uno", m_appData.user.nUserNo );
			objCall.AddArgument( "pt", DataManager.nSystemType );
			objCall.AddArgument( "apiver", 2 );

			if(DEBUG_MODE == true)
			{
				Debug.Log("BuyItems => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( OnBuyItemsResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbBuyItems != null)
			{
				m_cbBuyItems( -1, string.Empty );
			}
		}
	}

	/// <summary>
	/// [게임 API] 구매 처리 응답 함수
	/// </summary>
	/// <param name="a_response">서버 응답 데이터</param>
	private void OnBuyItemsResponse ( WWW a_response )
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( a_response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "OnBuyItemsResponse => " + strResponse.ToString() );
			}

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();

			// rc 102 also applies and saves the returned user data, the same as success.
			if (nRcode == 1 || nRcode == 102)
			{
				// 서버에서 내려준 유저 정보를 반영
				m_appData.user.FromUserDataString ( strResponse.ToString() );

				// 유저 정보 저장
				m_appData.user.SaveData();
			}

			if ( m_cbBuyItems != null )
			{
				m_cbBuyItems( nRcode, strResponse.ToString() );
			}
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbBuyItems != null)
			{
				m_cbBuyItems( -1, string.Empty );
			}
		}
	}

	/// <summary>
	/// [게임 API] 뽑기 아이템 구매 처리
	/// </summary>
	/// <param name="a_nGachaNo">배터쿡 뽑기 번호</param>
	/// <param name="a_bCB">처리 완료 후 호출될 함수</param>
	public void BuyGachaItem ( int a_nGachaNo, CallbackFuncResponse a_bCB = null )
	{
		if (HUtil.IsConnectedInternet() == false)
		{
			if (a_bCB != null)
			{
				a_bCB(-1, string.Empty);
			}
			return;
		}

		m_cbBuyGachaItem = a_bCB;

		try
		{
			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strGameApiURL;

			// 환경 변수를 받아옵니다.
			HURLRequest objCall = new HURLRequest( strUrlAPI );

			objCall.AddArgument( "f", "buyGachaItem" );
			objCall.AddArgument( "gano", a_nGachaNo );
			objCall.AddArgument( "uno", m_appData.user.nUserNo );
			objCall.AddArgument( "pt", DataManager.nSystemType );
			objCall.AddArgument( "apiver", 2 );

			if(DEBUG_MODE == true)
			{
				Debug.Log("BuyGachaItem => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( OnBuyGachaItemResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbBuyGachaItem != null)
			{
				m_cbBuyGachaItem( -1, string.Empty );
			}
		}
	}

	/// <summary>
	/// [게임 API] 뽑기 아이템 구매 처리 응답 함수
	/// </summary>
	/// <param name="a_response">서버 응답 데이터</param>
	private void OnBuyGachaItemResponse ( WWW a_response )
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( a_response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "OnBuyGachaItemResponse => " + strResponse.ToString() );
			}

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();

			if (nRcode == 1)
			{
				// 서버에서 내려준 유저 정보를 반영
				m_appData.user.FromUserDataString ( strResponse.ToString() );

				// 유저 정보 저장
				m_appData.user.SaveData();

				// Only the gacha purchase also asks AppManager to refresh its user view after
				// saving.
				AppManager.current.UpdateUserInfo();
			}

			if ( m_cbBuyGachaItem != null )
			{
				m_cbBuyGachaItem( nRcode, strResponse.ToString() );
			}
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbBuyGachaItem != null)
			{
				m_cbBuyGachaItem( -1, string.Empty );
			}
		}
	}

	/// <summary>
	/// [게임 API] 동영상 광고 시청처리
	/// </summary>
	/// <param name="a_bClicked">유저가 직접 플레이했는지 여부</param>
	/// <param name="a_bCB">처리 완료 후 호출될 함수</param>
	public void MovieAdReward ( bool a_bClicked, CallbackFuncResponse a_bCB = null )
	{
		if (HUtil.IsConnectedInternet() == false)
		{
			if (a_bCB != null)
			{
				a_bCB(-1, string.Empty);
			}
			return;
		}

		m_cbMovieAdReward = a_bCB;

		try
		{
			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strGameApiURL;

			// 환경 변수를 받아옵니다.
			HURLRequest objCall = new HURLRequest( strUrlAPI );

			objCall.AddArgument( "f", "movieAdReward" );
			objCall.AddArgument( "uno", m_appData.user.nUserNo );
			objCall.AddArgument( "ulk", m_appData.user.strUserLoginKey );
			objCall.AddArgument( "dvif", m_appData.device.strDeviceInfo );
			objCall.AddArgument( "pt", DataManager.nSystemType );
			// The clicked flag is sent as 1 or 0, not as a bool string.
			objCall.AddArgument( "clicked", a_bClicked ? 1 : 0 );
			objCall.AddArgument( "apiver", AppManager.ApiVer );

			if(DEBUG_MODE == true)
			{
				Debug.Log("MovieAdReward => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( OnMovieAdRewardResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbMovieAdReward != null)
			{
				m_cbMovieAdReward( -1, string.Empty );
			}
		}
	}

	/// <summary>
	/// [게임 API] 동영상 광고 시청처리 응답 함수
	/// </summary>
	/// <param name="a_response">서버 응답 데이터</param>
	private void OnMovieAdRewardResponse ( WWW a_response )
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( a_response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "OnMovieAdRewardResponse => " + strResponse.ToString() );
			}

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();

			if (nRcode == (int)RESULT_CODE.RC_SUCCESS)
			{
				// 서버에서 내려준 유저 정보를 반영
				m_appData.user.FromUserDataString ( strResponse.ToString() );

				// 유저 정보 저장
				m_appData.user.SaveData();
			}

			if ( m_cbMovieAdReward != null )
			{
				m_cbMovieAdReward( nRcode, strResponse.ToString() );
			}
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbMovieAdReward != null)
			{
				m_cbMovieAdReward( -1, string.Empty );
			}
		}
	}



	/// <summary>
	/// [게임 API] 주사위 보상 획득
	/// </summary>
	/// <param name="a_bCB">처리 완료 후 호출될 함수</param>
	public void DiceReward ( CallbackFuncResponse a_bCB = null )
	{
		if (HUtil.IsConnectedInternet() == false)
		{
			if (a_bCB != null)
			{
				a_bCB(-1, string.Empty);
			}
			return;
		}

		m_cbDiceReward = a_bCB;

		try
		{
			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strGameApiURL;

			// 환경 변수를 받아옵니다.
			HURLRequest objCall = new HURLRequest( strUrlAPI );

			objCall.AddArgument( "f", "diceReward" );
			objCall.AddArgument( "uno", m_appData.user.nUserNo );
			objCall.AddArgument( "ulk", m_appData.user.strUserLoginKey );
			objCall.AddArgument( "dvif", m_appData.device.strDeviceInfo );
			objCall.AddArgument( "pt", DataManager.nSystemType );
			objCall.AddArgument( "apiver", AppManager.ApiVer );

			if(DEBUG_MODE == true)
			{
				Debug.Log("DiceReward => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( OnDiceRewardResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbDiceReward != null)
			{
				m_cbDiceReward( -1, string.Empty );
			}
		}
	}

	/// <summary>
	/// [게임 API] 주사위 보상 획득 응답 함수
	/// </summary>
	/// <param name="a_response">서버 응답 데이터</param>
	private void OnDiceRewardResponse ( WWW a_response )
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( a_response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "OnDiceRewardResponse => " + strResponse.ToString() );
			}

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();

			if (nRcode == (int)RESULT_CODE.RC_SUCCESS)
			{
				// 서버에서 코인 보상을 받았다는 응답
				m_appData.user.FromUserDataString ( strResponse.ToString() );

				// 변경내역 저장
				m_appData.user.SaveData();
			}



			if ( m_cbDiceReward != null )
			{
				m_cbDiceReward( nRcode, strResponse.ToString() );
			}
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbDiceReward != null)
			{
				m_cbDiceReward( -1, string.Empty );
			}
		}
	}

	/// <summary>
	/// [게임 API] 이벤트 보상 획득
	/// </summary>
	/// <param name="a_nEventNo">목표에 해당하는 이벤트 테이블 번호</param>
	/// <param name="a_bCB">처리 완료 후 호출될 함수</param>
	public void EventReward ( int a_nEventNo, CallbackFuncResponse a_bCB = null )
	{
		if (HUtil.IsConnectedInternet() == false)
		{
			if (a_bCB != null)
			{
				a_bCB(-1, string.Empty);
			}
			return;
		}

		m_cbEventReward = a_bCB;

		try
		{
			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strGameApiURL;

			// 환경 변수를 받아옵니다.
			HURLRequest objCall = new HURLRequest( strUrlAPI );

			objCall.AddArgument( "f", "eventReward" );
			objCall.AddArgument( "evno", a_nEventNo );
			objCall.AddArgument( "uno", m_appData.user.nUserNo );
			objCall.AddArgument( "ulk", m_appData.user.strUserLoginKey );
			objCall.AddArgument( "dvif", m_appData.device.strDeviceInfo );
			objCall.AddArgument( "pt", DataManager.nSystemType );
			objCall.AddArgument( "apiver", AppManager.ApiVer );

			if(DEBUG_MODE == true)
			{
				Debug.Log("EventReward => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( OnEventRewardResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbEventReward != null)
			{
				m_cbEventReward( -1, string.Empty );
			}
		}
	}

	/// <summary>
	/// [게임 API] 이벤트 보상 획득 보고 응답 함수
	/// </summary>
	/// <param name="a_response">서버 응답 데이터</param>
	private void OnEventRewardResponse ( WWW a_response )
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( a_response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "OnEventRewardResponse => " + strResponse.ToString() );
			}

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();

			if (nRcode == (int)RESULT_CODE.RC_SUCCESS)
			{
				// 서버에서 코인 보상을 받았다는 응답
				m_appData.user.FromUserDataString ( strResponse.ToString() );

				// 변경내역 저장
				m_appData.user.SaveData();
			}



			if ( m_cbEventReward != null )
			{
				m_cbEventReward( nRcode, strResponse.ToString() );
			}
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbEventReward != null)
			{
				m_cbEventReward( -1, string.Empty );
			}
		}
	}



	/// <summary>
	/// [게임 API] 안드로이드 인앱 결제 보고
	/// </summary>
	/// <param name="a_strPID">구매한 상품의 ID</param>
	/// <param name="a_strOID">구매의 ID</param>
	public void ReportIAB ( string a_strPID, string a_strOID )
	{
		// The report is sent one way: offline or with no product ID it is dropped, and the reply
		// is only logged.
		if ( AppManager.current == null || a_strPID == null || a_strPID.Length < 1 || HUtil.IsConnectedInternet() == false )
		{
			return;
		}

		try
		{
			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strGameApiURL;

			// 환경 변수를 받아옵니다.
			HURLRequest objCall = new HURLRequest( strUrlAPI );

			objCall.AddArgument( "f", "reportIAB" );
			objCall.AddArgument( "uno", m_appData.user.nUserNo );
			objCall.AddArgument( "pid", a_strPID );
			objCall.AddArgument( "oid", a_strOID );
			objCall.AddArgument( "dvif", m_appData.device.strDeviceInfo );
			objCall.AddArgument( "st", DataManager.nSystemType );
			objCall.AddArgument( "apiver", 2 );

			if(DEBUG_MODE == true)
			{
				Debug.Log("ReportIAB => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( OnReportIABResponse ) );
		}
		catch(Exception)
		{
		}
	}

	/// <summary>
	/// [게임 API] 안드로이드 인앱 결제 보고 응답 함수
	/// </summary>
	/// <param name="a_response">서버 응답 데이터</param>
	private void OnReportIABResponse ( WWW a_response )
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( a_response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "OnReportIABResponse => " + strResponse.ToString() );
			}
		}
		catch(Exception)
		{
		}
	}

	/// <summary>
	/// [게임 API] 안드로이드 인앱 결제 프로세스 처리
	/// </summary>
	/// <param name="a_strPID">구매한 상품의 ID</param>
	/// <param name="a_strOID">구매의 ID</param>
	/// <param name="a_bCB">처리 완료 후 호출될 함수</param>
	public void ProcIAB ( string a_strPID, string a_strOID, CallbackFuncIntString a_bCB = null )
	{
		// A failed precheck passes null data to the callback, while most other requests pass an
		// empty string.
		if ( AppManager.current == null || a_strPID == null || a_strPID.Length < 1 || HUtil.IsConnectedInternet() == false )
		{
			if(a_bCB != null)
			{
				a_bCB( -1, null );
			}
			return;
		}

		m_cbProcIAB = a_bCB;

		try
		{
			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strGameApiURL;

			// 환경 변수를 받아옵니다.
			HURLRequest objCall = new HURLRequest( strUrlAPI );

			objCall.AddArgument( "f", "procIAB" );
			objCall.AddArgument( "uno", m_appData.user.nUserNo );
			objCall.AddArgument( "pid", a_strPID );
			objCall.AddArgument( "oid", a_strOID );
			objCall.AddArgument( "dvif", m_appData.device.strDeviceInfo );
			objCall.AddArgument( "st", DataManager.nSystemType );
			objCall.AddArgument( "apiver", 2 );

			if(DEBUG_MODE == true)
			{
				Debug.Log("ProcIAB => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( OnProcIABResponse ) );
		}
		catch(Exception)
		{
			if(m_cbProcIAB != null)
			{
				m_cbProcIAB( -1, null );
			}
		}
	}

	/// <summary>
	/// [게임 API] 안드로이드 인앱 결제 프로세스 처리 응답 함수
	/// </summary>
	/// <param name="a_response">서버 응답 데이터</param>
	private void OnProcIABResponse ( WWW a_response )
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( a_response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "OnProcIABResponse => " + strResponse.ToString() );
			}

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();

			if (nRcode == 1)	// 성공
			{
				// 서버에서 내려준 유저 정보를 반영
				m_appData.user.FromUserDataString ( strResponse.ToString() );

				// 유저 정보 저장
				m_appData.user.SaveData();
			}

			if ( m_cbProcIAB != null )
			{
				m_cbProcIAB( nRcode, strResponse.ToString() );
			}
		}
		catch(Exception)
		{
			if(m_cbProcIAB != null)
			{
				m_cbProcIAB( -1, null );
			}
		}
	}

	/// <summary>
	/// [게임 API] 프리차지 아이템 구매 요청 처리
	/// </summary>
	/// <param name="a_strData">구매한 아이템의 키 정보</param>
	/// <param name="a_bCB">처리 완료 후 호출될 함수</param>
	public void ProcFreeCharge ( string a_strData, CallbackFuncIntString a_bCB = null )
	{
		if ( AppManager.current == null || HUtil.IsConnectedInternet() == false )
		{
			if(a_bCB != null)
			{
				a_bCB( -1, string.Empty );
			}
			return;
		}

		m_cbProcFreeCharge = a_bCB;

		try
		{
			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strGameApiURL;

			// 환경 변수를 받아옵니다.
			HURLRequest objCall = new HURLRequest( strUrlAPI );

			objCall.AddArgument( "f", "procFreecharge" );
			objCall.AddArgument( "uno", m_appData.user.nUserNo );
			objCall.AddArgument( "dvif", m_appData.device.strDeviceInfo );
			objCall.AddArgument( "data", a_strData );
			objCall.AddArgument( "st", DataManager.nSystemType );
			objCall.AddArgument( "apiver", 2 );

			if(DEBUG_MODE == true)
			{
				Debug.Log("ProcFreeCharge => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( OnProcFreeChargeResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbProcFreeCharge != null)
			{
				m_cbProcFreeCharge( -1, string.Empty );
			}
		}
	}

	/// <summary>
	/// [게임 API] 프리차지 아이템 구매 요청 응답 처리
	/// </summary>
	/// <param name="a_response">서버 응답 데이터</param>
	private void OnProcFreeChargeResponse ( WWW a_response )
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( a_response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "OnProcFreeChargeResponse => " + strResponse.ToString() );
			}

			int nResult = -1;
			if(strResponse != null)
			{
				// 리턴 코드
				int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();

				// On success the callback gets the agency amount in place of rc, and the "from"
				// field in place of the reply; every failure gives -1, so callers must treat -1 as
				// failure and any other value as an amount.
				if (nRcode == 1)	// 성공
				{
					// 구매 정보
					string strFrom = strResponse.ParsingXml( "from", 0 ).ToString();
					// This field is read but not passed on.
					string strData = strResponse.ParsingXml( "data", 0 ).ToString();

					// 에이전시 아이템 수령량
					int nAgAmt = strResponse.ParsingXml( "agamt", 0 ).ToAtoi();

					// 서버에서 내려준 유저 정보를 반영
					m_appData.user.FromUserDataString ( strResponse.ToString() );

					// 유저 정보 저장
					m_appData.user.SaveData();

					if(m_cbProcFreeCharge != null)
					{
						m_cbProcFreeCharge( nAgAmt, strFrom );
					}
				}
				else
				{
					if(m_cbProcFreeCharge != null)
					{
						m_cbProcFreeCharge( -1, string.Empty );
					}
				}
			}
			else
			{
				if(m_cbProcFreeCharge != null)
				{
					m_cbProcFreeCharge( -1, string.Empty );
				}
			}
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbProcFreeCharge != null)
			{
				m_cbProcFreeCharge( -1, string.Empty );
			}
		}
	}

	/// <summary>
	/// [게임 API] 앱 사용자 정보 갱신 처리
	/// </summary>
	/// <param name="a_nUserNo">유저의 테이블 번호</param>
	/// <param name="a_strDeviceID">유저의 디바이스 아이디</param>
	/// <param name="a_strPushToken">푸시 토큰</param>
	/// <param name="a_nPushYn">푸시 수신여부</param>
	/// <param name="a_bCB">처리 완료 후 호출될 함수</param>
	public void UpdatePushInfo ( int a_nUserNo, string a_strDeviceID, string a_strPushToken, int a_nPushYn, CallbackFuncInt a_bCB = null )
	{
		if ( AppManager.current == null || HUtil.IsConnectedInternet() == false )
		{
			if(a_bCB != null)
			{
				a_bCB( -1 );
			}
			return;
		}

		m_cbUpdatePushInfo = a_bCB;

		try
		{
			// The push type sent is the system type from DataManager; the a_nUserNo and
			// a_strDeviceID arguments are not sent, and the stored user number and device ID are
			// sent in their place.
			int nPushType = DataManager.nSystemType;

			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strGameApiURL;

			// 환경 변수를 받아옵니다.
			HURLRequest objCall = new HURLRequest( strUrlAPI );

			objCall.AddArgument( "f", "updatePushInfo" );
			objCall.AddArgument( "uno", m_appData.user.nUserNo );
			objCall.AddArgument( "dvid", m_appData.device.strDeviceID );
			objCall.AddArgument( "dvif", m_appData.device.strDeviceInfo );
			objCall.AddArgument( "ptp", nPushType );
			objCall.AddArgument( "ptkn", a_strPushToken );
			objCall.AddArgument( "pyn", a_nPushYn );
			objCall.AddArgument( "apiver", AppManager.ApiVer );

			if(DEBUG_MODE == true)
			{
				Debug.Log("UpdatePushInfo => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( OnUpdatePushInfoResponse ) );
		}
		catch(Exception)
		{
			if(m_cbUpdatePushInfo != null)
			{
				m_cbUpdatePushInfo( -1 );
			}
		}
	}

	/// <summary>
	/// 푸시 수신정보 갱신하기 응답 함수
	/// </summary>
	/// <param name="a_response">서버 응답 데이터</param>
	private void OnUpdatePushInfoResponse ( WWW a_response )
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( a_response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "OnUpdatePushInfoResponse => " + strResponse.ToString() );
			}

			// 리턴 코드
			int nRcode = -1;
			if(strResponse != null)
			{
				nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();
			}

			if ( m_cbUpdatePushInfo != null )
			{
				m_cbUpdatePushInfo( nRcode );
			}
		}
		catch(Exception)
		{
			if ( m_cbUpdatePushInfo != null )
			{
				m_cbUpdatePushInfo( -1 );
			}
		}
	}

	/// <summary>
	/// [게임 API] 통계 값 보내기
	/// </summary>
	/// <param name="a_strReportName">보고할 통계 값</param>
	/// <param name="a_strType">타입 문자열(안드:1, 아이폰:2)</param>
	public void ReportStatistics ( string a_strReportName, int a_nIncCount = 1, string a_strType = "" )
	{
		if ( AppManager.current == null || a_strReportName == null || a_strReportName.Length < 1 || HUtil.IsConnectedInternet() == false )
		{
			return;
		}

		try
		{
			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strGameApiURL;

			// 환경 변수를 받아옵니다.
			HURLRequest objCall = new HURLRequest( strUrlAPI );

			objCall.AddArgument( "f", "reportStatistics" );
			objCall.AddArgument( "rn", a_strReportName );
			// An empty a_strType falls back to the system type as text; a null a_strType throws at
			// Length and the empty catch drops the report.
			objCall.AddArgument( "tp", a_strType.Length > 0 ? a_strType : HString.ToItoa( DataManager.nSystemType ) );
			objCall.AddArgument( "ia", a_nIncCount );
			objCall.AddArgument( "apiver", AppManager.ApiVer );

			if(DEBUG_MODE == true)
			{
				Debug.Log("ReportStatistics => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( OnReportStatisticsResponse ) );
		}
		catch(Exception)
		{
		}
	}

	/// <summary>
	/// [게임 API] 통계 값 보내기 응답 함수
	/// </summary>
	/// <param name="a_response">서버 응답 데이터</param>
	private void OnReportStatisticsResponse ( WWW a_response )
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( a_response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "OnReportStatisticsResponse => " + strResponse.ToString() );
			}
		}
		catch(Exception)
		{
		}
	}

	/// <summary>
	/// [배터쿡 API] 통계 값 보내기
	/// </summary>
	/// <param name="a_strReportName">보고할 통계 값</param>
	/// <param name="a_strType">타입 문자열(안드:1, 아이폰:2)</param>
	public void ReportBcatsStatistics ( string a_strReportName, int a_nIncCount = 1, string a_strType = "" )
	{
		if ( AppManager.current == null || a_strReportName == null || a_strReportName.Length < 1 || HUtil.IsConnectedInternet() == false )
		{
			return;
		}

		try
		{
			// 요청 데이터
			string strUrlAPI = "https://api.platform.example/bcats/api/common/bcats_api.php";

			// 환경 변수를 받아옵니다.
			HURLRequest objCall = new HURLRequest( strUrlAPI );

			objCall.AddArgument( "f", "reportStatistics" );
			objCall.AddArgument( "n", a_strReportName );
			objCall.AddArgument( "t", a_strType.Length > 0 ? a_strType : HString.ToItoa( DataManager.nSystemType ) );
			objCall.AddArgument( "ia", a_nIncCount );
			objCall.AddArgument( "apiver", AppManager.ApiVer );

			if(DEBUG_MODE == true)
			{
				Debug.Log("ReportBcatsStatistics => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( OnReportBcatsStatisticsResponse ) );
		}
		catch(Exception)
		{
		}
	}

	/// <summary>
	/// [배터쿡 API] 통계 값 보내기 응답 함수
	/// </summary>
	/// <param name="a_response">서버 응답 데이터</param>
	private void OnReportBcatsStatisticsResponse ( WWW a_response )
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( a_response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "OnReportBcatsStatisticsResponse => " + strResponse.ToString() );
			}
		}
		catch(Exception)
		{
		}
	}

	/// <summary>
	/// 안드로이드 인앱 결제 영수증 확인하기
	/// </summary>
	/// <param name="a_strArgOrigin">구매 정보가 있는 문자열</param>
	public void VerifyIAB ( string a_strArgOrigin, CallbackFuncIntString a_cb )
	{
		// Offline this returns without calling a_cb, unlike most requests here, so the caller gets
		// no result.
		if ( AppManager.current == null || HUtil.IsConnectedInternet() == false )
		{
			return;
		}

		try
		{
			m_cbVerifyIAB = a_cb;

			// 구매 데이터 분리
			string strSignature = HString.ParsingXml( a_strArgOrigin, "signature", 0 ).ToString();
			string strData = HString.ParsingXml( a_strArgOrigin, "data", 0 ).ToString();

			// 요청 데이터
			string strUrlAPI = "https://api.platform.example/bcats/api/common/bcats_api.php";

			HURLRequest objCall = new HURLRequest( strUrlAPI );

			objCall.AddArgument( "f", "verify_android_iab" );
			objCall.AddArgument( "signature", strSignature );
			objCall.AddArgument( "data", strData );
			objCall.AddArgument( "pkgname", Language.GetString("APP_PACKAGE_NAME") );
			objCall.AddArgument( "apiver", 2 );

			if(DEBUG_MODE == true)
			{
				// Only the address is logged here, not the arguments, so the signature and
				// purchase data stay out of the log.
				Debug.Log("VerifyIAB => " + strUrlAPI );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( OnVerifyIABResponse ) );
		}
		catch(Exception)
		{
			if(m_cbVerifyIAB != null)
			{
				m_cbVerifyIAB( -1, string.Empty );
			}
		}
	}

	/// <summary>
	/// 안드로이드 인앱 결제 영수증 확인하기 응답 핸들러
	/// </summary>
	/// <param name="a_response">서버응답 객체</param>
	private void OnVerifyIABResponse ( WWW a_response )
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( a_response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "OnVerifyIABResponse => " + strResponse.ToString() );
			}

			// 리턴 코드
			int nRcode = -1;
			if(strResponse != null)
			{
				nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();
			}

			// m_cbVerifyIAB is called without a null check; if it is null the catch runs and also
			// skips the callback.
			m_cbVerifyIAB( nRcode, strResponse.ToString() );
		}
		catch(Exception)
		{
			if(m_cbVerifyIAB != null)
			{
				m_cbVerifyIAB( -1, string.Empty );
			}
		}
	}


	/// <summary>
	/// 파일 업로드하기
	/// </summary>
	/// <param name="a_strFileName">업로드할 파일의 명</param>
	/// <param name="a_byteImg">업로드할 파일의 데이터</param>
	/// <param name="a_strDirName">파일을 저장할 폴더 이름</param>
	/// <param name="a_cb">콜백 함수</param>
	/// <returns>실패시 null 리턴</returns>
	public HURLRequest FileUpload ( string a_strFileName, byte[] a_byteImg, string a_strDirName, CallbackFuncResponse a_cb = null )
	{
		List<UploadFileItem> lt = new List<UploadFileItem>();
		lt.Add ( new UploadFileItem ( a_strFileName, a_byteImg ) );

		return FileUpload ( lt, a_strDirName, a_cb );
	}
	
	/// <summary>
	/// 파일 업로드하기
	/// </summary>
	/// <param name="a_ltFiles">업로드할 파일들</param>
	/// <param name="a_strDirName">파일을 저장할 폴더 이름</param>
	/// <param name="a_cb">콜백 함수</param>
	/// <returns>실패시 null 리턴</returns>
	public HURLRequest FileUpload ( List<UploadFileItem> a_ltFiles, string a_strDirName, CallbackFuncResponse a_cb = null )
	{
		if ( AppManager.current == null || HUtil.IsConnectedInternet() == false || a_ltFiles.Count < 1)
		{
			if(a_cb != null)
			{
				a_cb( -1, string.Empty );
			}
			return null;
		}

		// Any entry with an empty name or null data fails the whole upload with a null return and
		// no callback, unlike the precheck above.
		for (int i = 0; i < a_ltFiles.Count; i++)
		{
			if(a_ltFiles[i].strFileName.Length < 1 || a_ltFiles[i].byteData == null)
			{
				return null;
			}
		}

		// The request object is built outside the try, so the caller gets it back even though the
		// reply still arrives later.
		m_cbFileUpload = a_cb;
		
		// 요청 데이터
		string strUrlAPI = m_appData.appValue.strFileApiURL;

		HURLRequest objCall = new HURLRequest( strUrlAPI );

		try
		{
			objCall.AddArgument( "f", "uploadFile" );
			objCall.AddArgument( "dn", a_strDirName );
			objCall.AddArgument( "fc", a_ltFiles.Count );
			objCall.AddArgument( "apiver", AppManager.ApiVer );
			for (int i = 0; i < a_ltFiles.Count; i++)
			{
				// Files are numbered from 1 as file1, file2 and so on, matching the count sent as
				// "fc".
				objCall.AddFile ( "file" + (i + 1), a_ltFiles[i].strFileName, a_ltFiles[i].byteData );
			}

			if(DEBUG_MODE == true)
			{
				Debug.Log("FileUpload => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( OnFileUploadResponse ) );
		}
		catch(Exception)
		{
			if(m_cbFileUpload != null)
			{
				m_cbFileUpload( -1, string.Empty );
			}
			return null;
		}

		// The returned request is the one whose post is running, so the caller can follow it; null
		// means nothing was sent.
		return objCall;
	}

	/// <summary>
	/// 파일 업로드하기 응답 핸들러
	/// </summary>
	/// <param name="a_response">서버응답 객체</param>
	private void OnFileUploadResponse ( WWW a_response )
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( a_response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "OnFileUploadResponse => " + strResponse.ToString() );
			}

			int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();

			if(m_cbFileUpload != null)
			{
				m_cbFileUpload( nRcode, strResponse.ToString() );
			}
		}
		catch(Exception)
		{
			if(m_cbFileUpload != null)
			{
				m_cbFileUpload( -1, string.Empty );
			}
		}
	}
	#region GameData

	public void ReportGameData(int a_userNo , CallbackFuncResponse a_bCB = null )
	{
		// 네트워크에 연결되어 있지 못하다면 리턴
		if(HUtil.IsConnectedInternet() == false)
		{
			if(a_bCB != null)
			{
				a_bCB ( -1, string.Empty );
			}

			return;
		}

		m_cbReportGameData = a_bCB;

		try
		{
			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strGameApiHJURL;

			// 환경 변수를 받아옵니다.
			HURLRequest objCall = new HURLRequest( strUrlAPI );
			objCall.AddArgument( "f", "ReportGameData" );
			objCall.AddArgument("uno", a_userNo);

			// The game data is sent as "extra", and each hero entry as point1..pointN, in
			// HeroInfos order.
			string strExtra = m_appData.game.ToDataString();

			objCall.AddArgument ( "heronum", m_appData.game.nHeroIndex );

			for(int i=0; i< m_appData.game.HeroInfos.Length; i++)
			{
				objCall.AddArgument ( "point" + ( i + 1 ) , m_appData.game.HeroInfos[i].ToDataString() );
			}

			objCall.AddArgument( "extra", strExtra );

			// The local save version goes with the data; GetGameData compares it with the server
			// copy to choose the newer one.
			objCall.AddArgument( "version", m_appData.user.saveVersion );
			objCall.AddArgument( "pt" , DataManager.nSystemType );
			objCall.AddArgument( "apiver", AppManager.ApiVer );

			if(DEBUG_MODE == true)
			{
				Debug.Log("ReportGameData => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( ReportGameDataResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbReportGameData != null)
			{
				m_cbReportGameData( -1, string.Empty );
			}
		}
	}

	private void ReportGameDataResponse( WWW response)
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "ReportGameDataResponse => " + strResponse.ToString() );
			}

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();

			if (nRcode == (int)RESULT_CODE.RC_SUCCESS || nRcode == 102)
			{
				// 서버에서 내려준 유저 정보를 반영
				m_appData.user.FromUserDataString ( strResponse.ToString() );

				// 유저 정보 저장
				m_appData.user.SaveData();
			}

			Debug.Log("nRcode : " + nRcode);

			if ( m_cbReportGameData != null )
			{
				m_cbReportGameData( nRcode, strResponse.ToString() );
			}
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbReportGameData != null)
			{
				m_cbReportGameData( -1, string.Empty );
			}
		}
	}

	public void GetGameData(int a_userNo, CallbackFuncResponse a_bCB = null )
	{
		// 네트워크에 연결되어 있지 못하다면 리턴
		if(HUtil.IsConnectedInternet() == false)
		{
			if(a_bCB != null)
			{
				a_bCB ( -1, string.Empty );
			}

			return;
		}

		m_cbGetGameData = a_bCB;

		try
		{
			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strGameApiHJURL;

			// 환경 변수를 받아옵니다.
			HURLRequest objCall = new HURLRequest( strUrlAPI );
			objCall.AddArgument( "f", "GetGameData" );
			objCall.AddArgument("uno", a_userNo);
			objCall.AddArgument( "pt" , DataManager.nSystemType );
			objCall.AddArgument( "apiver", AppManager.ApiVer );

			if(DEBUG_MODE == true)
			{
				Debug.Log("GetGameData => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( GetGameDataResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbGetGameData != null)
			{
				m_cbGetGameData( -1, string.Empty );
			}
		}
	}

	private void GetGameDataResponse( WWW response)
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "GetGameDataResponse => " + strResponse.ToString() );
			}

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();

			if (nRcode == (int)RESULT_CODE.RC_SUCCESS)
			{
				// 서버에서 내려준 유저 정보를 반영
				m_appData.user.FromUserDataString ( strResponse.ToString() );

				// 게임 버전이 서버보다 구버전일때만 갱신 필요
				int saveVersion = strResponse.ParsingXml( "version", 0).ToAtoi();
				// The server save is applied only when its version is strictly higher than the
				// local one; equal or older versions leave local game data as it is.
				if(m_appData.user.saveVersion < saveVersion )
				{
					// 갱신
					m_appData.user.saveVersion = saveVersion;

					string extra = strResponse.ParsingXml( "extra", 0).ToString();

					// 게임 데이터 갱신
					m_appData.game.LoadFromDataString(extra);

					SaveDataItem item = m_appData.game;
					// 캐릭터 인덱스 최신화
					item.nHeroIndex = strResponse.ParsingXml( "cn" ,0 ).ToAtoi();
					for(int i=0; i<item.HeroInfos.Length; i++)
					{
						// 각 영웅마다 최신화
						string strPoints = strResponse.ParsingXml( "lp" + (i+1) , 0 ).ToString();

						item.HeroInfos[i].FromDataString(strPoints);
					}
		
					// 유저정보 파일에 갱신
					m_appData.user.SaveData();

					// 테이블 파일에 갱신
					item.SaveData ( false );
				}
			}

			if ( m_cbGetGameData != null )
			{
				m_cbGetGameData( nRcode, strResponse.ToString() );
			}
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbGetGameData != null)
			{
				m_cbGetGameData( -1, string.Empty );
			}
		}
	}
	#endregion
	#region KaTalk
	/// <summary>
	/// 배터쿡 메시지 받아오기
	/// </summary>
	/// <param name="a_bCB"></param>
	public void GetMessage ( CallbackFuncResponse a_bCB = null )
	{
		// 네트워크에 연결되어 있지 못하다면 리턴
		if(HUtil.IsConnectedInternet() == false)
		{
			if(a_bCB != null)
			{
				a_bCB ( -1, string.Empty );
			}

			return;
		}

		m_cbGetMessage = a_bCB;

		try
		{
			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strMSGApiURL;

			// 환경 변수를 받아옵니다.
			HURLRequest objCall = new HURLRequest( strUrlAPI );
			objCall.AddArgument( "f", "getMessages" );
			objCall.AddArgument( "appNo", Language.GetString("MSG_APP_NUMBER") );
			objCall.AddArgument( "recvUserNo", m_appData.user.nUserMSGNo );
			// "MSG_ver" holds the last message number handled, so the server only returns messages
			// after it; it starts at 0 on a new device.
			objCall.AddArgument( "lastDispatchMsgNo" , DataManager.GetInt("MSG_ver" , 0) );
			objCall.AddArgument( "apiver", AppManager.ApiVer);

			Debug.Log("GetMessage => " + objCall.ToArgumentsString() );

			AppManager.current.StartCoroutine( objCall.RequestPost( GetMessageResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbGetMessage != null)
			{
				m_cbGetMessage( -1, string.Empty );
			}
		}
	}

	private void GetMessageResponse( WWW response)
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( response.bytes ) );

			if (DEBUG_MODE == true)
			{
				Debug.Log( "GetMessageResponse => " + strResponse.ToString() );
			}

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();

			List<HString> message = HString.ParsingXmlAllNodes ( strResponse.ToString(), "message", 0 );

			for(int i =0; i< message.Count; i++)
			{
				HString mes = message[i];

				int sender = mes.ParsingXml("SendUserNo",0).ToAtoi();

				int receiver = mes.ParsingXml("RecvUserNo",0).ToAtoi();

				// The other party is the receiver when this user sent the message and the sender
				// otherwise.
				int otherUser = (sender == m_appData.user.nUserMSGNo ? receiver : sender);
				
				// 아바타와 동일하면 해당 아바타의 끝에 추가
				for(int j =0; j < Avatars.Count; j++)
				{
					if(otherUser == Avatars[j].msgSender)
					{
						// Messages for each avatar are kept in local storage under "MSG_" plus the
						// avatar number and grow by appending this message.
						string cur = DataManager.GetString("MSG_"+otherUser,string.Empty);

						DataManager.SetString("MSG_"+otherUser , cur + "<message>" + mes.ToString() + "</message>");
					}

					// 가장 높은 메시지 번호 갱신
					if(j == Avatars.Count -1)
						DataManager.SetInt("MSG_ver" , mes.ParsingXml("MessageNo",0).ToAtoi());
				}
			}

			// The list view is updated by name through SendMessage, only when a "Message View"
			// object exists in the scene.
			if(GameObject.Find("Message View"))
				GameObject.Find("Message View").SendMessage("ShowList" , Avatars );

			if ( m_cbGetMessage != null )
			{
				m_cbGetMessage( nRcode, strResponse.ToString() );
			}
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbGetMessage != null)
			{
				m_cbGetMessage( -1, string.Empty );
			}
		}
	}

	/// <summary>
	/// 메시지 보내기 API
	/// </summary>
	/// <param name="a_message"></param>
	/// <param name="a_bCB"></param>
	public void SetNewMessages (KaTalkMessage a_message, CallbackFuncResponse a_bCB = null )
	{
		// 네트워크에 연결되어 있지 못하다면 리턴
		if(HUtil.IsConnectedInternet() == false)
		{
			if(a_bCB != null)
			{
				a_bCB ( -1, string.Empty );
			}

			return;
		}

		m_cbSetNewMessages = a_bCB;

		try
		{
			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strMSGApiURL;
			
			// 環境変数を取得します。
			HURLRequest objCall = new HURLRequest( strUrlAPI );
			objCall.AddArgument( "f", "sendMessage" );
			// Here appNo is parsed to an int, so non-numeric MSG_APP_NUMBER text throws and the
			// callback gets -1; GetMessage sends the same text without parsing.
			objCall.AddArgument( "appNo", int.Parse(Language.GetString("MSG_APP_NUMBER")) );
			objCall.AddArgument( "sendUserNo", m_appData.user.nUserMSGNo);
			objCall.AddArgument( "recvUserNo", a_message.RecIndex);
			objCall.AddArgument( "type", a_message.messageType );
			objCall.AddArgument( "data", a_message.message );
			objCall.AddArgument( "apiver", AppManager.ApiVer);

			Debug.Log("SetNewMessages => " + objCall.ToArgumentsString() );

			AppManager.current.StartCoroutine( objCall.RequestPost( SetNewMessagesResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbSetNewMessages != null)
			{
				m_cbSetNewMessages( -1, string.Empty );
			}
		}
	}

	private void SetNewMessagesResponse( WWW response)
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( response.bytes ) );

			Debug.Log( "SetNewMessagesResponse => " + strResponse.ToString() );

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();
			
			// After sending, the message list is fetched again with no callback, whatever rc the
			// send returned.
			GetMessage( null );

			if (nRcode == (int)RESULT_CODE.RC_SUCCESS || nRcode == 102)
			{
				Debug.Log("SetNewMessagesResponse");
				
			}
			Debug.Log("nRcode : " + nRcode);

			if ( m_cbSetNewMessages != null )
			{
				m_cbSetNewMessages( nRcode, strResponse.ToString() );
			}
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbSetNewMessages != null)
			{
				m_cbSetNewMessages( -1, string.Empty );
			}
		}
	}

	/// <summary>
	/// 배터쿡 앱정보 받아오기
	/// </summary>
	/// <param name="a_bCB"></param>
	public void GetMSGInfo ( CallbackFuncResponse a_bCB = null )
	{
		// 네트워크에 연결되어 있지 못하다면 리턴
		if(HUtil.IsConnectedInternet() == false)
		{
			if(a_bCB != null)
			{
				a_bCB ( -1, string.Empty );
			}

			return;
		}

		m_cbGetMSGInfo = a_bCB;

		try
		{
			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strMSGApiURL;
			
			// 環境変数を取得します。
			HURLRequest objCall = new HURLRequest( strUrlAPI );
			objCall.AddArgument( "f", "getAppInfo" );
			objCall.AddArgument( "pkgname" , Language.GetString("APP_PACKAGE_NAME") );
			objCall.AddArgument( "apiver", AppManager.ApiVer);

			if(DEBUG_MODE == true)
			{
				Debug.Log("GetMSGInfo => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( GetMSGInfoResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbGetMSGInfo != null)
			{
				m_cbGetMSGInfo( -1, string.Empty );
			}
		}
	}

	private void GetMSGInfoResponse( WWW response)
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( response.bytes ) );

			Debug.Log( "GetMSGInfoResponse => " + strResponse.ToString() );

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();

			if (nRcode == (int)RESULT_CODE.RC_SUCCESS || nRcode == 102)
			{
				Debug.Log("GetMSGInfoResponse");
				
			}
			Debug.Log("nRcode : " + nRcode);

			if ( m_cbGetMSGInfo != null )
			{
				m_cbGetMSGInfo( nRcode, strResponse.ToString() );
			}
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbGetMSGInfo != null)
			{
				m_cbGetMSGInfo( -1, string.Empty );
			}
		}
	}

	public void GetMSGAvatarInfo ( CallbackFuncResponse a_bCB = null )
	{
		// 네트워크에 연결되어 있지 못하다면 리턴
		if(HUtil.IsConnectedInternet() == false)
		{
			if(a_bCB != null)
			{
				a_bCB ( -1, string.Empty );
			}

			return;
		}

		m_cbGetMSGAvatarInfo = a_bCB;

		try
		{
			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strMSGApiURL;
			
			// 環境変数を取得します。
			HURLRequest objCall = new HURLRequest( strUrlAPI );
			objCall.AddArgument( "f", "getAvatarList" );
			objCall.AddArgument( "appNo" , int.Parse(Language.GetString("MSG_APP_NUMBER")) );
			objCall.AddArgument( "apiver", AppManager.ApiVer);

			if(DEBUG_MODE == true)
			{
				Debug.Log("GetMSGAvatarInfo => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( GetMSGAvatarInfoResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbGetMSGAvatarInfo != null)
			{
				m_cbGetMSGAvatarInfo( -1, string.Empty );
			}
		}
	}

	private void GetMSGAvatarInfoResponse( WWW response)
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( response.bytes ) );

			Debug.Log( "GetMSGAvatarInfoResponse => " + strResponse.ToString() );

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();

			List<HString> avatars = HString.ParsingXmlAllNodes ( strResponse.ToString(), "avatar", 0 );

			// The avatar list is replaced, not merged, so later GetMessage calls only match these
			// avatars.
			Avatars = new List<MessageItem>();

			// At most the first five avatar nodes are read, in reply order.
			for(int i = 0 ; i < 5 && i < avatars.Count; i++)
			{
				HString av = avatars[i];

				MessageItem avatar = new MessageItem();

				avatar.msgSender = av.ParsingXml("AvatarNo",0).ToAtoi();
				avatar.msgName = av.ParsingXml("Name" , 0).ToString();
				avatar.msgCond = av.ParsingXml("cond" ,0).ToString();
				avatar.msgVer = av.ParsingXml("ver" ,0).ToAtoi();
				avatar.isActive = (av.ParsingXml("Active",0).ToAtoi() == 0 ? false : true);
				avatar.msgComment = av.ParsingXml("Comment" , 0).ToString();
				avatar.msgIconUrl = av.ParsingXml("ProfileUrl" , 0).ToString();
				avatar.messages = new List<KaTalkMessage>();

				Avatars.Add(avatar);
			}

			// Messages are fetched only after the avatars are built, since GetMessageResponse
			// stores messages by matching avatar numbers.
			GetMessage ( null );

			if (nRcode == (int)RESULT_CODE.RC_SUCCESS || nRcode == 102)
			{
				Debug.Log("GetMSGAvatarInfoResponse");
				
			}
			Debug.Log("nRcode : " + nRcode);

			if ( m_cbGetMSGAvatarInfo != null )
			{
				m_cbGetMSGAvatarInfo( nRcode, strResponse.ToString() );
			}
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbGetMSGAvatarInfo != null)
			{
				m_cbGetMSGAvatarInfo( -1, string.Empty );
			}
		}
	}

	/// <summary>
	/// 메신저 사용자 정보 받아오기
	/// </summary>
	/// <param name="a_bCB"></param>
	public void GetMSGUserInfo ( CallbackFuncResponse a_bCB = null )
	{
		// 네트워크에 연결되어 있지 못하다면 리턴
		if(HUtil.IsConnectedInternet() == false)
		{
			if(a_bCB != null)
			{
				a_bCB ( -1, string.Empty );
			}

			return;
		}

		m_cbGetMSGUserInfo = a_bCB;

		try
		{
			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strMSGApiURL;
			
			// 環境変数を取得します。
			HURLRequest objCall = new HURLRequest( strUrlAPI );
			objCall.AddArgument( "f", "getUserInfo" );
			objCall.AddArgument( "appNo" , int.Parse(Language.GetString("MSG_APP_NUMBER")) );
			objCall.AddArgument( "appUserNo" , m_appData.user.nUserNo );
			objCall.AddArgument( "apiver", AppManager.ApiVer);

			if(DEBUG_MODE == true)
			{
				Debug.Log("GetMSGUserInfo => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( GetMSGUserInfoResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbGetMSGUserInfo != null)
			{
				m_cbGetMSGUserInfo( -1, string.Empty );
			}
		}
	}

	private void GetMSGUserInfoResponse( WWW response)
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( response.bytes ) );

			Debug.Log( "GetMSGUserInfoResponse => " + strResponse.ToString() );

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();

			if (nRcode == (int)RESULT_CODE.RC_SUCCESS || nRcode == 102)
			{
				Debug.Log("GetMSGUserInfoResponse");
			}

			// The messenger user number is stored and saved whatever rc is, so a reply without
			// "UserNo" sets it to the parsed default.
			m_appData.user.nUserMSGNo = strResponse.ParsingXml( "UserNo", 0 ).ToAtoi();
			m_appData.user.SaveData();

			Debug.Log("nRcode : " + nRcode);

			if ( m_cbGetMSGUserInfo != null )
			{
				m_cbGetMSGUserInfo( nRcode, strResponse.ToString() );
			}
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbGetMSGUserInfo != null)
			{
				m_cbGetMSGUserInfo( -1, string.Empty );
			}
		}
	}
	#endregion

	#region Gift
	/// <summary>
	/// 사용자의 선물 리스트 받아오기
	/// </summary>
	/// <param name="a_bCB"></param>
	public void GetGiftList ( CallbackFuncResponse a_bCB = null )
	{
		// 네트워크에 연결되어 있지 못하다면 리턴
		if(HUtil.IsConnectedInternet() == false)
		{
			if(a_bCB != null)
			{
				a_bCB ( -1, string.Empty );
			}

			return;
		}

		m_cbGetGiftList = a_bCB;

		try
		{
			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strGameApiURL;

			// 환경 변수를 받아옵니다.
			HURLRequest objCall = new HURLRequest( strUrlAPI );
			objCall.AddArgument( "f", "getUserGiftList" );
			objCall.AddArgument( "UserNo", m_appData.user.nUserNo );
			objCall.AddArgument( "apiver", AppManager.ApiVer);

			if(DEBUG_MODE == true)
			{
				Debug.Log("GetGiftList => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( GetGiftListResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbGetGiftList != null)
			{
				m_cbGetGiftList( -1, string.Empty );
			}
		}
	}

	private void GetGiftListResponse( WWW response)
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( response.bytes ) );

			Debug.Log( "GetGiftListResponse => " + strResponse.ToString() );

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "rc", 0 ).ToAtoi();

			List<HString> gifts = HString.ParsingXmlAllNodes ( strResponse.ToString(), "gift", 0 );

			List<GiftItem> ltGiftItems = new List<GiftItem>();

			for( int i = 0 ; i < gifts.Count ; i++ )
			{
				GiftItem gift = new GiftItem();
				gift.GiftID = gifts[i].ParsingXml("UserGiftNo" , 0 ).ToAtoi();
				gift.EndTime = gifts[i].ParsingXml("EndDt" , 0).ToString();
				gift.strMessage = gifts[i].ParsingXml("Message" , 0).ToString();
				gift.RewardData	= gifts[i].ParsingXml("RewardData", 0).ToString();
				gift.RewardExtra = gifts[i].ParsingXml("RewardExtra", 0).ToString();
				gift.RewardNo = gifts[i].ParsingXml("RewardNo" , 0 ).ToAtoi();
				gift.RewardType = gifts[i].ParsingXml("RewardType" ,0 ).ToString();
				gift.strSender = gifts[i].ParsingXml("Sender" , 0).ToString() ;

				ltGiftItems.Add( gift );
			}

			// The gift count is taken from this list, replacing the one computed at login.
			m_appData.user.nUserGiftCount = gifts.Count;

			// 유저 보상 정보를 갱신
			if(GameObject.Find("UIPopupGift(Clone)"))
				GameObject.Find("UIPopupGift(Clone)").SendMessage("SetGiftList" , ltGiftItems );

			if ( m_cbGetGiftList != null )
			{
				m_cbGetGiftList( nRcode, strResponse.ToString() );
			}
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbGetGiftList != null)
			{
				m_cbGetGiftList( -1, string.Empty );
			}
		}
	}

	/// <summary>
	/// 선물 수령하기(선물 클릭시)
	/// </summary>
	/// <param name="a_giftId">선물의 UserGiftNo</param>
	/// <param name="a_bCB"></param>
	public void RecvGift( int a_giftId, CallbackFuncResponse a_bCB = null )
	{
		// 네트워크에 연결되어 있지 못하다면 리턴
		if(HUtil.IsConnectedInternet() == false)
		{
			if(a_bCB != null)
			{
				a_bCB ( -1, string.Empty );
			}

			return;
		}

		m_cbRecvGift = a_bCB;

		try
		{
			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strGameApiURL;

			// 환경 변수를 받아옵니다.
			HURLRequest objCall = new HURLRequest( strUrlAPI );
			objCall.AddArgument( "f", "recvGift" );
			objCall.AddArgument( "UserNo", m_appData.user.nUserNo );
			objCall.AddArgument( "UserGiftNo", a_giftId );
			objCall.AddArgument( "dvif", m_appData.device.strDeviceInfo );
			objCall.AddArgument( "pt", DataManager.nSystemType );
			objCall.AddArgument( "apiver", AppManager.ApiVer);

			if(DEBUG_MODE == true)
			{
				Debug.Log("RecvGift => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( RecvGiftResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbRecvGift != null)
			{
				m_cbRecvGift( -1, string.Empty );
			}
		}
	}

	private void RecvGiftResponse( WWW response)
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( response.bytes ) );

			Debug.Log( "RecvGiftResponse => " + strResponse.ToString() );

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "Result", 0 ).ToAtoi();
			
			if (nRcode == (int)RESULT_CODE.RC_SUCCESS || nRcode == 102)
			{
				Debug.Log("RecvGiftResponse");

				List<string> msg = new List<string>();

				if( strResponse.ParsingXml("IsRandomBox",0).ToAtoi() == 1 )
				{
					string strRewardName = strResponse.ParsingXml("RewardName" , 0).ToString();
					// Line breaks are removed so the reward name shows on one line in the message.
					strRewardName = strRewardName.Replace("\r" , string.Empty ).Replace("\n" , string.Empty);

					msg.Add(strRewardName + "를 수령하였습니다");

					if(GameObject.Find("UIPopupGift(Clone)"))
						GameObject.Find("UIPopupGift(Clone)").SendMessage("ShowRandomAnim" , msg );
				}
				else
				{
					string strRewardExtra = strResponse.ParsingXml("RewardExtra" , 0).ToString();
					// A "toast" tag inside RewardExtra is shown when present; otherwise the raw
					// RewardExtra text is shown.
					string toast = HString.ParsingXml ( strRewardExtra, "toast", 0).ToString();

					msg.Add( (toast.Length > 0 ? toast : strRewardExtra ) + "를 수령하였습니다");

					if(GameObject.Find("UIPopupGift(Clone)"))
						GameObject.Find("UIPopupGift(Clone)").SendMessage("ShowToastAnim" , msg );
				}

				// 유저 보상 정보를 갱신
				m_appData.user.FromUserDataString ( strResponse.ParsingXml( "UserData" , 0 ).ToString() );

				// The list is fetched again so the popup and gift count drop the claimed gift.
				GetGiftList(null);
			}

			if ( m_cbRecvGift != null )
			{
				m_cbRecvGift( nRcode, strResponse.ToString() );
			}
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbRecvGift != null)
			{
				m_cbRecvGift( -1, string.Empty );
			}
		}
	}

	/// <summary>
	/// 선물 일괄 수령하기(선물 버튼으로)
	/// </summary>
	/// <param name="a_bCB"></param>
	public void RecvGiftAll( CallbackFuncResponse a_bCB = null )
	{
		// 네트워크에 연결되어 있지 못하다면 리턴
		if(HUtil.IsConnectedInternet() == false)
		{
			if(a_bCB != null)
			{
				a_bCB ( -1, string.Empty );
			}

			return;
		}

		m_cbRecvGiftAll = a_bCB;

		try
		{
			// 요청 데이터
			string strUrlAPI = m_appData.appValue.strGameApiURL;

			// 환경 변수를 받아옵니다.
			HURLRequest objCall = new HURLRequest( strUrlAPI );
			objCall.AddArgument( "f", "recvGiftAll" );
			objCall.AddArgument( "dvif", m_appData.device.strDeviceInfo );
			objCall.AddArgument( "pt", DataManager.nSystemType );
			objCall.AddArgument( "UserNo", m_appData.user.nUserNo );
			objCall.AddArgument( "apiver", AppManager.ApiVer);

			if(DEBUG_MODE == true)
			{
				Debug.Log("RecvGiftAll => " + objCall.ToArgumentsString() );
			}

			AppManager.current.StartCoroutine( objCall.RequestPost( RecvGiftAllResponse ) );
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbRecvGiftAll != null)
			{
				m_cbRecvGiftAll( -1, string.Empty );
			}
		}
	}

	private void RecvGiftAllResponse( WWW response)
	{
		try
		{
			// 받은 데이터를 스트링 형태로 생성합니다.
			HString strResponse = new HString( Encoding.UTF8.GetString( response.bytes ) );

			Debug.Log( "RecvGiftAllResponse => " + strResponse.ToString() );

			// 리턴 코드
			int nRcode = strResponse.ParsingXml( "Result", 0 ).ToAtoi();

			if (nRcode == (int)RESULT_CODE.RC_SUCCESS || nRcode == 102)
			{
				Debug.Log("RecvGiftAllResponse");

				List<HString> items = HString.ParsingXmlAllNodes ( strResponse.ToString(), "item", 0 );

				List<string> msg = new List<string>();

				// 유저 보상 정보를 갱신
				for ( int i = 0 ; i < items.Count;i ++ )
				{
					string strRewardExtra = items[i].ParsingXml("RewardExtra" , 0).ToString();
					string toast = HString.ParsingXml ( strRewardExtra, "toast", 0).ToString();

					// One message is built for each claimed item, in reply order, and all are
					// shown together in one toast call.
					msg.Add( (toast.Length > 0 ? toast : strRewardExtra ) + "를 수령하였습니다");
				}

				if(GameObject.Find("UIPopupGift(Clone)"))
					GameObject.Find("UIPopupGift(Clone)").SendMessage("ShowToastAnim" , msg );
				
				m_appData.user.FromUserDataString ( strResponse.ParsingXml( "UserData" , 0 ).ToString() );
				
				// The list is fetched again after a batch claim so the popup shows what is left.
				GetGiftList(null);
			}

			if ( m_cbRecvGiftAll != null )
			{
				m_cbRecvGiftAll( nRcode, strResponse.ToString() );
			}
		}
		catch(Exception ex)
		{
			Debug.Log( ex.ToString() );

			if(m_cbRecvGiftAll != null)
			{
				m_cbRecvGiftAll( -1, string.Empty );
			}
		}
	}
	#endregion
}
