using UnityEngine;

/// <summary>
/// Full-screen house ad shown from the lobby and after attendance; "not today" keeps it away
/// until the day changes (FAD_OFF, reset by the daily checks in UILobby and UIAttendancePopup).
/// </summary>
public class UIFADManager : HPopup
{
	void Awake()
	{
		InitCanvas();
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup( this );
	}

	public void OnBtnNotToday()
	{
		DataManager.SetBool( "FAD_OFF", true );
		SuperView.current.PopPopup( this );
	}
}
