using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The first heroine's whole route as the lobby's Start routes it, for a new guest against the game
/// server stand-in: her scenes with what their ends open, the rankings, the backstages, the fan
/// boards and the ending, then the finished story's reset. Buttons are pressed by calling the
/// screens' public methods; Back closes what a stop leaves open. Also what stops open besides:
/// the gacha's rows, and a promotion picked at random.
/// </summary>
public class RouteTests : GameTest
{
	public RouteTests()
	{
		StartServer();
		Launch();
	}

	/// <summary>
	/// The scene and what is on top: a board with its newest post, an ending popup with its picture.
	/// </summary>
	private string Stop(int a_nScene)
	{
		HView top = (HView)Popup ?? SuperView.current.GetCurView();
		string strStop = a_nScene + " " + top.GetType().Name;
		if (top is UIThread)
			strStop += " " + ((UIThread)top).Scroll.transform.GetChild(1).GetComponent<DocumentItem>().Title.text;
		if (top is UIPopupEnding)
			strStop += " " + ((UIPopupEnding)top).EndingResItem.strResName;
		return strStop;
	}

	[Fact]
	public void FirstHeroine_StartPlaysHerRouteInOrder_ThenOffersTheReset()
	{
		EnterLobbyThroughPrologue(1);
		UILobby lobby = UILobby.current;
		List<string> ltStops = new List<string>();
		while (m_appData.game.HeroInfos[0].nScene <= 20 && ltStops.Count < 30)
		{
			int nScene = m_appData.game.HeroInfos[0].nScene;
			lobby.OnStart();
			StandIn.RunFrames(5);
			if (UIGame.current == null && SuperView.current.GetCurView() != lobby)
			{
				ltStops.Add(Stop(nScene));
				PressBackUntil(() => Popup == null && SuperView.current.GetCurView() == lobby, 600);
				continue;
			}
			if (UIGame.current == null && lobby.BackstagePopup.activeSelf)
			{
				// The first backstage's story needs the heroine's dress, bought with the attendance
				// gold; the second one's dress is not affordable, so it is given up.
				ltStops.Add(nScene + " " + lobby.BackstagePopup.transform.Find("Title").GetComponent<Text>().text);
				if (m_appData.user.HasItem(31001))
				{
					lobby.ShowNoticePopup();
					lobby.SkipScene();
					continue;
				}
				lobby.BuyDeress(31001);
				PressAlertOK();
				Assert.True(StandIn.RunUntil(() => SuperView.current.GetCurView() is UIPopupShareEventItem, 300));
				PressAlertOK("BUY_ITEM_SUCCESS");
				((UIPopupShareEventItem)SuperView.current.GetCurView()).OnBtnClose();
				lobby.CheckBackStage();
			}
			else if (UIGame.current == null)
			{
				Assert.True(lobby.EndingPopup.activeSelf);
				ltStops.Add(nScene + " 엔딩");
				lobby.ShowGameView();
				// The final ranking opens with the ending's first line; its board shows the heroine's win.
				Assert.True(StandIn.RunUntil(() => SuperView.current.GetCurView() is UIRankingView, 300));
				ltStops.Add(Stop(nScene));
				((UIRankingView)SuperView.current.GetCurView()).ShowBoard();
				StandIn.RunFrames(5);
				ltStops.Add(Stop(nScene));
				PressBackUntil(() => SuperView.current.GetCurView() is UIGame, 600);
			}
			PlayScene();
			Assert.True(StandIn.RunUntil(() => UIGame.current == null, 300));
			StandIn.RunFrames(5);
			ltStops.Add(Stop(nScene));
			PressBackUntil(() => Popup == null && SuperView.current.GetCurView() == lobby, 600);
		}

		Assert.Equal(new[] {
			"2 UIThread 쇼케이스 직관 후기 <color=#39CCC0FF>[2]</color>",
			"3 UIPopupEnding illust1",
			"4 UILobby",
			"5 UIGacha",
			"6 UIRankingView",
			"7 UILobby",
			"8 UIReview",
			"9 UILobby",
			"10 UIRankingView",
			"11 은하의 1차 생방송 BACK STAGE",
			"11 UILobby",
			"12 UIPackagePopup",
			"13 UILobby",
			"14 UILobby",
			"15 UIRankingView",
			"16 은하의 2차 생방송 BACK STAGE",
			"17 UIHero",
			"18 UILobby",
			"19 UIThread 2차 생방송 무대 후기 <color=#39CCC0FF>[0]</color>",
			"20 엔딩",
			"20 UIRankingView",
			"20 UIThread 은하 1위 축하해요! <color=#39CCC0FF>[0]</color>",
			"20 UIPopupEnding illust3" }, ltStops);
		Assert.Equal(21, m_appData.game.HeroInfos[0].nScene);

		lobby.OnStart();
		PressAlertOK("START_POPUP_MESSAGE");
		AssertAlert("RESET_POPUP_MESSAGE");
		Assert.Equal(2, m_appData.game.HeroInfos[0].nScene);
	}

	[Fact]
	public void Gacha_ADrawWithNoShopItem_ListsEveryRow()
	{
		EnterLobby();
		AppValues.GachaSubDataItem gold = new AppValues.GachaSubDataItem();
		gold.FromDataString("<GachaItemNo>5</GachaItemNo><GachaNo>1</GachaNo><ShopItemNo></ShopItemNo><Prob>10</Prob><Extra><title>골드 상자</title><reward>골드 100</reward></Extra>");
		m_appData.appValue.GetGachaItem(1).ltGachaItems.Insert(0, gold);

		UILobby.current.OnGachaBtn();
		Assert.True(StandIn.RunUntil(() => SuperView.current.GetCurView() is UIGacha, 60));
		UIGacha gacha = (UIGacha)SuperView.current.GetCurView();
		StandIn.RunFrames(2);

		Assert.Equal(5, gacha.List.childCount);
		Assert.Equal("골드 100", gacha.List.GetChild(0).GetComponent<GachaItem>().Reward.text);
	}

	[Fact]
	public void RandomPromotion_WhoseEventIsNoLongerListed_IsPassedOver()
	{
		EnterLobby();
		// The sharing promotion names an event the launch settings no longer list.
		m_appData.resManager.PromotionPopupItems[1].strExtra = "<eno>3099</eno>";

		SuperView.current.PushPromotionPopup();
		StandIn.RunFrames(5);

		Assert.False(SuperView.current.GetCurPopup() is UIPromotionPopup);
	}
}
