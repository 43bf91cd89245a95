/*
 * Shows short messages one at a time with a fade animation. ShowToast appends to a queue under a
 * lock and schedules OnShowToast for the next frame on the main thread. OnShowToast takes the
 * oldest entry unless a toast is already visible. OnToastEnd hides the finished toast and starts
 * the next, so queued messages play in order.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using P31RestKit;

public class UIToast : HPopup
{
    public Text TextMessage;
    public HUAlphaAnimation AniAlpha;

    /// <summary>
    /// Queue in arrival order; each entry keeps its own display time.
    /// </summary>
    private List<ToastItem> m_ltToastQueue = new List<ToastItem>();

    public class ToastItem
    {
        public string strMessage;
        public float fShowTime;

        public ToastItem(string a_strMessage, float a_fShowTime)
        {
            strMessage = a_strMessage;
            fShowTime = a_fShowTime;

        }
    }

    public static UIToast current = null;

    // Func
    //======================================================================
    void Awake()
    {
        current = this;

        InitCanvas();

        AniAlpha.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (current == this)
            UIToast.current = null;
    }

    /// <summary>
    /// The default display time is 1 second.
    /// </summary>
    public void ShowToast(string a_strMessage, float a_fShowTime = 1f)
    {
        lock (m_ltToastQueue)
        {
            m_ltToastQueue.Add(new ToastItem(a_strMessage, a_fShowTime));
        }

        HProcManager.RunNextFrameOnMainThread(OnShowToast);
    }

    void OnShowToast()
    {
        // While a toast is visible, new entries just wait; OnToastEnd drains them afterwards.
        if (AniAlpha.gameObject.activeSelf)
            return;

        string strMessage = string.Empty;
        float fShowTime = 1f;
        if (m_ltToastQueue.Count > 0)
        {
            lock (m_ltToastQueue)
            {
                strMessage = m_ltToastQueue[0].strMessage;
                fShowTime = m_ltToastQueue[0].fShowTime;
                m_ltToastQueue.RemoveAt(0);
            }

            TextMessage.text = strMessage;
            AniAlpha.gameObject.SetActive(true);

            AniAlpha.AddAlphaAnimation(0f, 0f, 1f, 0.1f);
            // OnToastEnd is attached to the second animation, so it is the step that ends each
            // toast.
            AniAlpha.AddAlphaAnimation(1f, 1f, 0f, 0.1f, fShowTime, OnToastEnd);
        }
    }

    void OnToastEnd()
    {
        // Hiding first clears the activeSelf check, so OnShowToast will accept the next entry.
        AniAlpha.gameObject.SetActive(false);

        if (m_ltToastQueue.Count > 0)
            OnShowToast();
    }
}
