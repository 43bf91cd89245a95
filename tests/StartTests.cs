using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The start as a player meets it: the host's scene, the settings and content from the server
/// stand-in, the guest login, the prologue and heroine choice, the lobby; a second start logs in
/// by itself; with no server the game's own network alert shows, and its OK quits.
/// </summary>
public class StartTests : GameTest
{
	private static HView TopScreen()
	{
		HView popup = SuperView.current == null ? null : SuperView.current.GetCurPopup();
		return popup != null ? popup : SuperView.current == null ? null : SuperView.current.GetCurView();
	}

	[Fact]
	public void NewGuest_PlaysPrologue_PicksHeroine_ReachesLobby_ThenAutoLogsIn()
	{
		StartServer();
		Launch();

		// First start: the resources are downloaded after asking
		Assert.True(StandIn.RunUntil(() => TopScreen() is UIPopupDownload, 3000));
		((UIPopupDownload)TopScreen()).OnBtnOK();
		UILogin login = null;
		Assert.True(StandIn.RunUntil(() => (login = TopScreen() as UILogin) != null && login.LoginButtons.activeSelf, 3000));
		Assert.True(ResManager.shared().HeroInfoItems.Length > 0);
		login.OnBtnGuestLogin();

		// The prologue, tapped through, answer 0 at a choice
		UIGame game = null;
		Assert.True(StandIn.RunUntil(() => (game = UIGame.current) != null, 300));
		for (int nTap = 0; UISelectHero.current == null && nTap < 300; nTap++)
		{
			StandIn.RunFrames(10);
			if (game == null || TopScreen() != game || game.SceneInfo.activeSelf)
				continue;
			if (game.SelectObj.activeSelf)
				game.m_ltAllocSelectItems[0].GetComponent<Button>().onClick.Invoke();
			else
				game.OnNextBtn();
		}
		Assert.NotNull(UISelectHero.current);
		UISelectHero.current.SelectHero();
		((UIPopupAlert)TopScreen()).OnBtnOK();

		DataManager.AppData appData = DataManager.shared().appData;
		Assert.True(StandIn.RunUntil(() => UILobby.current != null && UIMain.current != null, 300));
		StandIn.RunFrames(5);
		int nUserNo = appData.user.nUserNo;
		Assert.True(nUserNo > 0);
		Assert.True(appData.user.nUserGold > 0);
		Assert.Equal(appData.user.nUserGold.ToString(), UILobby.current.topbarManager.GoldText.text);
		Assert.True(appData.game.bHeroSelected);

		// Second start: the same user, logged in by itself, straight to the lobby
		Launch();
		Assert.True(StandIn.RunUntil(() => UILobby.current != null, 3000));
		Assert.Null(UIGame.current);
		Assert.Equal(nUserNo, DataManager.shared().appData.user.nUserNo);
		Assert.NotNull(UIMain.current);
	}

	[Fact]
	public void ServerDown_NetworkAlertOKQuits_NextStartGoesOn()
	{
		StartServer();
		m_server.Stop();
		m_server = null;
		Launch();

		Assert.True(StandIn.RunUntil(() => TopScreen() is UIPopupAlert, 3000));
		Assert.Equal(Language.GetString("CHECK_INTERNET"), ((UIPopupAlert)TopScreen()).AlertMessage);
		Assert.IsType<UILogin>(SuperView.current.GetCurView());

		// OK quits, as the download popup's cancel does; with the server back the next start goes on.
		((UIPopupAlert)TopScreen()).OnBtnOK();
		Assert.True(StandIn.QuitRequested);
		StartServer();
		Launch();
		WaitLogin();
	}
}
