using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Draw screen: the draws of one gacha as GachaItem rows and a draw button that buys through the
/// server. Owned side-story draws open their story.
/// </summary>
public class UIGacha : HView
{
	public int GachaNo = 1;

	public Text TextGold;
	public GachaItem Item;
	public Transform List;

	private DataManager.AppData m_appData;

	void Awake()
	{
		m_appData = DataManager.shared().appData;
		InitCanvas();
	}

	void Start()
	{
		UpdateView();
	}

	/// <summary>
	/// Shows the gold and rebuilds the rows, so newly owned items update their badges.
	/// </summary>
	void UpdateView()
	{
		TextGold.text = HString.ToItoa( m_appData.user.nUserGold );

		DestroyChildren( List );

		AppValues.GachaDataItem gacha = m_appData.appValue.GetGachaItem( GachaNo );
		if( gacha == null )
		{
			return;
		}

		for( int i = 0; i < gacha.ltGachaItems.Count; i++ )
		{
			GachaItem objItem = Instantiate( Item );
			objItem.transform.SetParent( List );
			objItem.transform.localScale = Vector3.one;
			objItem.SetItem( gacha.ltGachaItems[i] );
		}
	}

	public void OnBtnDraw()
	{
		SuperView.current.ShowPopupLoading( true );
		m_appData.server.BuyGachaItem( GachaNo, OnBuyGachaItemResult );
	}

	/// <summary>
	/// The server charges the price and grants one draw; the user data is already applied here.
	/// </summary>
	void OnBuyGachaItemResult( int a_nRcode, string a_strResponse )
	{
		SuperView.current.HidePopupLoading();

		if( a_nRcode == 1 )
		{
			string strTitle = string.Empty;
			int nGachaItemNo = HString.ParsingXml( a_strResponse, "GachaItemNo" ).ToAtoi();
			AppValues.GachaDataItem gacha = m_appData.appValue.GetGachaItem( GachaNo );
			for( int i = 0; i < gacha.ltGachaItems.Count; i++ )
			{
				if( gacha.ltGachaItems[i].nGachaSubDataItemNo == nGachaItemNo )
				{
					strTitle = HString.ParsingXml( gacha.ltGachaItems[i].strExtra, "title" ).ToString();
				}
			}

			SuperView.current.PushPopupAlert( "[" + strTitle + "] " + Language.GetString( "BUY_ITEM_SUCCESS" ), null, "확인" );
			UpdateView();
		}
		else if( a_nRcode == 101 )
		{
			SoundManager.current.PlayNeedGoldEffect();
			SuperView.current.PushPopupAlert( Language.GetString( "BUY_ITEM_101" ), OnNotEnoughGoldPopupResult, "확인" );
		}
		else if( a_nRcode == -1 )
		{
			SuperView.current.PushPopupAlert( Language.GetString( "CHECK_INTERNET" ), null, "확인" );
		}
		else
		{
			SuperView.current.PushPopupAlert( Language.GetString( "NOT_SELL_ITEM_POPUP_MESSAGE" ), null, "확인" );
		}
	}

	void OnNotEnoughGoldPopupResult( int a_nButtonIndex, object a_objArg )
	{
		SuperView.current.PushBuyGoldPopup();
	}

	/// <summary>
	/// Plays the side story with the given item number, as the album does.
	/// </summary>
	public void ShowSubStory( int a_nShopItemNo )
	{
		SubStoryInfoItem[] subStoryItems = ResManager.shared().SubStoryInfoItems;
		for( int i = 0; i < subStoryItems.Length; i++ )
		{
			if( subStoryItems[i].nResNo == a_nShopItemNo )
			{
				m_appData.game.SaveData( false );
				m_appData.game.subStoryItem = subStoryItems[i];
				SuperView.current.PushGameView();
				break;
			}
		}
	}

	public void OnBtnBack()
	{
		SuperView.current.PopView( this );
	}
}
