using System;
using NativeStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The shop and reward screens and the heroine change, opened where the game opens them, for a
/// new guest in the lobby against the game server stand-in (500 gold at the start, a welcome gift
/// of 200).
/// </summary>
public class ShopTests : GameTest
{
	public ShopTests()
	{
		StartServer();
		Launch();
	}

	private bool ServerHasItem(int a_nItemNo)
	{
		return Array.IndexOf(HString.ParsingXml(ServerUser(), "uis").ToString().Split('`'), a_nItemNo.ToString()) >= 0;
	}

	[Fact]
	public void BuyGold_PaidPurchaseAddsGold_UnpaidChangesNothing()
	{
		EnterLobby();
		UILobby.current.OnGoldBtn();
		UIBuyGoldPopup popup = WaitPopup<UIBuyGoldPopup>();
		StandIn.RunFrames(2);
		Assert.Equal(3, popup.InAppList.childCount);
		Assert.Equal(3, popup.EventList.childCount);

		// the billing stand-in answers unpaid: the loading closes, nothing is bought
		popup.InAppList.GetChild(0).GetComponent<InAppBtnItem>().OnBtnItem();
		StandIn.RunFrames(30);
		Assert.Same(popup, Popup);
		Assert.Equal(500, ServerGold());

		Phone.PayNextPurchase();
		popup.InAppList.GetChild(0).GetComponent<InAppBtnItem>().OnBtnItem();
		AssertAlert("IAB_RESULT_POPUP_MESSAGE", "100");
		Assert.Equal(600, ServerGold());
		PressAlertOK();
		Assert.Equal("600", popup.TextGold.text);
	}

	[Fact]
	public void BuyGold_MovieAdRowRewardsGold()
	{
		EnterLobby();
		UILobby.current.OnGoldBtn();
		UIBuyGoldPopup popup = WaitPopup<UIBuyGoldPopup>();
		StandIn.RunFrames(2);

		// the second event row is the movie ad (type 60); the ad stand-in reports it watched
		popup.EventList.GetChild(1).GetComponent<EventBtnItem>().OnBtnItem();
		AssertAlert("MOVIE_AD_REWARD_MESSAGE", "30");
		Assert.Equal(530, ServerGold());
		PressAlertOK();
		Assert.Equal("530", popup.TextGold.text);
		Assert.Equal(1, AppManager.current.GetMovieAdCountToday());
	}

	[Fact]
	public void Package_BuyWithGold_ThenAlreadyOwned()
	{
		EnterLobby();
		UILobby.current.ShowPackageAdPopup();
		UIPackagePopup popup = WaitPopup<UIPackagePopup>();
		Assert.Equal(2, popup.List.childCount);

		popup.List.GetChild(0).GetComponent<PackageItem>().OnBtnItem();
		AssertAlert("BUY_ITEM_SUCCESS");
		Assert.Equal(0, ServerGold());
		Assert.True(ServerHasItem(61001) && ServerHasItem(31001) && ServerHasItem(32001));
		Assert.True(m_appData.user.HasItem(61001));
		PressAlertOK();

		popup.List.GetChild(0).GetComponent<PackageItem>().OnBtnItem();
		AssertAlert("ALREADY_HAVE_ITEM_POPUP_MESSAGE");
		Assert.Equal(0, ServerGold());
	}

	[Fact]
	public void HeroineChange_IsBoughtForTheHeroineChosen()
	{
		EnterLobby();
		UILobby.current.ChangeChara();
		StandIn.RunFrames(5);
		UISelectHero.current.SetHero(3);
		UISelectHero.current.SelectHero();
		Assert.True(UISelectHero.current.AlertPopup.activeSelf);
		UISelectHero.current.OnBuyPopupResult();
		PressAlertOK("CHANGE_HERO_SUCCESS");
		Assert.True(ServerHasItem(41003));
		Assert.Equal(400, ServerGold());
		Assert.Equal(3, m_appData.game.nHeroIndex);

		// Another heroine never bought asks to be bought in her turn.
		Assert.True(StandIn.RunUntil(() => UILobby.current != null && UISelectHero.current == null, 60));
		UILobby.current.ChangeChara();
		StandIn.RunFrames(5);
		UISelectHero.current.SetHero(2);
		UISelectHero.current.SelectHero();
		Assert.True(UISelectHero.current.AlertPopup.activeSelf);
	}

	[Fact]
	public void Gacha_DrawsUntilGoldRunsOut()
	{
		EnterLobby();
		UILobby.current.OnGachaBtn();
		Assert.True(StandIn.RunUntil(() => SuperView.current.GetCurView() is UIGacha, 60));
		UIGacha gacha = (UIGacha)SuperView.current.GetCurView();
		StandIn.RunFrames(2);
		Assert.Equal(4, gacha.List.childCount);

		// 200 gold a draw: two draws, then not enough gold
		for (int i = 1; i <= 2; i++)
		{
			gacha.OnBtnDraw();
			AssertAlert("BUY_ITEM_SUCCESS");
			Assert.Equal(500 - i * 200, ServerGold());
			PressAlertOK();
		}
		Assert.Equal("100", gacha.TextGold.text);
		int nOwned = 0;
		foreach (int nItemNo in new[] { 31003, 32003, 33003, 34003 })
		{
			if (ServerHasItem(nItemNo))
				nOwned++;
		}
		Assert.InRange(nOwned, 1, 2);

		gacha.OnBtnDraw();
		AssertAlert("BUY_ITEM_101");
		Assert.Equal(100, ServerGold());
		// OK leads to the gold shop
		PressAlertOK();
		WaitPopup<UIBuyGoldPopup>();
	}

	[Fact]
	public void Dice_RollsOnceADay()
	{
		EnterLobby();
		UILobby.current.ShowDiceView();
		UIDice dice = WaitPopup<UIDice>();

		dice.OnBtnRoll();
		WaitPopup<UIPopupAlert>();
		int nGold = ServerGold();
		Assert.InRange(nGold, 510, 560);
		AssertAlert("DICE_REWARD_MESSAGE", (nGold - 500).ToString());
		Assert.Equal(1, DataManager.GetInt("DICE_TODAY_COUNT", 0));
		PressAlertOK();
		Assert.Equal(nGold.ToString(), dice.TextGold.text);

		// the daily limit is 1
		dice.OnBtnRoll();
		AssertAlert("DICE_LIMIT_MESSAGE", "1");
		Assert.Equal(nGold, ServerGold());
	}

	[Fact]
	public void Gift_ClaimOneThenAll()
	{
		EnterLobby();
		UILobby.current.ShowGiftPopup();
		UIGiftPopup popup = WaitPopup<UIGiftPopup>();
		Assert.True(StandIn.RunUntil(() => popup.List.childCount == 2, 300));

		// the welcome gift (200 gold), then the attendance gift (10 gold)
		popup.List.GetChild(0).Find("Recv").GetComponent<Button>().onClick.Invoke();
		Assert.True(StandIn.RunUntil(() => popup.List.childCount == 1, 300));
		Assert.Equal(700, ServerGold());
		Assert.Equal(700, m_appData.user.nUserGold);
		Assert.Equal("200 별를 수령하였습니다", popup.GetComponentInChildren<ToastItemManager>().GetComponentInChildren<Text>().text);

		popup.OnBtnRecvAll();
		Assert.True(StandIn.RunUntil(() => popup.List.childCount == 0 && popup.EmptyText.activeSelf, 300));
		Assert.Equal(710, ServerGold());
		Assert.Equal(0, m_appData.user.nUserGiftCount);
	}

	[Fact]
	public void Coupon_RightCodeRewards_WrongCodeAlerts()
	{
		EnterLobby();
		SuperView.current.PushCouponPopup();
		UIPopupCoupon popup = WaitPopup<UIPopupCoupon>();

		popup.InputCoupon.text = "NOSUCHCODE";
		popup.OnBtnOK();
		AssertAlert("COUPON_FAILED_MESSAGE");
		Assert.Equal(500, ServerGold());
		PressAlertOK();

		popup.InputCoupon.text = "WELCOME2024";
		popup.OnBtnOK();
		AssertAlert("COUPON_SUCCESS_MESSAGE");
		Assert.Equal(800, ServerGold());
		Assert.Equal(800, m_appData.user.nUserGold);
	}

	[Fact]
	public void Mission_AdWatchedInTheShopIsClaimedOnce()
	{
		TakeAttendance(Login());
		UIMissionPopup popup = WaitPopup<UIMissionPopup>();
		// an ad watched, a feed photo, an outfit, the happy ending, the free charge; none is done yet
		Assert.Equal(5, popup.List.childCount);
		popup.OnBtnReward(15002);
		StandIn.RunFrames(30);
		Assert.Same(popup, Popup);
		Assert.Equal(500, ServerGold());
		popup.OnBtnClose();

		// the player watches the gold shop's ad (30 gold), then claims the mission
		UILobby.current.OnGoldBtn();
		UIBuyGoldPopup shop = WaitPopup<UIBuyGoldPopup>();
		StandIn.RunFrames(2);
		shop.EventList.GetChild(1).GetComponent<EventBtnItem>().OnBtnItem();
		PressAlertOK("MOVIE_AD_REWARD_MESSAGE", "30");
		shop.OnBtnClose();
		UILobby.current.ShowMissionPopup();
		popup = WaitPopup<UIMissionPopup>();
		popup.OnBtnReward(15002);
		AssertAlert("EVENT_REWARD_MESSAGE", "50");
		Assert.Equal(580, ServerGold());
		PressAlertOK();
		// a claimed mission leaves the list
		Assert.Equal(4, popup.List.childCount);
		Assert.Equal(580, m_appData.user.nUserGold);
	}

	[Fact]
	public void FadPopup_NotTodayAfterAttendance()
	{
		TakeAttendance(Login(true));

		WaitPopup<UIFADManager>().OnBtnNotToday();
		StandIn.RunFrames(2);
		Assert.IsType<UIMissionPopup>(Popup);
		Assert.True(DataManager.GetBool("FAD_OFF", false));
	}

	[Fact]
	public void QuitAdPopup_StaysOrQuits()
	{
		EnterLobby();
		// back from the lobby to the root view, then once more at the root
		PressBackUntil(() => Popup is UIQuitAdPopup);

		((UIQuitAdPopup)Popup).OnBtnClose();
		StandIn.RunFrames(2);
		Assert.Null(Popup);
		Assert.False(StandIn.QuitRequested);

		SuperView.current.PushQADPopup();
		WaitPopup<UIQuitAdPopup>().OnBtnQuit();
		Assert.True(StandIn.QuitRequested);
	}
}
