using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's own start-up calls against the game server stand-in: the bootstrap settings and the
/// launch settings reach AppValues, and the downloaded res-info table reaches ResManager; the
/// messenger's avatars and messages.
/// </summary>
public class ServerTests : GameTest
{
	public ServerTests()
	{
		StartServer();
		NewGameData();

		// AppManager runs the coroutines of the server calls. Its start screens (SuperView, then the
		// login screen) would make these calls themselves on the next frame; the test makes them.
		new GameObject("AppManager").AddComponent<AppManager>();
		HProcManager.ClearProc("none");
	}

	/// <summary>
	/// The server again, on a copy of its content with one text of one file replaced.
	/// </summary>
	private void RestartServerWith(string a_strFile, string a_strOld, string a_strNew)
	{
		m_server.Stop();
		string strSrc = Path.Combine(AppContext.BaseDirectory, "data");
		string strData = Path.Combine(m_strDir, "data");
		foreach (string strFile in Directory.GetFiles(strSrc, "*", SearchOption.AllDirectories))
		{
			string strCopy = Path.Combine(strData, Path.GetRelativePath(strSrc, strFile));
			Directory.CreateDirectory(Path.GetDirectoryName(strCopy));
			File.Copy(strFile, strCopy);
		}
		string strPath = Path.Combine(strData, a_strFile);
		string strText = File.ReadAllText(strPath);
		Assert.Contains(a_strOld, strText);
		File.WriteAllText(strPath, strText.Replace(a_strOld, a_strNew));
		m_server = GameServerStandIn.Server.Start(0, strData, Path.Combine(m_strDir, "state"));
		StandIn.GameServerUrl = m_server.Url;
	}

	private void LoadLaunchSettings()
	{
		bool? bResult = null;
		m_appData.server.InitBcats(a_bResult => bResult = a_bResult);
		Assert.True(StandIn.RunUntil(() => bResult != null, 600));
		Assert.True(bResult.Value);
	}

	[Fact]
	public void BootstrapAndLaunch_SettingsReachAppValues()
	{
		LoadLaunchSettings();

		AppValues values = m_appData.appValue;
		// bootstrap: the base addresses that fill the [API_URL]-style placeholders, and the copy
		// kept for an offline start
		Assert.Equal(m_server.Url + "/game/api.php", values.ConvertUrl("[API_URL]/game/api.php"));
		Assert.Equal(m_server.Url + "/cdn/a.png", values.ConvertUrl("[CDN_URL]/a.png"));
		Assert.Contains("<API_URL>" + m_server.Url + "</API_URL>", DataManager.GetString("LastBcatsValues", string.Empty));
		// launch: content addresses on this server, limits, catalogs
		Assert.StartsWith(m_server.Url + "/bundles/", values.strAssetbundleURL);
		// the stand-in's screen (1280 high) is taller than every preset: the largest one is taken
		Assert.EndsWith("/900/", values.strAssetbundleURL);
		Assert.Equal(1f, values.fSprRenScaleActor);
		Assert.StartsWith(m_server.Url + "/res/resinfo-", values.strResInfoUrl);
		Assert.StartsWith(m_server.Url + "/res/appinfo-", values.strAppInfoUrl);
		Assert.Equal(1, values.nDiceMaxCountPerDay);
		Assert.Equal(30, values.nMovieAdRewardAmount);
		Assert.Equal(3, values.GetResItems("Iab").Count);
		Assert.Equal("트위터에 자랑하기", values.GetEventItem(3025).strName);
		Assert.Equal(2, values.GetPackageItems("1").Count);
		Assert.Equal(4, values.GetGachaItem(1).ltGachaItems.Count);
	}

	[Fact]
	public void ResInfo_ReachesResManagerItemLists()
	{
		LoadLaunchSettings();

		int nInit = int.MinValue;
		ResManager.shared().Init((a_nResult, a_obj) => nInit = a_nResult);
		Assert.True(StandIn.RunUntil(() => nInit != int.MinValue, 600));

		Assert.Equal(0, nInit);
		ResManager res = ResManager.shared();
		Assert.Equal(new[] { 1, 2, 3, 4 }, Array.ConvertAll(res.HeroInfoItems, a_item => a_item.nHeroNo));
		Assert.Equal("은하", res.HeroInfoItems[0].strName);
		Assert.Equal(16, res.DressShopItems.Length);
		Assert.Equal(300, Array.Find(res.DressShopItems, a_item => a_item.nResNo == 31001).nPrice);
		Assert.Equal(24, res.IllustItems.Length);
		Assert.Equal(11001, res.SubStoryInfoItems[0].nResNo);
		Assert.Equal(5, res.CheckEndingItems.Length);
		// the in-app products come from the launch settings, the positions from the app-info database
		Assert.Equal(3, res.IabInfoItems.Count);
		Assert.True(res.AppInfoDB.GetPosDataItemCount() > 0);
	}

	[Fact]
	public void LaunchSettings_PresetListsMissingOrLonger()
	{
		AppValues values = m_appData.appValue;
		// settings without preset lists keep the built-in presets
		values.FromDataString("<APP_LATEST_VER>1.0</APP_LATEST_VER>");
		Assert.Equal(2f, values.fSprRenScaleBG);
		Assert.Equal(10000000, values.lSpriteCacheSize);

		// four presets, the 1280-high screen fits the fourth: addresses name the highest resolution
		string strData = "<ASSET_BUNDLE_URL>[CDN_URL]/bundles</ASSET_BUNDLE_URL><RES_FILE_RESOLUTION>450,720,1080,1440</RES_FILE_RESOLUTION>";
		foreach (string strKey in new[] { "SCALE_BG", "SCALE_ACTOR", "SCALE_EXTRA", "SCALE_ILLUST", "SPRITE_CACHE_SIZE", "AUDIO_CACHE_SIZE", "PRELOAD_LINE_COUNT" })
			strData += "<RES_FILE_" + strKey + ">1,2,3,4</RES_FILE_" + strKey + ">";
		values.FromDataString(strData);
		Assert.Equal(4f, values.fSprRenScaleBG);
		Assert.EndsWith("/bundles/900/", values.strAssetbundleURL);
		Assert.Equal("900", values.ConvertUrl("[RESOLUTION]"));
	}

	[Fact]
	public void ResInfo_RowWithoutItsLastField_LeavesTheRestLoaded()
	{
		// the promotion row ends after its action, without the empty extra field
		RestartServerWith("resinfo.txt", "<item>87001`1`캐주얼 룩 특가`31001`1`</item>", "<item>87001`1`캐주얼 룩 특가`31001`1</item>");
		LoadLaunchSettings();

		int nInit = int.MinValue;
		ResManager.shared().Init((a_nResult, a_obj) => nInit = a_nResult);
		Assert.True(StandIn.RunUntil(() => nInit != int.MinValue, 600));

		Assert.Equal(0, nInit);
		Assert.Equal(5, ResManager.shared().CheckEndingItems.Length);
		Assert.Equal("한정 의상 뽑기", ResManager.shared().GetScenePromotionItem(1, 5, false).strName);
	}

	[Fact]
	public void Messenger_FourAvatars_EachMessageStoredOnce()
	{
		// the messenger has four avatars
		RestartServerWith("server.txt", "<avatar><AvatarNo>5</AvatarNo><Name>실장님</Name><cond>0</cond><ver>1</ver><Active>0</Active><Comment>공지 전달용</Comment><ProfileUrl></ProfileUrl></avatar>", string.Empty);
		LoadLaunchSettings();
		int nRcode = int.MinValue;
		m_appData.server.Login("guest", 0, (a_nRcode, a_str) => nRcode = a_nRcode);
		Assert.True(StandIn.RunUntil(() => nRcode == 1, 600));
		// the messenger account comes with a greeting from avatar 1 (message 1); the player writes to avatar 2 (message 2)
		nRcode = int.MinValue;
		m_appData.server.GetMSGUserInfo((a_nRcode, a_str) => nRcode = a_nRcode);
		Assert.True(StandIn.RunUntil(() => nRcode == 1, 600));

		nRcode = int.MinValue;
		m_appData.server.GetMSGAvatarInfo((a_nRcode, a_str) => nRcode = a_nRcode);
		Assert.True(StandIn.RunUntil(() => nRcode != int.MinValue && MessageItem.LoadMSG(1).Count > 0, 600));
		Assert.Equal(1, nRcode);
		// each fetch of messages ends before the next starts, as on the game's screens
		nRcode = int.MinValue;
		m_appData.server.SetNewMessages(new KaTalkMessage { RecIndex = 2, message = "안녕" }, (a_nRcode, a_str) => nRcode = a_nRcode);
		Assert.True(StandIn.RunUntil(() => nRcode == 1 && MessageItem.LoadMSG(2).Count > 0, 600));

		Assert.Single(MessageItem.LoadMSG(1));
		Assert.Equal("안녕", Assert.Single(MessageItem.LoadMSG(2)).message);
		// the next fetch asks only for messages after the last one
		Assert.Equal(2, DataManager.GetInt("MSG_ver", 0));
	}
}
