using UnityEngine;

/// <summary>
/// Base of the framework's sprite objects: the sprite renderer with its sprites, alpha, an active
/// flag and the callback argument; onLateUpdate runs once a frame after every Update.
/// </summary>
public class HObject : MonoBehaviour
{
	public delegate void CallbackFunc();
	public delegate void CallbackFuncArg(object a_objArg);

	public SpriteRenderer SpriteRendererObject = null;
	public Sprite[] SpriteImages = null;
	public bool bUseRealTime = false;

	protected float m_fAlpha = 1f;
	protected bool m_bActive = true;
	protected object m_objCallbackArgument = null;

	void LateUpdate()
	{
		onLateUpdate();
	}

	protected virtual void onLateUpdate()
	{
	}
}
