using UnityEngine;

/// <summary>
/// Scale from the design screen size to the device screen, per axis, in pixels.
/// </summary>
public class HScreen
{
	private static float m_fDevWidth = 450f;
	private static float m_fDevHeight = 800f;

	public static void SetDevScreenSize(float a_fWidth, float a_fHeight)
	{
		m_fDevWidth = a_fWidth;
		m_fDevHeight = a_fHeight;
	}

	/// <summary>
	/// For example, a 900-pixel wide screen with a 450 design width gives 2.
	/// </summary>
	public static float GetScaleX()
	{
		return Screen.width / m_fDevWidth;
	}

	public static float GetScaleY()
	{
		return Screen.height / m_fDevHeight;
	}

	/// <summary>
	/// Each axis is scaled on its own to fill the screen, so there is no letterbox offset.
	/// </summary>
	public static float GetOffsetX()
	{
		return 0f;
	}

	public static float GetOffsetY()
	{
		return 0f;
	}
}
