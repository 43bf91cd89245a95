/*
 * Share popup for a shop item that grants gold rewards for posting to Twitter, Facebook or Kakao
 * Story and for opening a Facebook link. The opener sets SelectedItem and calls UpdateAvatar,
 * which reads the event ids from the item's extra data, loads its background, and shows each
 * reward. Each post button looks up its event, refuses when it is missing or has no params, and
 * keeps it in m_curEventItem. The result callbacks grant the reward only on rc 1. Kakao Story and
 * the Facebook link grant the reward right away and show a message seven seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using System;





using P31;
using MiniJSON;




public class UIPopupShareEventItem : HPopup
{

	// ///////////////////////////////////////////////////////////////////////
	// Functions.
	// ///////////////////////////////////////////////////////////////////////

	// ///////////////////////////////////////////////////////////////////////
	// Member variables.
	// ///////////////////////////////////////////////////////////////////////

	public ItemShopItem SelectedItem;

	public GameObject[] HideObjects;

	public Text TextTwitterReward;
	public Text TextFacebookReward;
	public Text TextKakaoReward;

	private DataManager.AppData m_appData;

	public Image BG;

	private AppValues.EventItem m_curEventItem;

	/// <summary>
	/// Default event ids. UpdateAvatar replaces the three POST ids from the selected item. The link
	/// id is never replaced.
	/// </summary>
	private int POST_TWITTER_EVENT_RES_ID = 3025;
	private int POST_FACEBOOK_EVENT_RES_ID = 3023;
	private int POST_KAKAO_STORY_EVENT_RES_ID = 3026;

	private int LINK_FACEBOOK_EVENT_RES_ID = 3024;

	void Awake()
	{
		m_appData = DataManager.shared().appData;
		InitCanvas();
		// Shows a generic background until UpdateAvatar swaps in the item-specific sprite.
		BG.sprite = ResManager.shared().LoadSprite( "item_buy_bg", 1 ).sprite;
	}

	// ///////////////////////////////////////////////////////////////////////
	void Start()
	{
		OnInit();
	}

	// /////////////////////////////////////////////////////////////////////////
	public override bool OnBtnEscape()
	{
		return false;
	}

	void OnInit()
	{
		UpdateView();
	}

	public void OnBtnClose()
	{
		// Closes through PopView, not PopPopup like the other popups here.
		SuperView.current.PopView( this );
	}

	void UpdateView()
	{

	}

	public void UpdateAvatar()
	{
		// EventResNo must hold at least three comma-separated ids in the order Twitter, Facebook,
		// Kakao. For example "3025,3023,3026" gives Twitter 3025, Facebook 3023 and Kakao 3026.
		string strEventResNo = HString.ParsingXml( SelectedItem.strExtra, "EventResNo" ).ToString();
		string[] arrEventResNo = strEventResNo.Split( new char[]{','} );

		int nTwitterResNo = HString.ToAtoi( arrEventResNo[0] );
		int nFacebookResNo = HString.ToAtoi( arrEventResNo[1] );
		int nKakaoResNo = HString.ToAtoi( arrEventResNo[2] );

		POST_FACEBOOK_EVENT_RES_ID = nFacebookResNo;
		POST_TWITTER_EVENT_RES_ID = nTwitterResNo;
		POST_KAKAO_STORY_EVENT_RES_ID = nKakaoResNo;

		// The sprite name is item_share_ followed by the item's resource number, for example
		// item_share_12 for nResNo 12.
		this.BG.sprite = ResManager.shared().LoadSprite( "item_share_"+ (SelectedItem.nResNo), 1 ).sprite;

		AppValues.EventItem evtTwt = m_appData.appValue.GetEventItem( POST_TWITTER_EVENT_RES_ID );
		AppValues.EventItem evtFB = m_appData.appValue.GetEventItem( POST_FACEBOOK_EVENT_RES_ID );
		AppValues.EventItem evtKakao = m_appData.appValue.GetEventItem( POST_KAKAO_STORY_EVENT_RES_ID );


		// The label text comes from each event's nRewardGold, read after the ids above have been
		// replaced.
		TextTwitterReward.text = evtTwt.nRewardGold.ToString();
		TextFacebookReward.text = evtFB.nRewardGold.ToString();
		TextKakaoReward.text = evtKakao.nRewardGold.ToString();
	}

	public void OnBtnPostFacebook()
	{
		AppValues.EventItem evtItem = m_appData.appValue.GetEventItem( POST_FACEBOOK_EVENT_RES_ID );

		// A missing event or empty strParams means the event is inactive, so an alert is shown
		// instead of sharing.
		if( evtItem == null || evtItem.strParams.Length < 1 )
		{
			SuperView.current.PushPopupAlert( Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null, "확인" );
			return;
		}

		// Kept for OnPostFacebookResult, which rewards this event's number once the share reports
		// success.
		m_curEventItem = evtItem;

		// The share page address is the CDN base plus /fbshare/ and the event number, for example
		// /fbshare/501.html for event 501.
		SocialManager.share().FacebookFeedShare(
			DataManager.shared().appData.appValue.strAppCDNUrl + "/fbshare/" + evtItem.nEventNo + ".html",
			OnPostFacebookResult
		);
	}

	void OnPostFacebookResult( string a_strData, object a_obj )
	{
		// Only an rc of 1 in the returned data counts as success. Any other code grants nothing
		// and stays silent.
		int nRcode = HString.ParsingXml( a_strData, "rc" ).ToAtoi();
		if( nRcode == 1 )
		{
			AppManager.current.EventReward( m_curEventItem.nEventNo, null, false );
			SuperView.current.PushPopupAlert( Language.GetString( "LAUNCHING_EVENT_MESSAGE" ), null, "확인" );
		}
	}

	public void OnBtnPostTwitter()
	{

		AppValues.EventItem evtItem = m_appData.appValue.GetEventItem( POST_TWITTER_EVENT_RES_ID );


		if( evtItem == null || evtItem.strParams.Length < 1 )
		{
			SuperView.current.PushPopupAlert( Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null, "확인" );
			return;
		}

		m_curEventItem = evtItem;

		string strParams = evtItem.strParams;
		// Replaces the [IMAGE_URL] placeholder with the CDN image path for the selected item, for
		// example one ending in /res/img/shareitem/12.png for nResNo 12. The imgurl and text
		// fields are then read from the result.
		strParams = strParams.Replace( "[IMAGE_URL]",m_appData.appValue.strAppCDNUrl + "/res/img/shareitem/"+ SelectedItem.nResNo + ".png" );

		string strImageUrl = HString.ParsingXml( strParams, "imgurl" ).ToString();
		string strText = HString.ParsingXml( strParams, "text" ).ToString();



		// Opens UIPopupPostTwitter. OnPostTwitterResult receives its result.
		SuperView.current.PushPostTwitterPopup( strText, strImageUrl, evtItem, OnPostTwitterResult );
	}

	void OnPostTwitterResult( string a_strData, object a_obj )
	{
		int nRcode = HString.ParsingXml( a_strData, "rc" ).ToAtoi();
		if( nRcode == 1 )
		{
			AppManager.current.EventReward( m_curEventItem.nEventNo, null, false );
			SuperView.current.PushPopupAlert( Language.GetString( "LAUNCHING_EVENT_MESSAGE" ), null, "확인" );
		}
	}

	public void OnBtnFacebookLink()
	{
		AppValues.EventItem evtItem = m_appData.appValue.GetEventItem( LINK_FACEBOOK_EVENT_RES_ID );
		if( evtItem == null || evtItem.strParams.Length < 1 )
		{
			SuperView.current.PushPopupAlert( Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null, "확인" );
			return;
		}


		Application.OpenURL( evtItem.strParams );
		// The reward is requested with the link id right after the URL opens, with no check that
		// the page was visited.
		AppManager.current.EventReward( LINK_FACEBOOK_EVENT_RES_ID, null, false );


		// The 7-second delay shows the message after the app is likely back in front.
		HProcManager.RunOnMainThread( OnFacebookLinkResult, 7.0f  );
	}

	void OnFacebookLinkResult()
	{
		SuperView.current.PushPopupAlert( Language.GetString( "LAUNCHING_EVENT_MESSAGE" ), null, "확인" );
	}

	public void OnBtnKakaoStoryPost()
	{
		AppValues.EventItem evtItem = m_appData.appValue.GetEventItem( POST_KAKAO_STORY_EVENT_RES_ID );
		if( evtItem == null || evtItem.strParams.Length < 1 )
		{
			SuperView.current.PushPopupAlert( Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null, "확인" );
			return;
		}

		m_curEventItem = evtItem;

		string strParams = evtItem.strParams;
		strParams = strParams.Replace( "[IMAGE_URL]",m_appData.appValue.strAppCDNUrl + "/res/img/shareitem/"+ SelectedItem.nResNo + ".png" );

		// The Kakao Story call and the reward request run together, so the reward doesn't depend
		// on the post's outcome.
		NativeManager.CallKakaoStory( strParams );
		AppManager.current.EventReward( evtItem.nEventNo, null, false );

		HProcManager.RunOnMainThread( OnKakaoStoryPostResult, 7.0f  );
	}

	void OnKakaoStoryPostResult()
	{
		SuperView.current.PushPopupAlert( Language.GetString( "LAUNCHING_EVENT_MESSAGE" ), null, "확인" );
	}

}
