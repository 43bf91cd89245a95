using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message popup with an OK button and, when a cancel text is given, a cancel button. It closes
/// itself and then calls back with the button pressed (0 = OK, 1 = cancel) and ObjArg.
/// </summary>
public class UIPopupAlert : HPopup
{
	public delegate void CallbackFunc(int a_nButtonIndex, object a_objArg);

	public const int BUTTON_OK = 0;
	public const int BUTTON_CANCEL = 1;

	public Text TextMessage;
	public Text TextButtonOK;
	public Text TextButtonCancel;
	public GameObject ObjButtonCancel;

	public string AlertMessage = string.Empty;
	public CallbackFunc Callback = null;
	public string ButtonTextOK = "확인";
	public string ButtonTextCancel = string.Empty;
	public object ObjArg = null;

	// Func
	//======================================================================
	void Awake()
	{
		InitCanvas();
	}

	void Start()
	{
		TextMessage.text = AlertMessage;
		TextButtonOK.text = ButtonTextOK;
		TextButtonCancel.text = ButtonTextCancel;
		ObjButtonCancel.SetActive(!string.IsNullOrEmpty(ButtonTextCancel));
	}

	/// <summary>
	/// Back answers cancel, or OK when there is no cancel button; the popup closes itself.
	/// </summary>
	public override bool OnBtnEscape()
	{
		OnResult(string.IsNullOrEmpty(ButtonTextCancel) ? BUTTON_OK : BUTTON_CANCEL);
		return false;
	}

	//======================================================================
	// UI Handler
	public void OnBtnOK()
	{
		OnResult(BUTTON_OK);
	}

	public void OnBtnCancel()
	{
		OnResult(BUTTON_CANCEL);
	}

	void OnResult(int a_nButtonIndex)
	{
		SuperView.current.PopPopup(this);

		if (Callback != null)
			Callback(a_nButtonIndex, ObjArg);
	}
}
