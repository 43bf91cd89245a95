using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the view stack and, above it, the popup stack. Screens come in as live clones and are
/// parented here; a popped screen is destroyed. The hooks tell the derived class when the stacks
/// have changed. The stacks are made at field initialisation, because the derived class declares
/// its own Awake.
/// </summary>
public class HSuperView : MonoBehaviour
{
	public UIPopupAlert m_objViewPopupAlert;
	public UIPopupLoading m_objViewPopupLoading;
	public UIToast m_objViewToast;
	public GameObject m_objPopupBG;

	private List<HView> m_ltViews = new List<HView>();
	private List<HPopup> m_ltPopups = new List<HPopup>();

	private UIPopupLoading m_objCurPopupLoading = null;
	private UIToast m_objCurToast = null;

	private bool m_bActive = true;

	// Hooks
	//======================================================================
	protected virtual void OnViewChanged(HView a_curView)
	{
	}

	protected virtual void OnPopupVisible(HView a_curView)
	{
	}

	/// <summary>
	/// Called after the popup has left the stack.
	/// </summary>
	protected virtual void OnPopupInvisible(HView a_curView)
	{
	}

	protected virtual void OnCleanMemory()
	{
	}

	// State
	//======================================================================
	/// <summary>
	/// Only a flag: the GameObject stays active and keeps its Update running.
	/// </summary>
	public void SetActive(bool a_bActive)
	{
		m_bActive = a_bActive;
	}

	public bool IsActive()
	{
		return m_bActive;
	}

	public HView GetCurView()
	{
		return m_ltViews.Count > 0 ? m_ltViews[m_ltViews.Count - 1] : null;
	}

	public HPopup GetCurPopup()
	{
		return m_ltPopups.Count > 0 ? m_ltPopups[m_ltPopups.Count - 1] : null;
	}

	public int GetViewCount()
	{
		return m_ltViews.Count;
	}

	public int GetPopupCount()
	{
		return m_ltPopups.Count;
	}

	// Views
	//======================================================================
	public void PushView(HView a_view)
	{
		a_view.transform.SetParent(transform, false);
		m_ltViews.Add(a_view);

		OnViewChanged(a_view);
	}

	public void PopView(bool a_bDestroy = true)
	{
		HView view = GetCurView();
		if (view != null)
			PopView(view, a_bDestroy);
	}

	/// <summary>
	/// Removes the view wherever it is in the stack; a view not in the stack is left alone. When
	/// it was on top, the view below it is told that it is visible again.
	/// </summary>
	public void PopView(HView a_view, bool a_bDestroy = true)
	{
		int nIndex = m_ltViews.IndexOf(a_view);
		if (nIndex < 0)
			return;

		bool bWasTop = (nIndex == m_ltViews.Count - 1);
		m_ltViews.RemoveAt(nIndex);

		if (a_bDestroy)
			Destroy(a_view.gameObject);

		HView curView = GetCurView();
		if (bWasTop && curView != null)
			curView.OnViewVisible();

		OnViewChanged(curView);
		OnCleanMemory();
	}

	public void PopViewAll(bool a_bDestroy = true)
	{
		if (m_ltViews.Count < 1)
			return;

		for (int i = m_ltViews.Count - 1; i >= 0; i--)
		{
			if (a_bDestroy)
				Destroy(m_ltViews[i].gameObject);
		}
		m_ltViews.Clear();

		OnViewChanged(null);
		OnCleanMemory();
	}

	// Popups
	//======================================================================
	public void PushPopup(HPopup a_popup)
	{
		a_popup.transform.SetParent(transform, false);
		m_ltPopups.Add(a_popup);

		if (m_objPopupBG != null)
			m_objPopupBG.SetActive(true);

		OnPopupVisible(a_popup);
	}

	public void PopPopup(bool a_bDestroy = true)
	{
		HPopup popup = GetCurPopup();
		if (popup != null)
			PopPopup(popup, a_bDestroy);
	}

	/// <summary>
	/// Removes the popup wherever it is in the stack; a popup not in the stack is left alone.
	/// </summary>
	public void PopPopup(HPopup a_popup, bool a_bDestroy = true)
	{
		int nIndex = m_ltPopups.IndexOf(a_popup);
		if (nIndex < 0)
			return;

		bool bWasTop = (nIndex == m_ltPopups.Count - 1);
		m_ltPopups.RemoveAt(nIndex);

		if (a_bDestroy)
			Destroy(a_popup.gameObject);

		HPopup curPopup = GetCurPopup();
		if (curPopup == null)
			HidePopupBG();
		else if (bWasTop)
			curPopup.OnViewVisible();

		OnPopupInvisible(a_popup);
	}

	public void PopPopupAll(bool a_bDestroy = true)
	{
		if (m_ltPopups.Count < 1)
			return;

		HPopup lastPopup = m_ltPopups[0];
		for (int i = m_ltPopups.Count - 1; i >= 0; i--)
		{
			if (a_bDestroy)
				Destroy(m_ltPopups[i].gameObject);
		}
		m_ltPopups.Clear();
		HidePopupBG();

		OnPopupInvisible(lastPopup);
	}

	public void HidePopupBG()
	{
		if (m_objPopupBG != null)
			m_objPopupBG.SetActive(false);
	}

	/// <summary>
	/// The alert calls back with the button pressed (0 = OK, 1 = cancel) and a_objArg. An empty
	/// cancel text shows the OK button alone.
	/// </summary>
	public void PushPopupAlert(string a_strMessage, UIPopupAlert.CallbackFunc a_cb = null, string a_strTextOK = "확인", string a_strTextCancel = "", object a_objArg = null)
	{
		UIPopupAlert objPopup = Instantiate(m_objViewPopupAlert);
		objPopup.AlertMessage = a_strMessage;
		objPopup.Callback = a_cb;
		objPopup.ButtonTextOK = a_strTextOK;
		objPopup.ButtonTextCancel = a_strTextCancel;
		objPopup.ObjArg = a_objArg;

		PushPopup(objPopup);
	}

	/// <summary>
	/// Shows the loading overlay on the popup stack, or restarts the one already shown. With
	/// a_bAllowBackBtn the back key may close it.
	/// </summary>
	public void ShowPopupLoading(bool a_bAllowBackBtn = true)
	{
		if (m_objCurPopupLoading != null && m_ltPopups.Contains(m_objCurPopupLoading))
		{
			m_objCurPopupLoading.AllowBackBtn = a_bAllowBackBtn;
			m_objCurPopupLoading.OnViewVisible();
			return;
		}

		m_objCurPopupLoading = Instantiate(m_objViewPopupLoading);
		m_objCurPopupLoading.AllowBackBtn = a_bAllowBackBtn;
		PushPopup(m_objCurPopupLoading);
	}

	/// <summary>
	/// Does nothing when no loading overlay is shown.
	/// </summary>
	public void HidePopupLoading()
	{
		if (m_objCurPopupLoading == null)
			return;

		PopPopup(m_objCurPopupLoading, true);
		m_objCurPopupLoading = null;
	}

	/// <summary>
	/// One toast object, made on first use and kept off the popup stack, queues the messages.
	/// </summary>
	public void ShowToast(string a_strMessage, float a_fShowTime = 1f)
	{
		if (m_objCurToast == null)
		{
			m_objCurToast = Instantiate(m_objViewToast);
			m_objCurToast.transform.SetParent(transform, false);
		}

		m_objCurToast.ShowToast(a_strMessage, a_fShowTime);
	}
}
