using UnityEngine;

/// <summary>
/// Quit confirmation with an ad area, shown instead of UIPopupQuit when the quit ad is on and the
/// device is online.
/// </summary>
public class UIQuitAdPopup : HPopup
{
	void Awake()
	{
		InitCanvas();
	}

	public void OnBtnQuit()
	{
		NativeManager.CallBackButtonInMain();
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup( this );
	}
}
