/*
 * Swaps an Image between an on sprite and an off sprite and reports each click. Start finds the
 * Image and hooks OnBtnClick only if the Button has no persistent onClick listeners. OnBtnClick
 * flips the state, redraws, then passes the new state to Callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class HButtonToggle : MonoBehaviour
{
	public Image ImageTarget;
	public Sprite SprSpriteOn;
	public Sprite SprSpriteOff;
	/// <summary>
	/// Setting this redraws the Image but never calls Callback.
	/// </summary>
	public bool SpriteOn
	{
		get { return m_SpriteOn; }
		set
		{
			m_SpriteOn = value;
			UpdateView();
		}
	}

	private bool m_SpriteOn = false;

	public delegate void CallbackFuncButtonToggle(bool a_bSpriteOn, HButtonToggle a_obj);
	public CallbackFuncButtonToggle Callback = null;

	// Use this for initialization
	void Start ()
	{
		if (ImageTarget == null)
		{
			ImageTarget = this.GetComponent<Image>();
		}
		Button selfbtn = this.GetComponent<Button>();
		if (selfbtn != null)
		{
			if (selfbtn.onClick.GetPersistentEventCount() <= 0)
			{
				// onClick 이벤트에 메소드가 한개도 없으면, 호출.
				selfbtn.onClick.AddListener(() => OnBtnClick());
			}
		}

		ImageTarget.sprite = SprSpriteOn;

		UpdateView();
	}

	public void UpdateView()
	{
		ImageTarget.sprite = m_SpriteOn ? SprSpriteOn : SprSpriteOff;
	}

	public void OnBtnClick()
	{
		m_SpriteOn = !m_SpriteOn;
		UpdateView();

		if (Callback != null)
		{
			Callback(m_SpriteOn, this);
		}
	}
}
