using UnityEngine;

/// <summary>
/// Scales this object's x and y evenly, in steps (see HAnimation).
/// </summary>
public class HScaleAnimation : HAnimation
{
	public void AddScaleAnimation(float a_fStart, float a_fFrom, float a_fTo, float a_fTime, float a_fDelay = 0f, CallbackFunc a_cbEnd = null)
	{
		AddStep(a_fStart, a_fFrom, a_fTo, a_fTime, a_fDelay, a_cbEnd);
	}

	/// <summary>
	/// Replaces the queued steps with this one.
	/// </summary>
	public void ScaleAnimation(float a_fStart, float a_fFrom, float a_fTo, float a_fTime, float a_fDelay = 0f, CallbackFunc a_cbEnd = null)
	{
		ClearAnimation();
		AddScaleAnimation(a_fStart, a_fFrom, a_fTo, a_fTime, a_fDelay, a_cbEnd);
	}

	protected override void SetValue(float a_fScale)
	{
		transform.localScale = new Vector3(a_fScale, a_fScale, transform.localScale.z);
	}
}
