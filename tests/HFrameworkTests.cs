using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

/// <summary>
/// The H framework through the game's own code: the local launch log in DBItem (over HSqliteItem
/// and the template database), the reply parsing (HString) that every server answer goes
/// through, and the touch controls (HButton, HGauge) as the frame loop drives them.
/// </summary>
public class HFrameworkTests : GameTest
{
	public override void Dispose()
	{
		Input.touches = new Touch[0];
		HButton.HUIBUTTON_CHECK_MOUSE = true;
		base.Dispose();
	}

	/// <summary>
	/// A touch button at (200, 300) with a 100x20 touch area around its centre, turned a_fAngle
	/// degrees; screen and world coincide in the stand-in.
	/// </summary>
	static HButton NewTouchButton(float a_fAngle, List<string> a_ltEvents)
	{
		HButton.HUIBUTTON_CHECK_MOUSE = false;
		GameObject go = new GameObject("Button");
		go.transform.position = new Vector3(200, 300, 0);
		go.transform.localRotation = Quaternion.Euler(0, 0, a_fAngle);
		HButton btn = go.AddComponent<HButton>();
		btn.VectorTouchArea = new[] { new Vector2(-50, -10), new Vector2(50, -10), new Vector2(50, 10), new Vector2(-50, 10) };
		btn.VectorTouchAreaFromCenter = true;
		btn.SetCallbackFunc(() => a_ltEvents.Add("down"), null, () => a_ltEvents.Add("click"), null);
		btn.SetTouchUpFunc(() => a_ltEvents.Add("up"));
		return btn;
	}

	static void Touches(params Touch[] a_touches)
	{
		Input.touches = a_touches;
		StandIn.RunFrames(1);
	}

	static Touch At(int a_nFinger, float a_fX, float a_fY, TouchPhase a_phase)
	{
		return new Touch { fingerId = a_nFinger, position = new Vector2(a_fX, a_fY), phase = a_phase };
	}

	[Fact]
	public void RotatedButton_TouchAreaTurnedOnceWithIt()
	{
		List<string> ltEvents = new List<string>();
		HButton btn = NewTouchButton(45, ltEvents);

		// Turned 45 degrees, the bar runs from lower left to upper right through (200, 300).
		Touches(At(0, 230, 330, TouchPhase.Began));
		Touches(At(0, 230, 330, TouchPhase.Ended));
		Assert.Equal(new[] { "down", "click", "up" }, ltEvents);
		Touches(At(1, 200, 340, TouchPhase.Began));
		Touches(At(1, 200, 340, TouchPhase.Ended));
		Touches();
		Assert.Equal(3, ltEvents.Count);

		// The selection check builds the same area.
		btn.UpdateTouchRect();
		Input.touches = new[] { At(0, 170, 270, TouchPhase.Stationary) };
		Assert.True(btn.IsButtonSelected());
		Input.touches = new[] { At(0, 200, 340, TouchPhase.Stationary) };
		Assert.False(btn.IsButtonSelected());
	}

	[Fact]
	public void HeldButton_OtherFingerAndDragOut_DoNotBreakThePress()
	{
		List<string> ltEvents = new List<string>();
		HButton btn = NewTouchButton(0, ltEvents);

		// A second finger that begins and lifts outside while the first holds: no click.
		Touches(At(0, 200, 300, TouchPhase.Began));
		Touches(At(0, 200, 300, TouchPhase.Stationary), At(1, 400, 700, TouchPhase.Began));
		Input.touches = new[] { At(1, 400, 700, TouchPhase.Began), At(0, 200, 300, TouchPhase.Stationary) };
		Assert.False(btn.IsButtonDown());
		Touches(At(0, 200, 300, TouchPhase.Stationary), At(1, 400, 700, TouchPhase.Ended));
		Assert.Equal(new[] { "down" }, ltEvents);
		Touches(At(0, 200, 300, TouchPhase.Ended));
		Touches();
		Assert.Equal(new[] { "down", "click", "up" }, ltEvents);

		// Pressed, dragged outside and released there: no click, but the press ends.
		ltEvents.Clear();
		Touches(At(2, 200, 300, TouchPhase.Began));
		Touches(At(2, 200, 400, TouchPhase.Moved));
		Touches(At(2, 200, 400, TouchPhase.Ended));
		Touches();
		Assert.Equal(new[] { "down", "up" }, ltEvents);
	}

	[Fact]
	public void InverseGauge_CursorAtTheBarsEnd()
	{
		HGauge gauge = new GameObject("Gauge").AddComponent<HGauge>();
		gauge.SpriteGauge = Sprite.Create(new Texture2D(200, 20), new Rect(0, 0, 200, 20), new Vector2(0.5f, 0.5f));
		gauge.CurrentGauge = 0.5f;
		StandIn.RunFrames(1);
		Assert.Equal(1f, gauge.ObjectCursor.transform.localPosition.x, 3);

		// Growing leftward from its right edge, the bar ends left of the pivot.
		gauge.IsInverse = true;
		gauge.CurrentGauge = 0.25f;
		StandIn.RunFrames(1);
		Assert.Equal(-0.5f, gauge.ObjectCursor.transform.localPosition.x, 3);
	}
	[Fact]
	public void LaunchLog_CountsLaunchesPerDay_ReportsThemOnce()
	{
		string strToday = DateTime.Now.ToString("yyyyMMdd");

		// Each start of the game makes a new DBItem; the first one copies the template database.
		Assert.Equal(1, new DBItem().AppLaunch());
		Assert.True(File.Exists(Path.Combine(UnityEngine.StandIn.PersistentDataPath, "dataDefault.bytes")));
		DBItem db = new DBItem();
		Assert.Equal(2, db.AppLaunch());
		// A second call on the same instance does not count again.
		Assert.Equal(2, db.AppLaunch());

		// An unreported launch from an earlier day is reported under its own day, newest first.
		using (SqliteConnection conn = new SqliteConnection("Data Source=" + Path.Combine(UnityEngine.StandIn.PersistentDataPath, "dataDefault.bytes") + ";Pooling=False"))
		{
			conn.Open();
			SqliteCommand cmd = conn.CreateCommand();
			cmd.CommandText = "insert into AppLaunchLog(LaunchDateTime, TodayFirstLaunch, Reported) values($dt, 1, 0);";
			cmd.Parameters.AddWithValue("$dt", "2026-01-02 09:30:00");
			cmd.ExecuteNonQuery();
		}
		Assert.Equal("20260102`1`1," + strToday + "`2`1", db.GetNotReportedLaunchData());

		db.ReportLaunchDataSuccess();
		Assert.Equal(string.Empty, db.GetNotReportedLaunchData());

		// The next launch today is the third and not the day's first.
		Assert.Equal(3, new DBItem().AppLaunch());
		Assert.Equal(strToday + "`1`0", db.GetNotReportedLaunchData());
	}

	[Fact]
	public void UserLog_RefusesEmptyEntry_FillsMissingNameAndCategory()
	{
		DBItem db = new DBItem();

		Assert.False(db.WriteLog(string.Empty, "login", "net"));
		Assert.Equal(0, db.dbItem.ExecuteQuery("select * from UserLog;").Rows.Count);

		Assert.True(db.WriteLog("it's 100%", string.Empty, string.Empty));
		DataTable dt = db.dbItem.ExecuteQuery("select * from UserLog;");
		Assert.Equal(1, dt.Rows.Count);
		Assert.Equal("info", dt.Rows[0]["UserLogName"].ToString());
		Assert.Equal("none", dt.Rows[0]["UserLogCat"].ToString());
		Assert.Equal("it's 100%", Uri.UnescapeDataString(dt.Rows[0]["UserLogData"].ToString()));
	}

	[Fact]
	public void UserDataReply_ParsedByExactTags_WithDefaults()
	{
		// A login reply as the server sends it; <ug> must not be read from <ug2> or <ug3>.
		string strReply = "<rc>1</rc><uno>77</uno><usdt><ug2>35</ug2><ug>1200</ug><ug3>many</ug3><bo>1</bo>"
			+ "<gc>2</gc><uis>1001`15001`15003</uis><ues></ues></usdt>";
		Assert.Equal(1, new HString(strReply).ParsingXml("rc", 0).ToAtoi());

		UserData user = new UserData();
		user.FromUserDataString(strReply);

		Assert.Equal(1200, user.nUserGold);
		Assert.Equal(35, user.nUserCur2);
		Assert.Equal(0, user.nUserCur3);
		Assert.True(user.bBannerOff);
		Assert.Equal(2, user.nUserGiftCount);
		Assert.True(user.HasItem(15003));
		Assert.False(user.HasItem(1002));
		Assert.Equal(7, user.nSaveSlotCount);
		Assert.Equal(15004, user.nSaveSlotItemResNo);

		// A reply without the user block leaves the values as they were.
		user.FromUserDataString("<rc>-1</rc>");
		Assert.Equal(1200, user.nUserGold);
	}

	[Fact]
	public void MessageReplies_AllNodesReadInOrder()
	{
		// Message replies are kept one after another under "MSG_" plus the other user's number.
		DataManager.SetString("MSG_9",
			"<rc>1</rc><message><MessageNo>4</MessageNo><SendUserNo>9</SendUserNo><Data>안녕</Data><SendDt>2026-12-01</SendDt><Type>1</Type></message>"
			+ "<message><MessageNo>5</MessageNo><SendUserNo>3</SendUserNo><Data>hi</Data><Type>x</Type></message>"
			+ "<rc>1</rc><message><MessageNo>6</MessageNo><SendUserNo>9</SendUserNo><Data></Data></message>");

		List<KaTalkMessage> list = MessageItem.LoadMSG(9);

		Assert.Equal(3, list.Count);
		Assert.Equal(new[] { 4, 5, 6 }, list.ConvertAll(m => m.num).ToArray());
		Assert.Equal("안녕", list[0].message);
		Assert.Equal("2026-12-01", list[0].time);
		Assert.Equal(1, list[0].messageType);
		Assert.Equal(3, list[1].SendIndex);
		Assert.Equal(0, list[1].messageType);
		Assert.Equal(string.Empty, list[1].time);
		Assert.Equal(string.Empty, list[2].message);
		Assert.Empty(MessageItem.LoadMSG(10));
	}
}
