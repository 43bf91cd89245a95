using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the H animations. Steps run one after another in the order added: each waits its
/// delay, sets its start value, goes from "from" to "to" over its time on Time.deltaTime, then
/// calls its end callback.
/// </summary>
public abstract class HAnimation : MonoBehaviour
{
	public delegate void CallbackFunc();

	protected class AniStep
	{
		public float fStart, fFrom, fTo, fTime, fDelay, fElapsed;
		public Vector3 vtFrom, vtTo;
		public bool bLocal, bStarted;
		public CallbackFunc cbEnd;
	}

	private List<AniStep> m_ltSteps = new List<AniStep>();

	protected void AddStep(float a_fStart, float a_fFrom, float a_fTo, float a_fTime, float a_fDelay, CallbackFunc a_cbEnd)
	{
		AddStep(new AniStep { fStart = a_fStart, fFrom = a_fFrom, fTo = a_fTo, fTime = a_fTime, fDelay = a_fDelay, cbEnd = a_cbEnd });
	}

	protected void AddStep(AniStep a_step)
	{
		m_ltSteps.Add(a_step);
	}

	/// <summary>
	/// Drops the queued steps and leaves the value where it is.
	/// </summary>
	public void ClearAnimation()
	{
		m_ltSteps.Clear();
	}

	protected virtual void OnStepStart(AniStep a_step)
	{
		SetValue(a_step.fStart);
	}

	protected virtual void OnStepRate(AniStep a_step, float a_fRate)
	{
		SetValue(a_step.fFrom + (a_step.fTo - a_step.fFrom) * a_fRate);
	}

	protected virtual void SetValue(float a_fValue)
	{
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
			OnStepStart(step);
		}

		float fRate = step.fTime > 0f ? System.Math.Min(1f, (step.fElapsed - step.fDelay) / step.fTime) : 1f;
		OnStepRate(step, fRate);

		if (fRate >= 1f)
		{
			m_ltSteps.Remove(step);
			if (step.cbEnd != null)
				step.cbEnd();
		}
	}
}
