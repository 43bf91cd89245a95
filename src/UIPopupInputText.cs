/*
 * A popup that shows a message and a text field. OK removes the popup and passes the field's text
 * to Callback, while Close, Cancel and Back pass an empty string.
 */
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIPopupInputText : HPopup
{
    public delegate void CallbackFuncInputText(string a_strText);

    public Text m_textMessage;
    public InputField m_ifInputText;
    public Text m_textOK;
    public Text m_textCancel;

    public string ButtonTextOK = "확인";
    public string ButtonTextCancel = "취소";
    public string AlertMessage = "입력해주세요.";

    public CallbackFuncInputText Callback;

    DataManager.AppData m_appData;

    public static bool DEBUG_MODE = false;

    // Func
    //======================================================================
    void Awake()
    {
        m_appData = DataManager.shared().appData;

        InitCanvas();
    }

    // Use this for initialization
    void Start()
    {
        OnInit();
    }

    /// <summary>
    /// The texts are applied in Start, so ButtonTextOK, ButtonTextCancel and AlertMessage must be
    /// set before the popup's first frame.
    /// </summary>
    void OnInit()
    {
        m_textMessage.text = AlertMessage;
        m_textOK.text = ButtonTextOK;
        m_textCancel.text = ButtonTextCancel;
    }

    public override bool OnBtnEscape()
    {
        // Back is Cancel, so the caller gets its result as from the Cancel button.
        OnBtnCancel();
        return false;
    }


    //======================================================================
    // UI Handler
    public void OnBtnClose()
    {
        // The popup is removed before the callback runs.
        SuperView.current.PopPopup(this);

        // Close and Cancel both send an empty string, so the caller cannot tell them from OK with
        // an empty field.
        if (Callback != null)
            Callback(string.Empty);
    }

    public void OnBtnOK()
    {
        SuperView.current.PopPopup(this);

        // The field text is passed unchanged and may be empty.
        if (Callback != null)
            Callback(m_ifInputText.text);
    }

    public void OnBtnCancel()
    {
        SuperView.current.PopPopup(this);

        if (Callback != null)
            Callback(string.Empty);
    }

}
