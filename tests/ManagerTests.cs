using System;
using System.Collections.Generic;
using System.IO;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's managers through its own code: a story script read by StoryManager (reached by its
/// scene name through the launch settings' file list, as a downloaded script is), and the player's
/// save data written to PlayerPrefs and read back after a restart; the news feed and fan board texts
/// when they can't be had; the ad manager's rewarded video when it fails to load; a saved app-info
/// database that has gone empty at the next start.
/// </summary>
public class ManagerTests : GameTest
{
	// One story line: tags A..AB in StoryManager's column order.
	static string Line(params string[] a_arrValues)
	{
		string strItem = string.Empty;
		for (int i = 0; i < 28; i++)
		{
			string strTag = (i < 26) ? ((char)('A' + i)).ToString() : "A" + (char)('A' + i - 26);
			strItem += "<" + strTag + ">" + (i < a_arrValues.Length ? a_arrValues[i] : string.Empty) + "</" + strTag + ">";
		}
		return "<item>" + strItem + "</item>\n";
	}

	[Fact]
	public void StoryScript_ReadsLinesInFileOrder_AndChoiceWithJumpsAndLovePoints()
	{
		// Hero 2, scene 3 is the script "b-3". Lines 4 and 5 are the two answers' targets.
		string strScript = Line("3", "1", "0", "2", "1", "2", "1", "2", "재온", "왔어?", "1", "", "", "", "b3_1")
			+ Line("3", "2", "1", "2", "1", "2", "1", "2", "재온", "오늘 어땠어?", "", "", "", "", "", "",
				"좋았어", "별로였어", "", "", "4", "5", "", "", "3", "-2")
			+ Line("3", "4", "0", "2", "2", "2", "2", "2", "재온", "다행이다.")
			+ Line("3", "5", "0", "2", "3", "2", "3", "2", "재온", "그랬구나.");
		string strFile = Path.Combine(UnityEngine.StandIn.PersistentDataPath, "b-3.txt");
		File.WriteAllText(strFile, strScript);
		DataManager.shared().appData.appValue.FromDataString("<FileUrlItems><fileurlitem><FileUrlNo>1</FileUrlNo><Name>b-3</Name><Url>"
			+ new Uri(strFile).AbsoluteUri + "</Url><Extra></Extra></fileurlitem></FileUrlItems>");

		HDecTree story = StoryManager.LoadStory(3, 2);

		StorydataItem first = (StorydataItem)story.Get(1);
		Assert.Equal(3, first.nScene);
		Assert.Equal("재온", first.strName);
		Assert.Equal("왔어?", first.strDialog);
		Assert.Equal(new int[] { 2 }, first.nActor);
		Assert.Equal(2, first.nBG);
		Assert.Equal(1, first.nBgmNum);
		// An empty number means none.
		Assert.Equal(-1, first.nEffectNum);
		Assert.Equal("b3_1", first.strVoiceName);
		Assert.Equal(-1, first.nNextDialog);
		Assert.Null(first.strSelect[0]);

		StorydataItem choice = first.nextLine;
		Assert.Same(choice, story.Get(2));
		Assert.Same(first, choice.beforeLine);
		Assert.NotEqual(0, choice.nTalkType);
		Assert.Equal(new string[] { "좋았어", "별로였어", string.Empty, string.Empty }, choice.strSelect);
		Assert.Equal(new int[] { 4, 5, 0, 0 }, choice.nSelectGotoLine);
		Assert.Equal(new int[] { 3, -2, 0, 0 }, choice.nSelectPoint);

		Assert.Equal("다행이다.", choice.nextLine.strDialog);
		Assert.Same(story.Get(5), choice.nextLine.nextLine);
		Assert.Null(choice.nextLine.nextLine.nextLine);

		// A script that is neither in the file list nor in a loaded bundle gives no story.
		Assert.Null(StoryManager.LoadStory(4, 2));
	}

	[Fact]
	public void SaveData_RoundTripsThroughPlayerPrefs_AndSideStoryPlayWritesNothing()
	{
		UserData user = new UserData();
		user.nUserNo = 77;
		user.strUserAcntID = "player@google.example";
		user.strUserLoginKey = "key-1";
		user.nUserAcntType = UserData.ACCOUNT_TYPE_GOOGLE;
		user.FromUserDataString("<usdt><ug>1500</ug><uis>11001`15001`15003</uis></usdt>");
		user.SaveData();

		SaveDataItem game = new SaveDataItem();
		game.strPlayerName = "지우";
		game.nHeroIndex = 3;
		game.HeroInfos[2].nScene = 5;
		game.AddLovePoint(3, 25);
		game.SetBool("FEED_LIKE_COUNT_3_70001-1", true, false);
		Assert.True(game.SaveData());

		// While a side story plays, the main save is left as it was.
		game.subStoryItem = new SubStoryInfoItem();
		game.AddLovePoint(3, 50);
		Assert.False(game.SaveData());

		// A restart: the PlayerPrefs cache is dropped and read again from its file.
		UnityEngine.StandIn.Reset();

		UserData loadedUser = new UserData();
		loadedUser.LoadData();
		Assert.Equal(77, loadedUser.nUserNo);
		Assert.Equal("player@google.example", loadedUser.strUserAcntID);
		Assert.Equal("key-1", loadedUser.strUserLoginKey);
		Assert.Equal(UserData.ACCOUNT_TYPE_GOOGLE, loadedUser.nUserAcntType);
		Assert.Equal(1500, loadedUser.nUserGold);
		Assert.True(loadedUser.HasItem(11001));

		SaveDataItem loadedGame = new SaveDataItem();
		Assert.True(loadedGame.LoadData());
		Assert.Equal("지우", loadedGame.strPlayerName);
		Assert.Equal(3, loadedGame.nHeroIndex);
		Assert.Equal(5, loadedGame.HeroInfos[2].nScene);
		Assert.Equal(25, loadedGame.GetLovePoint(3, false));
		Assert.True(loadedGame.GetBool("FEED_LIKE_COUNT_3_70001-1"));
		Assert.Equal(DateTime.Now.ToString("yyyy.MM.dd"), loadedGame.strDate);
	}

	[Fact]
	public void FeedAndBoardTexts_DownloadFails_GiveEmptyLists()
	{
		string strMissing = new Uri(Path.Combine(StandIn.PersistentDataPath, "missing.txt")).AbsoluteUri;
		DataManager.shared().appData.appValue.FromDataString("<FileUrlItems><fileurlitem><FileUrlNo>1</FileUrlNo><Name>newsfeed</Name><Url>"
			+ strMissing + "</Url><Extra></Extra></fileurlitem><fileurlitem><FileUrlNo>2</FileUrlNo><Name>board-1</Name><Url>"
			+ strMissing + "</Url><Extra></Extra></fileurlitem></FileUrlItems>");

		Assert.Empty(ResManager.shared().AllNewsFeedItems);
		Assert.Empty(ResManager.shared().NewsFeedItems[0]);
		Assert.Empty(ResManager.shared().GetDocumentItems(1));
	}

	[Fact]
	public void AdmobVideo_ShowWaitingForAFailedLoad_ReportsIt_NextPreloadShowsNothing()
	{
		AdManager ads = new GameObject("AdManager").AddComponent<AdManager>();
		List<int> ltResults = new List<int>();
		RewardBasedVideoAd.Instance.LoadFailure = "No fill";
		ads.InitAdmobMovieAd("video-unit");

		// No video yet: the show waits for the load, which fails.
		Assert.True(ads.ShowAdmobMovieAd(ltResults.Add));
		Assert.Equal(new int[] { -1 }, ltResults);

		// The next load succeeds: it is kept for the next show, which is rewarded.
		RewardBasedVideoAd.Instance.LoadFailure = null;
		ads.LoadAdmobMovieAd();
		Assert.Equal(new int[] { -1 }, ltResults);
		Assert.True(ads.ShowAdmobMovieAd(ltResults.Add));
		Assert.Equal(new int[] { -1, 1 }, ltResults);
	}

	[Fact]
	public void SavedAppInfoDatabaseEmpty_NextStartDownloadsItWithoutNetworkAlert()
	{
		StartServer();
		Launch();
		WaitLogin();
		Assert.True(ResManager.shared().AppInfoDB.GetPosDataItemCount() > 0);
		ResManager.shared().AppInfoDB.dbItem.ExecuteNonQuery("delete from SlicedInfo;");

		Launch();
		UILogin login = null;
		Assert.True(StandIn.RunUntil(() => SuperView.current != null && (login = SuperView.current.GetCurView() as UILogin) != null && login.LoginButtons.activeSelf, 3000));
		Assert.Null(Popup);
		Assert.True(ResManager.shared().AppInfoDB.GetPosDataItemCount() > 0);
	}
}
