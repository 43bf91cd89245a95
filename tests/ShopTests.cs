using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using GameServerStandIn;
using NativeStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The shop and reward screens, opened where the game opens them, for a new guest in the lobby
/// against the game server stand-in (500 gold at the start, a welcome gift of 200).
/// </summary>
public class ShopTests : IDisposable
{
	private string m_strDir;
	private Server m_server;
	private DataManager.AppData m_appData;

	public ShopTests()
	{
		m_strDir = Path.Combine(Path.GetTempPath(), "shop-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_strDir);
		StandIn.PersistentDataPath = Path.Combine(m_strDir, "persistent");
		StandIn.Reset();

		m_server = Server.Start(0, Path.Combine(AppContext.BaseDirectory, "data"), Path.Combine(m_strDir, "state"));
		StandIn.GameServerUrl = m_server.Url;

		// A new process's game data: fresh settings, and no launch reported yet.
		typeof(ServerData).GetField("m_bAppLaunched", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		DataManager.shared().appData = new DataManager.AppData();
		m_appData = DataManager.shared().appData;

		GameHost.Scene.Build();
	}

	public void Dispose()
	{
		StandIn.Reset();
		m_server.Stop();
		try { Directory.Delete(m_strDir, true); } catch (IOException) { }
	}

	private HPopup Popup { get { return SuperView.current == null ? null : SuperView.current.GetCurPopup(); } }

	private T WaitPopup<T>() where T : HPopup
	{
		Assert.True(StandIn.RunUntil(() => Popup is T, 600), "no " + typeof(T).Name + ", top: " + Popup);
		return (T)Popup;
	}

	private void AssertAlert(string a_strKey, string a_strAmount = null)
	{
		string strMessage = Language.GetString(a_strKey);
		if (a_strAmount != null)
			strMessage = strMessage.Replace("[AMOUNT]", a_strAmount).Replace("[GOLD]", a_strAmount);
		Assert.Contains(strMessage, WaitPopup<UIPopupAlert>().AlertMessage);
	}

	private void CloseAlert()
	{
		WaitPopup<UIPopupAlert>().OnBtnOK();
		StandIn.RunFrames(2);
	}

	/// <summary>
	/// The user as the server has it.
	/// </summary>
	private string ServerUser()
	{
		using (HttpClient client = new HttpClient())
			return client.GetStringAsync(m_server.Url + "/game/api.php?f=getUserInfo&uno=" + m_appData.user.nUserNo).Result;
	}

	private int ServerGold()
	{
		return HString.ParsingXml(ServerUser(), "ug").ToAtoi();
	}

	private bool ServerHasItem(int a_nItemNo)
	{
		return Array.IndexOf(HString.ParsingXml(ServerUser(), "uis").ToString().Split('`'), a_nItemNo.ToString()) >= 0;
	}

	/// <summary>
	/// A new guest who has picked a hero: settings and content, the guest login, the lobby with the
	/// mission popup under the first attendance, whose reward is taken (it becomes a gift).
	/// a_bUseFad stands for launch settings that turn the house ad on.
	/// </summary>
	private void EnterLobby(bool a_bUseFad = false)
	{
		UILogin login = null;
		Assert.True(StandIn.RunUntil(() => {
			if (Popup is UIPopupDownload)
				((UIPopupDownload)Popup).OnBtnOK();
			login = SuperView.current == null ? null : SuperView.current.GetCurView() as UILogin;
			return login != null && login.LoginButtons.activeSelf;
		}, 3000));
		m_appData.appValue.bUseFad = a_bUseFad;
		m_appData.game.bHeroSelected = true;
		login.OnBtnGuestLogin();

		WaitPopup<UIAttendancePopup>().OnBtnReward();
		Assert.True(StandIn.RunUntil(() => !(Popup is UIAttendancePopup), 600));
		Assert.Equal(500, m_appData.user.nUserGold);
	}

	private void CloseMissionPopup()
	{
		WaitPopup<UIMissionPopup>().OnBtnClose();
		StandIn.RunFrames(2);
		Assert.Null(Popup);
	}

	[Fact]
	public void BuyGold_PaidPurchaseAddsGold_UnpaidChangesNothing()
	{
		EnterLobby();
		CloseMissionPopup();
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
		CloseAlert();
		Assert.Equal("600", popup.TextGold.text);
	}

	[Fact]
	public void BuyGold_MovieAdRowRewardsGold()
	{
		EnterLobby();
		CloseMissionPopup();
		UILobby.current.OnGoldBtn();
		UIBuyGoldPopup popup = WaitPopup<UIBuyGoldPopup>();
		StandIn.RunFrames(2);

		// the second event row is the movie ad (type 60); the ad stand-in reports it watched
		popup.EventList.GetChild(1).GetComponent<EventBtnItem>().OnBtnItem();
		AssertAlert("MOVIE_AD_REWARD_MESSAGE", "30");
		Assert.Equal(530, ServerGold());
		CloseAlert();
		Assert.Equal("530", popup.TextGold.text);
		Assert.Equal(1, AppManager.current.GetMovieAdCountToday());
	}

	[Fact]
	public void Package_BuyWithGold_ThenAlreadyOwned()
	{
		EnterLobby();
		CloseMissionPopup();
		UILobby.current.ShowPackageAdPopup();
		UIPackagePopup popup = WaitPopup<UIPackagePopup>();
		Assert.Equal(2, popup.List.childCount);

		popup.List.GetChild(0).GetComponent<PackageItem>().OnBtnItem();
		AssertAlert("BUY_ITEM_SUCCESS");
		Assert.Equal(0, ServerGold());
		Assert.True(ServerHasItem(61001) && ServerHasItem(31001) && ServerHasItem(32001));
		Assert.True(m_appData.user.HasItem(61001));
		CloseAlert();

		popup.List.GetChild(0).GetComponent<PackageItem>().OnBtnItem();
		AssertAlert("ALREADY_HAVE_ITEM_POPUP_MESSAGE");
		Assert.Equal(0, ServerGold());
	}

	[Fact]
	public void Gacha_DrawsUntilGoldRunsOut()
	{
		EnterLobby();
		CloseMissionPopup();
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
			CloseAlert();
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
		CloseAlert();
		WaitPopup<UIBuyGoldPopup>();
	}

	[Fact]
	public void Dice_RollsOnceADay()
	{
		EnterLobby();
		CloseMissionPopup();
		UILobby.current.ShowDiceView();
		UIDice dice = WaitPopup<UIDice>();

		dice.OnBtnRoll();
		WaitPopup<UIPopupAlert>();
		int nGold = ServerGold();
		Assert.InRange(nGold, 510, 560);
		AssertAlert("DICE_REWARD_MESSAGE", (nGold - 500).ToString());
		Assert.Equal(1, DataManager.GetInt("DICE_TODAY_COUNT", 0));
		CloseAlert();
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
		CloseMissionPopup();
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
		CloseMissionPopup();
		SuperView.current.PushCouponPopup();
		UIPopupCoupon popup = WaitPopup<UIPopupCoupon>();

		popup.InputCoupon.text = "NOSUCHCODE";
		popup.OnBtnOK();
		AssertAlert("COUPON_FAILED_MESSAGE");
		Assert.Equal(500, ServerGold());
		CloseAlert();

		popup.InputCoupon.text = "WELCOME2024";
		popup.OnBtnOK();
		AssertAlert("COUPON_SUCCESS_MESSAGE");
		Assert.Equal(800, ServerGold());
		Assert.Equal(800, m_appData.user.nUserGold);
	}

	[Fact]
	public void Mission_FinishedMissionIsClaimedOnce()
	{
		EnterLobby();
		UIMissionPopup popup = WaitPopup<UIMissionPopup>();
		// "first story" (5001) and "use the free charge" (15001); neither is done yet
		Assert.Equal(2, popup.List.childCount);
		popup.OnBtnReward(15001);
		StandIn.RunFrames(30);
		Assert.Same(popup, Popup);
		Assert.Equal(500, ServerGold());

		// the free charge counts the mission, as AppManager does after a free charge
		m_appData.user.PlusMissionCount(UserData.MISSION_FREE_CHARGE);
		popup.OnBtnClose();
		UILobby.current.ShowMissionPopup();
		popup = WaitPopup<UIMissionPopup>();
		popup.OnBtnReward(15001);
		AssertAlert("EVENT_REWARD_MESSAGE", "50");
		Assert.Equal(550, ServerGold());
		CloseAlert();
		// a claimed mission leaves the list
		Assert.Equal(1, popup.List.childCount);
		Assert.Equal(550, m_appData.user.nUserGold);
	}

	[Fact]
	public void FadPopup_NotTodayAfterAttendance()
	{
		EnterLobby(true);

		WaitPopup<UIFADManager>().OnBtnNotToday();
		StandIn.RunFrames(2);
		Assert.IsType<UIMissionPopup>(Popup);
		Assert.True(DataManager.GetBool("FAD_OFF", false));
	}

	[Fact]
	public void QuitAdPopup_StaysOrQuits()
	{
		EnterLobby();
		CloseMissionPopup();
		// back from the lobby to the root view, then once more at the root
		Assert.True(StandIn.RunUntil(() => {
			StandIn.KeysDown.Clear();
			if (StandIn.frameCount % 10 == 0)
				StandIn.KeysDown.Add(KeyCode.Escape);
			return Popup is UIQuitAdPopup;
		}, 300));
		StandIn.KeysDown.Clear();

		((UIQuitAdPopup)Popup).OnBtnClose();
		StandIn.RunFrames(2);
		Assert.Null(Popup);
		Assert.False(StandIn.QuitRequested);

		SuperView.current.PushQADPopup();
		WaitPopup<UIQuitAdPopup>().OnBtnQuit();
		Assert.True(StandIn.QuitRequested);
	}
}
