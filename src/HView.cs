using UnityEngine;

/// <summary>
/// Base of every screen that HSuperView stacks. Derived screens declare their own Awake and
/// Start, so nothing here relies on its own Unity messages.
/// </summary>
public class HView : MonoBehaviour
{
	/// <summary>
	/// Points the screen's canvases at the main camera.
	/// </summary>
	public void InitCanvas()
	{
		Canvas[] list = GetComponentsInChildren<Canvas>();
		for (int i = 0; i < list.Length; i++)
		{
			list[i].worldCamera = Camera.main;
		}
	}

	/// <summary>
	/// Asked by the back key; true lets HSuperView close this screen.
	/// </summary>
	public virtual bool OnBtnEscape()
	{
		return true;
	}

	/// <summary>
	/// Called when this screen is on top again after the one above it was popped.
	/// </summary>
	public virtual void OnViewVisible()
	{
	}

	/// <summary>
	/// Makes the buttons rebuild their touch areas on their next check, e.g. after a resume.
	/// </summary>
	public void RefreshButtons()
	{
		HButton[] list = GetComponentsInChildren<HButton>();
		for (int i = 0; i < list.Length; i++)
		{
			list[i].UpdateTouchRect();
		}
	}

	/// <summary>
	/// Destroys every child of a_tran, e.g. a list's rows before they are built again.
	/// </summary>
	protected void DestroyChildren(Transform a_tran)
	{
		for (int i = a_tran.childCount - 1; i >= 0; i--)
		{
			Destroy(a_tran.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Sets this object and its children active or inactive; with a_bRecursive every descendant,
	/// otherwise only the direct children.
	/// </summary>
	public void SetActiveIncludeChildren(bool a_bActive, bool a_bRecursive)
	{
		gameObject.SetActive(a_bActive);
		SetChildrenActive(transform, a_bActive, a_bRecursive);
	}

	void SetChildrenActive(Transform a_tran, bool a_bActive, bool a_bRecursive)
	{
		for (int i = 0; i < a_tran.childCount; i++)
		{
			Transform child = a_tran.GetChild(i);
			child.gameObject.SetActive(a_bActive);
			if (a_bRecursive)
				SetChildrenActive(child, a_bActive, a_bRecursive);
		}
	}
}
