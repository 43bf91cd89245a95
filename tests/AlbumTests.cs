using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The album, the promotion popup and the story skip as a new player meets them, against the game
/// server stand-in. Buttons are pressed by calling the screens' public methods, as the lobby's
/// buttons do in the scene.
/// </summary>
public class AlbumTests : GameTest
{
	public AlbumTests()
	{
		StartServer();
		Launch();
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
		EnterLobbyThroughPrologue(1);
		UnlockIllust(60001);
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
		EnterLobbyThroughPrologue(1);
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
	public void Album_PlayerPage_ExtraPictureOpensOnceTheFourHappyEndingsAreOwned()
	{
		EnterLobbyThroughPrologue(1);
		UIAlbum album = OpenAlbum();
		album.Selecthero(5);
		Assert.False(album.CGBtns[7].enabled);
		Assert.Same(album.AlbumSumnailLock[25], album.CGBtns[7].image.sprite);

		UnlockIllust(60003);
		UnlockIllust(60006);
		UnlockIllust(60009);
		UnlockIllust(60012);
		album.Selecthero(1);
		album.Selecthero(5);
		Assert.True(album.CGBtns[7].enabled);
		Assert.NotSame(album.AlbumSumnailLock[25], album.CGBtns[7].image.sprite);
	}

	[Fact]
	public void Album_SideStory_RefusedBeforeHappyEnding_ThenBoughtAndPlayed()
	{
		EnterLobbyThroughPrologue(1);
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
		List<string> ltLines = PlayScene();

		Assert.True(m_appData.user.HasItem(11001));
		Assert.Equal(nGold - 200, m_appData.user.nUserGold);
		Assert.Equal("모두가 돌아간 밤, 은하는 혼자 연습실에 남아 있었다.", ltLines[0]);
		Assert.True(StandIn.RunUntil(() => UIGame.current == null, 300));
		Assert.Same(album, SuperView.current.GetCurView());
	}

	[Fact]
	public void Album_ReplaysAPlayedScene_WithoutChangingTheStory()
	{
		EnterLobbyThroughPrologue(1);
		StartFirstScene();
		List<string> ltPlayed = PlayScene();
		Assert.True(StandIn.RunUntil(() => UIPopupEnding.current != null, 300));
		UIPopupEnding.current.OnBtnClose();
		int nLovePoint = m_appData.game.GetLovePoint(1, false);

		UIAlbum album = OpenAlbum();
		album.ShowStory(3);
		// The saved answer is taken without asking and its reply shows; the ending follows the replay's own love points.
		Assert.Equal(new[] { ltPlayed[0], ltPlayed[1], ltPlayed[3], ltPlayed[4] }, PlayScene().GetRange(0, 4));
		Assert.True(StandIn.RunUntil(() => UIGame.current == null, 300));
		Assert.Same(album, SuperView.current.GetCurView());
		Assert.Equal(nLovePoint, m_appData.game.GetLovePoint(1, false));
		Assert.Equal(4, m_appData.game.HeroInfos[0].nScene);
		Assert.False(m_appData.game.isReplay);
	}

	[Fact]
	public void PromotionPopup_EventReward_LimitRecordedForThisUserClosesItNextTime()
	{
		EnterLobbyThroughPrologue(1);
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
		EnterLobbyThroughPrologue(2);
		StartFirstScene();

		PlayScene("노을이 지는 옥상에서");
		// The line is read to its end first: the line skipped to is typed all the same.
		StandIn.RunFrames(60);
		UIGame.current.OnSkipBtn();
		StandIn.RunFrames(60);
		// Her saved love points (0) are below the happy point (10): the bad ending's line, as tapping would reach.
		Assert.Equal("오늘 얘기 들어줘서 고마워. 내일 봐.", UIGame.current.DialogText.text);
	}
}
