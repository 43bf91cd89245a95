using System.IO;
using GameServerStandIn;
using NativeStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// The settings and sharing jobs, opened where the game opens them, for a new guest in the lobby
/// against the game server stand-in: the option popup, the item share popup after a dress is
/// bought, the quit popup at the root and the attendance popup's movie-ad claim.
/// </summary>
public class OptionTests : GameTest
{
	public OptionTests()
	{
		StartServer();
		Launch();
	}

	public override void Dispose()
	{
		StandIn.Log = null;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		base.Dispose();
	}

	[Fact]
	public void Option_VolumeAndPushAreKeptWhenClosed()
	{
		EnterLobby();
		UILobby.current.ShowOption();
		UIPopupOption popup = WaitPopup<UIPopupOption>();
		StandIn.RunFrames(2);
		Assert.Equal(m_appData.user.nUserNo.ToString(), popup.TextUserNo.text);

		popup.BGMBar.value = 0.2f;
		popup.SetBGMVolume();
		Assert.Equal(0.2f, SoundManager.current.BGM.volume);
		popup.SetAlram(false);
		Assert.Same(popup.BtnImages[0], popup.Alrambtns[0].image.sprite);

		popup.OnPopupClosed();
		StandIn.RunFrames(2);
		Assert.Null(Popup);
		Assert.False(DataManager.GetBool("PUSH_ON", true));
		Assert.Equal(0.2f, DataManager.GetFloat("BGM_VOLUME", 0.5f));
		// The server has the push choice too.
		Assert.True(StandIn.RunUntil(() => ServerState.Load(Path.Combine(m_strDir, "state")).GetUser(m_appData.user.nUserNo).nPushYn == 0, 300));
	}

	[Fact]
	public void Option_LogoutResetsDataAndReturnsToLogin()
	{
		EnterLobby();
		UILobby.current.ShowOption();
		WaitPopup<UIPopupOption>().OnBtnLogout();
		PressAlertOK("OPTION_POPUP_LOGOUT");
		PressAlertOK("LOGOUT_SUCCESS");

		Assert.True(StandIn.RunUntil(() => SuperView.current.GetCurView() is UILogin && ((UILogin)SuperView.current.GetCurView()).LoginButtons.activeSelf, 600));
		Assert.Null(UILobby.current);
		Assert.Equal(0, m_appData.user.nUserNo);
		Assert.Equal(string.Empty, m_appData.user.strUserLoginKey);
	}

	[Fact]
	public void Option_RestoreGivesBackAPaidSaveSlot()
	{
		EnterLobby();
		UILobby.current.OnGoldBtn();
		UIBuyGoldPopup shop = WaitPopup<UIBuyGoldPopup>();
		StandIn.RunFrames(2);
		// the third row is the save slot, a non-consumable product
		Phone.PayNextPurchase();
		shop.InAppList.GetChild(2).GetComponent<InAppBtnItem>().OnBtnItem();
		WaitPopup<UIPopupAlert>().OnBtnOK();
		StandIn.RunFrames(2);
		shop.OnBtnClose();
		StandIn.RunFrames(2);

		UILobby.current.ShowOption();
		WaitPopup<UIPopupOption>().OnBtnRestore();
		// the restored product's alert comes over the one the button shows at once
		Assert.True(StandIn.RunUntil(() => Popup is UIPopupAlert && ((UIPopupAlert)Popup).AlertMessage.Contains(Language.GetString("IAB_RESTORED_POPUP_MESSAGE")), 300));
		((UIPopupAlert)Popup).OnBtnOK();
		StandIn.RunFrames(2);
		Assert.Equal("복구 실행 완료", WaitPopup<UIPopupAlert>().AlertMessage);
		((UIPopupAlert)Popup).OnBtnOK();
		StandIn.RunFrames(2);
		Assert.IsType<UIPopupOption>(Popup);
		Assert.True(m_appData.user.HasItem(15001));
		Assert.Equal(500, ServerGold());
	}

	[Fact]
	public void ShareItem_EachShareRewardsOnceADay()
	{
		EnterLobby();
		UILobby.current.BuyDeress(31001);
		WaitPopup<UIPopupAlert>().OnBtnOK();
		Assert.True(StandIn.RunUntil(() => SuperView.current.GetCurView() is UIPopupShareEventItem, 300));
		UIPopupShareEventItem share = (UIPopupShareEventItem)SuperView.current.GetCurView();
		PressAlertOK("BUY_ITEM_SUCCESS");
		Assert.Equal(200, ServerGold());
		Assert.Equal("20", share.TextTwitterReward.text);

		share.OnBtnPostFacebook();
		PressAlertOK("LAUNCHING_EVENT_MESSAGE");
		Assert.Equal(220, ServerGold());

		// the tweet shows the event's text with the item's picture, and posts once it has loaded
		share.OnBtnPostTwitter();
		UIPopupPostTwitter tweet = WaitPopup<UIPopupPostTwitter>();
		Assert.Equal("새 의상을 입은 모습을 공유합니다!", tweet.PostText);
		Assert.True(StandIn.RunUntil(() => tweet.m_imageUpload.sprite != null && tweet.m_imageUpload.sprite.texture != null, 300));
		tweet.OnBtnPostTwitter();
		PressAlertOK("LAUNCHING_EVENT_MESSAGE");
		Assert.Equal(240, ServerGold());

		share.OnBtnKakaoStoryPost();
		PressAlertOK("LAUNCHING_EVENT_MESSAGE");
		Assert.Equal(260, ServerGold());
		Assert.Equal(260, m_appData.user.nUserGold);

		// today's Facebook share is already rewarded
		share.OnBtnPostFacebook();
		PressAlertOK("LAUNCHING_EVENT_MESSAGE");
		Assert.Equal(260, ServerGold());

		share.OnBtnClose();
		Assert.True(StandIn.RunUntil(() => SuperView.current.GetCurView() is UILobby, 60));
	}

	[Fact]
	public void QuitPopup_KakaoLinkRewardsThenQuits()
	{
		EnterLobby();
		// launch settings without the quit ad: back at the root opens the plain quit popup
		m_appData.appValue.bUseQuitPopup = false;
		PressBackUntil(() => Popup is UIPopupQuit);
		UIPopupQuit popup = (UIPopupQuit)Popup;

		popup.OnBtnKakaoLink();
		PressAlertOK("EVENT_REWARD_MESSAGE", "10");
		Assert.Equal(510, ServerGold());
		// once a day
		popup.OnBtnKakaoLink();
		PressAlertOK("EVENT_DAILY_LIMIT_MESSAGE");
		Assert.Equal(510, ServerGold());

		Assert.Same(popup, Popup);
		popup.OnBtnQuit();
		Assert.True(StandIn.QuitRequested);
	}

	[Fact]
	public void Attendance_MovieAdDoublesTheReward_OfflineSaysSoOnce()
	{
		UIAttendancePopup popup = Login();
		StandIn.RunFrames(2);

		StringWriter log = new StringWriter();
		StandIn.Log = log;
		Application.internetReachability = NetworkReachability.NotReachable;
		popup.OnBtnMovieAd();
		StandIn.RunFrames(30);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		StandIn.Log = null;
		Assert.Single(log.ToString().Split('\n'), a_strLine => a_strLine.Contains(Language.GetString("MOVIE_AD_FAILED_MESSAGE").Split('\n')[0]));
		Assert.Same(popup, Popup);

		// the ad stand-in reports the ad watched: day 1's 10 gold come as a gift of 20
		popup.OnBtnMovieAd();
		WaitPopup<UIMissionPopup>();
		Assert.Equal(2, m_appData.user.nUserGiftCount);
		Assert.Contains("<RewardData>20</RewardData>", m_appData.user.strUserGiftItems);
	}

	[Fact]
	public void Attendance_NoAdOrAFailedClaim_LeavesThePopupToTryAgain()
	{
		UIAttendancePopup popup = Login();
		StandIn.RunFrames(2);

		// no ad is ready: after the ad manager's retries the popup is on top again, its cursor blinking
		UnityEngine.Advertisements.Advertisement.isInitialized = false;
		popup.OnBtnMovieAd();
		Assert.True(StandIn.RunUntil(() => Popup == popup, 600), "top: " + Popup);
		Assert.True(popup.Cursor.gameObject.activeSelf);

		// the claim fails offline: the popup says so and the claim can be made again
		Application.internetReachability = NetworkReachability.NotReachable;
		popup.OnBtnReward();
		PressAlertOK("EVENT_NO_REWARD_MESSAGE");
		Assert.Same(popup, Popup);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		TakeAttendance(popup);
	}
}
