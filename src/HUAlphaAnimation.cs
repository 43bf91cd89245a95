using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the alpha of the UI images and texts on this object and its children, in steps (see
/// HAnimation).
/// </summary>
public class HUAlphaAnimation : HAnimation
{
	public void AddAlphaAnimation(float a_fStart, float a_fFrom, float a_fTo, float a_fTime, float a_fDelay = 0f, CallbackFunc a_cbEnd = null)
	{
		AddStep(a_fStart, a_fFrom, a_fTo, a_fTime, a_fDelay, a_cbEnd);
	}

	/// <summary>
	/// Replaces the queued steps with this one.
	/// </summary>
	public void AlphaAnimation(float a_fStart, float a_fFrom, float a_fTo, float a_fTime, float a_fDelay = 0f, CallbackFunc a_cbEnd = null)
	{
		ClearAnimation();
		AddAlphaAnimation(a_fStart, a_fFrom, a_fTo, a_fTime, a_fDelay, a_cbEnd);
	}

	protected override void SetValue(float a_fAlpha)
	{
		Image[] images = GetComponentsInChildren<Image>();
		for (int i = 0; i < images.Length; i++)
		{
			Color c = images[i].color;
			images[i].color = new Color(c.r, c.g, c.b, a_fAlpha);
		}

		Text[] texts = GetComponentsInChildren<Text>();
		for (int i = 0; i < texts.Length; i++)
		{
			Color c = texts[i].color;
			texts[i].color = new Color(c.r, c.g, c.b, a_fAlpha);
		}
	}
}
