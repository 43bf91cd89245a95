using UnityEngine;

/// <summary>
/// Splash view. Nothing pushes it at launch today (StartFirstView goes straight to the login view).
/// </summary>
public class UILogo : HView
{
	void Awake()
	{
		InitCanvas();
	}
}
