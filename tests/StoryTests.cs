using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The story jobs as a new player meets them, against the game server stand-in: a scene played
/// line by line with a choice and its ending, the love-point view, a side story bought with gold
/// and played, and the date view's dress for the chosen heroine. Buttons are pressed by calling
/// the screens' public methods.
/// </summary>
public class StoryTests : IDisposable
{
	private string m_strDir;
	private Server m_server;
	private DataManager.AppData m_appData;
	private string m_strSceneTitle;

	public StoryTests()
	{
		m_strDir = Path.Combine(Path.GetTempPath(), "story-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_strDir);
		StandIn.PersistentDataPath = Path.Combine(m_strDir, "persistent");
		StandIn.Reset();

		m_server = Server.Start(0, Path.Combine(AppContext.BaseDirectory, "data"), Path.Combine(m_strDir, "state"));
		StandIn.GameServerUrl = m_server.Url;

		// A new process's game data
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

	/// <summary>
	/// A new guest plays the prologue (answer 0), picks the first heroine and reaches the lobby.
	/// </summary>
	private void EnterLobby()
	{
		UILogin login = null;
		Assert.True(StandIn.RunUntil(() => SuperView.current != null && SuperView.current.GetCurPopup() is UIPopupDownload, 3000));
		((UIPopupDownload)SuperView.current.GetCurPopup()).OnBtnOK();
		Assert.True(StandIn.RunUntil(() => (login = SuperView.current.GetCurView() as UILogin) != null && login.LoginButtons.activeSelf, 3000));
		login.OnBtnGuestLogin();

		PlayScene(0);
		Assert.True(StandIn.RunUntil(() => UISelectHero.current != null && UIGame.current == null, 300));
		UISelectHero.current.SelectHero();
		PressAlertOK();
		Assert.True(StandIn.RunUntil(() => UILobby.current != null && UIGame.current == null, 300));

		// A new day's attendance reward comes first, then the daily missions.
		Assert.True(StandIn.RunUntil(() => SuperView.current.GetCurPopup() is UIAttendancePopup, 300));
		UIAttendancePopup attendance = (UIAttendancePopup)SuperView.current.GetCurPopup();
		attendance.OnBtnReward();
		Assert.True(StandIn.RunUntil(() => attendance == null, 300));
		((UIMissionPopup)SuperView.current.GetCurPopup()).OnBtnClose();
		StandIn.RunFrames(30);
	}

	private void PressAlertOK()
	{
		UIPopupAlert alert = SuperView.current.GetCurPopup() as UIPopupAlert;
		Assert.NotNull(alert);
		alert.OnBtnOK();
	}

	/// <summary>
	/// Taps through the scene on screen until it ends (it closes, or fades out), taking answer
	/// a_nAnswer at a choice; returns the dialog lines shown, in order, and keeps the scene title.
	/// </summary>
	private List<string> PlayScene(int a_nAnswer)
	{
		UIGame game = null;
		Assert.True(StandIn.RunUntil(() => (game = UIGame.current) != null, 300));
		StandIn.Frame();
		m_strSceneTitle = game.SceneInfo.GetComponent<SceneInfoManager>().TextTitle.text;

		List<string> ltLines = new List<string>();
		for (int nTap = 0; game != null && !game.AlphaAniFadeout.gameObject.activeSelf && nTap < 200; nTap++)
		{
			StandIn.RunFrames(10);
			// Taps reach the scene only while it is the screen on top.
			if (game == null || game.SceneInfo.activeSelf || SuperView.current.GetCurView() != game || SuperView.current.GetCurPopup() != null)
				continue;

			// A line still typing is kept once, in full.
			string strText = game.DialogText.text;
			if (ltLines.Count > 0 && strText.StartsWith(ltLines[ltLines.Count - 1]))
				ltLines[ltLines.Count - 1] = strText;
			else if (strText.Length > 0)
				ltLines.Add(strText);

			if (game.SelectObj.activeSelf)
				game.m_ltAllocSelectItems[a_nAnswer].GetComponent<Button>().onClick.Invoke();
			else
				game.OnNextBtn();
		}
		Assert.True(game == null || game.AlphaAniFadeout.gameObject.activeSelf);
		return ltLines;
	}

	[Fact]
	public void StoryScene_PlaysLineByLine_ChoiceAddsLovePoints_EndingPopupShows()
	{
		EnterLobby();
		Assert.Equal(10, m_appData.game.GetLovePoint(1, false));

		// Scene 2 opens the fan board; scene 3 is the first story scene of the heroine.
		UILobby.current.OnStart();
		Assert.True(StandIn.RunUntil(() => UIThread.current != null, 300));
		UIThread.current.CloseBtn();
		Assert.True(StandIn.RunUntil(() => UIThread.current == null, 300));
		UILobby.current.OnStart();

		List<string> ltLines = PlayScene(0);

		Assert.Equal("1화 - 은하와의 약속", m_strSceneTitle);
		Assert.Equal(new[] {
			"쇼케이스가 끝난 다음 날, 은하에게서 연락이 왔다.",
			"잠깐 시간 돼? 옥상에서 기다릴게.",
			"어제 무대, 솔직하게 말해줘. 어땠어?",
			"...그 말 듣고 싶었어. 고마워.",
			"노을이 지는 옥상에서 우리는 한참 동안 말이 없었다.",
			"앞으로도 내 옆에 있어 줄 거지?" }, ltLines);
		Assert.Equal(20, m_appData.game.GetLovePoint(1, false));
		Assert.Equal(4, m_appData.game.HeroInfos[0].nScene);
		Assert.True(StandIn.RunUntil(() => UIPopupEnding.current != null, 300));
		Assert.Equal("illust1", UIPopupEnding.current.EndingResItem.strResName);

		UIPopupEnding.current.OnBtnClose();
		UILobby.current.ShowLovePointView();
		Assert.True(StandIn.RunUntil(() => UILovePoint.current != null, 300));
		StandIn.RunFrames(2);
		Assert.Equal("20", UILovePoint.current.TextLovePoints[0].text);
		Assert.Equal("0 / 10", UILovePoint.current.TextEndPoints[0].text);
	}

	[Fact]
	public void SideStory_BoughtWithGold_Plays()
	{
		EnterLobby();
		int nGold = m_appData.user.nUserGold;

		UILobby.current.OnHeroBtn();
		Assert.True(StandIn.RunUntil(() => UIHero.current != null, 300));
		StandIn.RunFrames(2);
		// Holding a side story's row previews it
		StoryItem row = new GameObject("SubStory_1").AddComponent<StoryItem>();
		row.OnPointerDown(null);
		Assert.Equal("연습이 끝난 밤, 은하가 털어놓은 이야기", UIHero.current.TextPreview.text);
		Assert.True(UIHero.current.Preview.activeSelf);
		row.OnPointerUp(null);
		Assert.False(UIHero.current.Preview.activeSelf);

		UIHero.current.OnBtnSubStory(0);
		PressAlertOK();

		List<string> ltLines = PlayScene(0);

		Assert.Equal("은하의 비밀 연습실", m_strSceneTitle);
		Assert.True(m_appData.user.HasItem(11001));
		Assert.Equal(nGold - 200, m_appData.user.nUserGold);
		Assert.Equal(new[] {
			"모두가 돌아간 밤, 은하는 혼자 연습실에 남아 있었다.",
			"사실 나, 데뷔 전에 그만두려고 했었어.",
			"그때 붙잡아 준 게 너였어. 이건 우리 둘만의 비밀이야." }, ltLines);

		// The scene fades out back to the side stories; the saved game is the main story again.
		Assert.True(StandIn.RunUntil(() => UIGame.current == null, 300));
		Assert.Same(UIHero.current, SuperView.current.GetCurView());
		Assert.Null(m_appData.game.subStoryItem);
	}

	[Fact]
	public void DateView_SellsAndDressesTheChosenHeroine()
	{
		EnterLobby();
		int nGold = m_appData.user.nUserGold;

		UILobby.current.OnDateBtn();
		Assert.True(StandIn.RunUntil(() => UIDate.current != null, 300));
		StandIn.RunFrames(2);
		UIDate.current.SetHero(1);
		UIDate.current.BuyDeress();
		PressAlertOK();
		Assert.True(StandIn.RunUntil(() => m_appData.user.nUserGold != nGold, 300));

		// The second heroine's own first dress (30000 + hero * 1000 + 1, as the shop rows number it)
		Assert.True(m_appData.user.HasItem(32001));
		Assert.Equal(nGold - 300, m_appData.user.nUserGold);
		Assert.Equal(32001, m_appData.game.HeroInfos[1].nHeroclothe);
	}
}
