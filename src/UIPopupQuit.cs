/*
 * Quit popup that either quits through the native back-button call or posts a Kakao link for the
 * first QuitPopup event. About seven seconds after the link call, it asks AppManager to reward
 * that event.
 */
using UnityEngine;
using System.Collections.Generic;
using P31;

public class UIPopupQuit : HPopup
{

	// ///////////////////////////////////////////////////////////////////////
	// Functions.
	// ///////////////////////////////////////////////////////////////////////

	// ///////////////////////////////////////////////////////////////////////
	// Member variables.
	// ///////////////////////////////////////////////////////////////////////
	private DataManager.AppData m_appData;

	AppValues.EventItem m_eventItem;

	void Awake()
	{
		m_appData = DataManager.shared().appData;
		InitCanvas();
	}

	// ///////////////////////////////////////////////////////////////////////
	void Start()
	{
		OnInit();
	}

	void OnInit()
	{
		UpdateView();
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup( this );
	}

	void UpdateView()
	{

	}

	public void OnBtnKakaoLink()
	{
		// With no QuitPopup event configured, the button does nothing.
		List<AppValues.EventItem> lsEvent = m_appData.appValue.GetEventItems( "QuitPopup" );
		if( lsEvent.Count < 1 )
		{
			return;
		}

		m_eventItem = lsEvent[0];
		NativeManager.CallKakaoLink( m_eventItem.strParams );

		// The reward request is fired on a 7-second timer. It doesn't wait for any result from the
		// link call.
		HProcManager.RunOnMainThread( OnKakaoLinkRewardCheck, 7.0f  );
	}

	void OnKakaoLinkRewardCheck()
	{
		AppManager.current.EventReward( m_eventItem.nEventNo );
	}


	public void OnBtnQuit()
	{
		NativeManager.CallBackButtonInMain();
	}

}
