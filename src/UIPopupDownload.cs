using UnityEngine;

/// <summary>
/// Asks before the resource download. Calls back with 0 (OK) or 1 (cancel) after closing.
/// </summary>
public class UIPopupDownload : HPopup
{
	public delegate void CallbackFuncInt( int a_nResult );

	public CallbackFuncInt Callback = null;

	void Awake()
	{
		InitCanvas();
	}

	public void OnBtnOK()
	{
		OnResult(0);
	}

	public void OnBtnCancel()
	{
		OnResult(1);
	}

	public override bool OnBtnEscape()
	{
		OnResult(1);
		return false;
	}

	void OnResult(int a_nResult)
	{
		SuperView.current.PopPopup(this);

		if (Callback != null)
			Callback(a_nResult);
	}
}
