using UnityEngine;

/// <summary>
/// The view under the lobby (SuperView.PushLobbyView pushes it first); the lobby's back button
/// returns here.
/// </summary>
public class UIMain : HView
{
	public static UIMain current = null;

	void Awake()
	{
		current = this;
		InitCanvas();
	}

	void OnDestroy()
	{
		if( current == this )
		{
			current = null;
		}
	}

	public void OnBtnStart()
	{
		SuperView.current.PushLobbyView();
	}
}
