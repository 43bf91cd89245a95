using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The story jobs as a new player meets them, against the game server stand-in: the prologue's
/// chat view, a message a tap or an auto-play step; its choice reached by quick taps; a scene
/// played line by line with a choice, its backlog and its ending, the love-point view, a side story
/// bought with gold and played, the date view's dress for the chosen heroine and the date its dress
/// opens. Buttons are pressed by calling the screens' public methods.
/// </summary>
public class StoryTests : GameTest
{
	public StoryTests()
	{
		StartServer();
		Launch();
	}

	/// <summary>
	/// A new guest taps through the prologue up to its chat view; the prologue's scene is returned.
	/// </summary>
	UIGame ReachPrologueChat()
	{
		WaitLogin().OnBtnGuestLogin();
		PlayScene("숙소로 돌아온 밤");
		UIGame game = UIGame.current;
		// The narration before the chat is finished and tapped past.
		for (int nTap = 0; nTap < 3 && !game.KatalkObj.activeSelf; nTap++)
		{
			game.OnNextBtn();
			StandIn.RunFrames(10);
		}
		return game;
	}

	[Fact]
	public void PrologueChat_ShowsOneMessagePerTap_InOrder()
	{
		UIGame game = ReachPrologueChat();
		IdoleTalkManager talk = game.KatalkObj.GetComponent<IdoleTalkManager>();

		// Lines 7 to 16 are the chat's messages 0 to 9: each tap shows the next one and the next line.
		for (int i = 0; i < 10; i++)
		{
			Assert.True(game.KatalkObj.activeSelf);
			Assert.Equal(7 + i, game.CurLineNum);
			Assert.Equal(Enumerable.Range(0, i + 1), Enumerable.Range(0, talk.Talkmsgs.Length).Where(n => talk.Talkmsgs[n].activeSelf));
			game.OnNextBtn();
			StandIn.RunFrames(10);
		}
		Assert.False(game.KatalkObj.activeSelf);
		Assert.Equal(17, game.CurLineNum);
	}

	[Fact]
	public void PrologueChat_AutoPlay_ShowsTheMessageOfEachLine()
	{
		UIGame game = ReachPrologueChat();
		IdoleTalkManager talk = game.KatalkObj.GetComponent<IdoleTalkManager>();

		game.OnBtnAutoPlay();
		Assert.True(StandIn.RunUntil(() => game.CurLineNum == 12, 600));
		Assert.Equal(Enumerable.Range(0, 6), Enumerable.Range(0, talk.Talkmsgs.Length).Where(n => talk.Talkmsgs[n].activeSelf));
	}

	[Fact]
	public void PrologueChoice_ReachedWhileTheLineBeforeIsTyping_ShowsItsOwnText()
	{
		WaitLogin().OnBtnGuestLogin();
		PlayScene("아직");
		UIGame game = UIGame.current;
		// Tapped on quickly: the text completes, then the choice comes while that line's typing still runs.
		for (int nTap = 0; nTap < 3; nTap++)
			game.OnNextBtn();
		StandIn.RunFrames(30);

		Assert.True(game.SelectObj.activeSelf);
		Assert.Equal("하나만 물어봐도 돼? 내일 누구 무대가 제일 기대돼?", game.DialogText.text);
	}

	[Fact]
	public void PrologueName_WithASignIsRefused_EmptyLastNameTakesTheDefault()
	{
		WaitLogin().OnBtnGuestLogin();
		PlayScene("숙소로 돌아온 밤");
		UIGame game = UIGame.current;
		Assert.True(game.NamePopup.activeSelf);

		game.NameBox.text = "민준!";
		game.SetName();
		PressAlertOK("NAME_POPUP_INVALID_MESSAGE");
		Assert.True(game.NamePopup.activeSelf);

		game.NameBox.text = "민준";
		game.LastNameBox.text = string.Empty;
		game.SetName();
		Assert.False(game.NamePopup.activeSelf);
		Assert.Equal("민준", m_appData.game.strPlayerName);
		Assert.Equal(Language.GetString("HEROIN_DEFAULT_LAST_NAME"), m_appData.game.strPlayerLastName);
	}

	[Fact]
	public void StoryScene_PlaysLineByLine_ChoiceAddsLovePoints_EndingPopupShows()
	{
		EnterLobbyThroughPrologue(1);
		Assert.Equal(10, m_appData.game.GetLovePoint(1, false));

		// Scene 2 opens the fan board; scene 3 is the first story scene of the heroine.
		UILobby.current.OnStart();
		Assert.True(StandIn.RunUntil(() => UIThread.current != null, 300));
		UIThread.current.CloseBtn();
		Assert.True(StandIn.RunUntil(() => UIThread.current == null, 300));
		UILobby.current.OnStart();

		List<string> ltLines = PlayScene("앞으로도");
		string[] strShown = {
			"쇼케이스가 끝난 다음 날, 은하에게서 연락이 왔다.",
			"잠깐 시간 돼? 옥상에서 기다릴게.",
			"어제 무대, 솔직하게 말해줘. 어땠어?",
			"...그 말 듣고 싶었어. 고마워.",
			"노을이 지는 옥상에서 우리는 한참 동안 말이 없었다.",
			"앞으로도 내 옆에 있어 줄 거지?" };
		// At the last line the backlog lists every line shown, along the choice and the jumps.
		UIGame.current.ShowBacklog();
		StandIn.RunFrames(30);
		Transform backlog = UIGame.current.GetComponentInChildren<Canvas>().transform.Find("BacklogPopup(Clone)/Scroll View");
		Assert.Equal(strShown, backlog.GetChild(0).GetChild(0).GetComponentsInChildren<Text>().Where(t => t.name == "Message").Select(t => t.text));
		ltLines.RemoveAt(ltLines.Count - 1);
		ltLines.AddRange(PlayScene());

		Assert.Equal("1화 - 은하와의 약속", m_strSceneTitle);
		Assert.Equal(strShown, ltLines);
		Assert.Equal(20, m_appData.game.GetLovePoint(1, false));
		Assert.Equal(4, m_appData.game.HeroInfos[0].nScene);
		Assert.True(StandIn.RunUntil(() => UIPopupEnding.current != null, 300));
		Assert.Equal("illust1", UIPopupEnding.current.EndingResItem.strResName);

		UIPopupEnding.current.OnBtnClose();
		UILobby.current.ShowLovePointView();
		UILovePoint lovePoint = null;
		Assert.True(StandIn.RunUntil(() => (lovePoint = SuperView.current.GetCurView() as UILovePoint) != null, 300));
		StandIn.RunFrames(2);
		Assert.Equal("20", lovePoint.TextLovePoints[0].text);
		Assert.Equal("0 / 10", lovePoint.TextEndPoints[0].text);
	}

	[Fact]
	public void LobbyTips_ClosingKeepsTheStoryScene()
	{
		EnterLobby();
		int nScene = m_appData.game.HeroInfos[0].nScene;

		UILobby.current.OnTipBtn();
		UILobby.current.UnShowHintPopup();

		Assert.False(UILobby.current.HintPopup.activeSelf);
		Assert.Equal(nScene, m_appData.game.HeroInfos[0].nScene);
	}

	[Fact]
	public void SideStory_BoughtWithGold_Plays()
	{
		EnterLobbyThroughPrologue(1);
		int nGold = m_appData.user.nUserGold;

		UILobby.current.OnHeroBtn();
		UIHero hero = null;
		Assert.True(StandIn.RunUntil(() => (hero = SuperView.current.GetCurView() as UIHero) != null, 300));
		StandIn.RunFrames(2);
		// Holding a side story's row previews it
		StoryItem row = new GameObject("SubStory_1").AddComponent<StoryItem>();
		row.OnPointerDown(null);
		Assert.Equal("연습이 끝난 밤, 은하가 털어놓은 이야기", hero.TextPreview.text);
		Assert.True(hero.Preview.activeSelf);
		row.OnPointerUp(null);
		Assert.False(hero.Preview.activeSelf);

		hero.OnBtnSubStory(0);
		PressAlertOK();

		List<string> ltLines = PlayScene();

		Assert.Equal("은하의 비밀 연습실", m_strSceneTitle);
		Assert.True(m_appData.user.HasItem(11001));
		Assert.Equal(nGold - 200, m_appData.user.nUserGold);
		Assert.Equal(new[] {
			"모두가 돌아간 밤, 은하는 혼자 연습실에 남아 있었다.",
			"사실 나, 데뷔 전에 그만두려고 했었어.",
			"그때 붙잡아 준 게 너였어. 이건 우리 둘만의 비밀이야." }, ltLines);

		// The scene fades out back to the side stories; the saved game is the main story again.
		Assert.True(StandIn.RunUntil(() => UIGame.current == null, 300));
		Assert.Same(hero, SuperView.current.GetCurView());
		Assert.Null(m_appData.game.subStoryItem);
	}

	[Fact]
	public void DateView_SellsAndDressesTheChosenHeroine()
	{
		EnterLobbyThroughPrologue(1);
		int nGold = m_appData.user.nUserGold;
		// Her first ending's picture (60001 + hero index * 3) opens her first date.
		AppManager.current.AddIllust(60004);
		StandIn.RunFrames(30);

		UILobby.current.OnDateBtn();
		Assert.True(StandIn.RunUntil(() => UIDate.current != null, 300));
		StandIn.RunFrames(2);
		UIDate.current.SetHero(1);
		Assert.True(UIDate.current.DateBtns[0].interactable);
		Assert.False(UIDate.current.DateBtns[1].interactable);
		UIDate.current.BuyDeress();
		PressAlertOK();
		Assert.True(StandIn.RunUntil(() => m_appData.user.nUserGold != nGold, 300));

		// The second heroine's own first dress (30000 + hero * 1000 + 1, as the shop rows number it)
		Assert.True(m_appData.user.HasItem(32001));
		Assert.Equal(nGold - 300, m_appData.user.nUserGold);
		Assert.Equal(32001, m_appData.game.HeroInfos[1].nHeroclothe);
	}

	[Fact]
	public void DateView_DressOpensTheThirdDate_ItsScenePlaysAndReturns()
	{
		// The player's heroine is the second; the date view opens on the first.
		EnterLobbyThroughPrologue(2);
		int nScene = m_appData.game.HeroInfos[1].nScene;

		UILobby.current.OnDateBtn();
		Assert.True(StandIn.RunUntil(() => UIDate.current != null, 300));
		StandIn.RunFrames(2);
		// The first heroine's dates are locked until her dress (31001) is owned, which opens the third.
		Assert.False(UIDate.current.DateBtns[2].interactable);
		UIDate.current.BuyDeress();
		PressAlertOK();
		Assert.True(StandIn.RunUntil(() => SuperView.current.GetCurView() is UIPopupShareEventItem, 300));
		PressAlertOK("BUY_ITEM_SUCCESS");
		((UIPopupShareEventItem)SuperView.current.GetCurView()).OnBtnClose();
		Assert.True(StandIn.RunUntil(() => SuperView.current.GetCurView() is UIDate, 60));
		Assert.True(UIDate.current.DateBtns[2].interactable);

		// The third date replays her scene 14; the player's heroine stays.
		UIDate.current.OnDate3Btn();
		List<string> ltLines = PlayScene();

		Assert.Equal(new[] {
			"주말 오후, 은하와 강변 공원에서 만나기로 했다.",
			"네가 골라 준 옷 입고 왔어. 어때, 잘 어울려?",
			"오늘은 무대 생각 말고 너랑 천천히 걷고 싶어." }, ltLines);
		Assert.True(StandIn.RunUntil(() => UIGame.current == null, 300));
		Assert.Same(UILobby.current, SuperView.current.GetCurView());
		Assert.False(m_appData.game.isReplay);
		Assert.Equal(2, m_appData.game.nHeroIndex);
		Assert.Equal(nScene, m_appData.game.HeroInfos[1].nScene);
	}
}
