using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The album, the promotion popup and the story skip as a new player meets them, against the game
/// server stand-in. Buttons are pressed by calling the screens' public methods, as the lobby's
/// buttons do in the scene.
/// </summary>
public class AlbumTests : IDisposable
{
	private string m_strDir;
	private Server m_server;
	private DataManager.AppData m_appData;

	public AlbumTests()
	{
		m_strDir = Path.Combine(Path.GetTempPath(), "album-" + Guid.NewGuid().ToString("N"));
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
	/// A new guest plays the prologue, picks heroine a_nHero and reaches the lobby.
	/// </summary>
	private void EnterLobby(int a_nHero)
	{
		UILogin login = null;
		Assert.True(StandIn.RunUntil(() => SuperView.current != null && SuperView.current.GetCurPopup() is UIPopupDownload, 3000));
		((UIPopupDownload)SuperView.current.GetCurPopup()).OnBtnOK();
		Assert.True(StandIn.RunUntil(() => (login = SuperView.current.GetCurView() as UILogin) != null && login.LoginButtons.activeSelf, 3000));
		login.OnBtnGuestLogin();

		PlayScene(null);
		Assert.True(StandIn.RunUntil(() => UISelectHero.current != null && UIGame.current == null, 300));
		UISelectHero.current.SetHero(a_nHero);
		UISelectHero.current.SelectHero();
		PressAlertOK();
		Assert.True(StandIn.RunUntil(() => UILobby.current != null && UIGame.current == null, 300));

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
	/// Taps through the scene on screen (answer 0 at a choice) until it ends, or until a line
	/// starting with a_strStop is shown; returns the lines shown.
	/// </summary>
	private List<string> PlayScene(string a_strStop)
	{
		UIGame game = null;
		Assert.True(StandIn.RunUntil(() => (game = UIGame.current) != null, 300));
		List<string> ltLines = new List<string>();
		for (int nTap = 0; game != null && !game.AlphaAniFadeout.gameObject.activeSelf && nTap < 200; nTap++)
		{
			StandIn.RunFrames(10);
			if (game == null || game.SceneInfo.activeSelf || SuperView.current.GetCurView() != game || SuperView.current.GetCurPopup() != null)
				continue;

			string strText = game.DialogText.text;
			if (ltLines.Count > 0 && strText.StartsWith(ltLines[ltLines.Count - 1]))
				ltLines[ltLines.Count - 1] = strText;
			else if (strText.Length > 0)
				ltLines.Add(strText);

			if (a_strStop != null && strText.StartsWith(a_strStop))
				return ltLines;
			if (game.SelectObj.activeSelf)
				game.m_ltAllocSelectItems[0].GetComponent<Button>().onClick.Invoke();
			else
				game.OnNextBtn();
		}
		return ltLines;
	}

	/// <summary>
	/// The lobby's start button: scene 2 opens the fan board, scene 3 is the heroine's first story scene.
	/// </summary>
	private void StartFirstScene()
	{
		UILobby.current.OnStart();
		Assert.True(StandIn.RunUntil(() => UIThread.current != null, 300));
		UIThread.current.CloseBtn();
		Assert.True(StandIn.RunUntil(() => UIThread.current == null, 300));
		UILobby.current.OnStart();
	}

	/// <summary>
	/// The game's own unlock of an illustration (as a scene does when it shows one), kept by the server.
	/// </summary>
	private void UnlockIllust(int a_nResNo)
	{
		AppManager.current.AddIllust(a_nResNo);
		StandIn.RunFrames(30);
		Assert.True(m_appData.user.HasItem(a_nResNo));
	}

	private UIAlbum OpenAlbum()
	{
		SuperView.current.PushAlbumView();
		Assert.True(StandIn.RunUntil(() => SuperView.current.GetCurView() is UIAlbum, 60));
		StandIn.RunFrames(2);
		return UIAlbum.current;
	}

	[Fact]
	public void Album_OwnedIllustrationsOpen_SecondGroupShowsItsWName()
	{
		EnterLobby(1);
		UnlockIllust(10001);
		UnlockIllust(10013);
		UIAlbum album = OpenAlbum();
		album.Selecthero(1);

		// Slot 0 is the third illustration (not owned), slot 1 the first, slot 3 the second group's first.
		Assert.False(album.CGBtns[0].enabled);
		Assert.True(album.CGBtns[1].enabled);
		album.CGBtns[1].onClick.Invoke();
		Assert.True(StandIn.RunUntil(() => UIPopupEnding.current != null, 60));
		Assert.Equal("illust1", UIPopupEnding.current.EndingResItem.strResName);
		UIPopupEnding.current.OnBtnClose();
		Assert.True(StandIn.RunUntil(() => UIPopupEnding.current == null, 60));

		Assert.True(album.CGBtns[3].enabled);
		album.CGBtns[3].onClick.Invoke();
		Assert.True(StandIn.RunUntil(() => UIPopupEnding.current != null, 60));
		Assert.Equal("w-illust1", UIPopupEnding.current.EndingResItem.strResName);
		Assert.Equal(1, UIPopupEnding.current.EndingResItem.nIllustType);
		// The res-info item that the story screens share keeps its own name and type.
		Assert.Equal("m-illust1", ResManager.shared().IllustItems[12].strResName);
		Assert.Equal(0, ResManager.shared().IllustItems[12].nIllustType);
	}

	[Fact]
	public void Album_PlayerPage_CleansOneNameFieldAtATime_ThenSaves()
	{
		EnterLobby(1);
		UIAlbum album = OpenAlbum();
		album.Selecthero(5);
		Assert.True(album.NameField.gameObject.activeSelf);

		album.NameField.text = "민 준!";
		album.LastNameField.text = "김*";
		album.OnChangeName();
		Assert.Equal("민준", album.NameField.text);
		Assert.Equal("김*", album.LastNameField.text);
		Assert.NotEqual("민준", m_appData.game.strPlayerName);

		album.OnChangeName();
		album.OnChangeName();
		Assert.Equal("김민준", album.Name.text);
		Assert.Equal("민준", m_appData.game.strPlayerName);
		Assert.Equal("김", m_appData.game.strPlayerLastName);
	}

	[Fact]
	public void Album_SideStory_RefusedBeforeHappyEnding_ThenBoughtAndPlayed()
	{
		EnterLobby(1);
		int nGold = m_appData.user.nUserGold;
		UIAlbum album = OpenAlbum();
		album.Selecthero(1);

		album.OnBtnSubStory(0);
		Assert.True(album.PopupSubStoryBtns[1].activeSelf);
		album.OnBtnSubstoryBuy();
		Assert.Contains("해피엔딩", ((UIPopupAlert)SuperView.current.GetCurPopup()).AlertMessage);
		PressAlertOK();
		Assert.False(album.PopupSubStory.activeSelf);
		Assert.False(m_appData.user.HasItem(11001));

		// The heroine's happy ending (item 60003 for the first one) opens the purchase.
		UnlockIllust(60003);
		album.OnBtnSubStory(0);
		album.OnBtnSubstoryBuy();
		PressAlertOK();
		List<string> ltLines = PlayScene(null);

		Assert.True(m_appData.user.HasItem(11001));
		Assert.Equal(nGold - 200, m_appData.user.nUserGold);
		Assert.Equal("모두가 돌아간 밤, 은하는 혼자 연습실에 남아 있었다.", ltLines[0]);
		Assert.True(StandIn.RunUntil(() => UIGame.current == null, 300));
		Assert.Same(album, SuperView.current.GetCurView());
	}

	[Fact]
	public void Album_ReplaysAPlayedScene_WithoutChangingTheStory()
	{
		EnterLobby(1);
		StartFirstScene();
		List<string> ltPlayed = PlayScene(null);
		Assert.True(StandIn.RunUntil(() => UIPopupEnding.current != null, 300));
		UIPopupEnding.current.OnBtnClose();
		int nLovePoint = m_appData.game.GetLovePoint(1, false);

		UIAlbum album = OpenAlbum();
		album.ShowStory(3);
		// The saved answer is taken without asking and its reply shows; the ending follows the replay's own love points.
		Assert.Equal(new[] { ltPlayed[0], ltPlayed[1], ltPlayed[3], ltPlayed[4] }, PlayScene(null).GetRange(0, 4));
		Assert.True(StandIn.RunUntil(() => UIGame.current == null, 300));
		Assert.Same(album, SuperView.current.GetCurView());
		Assert.Equal(nLovePoint, m_appData.game.GetLovePoint(1, false));
		Assert.Equal(4, m_appData.game.HeroInfos[0].nScene);
		Assert.False(m_appData.game.isReplay);
	}

	[Fact]
	public void PromotionPopup_EventReward_LimitRecordedForThisUserClosesItNextTime()
	{
		EnterLobby(1);
		int nGold = m_appData.user.nUserGold;
		SuperView.current.PushPromotionPopup(2);
		StandIn.RunFrames(2);
		UIPromotionPopup popup = SuperView.current.GetCurPopup() as UIPromotionPopup;
		Assert.NotNull(popup);

		// Share on Twitter, then the event's reward
		popup.OnBtnBuy();
		StandIn.RunFrames(2);
		((UIPopupPostTwitter)SuperView.current.GetCurPopup()).OnBtnPostTwitter();
		Assert.True(StandIn.RunUntil(() => m_appData.user.nUserGold == nGold + 20, 300));
		string strKey = "EVENT_REWARD_STATUS_" + m_appData.user.nUserNo + "_2_3025_" + DateTime.Now.ToString("yyyyMMdd");
		Assert.Equal(1, DataManager.GetInt(strKey));

		// Today's limit is reached: the popup closes itself, whether asked by number or at random.
		SuperView.current.PopPopupAll();
		SuperView.current.PushPromotionPopup(2);
		StandIn.RunFrames(5);
		Assert.False(SuperView.current.GetCurPopup() is UIPromotionPopup);
		SuperView.current.PushPromotionPopup();
		StandIn.RunFrames(5);
		Assert.False(SuperView.current.GetCurPopup() is UIPromotionPopup);
	}

	[Fact]
	public void StorySkip_AtEndingCheck_TakesTheMatchedRowsEndingLine()
	{
		// The second heroine's ending row is the table's third: the row the skip matched is read.
		EnterLobby(2);
		StartFirstScene();

		PlayScene("노을이 지는 옥상에서");
		UIGame.current.OnSkipBtn();
		StandIn.RunFrames(60);
		// Her saved love points (0) are below the happy point (10): the bad ending's line, as tapping would reach.
		Assert.Equal("오늘 얘기 들어줘서 고마워. 내일 봐.", UIGame.current.DialogText.text);
	}
}
