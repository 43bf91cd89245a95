using System;
using System.Net.Http;
using UnityEngine;
using Xunit;

/// <summary>
/// The news feed, the fan board and the ranking view, opened from the lobby as the game opens
/// them, for a new guest of the first heroine against the game server stand-in.
/// </summary>
public class FeedTests : GameTest
{
	public FeedTests()
	{
		StartServer();
		Launch();
	}

	private T WaitView<T>() where T : HView
	{
		Assert.True(StandIn.RunUntil(() => SuperView.current.GetCurView() is T, 600), "no " + typeof(T).Name);
		StandIn.RunFrames(10);
		return (T)SuperView.current.GetCurView();
	}

	private string ServerAppData(string a_strName)
	{
		using (HttpClient client = new HttpClient())
			return HString.ParsingXml(client.GetStringAsync(m_server.Url + "/game/api.php?f=getAppData&n=" + a_strName).Result, "v").ToString();
	}

	/// <summary>
	/// A new guest of heroine 1 in the lobby with the first day's popups closed, then at scene
	/// a_nScene of her story.
	/// </summary>
	private void EnterLobbyAtScene(int a_nScene)
	{
		EnterLobby();
		m_appData.game.HeroInfos[0].nScene = a_nScene;
	}

	[Fact]
	public void Newsfeed_LikeAndShareRewardOnce_PhotoOpens()
	{
		// Scene 3's end unlocks the heroine's photo post (70001) on the server.
		EnterLobbyAtScene(3);
		AppManager.current.CheckSceneNewsfeed();
		Assert.True(StandIn.RunUntil(() => m_appData.user.HasItem(70001), 300));
		UILobby.current.ShowNewsfeed();
		UINewsfeed feed = WaitView<UINewsfeed>();
		Assert.Equal(2, feed.Scroll.transform.childCount);
		NewsFeedItem photoPost = feed.Scroll.transform.GetChild(0).GetComponent<NewsFeedItem>();
		NewsFeedItem post = feed.Scroll.transform.GetChild(1).GetComponent<NewsFeedItem>();
		Assert.Equal(70001, photoPost.DataItem.nResNo);
		Assert.True(photoPost.Photo.gameObject.activeSelf);
		Assert.Equal("내일 쇼케이스에서 만나요! 많이 응원해 주세요.", post.TextMessage.text);

		int nLove = m_appData.game.GetLovePoint(1, false);
		post.OnBtnLike();
		Assert.True(StandIn.RunUntil(() => ServerAppData("FEED_LIKE_COUNT_75001-1") == "1", 300));
		Assert.Equal(nLove + 2, m_appData.game.GetLovePoint(1, false));
		Assert.Equal("<color=#FF9191FF>1</color>", post.TextLikeCount.text);
		post.OnBtnLike();
		StandIn.RunFrames(30);
		Assert.Equal("1", ServerAppData("FEED_LIKE_COUNT_75001-1"));
		Assert.Equal(nLove + 2, m_appData.game.GetLovePoint(1, false));

		post.OnBtnShare();
		UIPopupPostTwitter twitter = WaitPopup<UIPopupPostTwitter>();
		// Posting waits for the share image from the CDN.
		twitter.OnBtnPostTwitter();
		Assert.Equal(Language.GetString("TWITTER_POST_POPUP_WAIT_MESSAGE"), WaitPopup<UIPopupAlert>().AlertMessage);
		((UIPopupAlert)Popup).OnBtnOK();
		StandIn.RunFrames(30);
		Assert.Same(twitter, Popup);
		Assert.Equal("오늘의 소식을 함께 나눠요! #스타매니저", twitter.m_textTwitterText.text);
		twitter.OnBtnPostTwitter();
		Assert.True(StandIn.RunUntil(() => ServerAppData("FEED_TWEET_COUNT_75001-1") == "1", 300));
		Assert.Null(Popup);
		Assert.Equal("1", post.TextTweetCount.text);
		Assert.Equal(nLove + 4, m_appData.game.GetLovePoint(1, false));

		photoPost.OnBtnPhoto();
		UIPopupPhoto photo = WaitPopup<UIPopupPhoto>();
		StandIn.RunFrames(2);
		Assert.Same(photo, Popup);
		photo.OnBtnClose();

		// The post shown in the capture view is back in its place in the list when the view closes.
		feed.OnCaptureItem(photoPost);
		StandIn.RunFrames(10);
		feed.OnCloseCaptureView();
		StandIn.RunFrames(2);
		Assert.Same(photoPost.transform, feed.Scroll.transform.GetChild(0));
		feed.CloseBtn();
		Assert.True(StandIn.RunUntil(() => SuperView.current.GetCurView() is UILobby, 300));
	}

	[Fact]
	public void FanBoard_PostOpensWithRepliesAndIsRead()
	{
		// Scene 2 opens the heroine's fan board and moves on to scene 3.
		EnterLobbyAtScene(2);
		UILobby.current.OnStart();
		UIThread board = WaitView<UIThread>();
		Assert.Equal(3, m_appData.game.HeroInfos[0].nScene);
		Assert.Equal("별소년 : 은하 게시판", board.Title.text);
		Assert.Equal(2, board.Scroll.transform.childCount);
		Assert.Equal("은하 팬 게시판입니다. 서로 배려하며 이용해 주세요.", board.Scroll.transform.GetChild(0).GetComponent<NoticeItem>().Title.text);
		DocumentItem post = board.Scroll.transform.GetChild(1).GetComponent<DocumentItem>();
		Assert.Equal("쇼케이스 직관 후기 <color=#39CCC0FF>[2]</color>", post.Title.text);
		Assert.True(post.New.activeSelf);

		post.OnBtnItem();
		StandIn.RunFrames(10);
		Assert.Equal(1, board.Depth);
		Assert.True(post.DocContents.activeSelf);
		Assert.False(post.New.activeSelf);
		Assert.Equal("은하 무대 진짜 최고였어요. 마지막 인사할 때 울 뻔했어요.", post.ContentsText.text);
		Assert.Equal(2, post.ReplyParent.childCount);
		ReplyItem reply = post.ReplyParent.GetChild(1).GetComponent<ReplyItem>();
		Assert.Equal("맞아요 다음 무대도 꼭 같이 가요.", reply.ContentsText.text);
		Assert.Equal(55, reply.Layout.padding.left);

		// Back folds the post first, then closes the board.
		board.CloseBtn();
		StandIn.RunFrames(10);
		Assert.Equal(0, board.Depth);
		Assert.False(post.DocContents.activeSelf);
		board.CloseBtn();
		Assert.True(StandIn.RunUntil(() => SuperView.current.GetCurView() is UILobby, 300));
		Assert.True(m_appData.game.GetBool("DOC_READ_501", false));
	}

	[Fact]
	public void FanBoard_FromAlbum_EndingPostFollowsTheBoardsHeroine()
	{
		// Heroine 2 reached her ending scene past the 4th ranking with enough love points, while
		// the lobby's heroine is still 1.
		EnterLobbyAtScene(2);
		m_appData.game.HeroInfos[1].nScene = 20;
		m_appData.game.AddLovePoint(2, 10);
		m_appData.game.SetBool("4TH_RANK_OPENED_2", true, true);

		SuperView.current.PushAlbumView();
		UIAlbum album = WaitView<UIAlbum>();
		album.Selecthero(2);
		album.OnChangeName();
		UIThread board = WaitView<UIThread>();
		Assert.Equal("별소년 : 재온 게시판", board.Title.text);
		Assert.Equal(3, board.Scroll.transform.childCount);
		Assert.Equal("재온 1위 축하해요! <color=#39CCC0FF>[0]</color>", board.Scroll.transform.GetChild(1).GetComponent<DocumentItem>().Title.text);
	}

	[Fact]
	public void Ranking_ShowsRankAndBoard_ClosingRankOneAlerts()
	{
		EnterLobbyAtScene(6);
		UILobby.current.OnStart();
		UIRankingView ranking = WaitView<UIRankingView>();
		Assert.Equal(7, m_appData.game.HeroInfos[0].nScene);
		Assert.Same(ranking.rankSprites[0], ranking.Title.sprite);
		Assert.Same(ranking.titleSprites[ranking.Ranks.Length - 1], ranking.Ranks[ranking.Ranks.Length - 1].sprite);

		ranking.ShowBoard();
		WaitView<UIThread>().CloseBtn();
		Assert.True(StandIn.RunUntil(() => SuperView.current.GetCurView() == ranking, 300));

		ranking.CloseBtn();
		Assert.Equal("팬 게시판은 앨범에서 다시 볼수 있습니다.", WaitPopup<UIPopupAlert>().AlertMessage);
		((UIPopupAlert)Popup).OnBtnOK();
		Assert.True(StandIn.RunUntil(() => SuperView.current.GetCurView() is UILobby, 300));
	}
}
