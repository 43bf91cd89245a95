using System.Collections;
using UnityEngine;

/// <summary>
/// First view (SuperView.StartFirstView): device data, the settings from the server, the app launch,
/// the resource download and the login. A new player goes on to the prologue, a returning one to the
/// lobby.
/// </summary>
public class UILogin : HView
{
	// 게스트/구글/페이스북 로그인 버튼
	public GameObject LoginButtons;

	private DataManager.AppData m_appData;

	void Awake()
	{
		m_appData = DataManager.shared().appData;

		InitCanvas();

		LoginButtons.SetActive(false);
	}

	void Start()
	{
		m_appData.device.Init();

		if (AppManager.DevPopup)
			SuperView.current.PushDevPopup();

		OnInit();
	}

	void OnInit()
	{
		// 환경 변수, 앱 실행 정보
		m_appData.server.InitBcats(OnInitBcatsResult);
	}

	void OnInitBcatsResult(bool a_bSuccess)
	{
		if (!a_bSuccess)
		{
			PushNetworkAlert();
			return;
		}

		// 리소스 정보
		ResManager.shared().Init(OnResManagerInit);
	}

	void OnResManagerInit(int a_nRcode, object a_obj)
	{
		if (a_nRcode < 0)
		{
			PushNetworkAlert();
			return;
		}

		StartCoroutine(CheckAssetBundle());
	}

	IEnumerator CheckAssetBundle()
	{
		while (!ResManager.shared().IsAssetBundleChecked())
			yield return null;

		if (ResManager.shared().NeedFileDownload())
			SuperView.current.PushDownloadPopup(OnDownloadPopupResult);
		else
			StartLogin();
	}

	void OnDownloadPopupResult(int a_nResult)
	{
		if (a_nResult != 0)
		{
			Application.Quit();
			return;
		}

		SuperView.current.PushUpdateView();
		StartCoroutine(WaitDownload());
	}

	IEnumerator WaitDownload()
	{
		// UIUpdate pops itself when the download reaches 100 %
		while (UIUpdate.current != null)
			yield return null;

		StartLogin();
	}

	void StartLogin()
	{
		// 저장된 계정이 있으면 자동 로그인
		if (m_appData.user.nUserNo > 0 && m_appData.user.strUserAcntID.Length > 0)
			AppManager.current.TryAutoLogin(OnLoginResult);
		else
			LoginButtons.SetActive(true);
	}

	public void OnBtnGuestLogin()
	{
		AppManager.current.TryGuestLogin(OnLoginResult);
	}

	public void OnBtnGoogleLogin()
	{
		AppManager.current.TryGoogleLogin(OnLoginResult);
	}

	public void OnBtnFacebookLogin()
	{
		AppManager.current.TryFacebookLogin(OnLoginResult);
	}

	void OnLoginResult(bool a_bSuccess)
	{
		if (!a_bSuccess)
		{
			LoginButtons.SetActive(true);
			SuperView.current.PushPopupAlert(Language.GetString("CHECK_INTERNET"), null, Language.GetString("POPUP_OK"));
			return;
		}

		// 처음이면 프롤로그 후 캐릭터 선택, 아니면 로비
		if (!m_appData.game.bHeroSelected)
			SuperView.current.PushGameView();
		else
			SuperView.current.PushLobbyView();

		SuperView.current.PopView(this);
	}

	void PushNetworkAlert()
	{
		SuperView.current.PushPopupAlert(Language.GetString("CHECK_INTERNET"), OnNetworkAlertResult, Language.GetString("POPUP_OK"));
	}

	// OK quits, as the download popup's cancel does: ServerData counts the launch once a process
	// (m_bAppLaunched) and asks no more in it, so the next start tries again.
	void OnNetworkAlertResult(int a_nButtonIndex, object a_objArg)
	{
		Application.Quit();
	}
}
