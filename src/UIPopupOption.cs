/*
 * Options popup that shows and edits the sound volumes and the push-notification flag, and starts
 * the logout, support page, terms page, purchase restore and voice sample actions. Awake caches
 * the shared app data and registers the instance in current, and Start then calls UpdateView,
 * which paints the buttons and sliders from the PUSH_ON flag and the saved options. The slider and
 * alarm handlers change both the stored value and the live state, and closing the popup saves the
 * options. Logout runs as a chain of two alert callbacks that ends by resetting user data and
 * returning to the login view.
 */
using UnityEngine;
using UnityEngine.UI;


using P31;

public class UIPopupOption : HPopup
{

	// /////////////////////////////////////////////////////////////////////////
	// Member variables.
	// /////////////////////////////////////////////////////////////////////////

	public delegate void CallbackFuncBool( bool a_bOK );

	/// <summary>
	/// Points to the live options popup. Awake sets it and OnDestroy clears it.
	/// </summary>
	public static UIPopupOption current = null;

	public CallbackFuncBool Callback;
	/// <summary>
	/// Cached in Awake from the DataManager singleton, so every handler reads and writes the same
	/// shared option and user objects.
	/// </summary>
	DataManager.AppData m_appData;

	public Text TextUserNo;
	public GameObject ObjRestoreBtn;
	public Button[] Alrambtns;
	public Sprite[] BtnImages;
	public Slider BGMBar;
	public Slider FXBar;
	public Button[] MainOptionBtn;

	/// <summary>
	/// Takes the account type when logout is confirmed, before ResetUserData clears the user data.
	/// </summary>
	int m_nUserAcntTypeCur;


	// /////////////////////////////////////////////////////////////////////////
	// Functions.
	// /////////////////////////////////////////////////////////////////////////

	void Awake()
	{
		m_appData = DataManager.shared().appData;
		current = this;
		InitCanvas();
	}

	// /////////////////////////////////////////////////////////////////////////
	void Start()
	{
		OnInit();
	}

	// /////////////////////////////////////////////////////////////////////////
	void OnDestroy()
	{
		// Clears the static only if it still points here, so a newer instance created before this
		// one is destroyed keeps its reference.
		if( current == this )
		{
			current = null;
		}
	}

	// /////////////////////////////////////////////////////////////////////////
	public override bool OnBtnEscape()
	{
		// Goes through OnPopupClosed, so closing with the escape key also saves the options.
		OnPopupClosed();
		return false;
	}

	// /////////////////////////////////////////////////////////////////////////
	void OnInit()
	{
		UpdateView();
	}
	
	// /////////////////////////////////////////////////////////////////////////
	void OnPopupShow()
	{
		// Reactivates the popup only when it is the top popup on the SuperView stack.
		if( SuperView.current.GetCurPopup() == this )
		{
			SetActiveIncludeChildren( true, false );
		}
	}

	// /////////////////////////////////////////////////////////////////////////
	public void OnPopupClosed()
	{
		// Volume changes go only into the in-memory options while the popup is open. This SaveData
		// call is what persists them.
		SuperView.current.PopPopup( this, true );

		m_appData.option.SaveData();
	}

	// /////////////////////////////////////////////////////////////////////////
	void UpdateView()
	{
		// A missing PUSH_ON key counts as on. On shows sprites 1 and 2 on the two alarm buttons,
		// and off shows sprites 0 and 3, so BtnImages needs at least four entries.
		if(DataManager.GetBool("PUSH_ON",true))
		{
			Alrambtns[0].image.sprite = BtnImages[1];
			Alrambtns[1].image.sprite = BtnImages[2];
		}
		else
		{
			Alrambtns[0].image.sprite = BtnImages[0];
			Alrambtns[1].image.sprite = BtnImages[3];
		}

		BGMBar.value = m_appData.option.BGMVolume;
		FXBar.value = m_appData.option.EffectVolume;

        // Hidden on every refresh, so OnBtnRestore can only be reached by code that shows this
        // object later.
        ObjRestoreBtn.SetActive( false );

		// When an object named UIGame(Clone) exists, every MainOptionBtn is made non-interactive.
		// Nothing here turns them back on.
		if( GameObject.Find("UIGame(Clone)") )
		{
			for(int i=0;i<MainOptionBtn.Length;i++)
			{
				MainOptionBtn[i].interactable = false;
			}
		}
		
		TextUserNo.text = m_appData.user.nUserNo.ToString();

	}

	// /////////////////////////////////////////////////////////////////////////
	public void SetBGMVolume()
	{
		// Intended as the slider's change handler. It updates both the saved option and the
		// playing BGM source, so the change is heard at once.
		m_appData.option.BGMVolume = BGMBar.value;
		SoundManager.current.BGM.volume = BGMBar.value;
	}

	// /////////////////////////////////////////////////////////////////////////
	public void SetFXVolume()
	{
		m_appData.option.EffectVolume = FXBar.value;
		SoundManager.current.Effect.volume = FXBar.value;
	}

	// /////////////////////////////////////////////////////////////////////////
	public void SetAlram( bool a_bOn )
	{
		if(a_bOn == false)
		{
			// Stores the new flag before the native calls below, because they read it back from
			// storage.
			DataManager.SetBool("PUSH_ON",false);
		}
		else
		{
			DataManager.SetBool("PUSH_ON",true);
		}

		// Reads the stored flag back so the native push state always matches what UpdateView
		// shows. The native layer's push info then brings the change to AppManager.OnPushInfo,
		// which sends it to the server and keeps it in the options saved when the popup closes.
		NativeManager.CallSetPushEnable(DataManager.GetBool("PUSH_ON",true));
		NativeManager.CallGetPushInfo();
		UpdateView();
	}
	
	// /////////////////////////////////////////////////////////////////////////
	public void OnBtnCredit()
	{
		
	}

	// /////////////////////////////////////////////////////////////////////////
	public void OnBtnLogout()
	{
		SuperView.current.PushPopupAlert( Language.GetString("OPTION_POPUP_LOGOUT"), new UIPopupAlert.CallbackFunc(OnLogoutPopupResult), Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL") );
	}

	void OnLogoutPopupResult( int a_nResult, object a_objArg )
	{
		if( a_nResult == UIPopupAlert.BUTTON_OK )
		{
			// Chooses the provider logout by account type. Any type other than Google or Facebook
			// skips the provider call but still shows the success alert.
			m_nUserAcntTypeCur = m_appData.user.nUserAcntType;

			if( m_nUserAcntTypeCur == UserData.ACCOUNT_TYPE_GOOGLE ) // google
			{
				NativeManager.CallGoogleLogout(null);
			}
			else if( m_nUserAcntTypeCur == UserData.ACCOUNT_TYPE_FACEBOOK ) // fb
			{
				SocialManager.share().FacebookLogout();
			}

			SuperView.current.PushPopupAlert( Language.GetString("LOGOUT_SUCCESS"), new UIPopupAlert.CallbackFunc( OnUserLogoutResult ), "확인" );
		}
	}

	void OnUserLogoutResult( int a_nResult, object a_objArg )
	{
		if( a_nResult == UIPopupAlert.BUTTON_OK )
		{
			ResetAndPopToIntroView();
		}
	}

	void ResetAndPopToIntroView()
	{
		ResetUserData();
		// Runs after the data reset. The call is handed to the main-thread runner with a 0-second
		// delay.
		HProcManager.RunOnMainThread( SuperView.current.PopToLoginView, 0.0f );
	}

	void ResetUserData()
	{
		m_appData.user.ResetData();
		m_appData.ResetGameData();
	}

	// /////////////////////////////////////////////////////////////////////////
	public void OnQABtn()
	{
		string _param = string.Empty;
		// The email is sent only for Google accounts and is empty for any other type. Values that
		// may contain reserved characters are escaped with EscapeDataString.
		_param += "?email=" + System.Uri.EscapeDataString(m_appData.user.nUserAcntType == UserData.ACCOUNT_TYPE_GOOGLE ? m_appData.user.strUserAcntID : string.Empty);
		_param += "&appname=" + System.Uri.EscapeDataString( Language.GetString( "APP_NAME" ) );
		_param += "&appver=" + m_appData.appValue.strAppVer;
		// Maps nSystemType 10 to Android, 20 to iOS, and anything else to ETC.
		_param += "&ostype=" + (DataManager.nSystemType == 10 ? "Android" : DataManager.nSystemType == 20 ? "iOS" : "ETC");
		_param += "&userno=" + m_appData.user.nUserNo;

		// Joins the device name, type and model with " / " and escapes the result as a single
		// parameter.
		_param += "&device=" + System.Uri.EscapeDataString( SystemInfo.deviceName + " / " + SystemInfo.deviceType + " / " + SystemInfo.deviceModel );
		string url = "http://files.example/bcats/cs/cs_support.php" + _param;
		Application.OpenURL (url);

	}

	public void OnTermBtn()
	{
		Application.OpenURL ("http://www.example/info/info_c.html");
	}

	// /////////////////////////////////////////////////////////////////////////
	public void OnBtnRestore()
	{
		NativeManager.CallCheckIapRestore();
		SuperView.current.PushPopupAlert( "복구 실행 완료", new UIPopupAlert.CallbackFunc(OnRestorePopupResult), Language.GetString( "POPUP_OK" ));
	}
	
	void OnRestorePopupResult( int a_nBtnIndex, object a_ob )
	{
		if( a_nBtnIndex == 0 )
		{

		}
	}

	// /////////////////////////////////////////////////////////////////////////
	public void OnFXSample()
	{
		
	}

	// /////////////////////////////////////////////////////////////////////////
	public void OnVoiceSample()
	{
		SoundManager.current.PlayLobbyVoice(-1);
	}
	
}
