using UnityEngine;
using UnityEngine.UI;
using System;

using System.Collections.Generic;

using P31;

public class UIPromotionPopup : HPopup
{

	// ///////////////////////////////////////////////////////////////////////
	// Functions.
	// ///////////////////////////////////////////////////////////////////////

	// ///////////////////////////////////////////////////////////////////////
	// Member variables.
	// ///////////////////////////////////////////////////////////////////////
	private DataManager.AppData m_appData;

	public Image ImagePopup;
	public int PopupNo;

	private PromotionPopupItem m_promotionPopupItem;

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

	// ///////////////////////////////////////////////////////////////////////
	void OnInit()
	{
		// 해당 팝업 번호
		if( PopupNo >= 0 ) 
		{
			for( int i = 0 ; i < m_appData.resManager.PromotionPopupItems.Length ; ++i )
			{
				if( m_appData.resManager.PromotionPopupItems[i].nPopupNo == PopupNo )
				{
					m_promotionPopupItem = m_appData.resManager.PromotionPopupItems[i];
					break;
				}
			}
		}
		// 랜덤
		else
		{
			List<PromotionPopupItem> ltValidPopup = new List<PromotionPopupItem>();

			// 비활성 골라내기.
			for( int i = 0 ; i < m_appData.resManager.PromotionPopupItems.Length ; ++i )
			{
				PromotionPopupItem ppi = m_appData.resManager.PromotionPopupItems[i];

				if( DataManager.GetBool( "PROMOTION_POPUP_DISABLE_"+ppi.nResNo, false ) )
				{
					continue;
				}

				int nEventNo = HString.ParsingXml( ppi.strExtra, "eno" ).ToAtoi();

				if( nEventNo < 1 )
				{
					continue;
				}

				AppValues.EventItem _evtItem = m_appData.appValue.GetEventItem( nEventNo );

				if( _evtItem == null )
				{
					continue;
				}

				string strCountKey = "EVENT_REWARD_STATUS_" + m_appData.user.nUserNo + "_" + _evtItem.nLimitType+"_"+nEventNo;

				if( _evtItem.nLimitType == 2 )
				{
					string strToday = System.DateTime.Now.ToString("yyyyMMdd");
					strCountKey += ("_"+strToday);
				}
				
				int nLimitCount = DataManager.GetInt( strCountKey );
				
				if( nLimitCount >= _evtItem.nLimitCount )
				{
					continue;
				}

				ltValidPopup.Add( ppi );
			}

			if( ltValidPopup.Count > 0 )
			{
				int nRand = UnityEngine.Random.Range( 0, ltValidPopup.Count );
				m_promotionPopupItem = ltValidPopup[nRand];
			}
		}

		if( m_promotionPopupItem == null )
		{
			SuperView.current.PopPopup( this );
			return;
		}

		// 이미 보유중 체크.
		if( m_promotionPopupItem.action == PromotionPopupItem.PromotionPopupItemAction.BUY_ITEM_GOLD || m_promotionPopupItem.action == PromotionPopupItem.PromotionPopupItemAction.BUY_ITEM_IAB )
		{
			if( m_promotionPopupItem.action == PromotionPopupItem.PromotionPopupItemAction.BUY_ITEM_IAB )
			{
				if( AppManager.current.HasIabItem( HString.ToItoa( m_promotionPopupItem.nItemResNo ) ) )
				{
					SuperView.current.PopPopup( this );
					return;
				}
			}
			else if( m_promotionPopupItem.action == PromotionPopupItem.PromotionPopupItemAction.BUY_ITEM_GOLD )
			{
				if( m_appData.user.HasItem( m_promotionPopupItem.nItemResNo ) )
				{
					SuperView.current.PopPopup( this );
					return;
				}
			}
		}
		// 이벤트 제한 체크.
		else
		{
			int nEventNo = HString.ParsingXml( m_promotionPopupItem.strExtra, "eno" ).ToAtoi();
			if( nEventNo < 1 )
			{
				nEventNo = m_promotionPopupItem.nItemResNo;
			}

			AppValues.EventItem evtItem = m_appData.appValue.GetEventItem( nEventNo );

			if( evtItem != null )
			{
				string strCountKey = "EVENT_REWARD_STATUS_" + m_appData.user.nUserNo + "_" + evtItem.nLimitType+"_"+nEventNo;

				if( evtItem.nLimitType == 2 )
				{
					string strToday = System.DateTime.Now.ToString("yyyyMMdd");
					strCountKey += ("_"+strToday);
				}
				
				int nLimitCount = DataManager.GetInt( strCountKey );
				
				if( nLimitCount >= evtItem.nLimitCount )
				{
					SuperView.current.PopPopup( this );
					return;
				}
			}
		}

	}


	// /////////////////////////////////////////////////////////////////////////
	public void OnBtnBuy()
	{
		if( m_promotionPopupItem.action == PromotionPopupItem.PromotionPopupItemAction.BUY_ITEM_IAB )
		{
			SuperView.current.ShowPopupLoading(true);
			AppManager.current.InAppBilling( HString.ToItoa(m_promotionPopupItem.nItemResNo), OnInAppBillingResult );
		}
		else if( m_promotionPopupItem.action == PromotionPopupItem.PromotionPopupItemAction.BUY_ITEM_GOLD )
		{
			SuperView.current.PushPopupAlert( Language.GetString("BUY_CONFIRM_MESSAGE"), OnBuyPopupResult, Language.GetString( "POPUP_OK" ), Language.GetString( "POPUP_CANCEL" ) );
		}
		else if( m_promotionPopupItem.action == PromotionPopupItem.PromotionPopupItemAction.LINK_URL )
		{
			Application.OpenURL( m_promotionPopupItem.strExtra );
		}
		else
		{
			OnProcRewardItem();
		}
	}

	// /////////////////////////////////////////////////////////////////////////
	void OnBuyPopupResult( int a_nButtonIndex, object a_objArg )
	{
		if( a_nButtonIndex == 0 )
		{
			SuperView.current.ShowPopupLoading(true);
			AppManager.current.BuyItem( m_promotionPopupItem.nItemResNo, OnBuyItemResponse );
		}
	}

	// /////////////////////////////////////////////////////////////////////////
	void OnInAppBillingResult( int a_nResult )
	{
		SuperView.current.HidePopupLoading();

		if( a_nResult == 1 )
		{
			DataManager.SetBool("PROMOTION_POPUP_DISABLE_"+ m_promotionPopupItem.nResNo, true );
			SuperView.current.PopPopup( this );
		}
		else if( a_nResult == 10 )
		{
			SuperView.current.PushPopupAlert( Language.GetString( "ALREADY_HAVE_ITEM_POPUP_MESSAGE" ), null, Language.GetString( "POPUP_OK" ) );
		}
		else if( a_nResult == -1 )
		{
			SuperView.current.PushPopupAlert( Language.GetString( "NOT_SELL_ITEM_POPUP_MESSAGE" ), null, Language.GetString( "POPUP_OK" ) );
		}
	}

	// /////////////////////////////////////////////////////////////////////////
	void OnBuyItemResponse( int a_nRcode, string a_strData )
	{
		SuperView.current.HidePopupLoading();
		if( a_nRcode == 1 || a_nRcode == 102 )
		{
			DataManager.SetBool("PROMOTION_POPUP_DISABLE_"+ m_promotionPopupItem.nResNo, true );
			SuperView.current.PopPopup( this );
			SuperView.current.PushPopupAlert( Language.GetString( "BUY_ITEM_SUCCESS" ), null, "확인" );
		}
	}

	// /////////////////////////////////////////////////////////////////////////
	public void OnBtnClose()
	{
		SuperView.current.PopPopup( this );
	}


	// /////////////////////////////////////////////////////////////////////////
	void OnProcRewardItem()
	{
		int nEventNo = HString.ParsingXml( m_promotionPopupItem.strExtra, "eno" ).ToAtoi();

		AppValues.EventItem evtItem = m_appData.appValue.GetEventItem( nEventNo );
		if( evtItem == null )
		{
			return;
		}

		string strParams = evtItem.strParams;

		switch( m_promotionPopupItem.action )
		{
		case PromotionPopupItem.PromotionPopupItemAction.EVENT_REWARD_GOLD_FACEBOOK:
			SocialManager.share().FacebookFeedShare(
			    DataManager.shared().appData.appValue.strAppCDNUrl + "/fbshare/" + evtItem.nEventNo + ".html",
			    OnPostFacebookResult
			);
			break;


		case PromotionPopupItem.PromotionPopupItemAction.EVENT_REWARD_GOLD_TWITTER:
			string strImageUrl = HString.ParsingXml( evtItem.strExtra, "imgurl" ).ToString();
			string strText = HString.ParsingXml( evtItem.strExtra, "text" ).ToString();
			
			SuperView.current.PushPostTwitterPopup( strText, strImageUrl, evtItem, OnPostTwitterResult );
			break;
		

#if UNITY_EDITOR

#else
		case PromotionPopupItem.PromotionPopupItemAction.EVENT_REWARD_GOLD_KAKAOLINK:
			NativeManager.CallKakaoLink( strParams );
			HProcManager.RunOnMainThread( OnEventRewardResponseSuccess, 7.0f  );
			break;

		case PromotionPopupItem.PromotionPopupItemAction.EVENT_REWARD_GOLD_KAKAOSTORY:
			NativeManager.CallKakaoStory( strParams );
			HProcManager.RunOnMainThread( OnEventRewardResponseSuccess, 3.0f  );
			break;
#endif
		}
	}

	// /////////////////////////////////////////////////////////////////////////
	void OnPostFacebookResult( string a_strData, object a_obj )
	{
		int nEventNo = HString.ParsingXml( m_promotionPopupItem.strExtra, "eno" ).ToAtoi();
		int nRcode = HString.ParsingXml( a_strData, "rc" ).ToAtoi();
		
		if( nRcode == 1 )
		{
			DataManager.SetBool("PROMOTION_POPUP_DISABLE_"+ m_promotionPopupItem.nResNo, true );
			AppManager.current.EventReward( nEventNo );
		}
	}
	
	// /////////////////////////////////////////////////////////////////////////
	void OnPostTwitterResult( string a_strData, object a_obj )
	{
		int nRcode = HString.ParsingXml( a_strData, "rc" ).ToAtoi();
		
		if( nRcode == 1 )
		{
			DataManager.SetBool("PROMOTION_POPUP_DISABLE_"+ m_promotionPopupItem.nResNo, true );
			int nEventNo = HString.ParsingXml( m_promotionPopupItem.strExtra, "eno" ).ToAtoi();
			AppManager.current.EventReward( nEventNo );
		}
	}

	// /////////////////////////////////////////////////////////////////////////
	void OnEventResult( string a_strData )
	{
		int nRcode = HString.ParsingXml( a_strData, "rc" ).ToAtoi();
		
		if( nRcode == 1 )
		{
			int nEventNo = HString.ParsingXml( m_promotionPopupItem.strExtra, "eno" ).ToAtoi();
			if( nEventNo < 1 )
			{
				nEventNo = m_promotionPopupItem.nItemResNo;
			}

			DataManager.SetBool("PROMOTION_POPUP_DISABLE_"+ m_promotionPopupItem.nResNo, true );
			AppManager.current.EventReward( nEventNo );
		}
	}

	// /////////////////////////////////////////////////////////////////////////
	void OnEventRewardResponseSuccess()
	{
		OnEventResult( "<rc>1</rc>" );
	}


}
