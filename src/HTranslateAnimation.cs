using UnityEngine;

/// <summary>
/// Moves this object to x, y in steps (see HAnimation): each goes in a straight line from where
/// the object is when the step starts to the target, keeping z.
/// </summary>
public class HTranslateAnimation : HAnimation
{
	/// <summary>
	/// With a_bLocal the target is a local position, otherwise a world position. a_nEaseType 0 is
	/// a straight, even move, the only kind there is.
	/// </summary>
	public void AddGotoAnimation(float a_fX, float a_fY, float a_fTime, bool a_bLocal, float a_fDelay = 0f, int a_nEaseType = 0, CallbackFunc a_cbEnd = null)
	{
		AddStep(new AniStep { vtTo = new Vector3(a_fX, a_fY, 0f), fTime = a_fTime, bLocal = a_bLocal, fDelay = a_fDelay, cbEnd = a_cbEnd });
	}

	protected override void OnStepStart(AniStep a_step)
	{
		a_step.vtFrom = a_step.bLocal ? transform.localPosition : transform.position;
		a_step.vtTo.z = a_step.vtFrom.z;
	}

	protected override void OnStepRate(AniStep a_step, float a_fRate)
	{
		Vector3 vtPos = a_step.vtFrom + (a_step.vtTo - a_step.vtFrom) * a_fRate;
		if (a_step.bLocal)
			transform.localPosition = vtPos;
		else
			transform.position = vtPos;
	}
}
