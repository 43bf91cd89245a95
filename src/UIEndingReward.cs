using UnityEngine;

/// <summary>
/// The reward notice after a hero's ending; it only closes.
/// </summary>
public class UIEndingReward : HPopup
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
