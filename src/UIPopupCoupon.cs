/*
 * Sends a non-empty code to the server behind the loading popup. Code 1 refreshes the user info,
 * closes this popup and then shows a success alert. Code -1 asks the player to check the
 * connection, and any other code shows the failure alert.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coupon entry: the code is checked by the server, which applies the reward to the user data.
/// </summary>
public class UIPopupCoupon : HPopup
{
	public InputField InputCoupon;

	private DataManager.AppData m_appData;

	void Awake()
	{
		m_appData = DataManager.shared().appData;
		InitCanvas();
	}

	public void OnBtnOK()
	{
		// An empty field sends no request.
		if( InputCoupon.text.Length < 1 )
		{
			return;
		}

		SuperView.current.ShowPopupLoading( true );
		m_appData.server.CheckCoupon( InputCoupon.text, string.Empty, OnCheckCouponResult );
	}

	void OnCheckCouponResult( int a_nRcode, string a_strResponse )
	{
		SuperView.current.HidePopupLoading();

		if( a_nRcode == 1 )
		{
			AppManager.current.UpdateUserInfo();
			SuperView.current.PopPopup( this );
			SuperView.current.PushPopupAlert( Language.GetString( "COUPON_SUCCESS_MESSAGE" ), null, "확인" );
		}
		else if( a_nRcode == -1 )
		{
			SuperView.current.PushPopupAlert( Language.GetString( "CHECK_INTERNET" ), null, "확인" );
		}
		else
		{
			SuperView.current.PushPopupAlert( Language.GetString( "COUPON_FAILED_MESSAGE" ), null, "확인" );
		}
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup( this );
	}
}
