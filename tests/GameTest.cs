using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the test classes share: a temp folder for persistentDataPath and a fresh engine; where a
/// class asks for them, the game server stand-in, a new process's game data and the host's scene;
/// and the steps a new player takes through the screens. Buttons are pressed by calling the
/// screens' public methods, as the scene's buttons do.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected string m_strDir;
	protected Server m_server;
	protected DataManager.AppData m_appData;
	protected string m_strSceneTitle;

	protected GameTest()
	{
		m_strDir = Path.Combine(Path.GetTempPath(), GetType().Name + "-" + Guid.NewGuid().ToString("N"));
		StandIn.PersistentDataPath = Path.Combine(m_strDir, "persistent");
		Directory.CreateDirectory(StandIn.PersistentDataPath);
		StandIn.Reset();
	}

	public virtual void Dispose()
	{
		StandIn.Reset();
		if (m_server != null)
			m_server.Stop();
		try { Directory.Delete(m_strDir, true); } catch (IOException) { }
	}

	protected void StartServer()
	{
		m_server = Server.Start(0, Path.Combine(AppContext.BaseDirectory, "data"), Path.Combine(m_strDir, "state"));
		StandIn.GameServerUrl = m_server.Url;
	}

	/// <summary>
	/// A new process's game data: fresh settings, no launch reported yet and no Back pressed yet.
	/// </summary>
	protected void NewGameData()
	{
		typeof(ServerData).GetField("m_bAppLaunched", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		HUtil.SetLastEscapedTime(0f);
		DataManager.shared().appData = new DataManager.AppData();
		m_appData = DataManager.shared().appData;
	}

	/// <summary>
	/// A new process: the scene's objects and the game's data as at launch.
	/// </summary>
	protected void Launch()
	{
		StandIn.Reset();
		NewGameData();
		GameHost.Scene.Build();
	}

	protected HPopup Popup { get { return SuperView.current == null ? null : SuperView.current.GetCurPopup(); } }

	protected T WaitPopup<T>() where T : HPopup
	{
		Assert.True(StandIn.RunUntil(() => Popup is T, 600), "no " + typeof(T).Name + ", top: " + Popup);
		return (T)Popup;
	}

	protected void AssertAlert(string a_strKey, string a_strAmount = null)
	{
		string strMessage = Language.GetString(a_strKey);
		if (a_strAmount != null)
			strMessage = strMessage.Replace("[AMOUNT]", a_strAmount).Replace("[GOLD]", a_strAmount);
		Assert.Contains(strMessage, WaitPopup<UIPopupAlert>().AlertMessage);
	}

	/// <summary>
	/// OK on the alert on top; with a key, the alert is waited for and its message checked first.
	/// </summary>
	protected void PressAlertOK(string a_strKey = null, string a_strAmount = null)
	{
		if (a_strKey != null)
			AssertAlert(a_strKey, a_strAmount);
		UIPopupAlert alert = Popup as UIPopupAlert;
		Assert.NotNull(alert);
		alert.OnBtnOK();
		StandIn.RunFrames(2);
	}

	/// <summary>
	/// Back (the Escape key) pressed every 10 frames until the condition holds.
	/// </summary>
	protected void PressBackUntil(Func<bool> a_cond, int a_nFrames = 300)
	{
		Assert.True(StandIn.RunUntil(() => {
			StandIn.KeysDown.Clear();
			if (StandIn.frameCount % 10 == 0)
				StandIn.KeysDown.Add(KeyCode.Escape);
			return a_cond();
		}, a_nFrames));
		StandIn.KeysDown.Clear();
	}

	/// <summary>
	/// The user as the server has it.
	/// </summary>
	protected string ServerUser()
	{
		using (HttpClient client = new HttpClient())
			return client.GetStringAsync(m_server.Url + "/game/api.php?f=getUserInfo&uno=" + m_appData.user.nUserNo).Result;
	}

	protected int ServerGold()
	{
		return HString.ParsingXml(ServerUser(), "ug").ToAtoi();
	}

	/// <summary>
	/// A new guest's login screen, once the resources are downloaded after asking.
	/// </summary>
	protected UILogin WaitLogin()
	{
		UILogin login = null;
		Assert.True(StandIn.RunUntil(() => Popup is UIPopupDownload, 3000));
		((UIPopupDownload)Popup).OnBtnOK();
		Assert.True(StandIn.RunUntil(() => (login = SuperView.current.GetCurView() as UILogin) != null && login.LoginButtons.activeSelf, 3000));
		return login;
	}

	/// <summary>
	/// A new guest who has picked a hero logs in; the day's attendance popup comes up.
	/// a_bUseFad stands for launch settings that turn the house ad on.
	/// </summary>
	protected UIAttendancePopup Login(bool a_bUseFad = false)
	{
		UILogin login = WaitLogin();
		m_appData.appValue.bUseFad = a_bUseFad;
		m_appData.game.bHeroSelected = true;
		login.OnBtnGuestLogin();
		return WaitPopup<UIAttendancePopup>();
	}

	/// <summary>
	/// The first attendance's reward is taken (it becomes a gift): 500 gold, the mission popup under it.
	/// </summary>
	protected void TakeAttendance(UIAttendancePopup a_popup)
	{
		a_popup.OnBtnReward();
		Assert.True(StandIn.RunUntil(() => a_popup == null, 600));
		Assert.Equal(500, m_appData.user.nUserGold);
	}

	protected void CloseMissionPopup()
	{
		WaitPopup<UIMissionPopup>().OnBtnClose();
		StandIn.RunFrames(2);
		Assert.Null(Popup);
	}

	/// <summary>
	/// A new guest who has picked a hero, in the lobby with the first day's popups closed.
	/// </summary>
	protected void EnterLobby()
	{
		TakeAttendance(Login());
		CloseMissionPopup();
	}

	/// <summary>
	/// A new guest plays the prologue (answer 0), picks heroine a_nHero and reaches the lobby with
	/// the first day's popups closed.
	/// </summary>
	protected void EnterLobbyThroughPrologue(int a_nHero)
	{
		WaitLogin().OnBtnGuestLogin();
		PlayScene();
		Assert.True(StandIn.RunUntil(() => UISelectHero.current != null && UIGame.current == null, 300));
		UISelectHero.current.SetHero(a_nHero);
		UISelectHero.current.SelectHero();
		PressAlertOK();
		Assert.True(StandIn.RunUntil(() => UILobby.current != null && UIGame.current == null, 300));
		TakeAttendance(WaitPopup<UIAttendancePopup>());
		CloseMissionPopup();
		StandIn.RunFrames(30);
	}

	/// <summary>
	/// Taps through the scene on screen (answer 0 at a choice) until it ends (it closes, or fades
	/// out), or until a line starting with a_strStop is shown; returns the dialog lines shown, in
	/// order, and keeps the scene title.
	/// </summary>
	protected List<string> PlayScene(string a_strStop = null)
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
			if (game == null || game.SceneInfo.activeSelf || SuperView.current.GetCurView() != game || Popup != null)
				continue;

			// A line still typing is kept once, in full.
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
		Assert.True(game == null || game.AlphaAniFadeout.gameObject.activeSelf);
		return ltLines;
	}
}
