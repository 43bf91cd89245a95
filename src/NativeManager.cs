/*
 * Calls into the phone and its answers meet on one GameObject that Init creates and names, and
 * Phone.Init is given that name so the native layer can address its replies to it. Init must
 * therefore run before any answer can arrive. Outgoing calls are static and pass through the
 * CallExternFunc check. Answers arrive as Unity messages on the instance and go to
 * AppManager.current or to the callback stored by the last login or logout call.
 */
using UnityEngine;
using NativeStandIn;

/// <summary>
/// The game's bridge to the phone. What only the phone can do goes to its native layer, which
/// answers by sending a message to the "NativeManager" object; the receivers at the bottom hand
/// each answer on to AppManager's callbacks or to the waiting callback. With CallExternFunc off
/// (a desktop build) nothing is sent.
/// </summary>
public class NativeManager : MonoBehaviour
{
	/// <summary>
	/// Static and public, so it can be turned off before Init; when false every Call method does
	/// nothing on the phone side, though the login and logout callbacks are still stored.
	/// </summary>
	public static bool CallExternFunc = true;

	/// <summary>
	/// Made only once; calling Init again reuses this object but still repeats Phone.Init when the
	/// flag is on.
	/// </summary>
	private static NativeManager m_instance = null;
	/// <summary>
	/// One slot per kind: a second CallGoogleLogin before the answer replaces the first callback,
	/// and the stored one is not cleared after it runs, so later answers reach it too.
	/// </summary>
	private static AppManager.CallbackFuncString m_cbGoogleLogin = null;
	private static AppManager.CallbackFuncString m_cbGoogleLogout = null;

	public static void Init()
	{
		if (m_instance == null)
		{
			// The name given here is what Phone.Init receives below, so the two must stay in step
			// for answers to be delivered.
			GameObject objContainer = new GameObject();
			objContainer.name = "NativeManager";
			m_instance = objContainer.AddComponent(typeof(NativeManager)) as NativeManager;
		}

		if (CallExternFunc) Phone.Init(m_instance.gameObject.name, Language.GetString("APP_PACKAGE_NAME"));
	}

	public static void CallUserLogin(string a_strUserNo)
	{
		if (CallExternFunc) Phone.UserLogin(a_strUserNo);
	}

	public static void CallBuyItemIAB(string a_strIabID)
	{
		if (CallExternFunc) Phone.BuyItem(a_strIabID);
	}

	public static void CallCheckIabInventory()
	{
		if (CallExternFunc) Phone.CheckIabInventory();
	}

	public static void CallCheckIapRestore()
	{
		if (CallExternFunc) Phone.CheckIapRestore();
	}

	public static void CallToast(string a_strMessage)
	{
		if (CallExternFunc) Phone.Toast(a_strMessage);
	}

	public static void CallGetPushInfo()
	{
		if (CallExternFunc) Phone.GetPushInfo();
	}

	public static void CallSetPushEnable(bool a_bEnable)
	{
		if (CallExternFunc) Phone.SetPushEnable(a_bEnable);
	}

	public static void CallGoogleLogin(AppManager.CallbackFuncString a_cb)
	{
		m_cbGoogleLogin = a_cb;
		if (CallExternFunc) Phone.GoogleLogin();
	}

	public static void CallGoogleLogout(AppManager.CallbackFuncString a_cb)
	{
		m_cbGoogleLogout = a_cb;
		if (CallExternFunc) Phone.GoogleLogout();
	}

	// 무료 충전소
	public static void CallNAS()
	{
		if (CallExternFunc) Phone.ShowOfferwall("NAS");
	}

	public static void CallAdPOPcorn()
	{
		if (CallExternFunc) Phone.ShowOfferwall("AdPOPcorn");
	}

	public static void CallTapjoy()
	{
		if (CallExternFunc) Phone.ShowOfferwall("Tapjoy");
	}

	public static void CallTNK()
	{
		if (CallExternFunc) Phone.ShowOfferwall("TNK");
	}

	// 공유
	public static void CallKakaoLink(string a_strParams)
	{
		if (CallExternFunc) Phone.Share("KakaoLink", a_strParams);
	}

	public static void CallKakaoStory(string a_strParams)
	{
		if (CallExternFunc) Phone.Share("KakaoStory", a_strParams);
	}

	public static void CallShareImage(string a_strFilePath)
	{
		if (CallExternFunc) Phone.Share("Image", a_strFilePath);
	}

	public static void CallBackButtonInMain()
	{
		if (CallExternFunc) Phone.BackButtonInMain();
	}

	// /////////////////////////////////////////////////////////////////////////
	// 네이티브 응답
	void OnReceiveIAB(string a_strParam)
	{
		AppManager.current.OnReceiveIAB(a_strParam);
	}

	void OnReceiveIABReport(string a_strParam)
	{
		AppManager.current.OnReceiveIABReport(a_strParam);
	}

	void OnResume()
	{
		AppManager.current.OnResume();
	}

	void OnReceivePushInfo(string a_strParam)
	{
		// Push counts as enabled only when "pe" parses to 1; missing or non-numeric text gives 0.
		// For example, "<pe>1</pe><pk>abc</pk>" gives true, "abc" and an empty UUID.
		bool bPushEnable = HString.ParsingXml(a_strParam, "pe").ToAtoi() == 1;
		string strPushKey = HString.ParsingXml(a_strParam, "pk").ToString();
		string strUUID = HString.ParsingXml(a_strParam, "uuid").ToString();

		AppManager.current.OnPushInfo(bPushEnable, strPushKey, strUUID);
	}

	void OnReceiveGoogleLogin(string a_strParam)
	{
		// An answer can arrive before any login call has stored a callback, so the null check
		// drops it.
		if (m_cbGoogleLogin != null) m_cbGoogleLogin(a_strParam);
	}

	void OnReceiveGoogleLogout(string a_strParam)
	{
		if (m_cbGoogleLogout != null) m_cbGoogleLogout(a_strParam);
	}
}
