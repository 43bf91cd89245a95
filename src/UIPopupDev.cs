using UnityEngine;

/// <summary>
/// Developer popup, shown at login when AppManager.DevPopup is set.
/// </summary>
public class UIPopupDev : HPopup
{
	void Awake()
	{
		InitCanvas();
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup( this );
	}
}
