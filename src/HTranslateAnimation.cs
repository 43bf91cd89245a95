using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves this object to x, y in steps that run one after another in the order added: each waits
/// its delay, then goes in a straight line from where the object is to the target over its time
/// on Time.deltaTime, keeping z, then calls its end callback.
/// </summary>
public class HTranslateAnimation : MonoBehaviour
{
	public delegate void CallbackFunc();

	class AniStep
	{
		public Vector3 vtFrom, vtTo;
		public float fTime, fDelay, fElapsed;
		public bool bLocal, bStarted;
		public CallbackFunc cbEnd;
	}

	private List<AniStep> m_ltSteps = new List<AniStep>();

	/// <summary>
	/// With a_bLocal the target is a local position, otherwise a world position. a_nEaseType 0 is
	/// a straight, even move, the only kind there is.
	/// </summary>
	public void AddGotoAnimation(float a_fX, float a_fY, float a_fTime, bool a_bLocal, float a_fDelay = 0f, int a_nEaseType = 0, CallbackFunc a_cbEnd = null)
	{
		m_ltSteps.Add(new AniStep { vtTo = new Vector3(a_fX, a_fY, 0f), fTime = a_fTime, bLocal = a_bLocal, fDelay = a_fDelay, cbEnd = a_cbEnd });
	}

	/// <summary>
	/// Drops the queued steps and leaves the object where it is.
	/// </summary>
	public void ClearAnimation()
	{
		m_ltSteps.Clear();
	}

	void Update()
	{
		if (m_ltSteps.Count < 1)
			return;

		AniStep step = m_ltSteps[0];
		step.fElapsed += Time.deltaTime;
		if (step.fElapsed < step.fDelay)
			return;

		if (!step.bStarted)
		{
			step.bStarted = true;
			step.vtFrom = step.bLocal ? transform.localPosition : transform.position;
			step.vtTo.z = step.vtFrom.z;
		}

		float fRate = step.fTime > 0f ? System.Math.Min(1f, (step.fElapsed - step.fDelay) / step.fTime) : 1f;
		Vector3 vtPos = step.vtFrom + (step.vtTo - step.vtFrom) * fRate;
		if (step.bLocal)
			transform.localPosition = vtPos;
		else
			transform.position = vtPos;

		if (fRate >= 1f)
		{
			m_ltSteps.Remove(step);
			if (step.cbEnd != null)
				step.cbEnd();
		}
	}
}
