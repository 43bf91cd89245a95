using UnityEngine;

/// <summary>
/// Side-story screen, pushed as a view; nothing opens it yet, so it only closes.
/// </summary>
public class UISubStoryPopup : HView
{
	void Awake()
	{
		InitCanvas();
	}

	public void OnBackBtn()
	{
		SuperView.current.PopView( this, true );
	}
}
