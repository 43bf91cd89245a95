using UnityEngine;

/// <summary>
/// Fades the alpha of the SpriteRenderer on this object, in steps (see HAnimation).
/// </summary>
public class HAlphaAnimation : HAnimation
{
	public void AddAlphaAnimation(float a_fStart, float a_fFrom, float a_fTo, float a_fTime, float a_fDelay = 0f, CallbackFunc a_cbEnd = null)
	{
		AddStep(a_fStart, a_fFrom, a_fTo, a_fTime, a_fDelay, a_cbEnd);
	}

	protected override void SetValue(float a_fAlpha)
	{
		SpriteRenderer render = GetComponent<SpriteRenderer>();
		Color c = render.color;
		render.color = new Color(c.r, c.g, c.b, a_fAlpha);
	}
}
