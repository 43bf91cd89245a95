using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scales this object's x and y evenly. Steps run one
/// after another in the order added: each waits its delay, sets the start value, goes from
/// "from" to "to" over its time on Time.deltaTime, then calls its end callback.
/// </summary>
public class HScaleAnimation : MonoBehaviour
{
	public delegate void CallbackFunc();

	class AniStep
	{
		public float fStart, fFrom, fTo, fTime, fDelay, fElapsed;
		public bool bStarted;
		public CallbackFunc cbEnd;
	}

	private List<AniStep> m_ltSteps = new List<AniStep>();

	public void AddScaleAnimation(float a_fStart, float a_fFrom, float a_fTo, float a_fTime, float a_fDelay = 0f, CallbackFunc a_cbEnd = null)
	{
		m_ltSteps.Add(new AniStep { fStart = a_fStart, fFrom = a_fFrom, fTo = a_fTo, fTime = a_fTime, fDelay = a_fDelay, cbEnd = a_cbEnd });
	}

	/// <summary>
	/// Replaces the queued steps with this one.
	/// </summary>
	public void ScaleAnimation(float a_fStart, float a_fFrom, float a_fTo, float a_fTime, float a_fDelay = 0f, CallbackFunc a_cbEnd = null)
	{
		ClearAnimation();
		AddScaleAnimation(a_fStart, a_fFrom, a_fTo, a_fTime, a_fDelay, a_cbEnd);
	}

	/// <summary>
	/// Drops the queued steps and leaves the scale where it is.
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
			SetScale(step.fStart);
		}

		float fRate = step.fTime > 0f ? System.Math.Min(1f, (step.fElapsed - step.fDelay) / step.fTime) : 1f;
		SetScale(step.fFrom + (step.fTo - step.fFrom) * fRate);

		if (fRate >= 1f)
		{
			m_ltSteps.Remove(step);
			if (step.cbEnd != null)
				step.cbEnd();
		}
	}

	void SetScale(float a_fScale)
	{
		transform.localScale = new Vector3(a_fScale, a_fScale, transform.localScale.z);
	}
}
