/*
 * A loading overlay with a spinning circle. It hides its close button until the overlay has been
 * up for m_fCloseBtnTime seconds, and only if AllowBackBtn is set. The newest instance is
 * published in the static current field. OnInit, run at Start and whenever the view becomes
 * visible, hides the button and restarts the timer.
 */
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using P31RestKit;

public class UIPopupLoading : HPopup
{
    public RectTransform m_rcLoadingCircle;

    private float m_fCircleDegree = 0f;
    private float m_fCircleRotateSpeed = 360f;

    private float m_fLoadingTimeCur = 0f;
    private float m_fCloseBtnTime = 5f;

    public Button m_btnClose;

    public bool AllowBackBtn = true;


    /// <summary>
    /// Holds the most recently awakened instance; OnDestroy clears it only if it still points to
    /// this one.
    /// </summary>
    public static UIPopupLoading current = null;

    // Func
    //======================================================================
    void Awake()
    {
        current = this;

        InitCanvas();
    }

    // Use this for initialization
    void Start()
    {
        OnInit();
    }

    void OnDestroy()
    {
        if (current == this)
            current = null;
    }

    /// <summary>
    /// Back handling is left to AllowBackBtn; this popup does not close itself here.
    /// </summary>
    public override bool OnBtnEscape()
    {
        return AllowBackBtn;
    }

    public override void OnViewVisible()
    {
        OnInit();
    }

    // Update is called once per frame
    void Update()
    {
        // The timer only runs while the button is hidden and back is allowed. With the default 5
        // s, the button appears after five seconds of frames.
        if (m_btnClose.gameObject.activeSelf == false && AllowBackBtn == true)
        {
            m_fLoadingTimeCur += Time.deltaTime;
            if (m_fLoadingTimeCur >= m_fCloseBtnTime)
            {
                m_btnClose.gameObject.SetActive(true);
            }
        }

        // At 360 degrees per second the circle turns once a second, whatever the frame rate.
        m_fCircleDegree += (Time.deltaTime * m_fCircleRotateSpeed);

        Quaternion quatCircle;
        quatCircle = new Quaternion();
        quatCircle.eulerAngles = new Vector3(0f, 0f, m_fCircleDegree);

        m_rcLoadingCircle.transform.localRotation = quatCircle;
    }

    /// <summary>
    /// Every time the overlay is shown again, the close button is hidden and the timer restarts.
    /// </summary>
    void OnInit()
    {
        m_btnClose.gameObject.SetActive(false);

        m_fLoadingTimeCur = 0f;
    }



    //======================================================================
    // UI Handler
    public void OnBtnClose()
    {
        SuperView.current.HidePopupLoading();
    }
}
