/*
 * A list popup that lets the user choose from caller-supplied PopupPickerItem entries. OnInit
 * clears old rows, numbers each entry and creates one PopupPickerBtnItem per entry. It then calls
 * UpdateView after a short delay to scroll to the first selected entry. Row clicks come back
 * through OnItemSelecteChanged, which clears the other rows in single-select mode. OK requires at
 * least one selection and returns the whole list, while Close, Cancel and Back return null.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIPopupPicker : HPopup
{
    public delegate void CallbackFuncPicker(List<PopupPickerItem> a_ltPickerItems);

    public Text m_textMessage;
    public Text m_textOK;
    public Text m_textCancel;

    public ScrollRect m_scrollRect;
    public RectTransform m_rctPickerItemsLayout;

    public string ButtonTextOK = "선택";
    public string ButtonTextCancel = "취소";
    public string AlertMessage = string.Empty;

    /// <summary>
    /// Set by the caller before Start. Its items are changed in place (nItemIndex, bSelected) and
    /// the same list is handed back on OK.
    /// </summary>
    public List<PopupPickerItem> ltPickerItems = new List<PopupPickerItem>();
    /// <summary>
    /// Created in the same order as ltPickerItems, so an index into one matches the other.
    /// </summary>
    private List<PopupPickerBtnItem> m_ltPickerObjItems = new List<PopupPickerBtnItem>();

    public PopupPickerBtnItem m_objPickerItem;
    public bool AllowMultiSelect = false;  // multi selectable

    public Color PickerItemTextColorNormal = new Color(107f / 255f, 107f / 255f, 107f / 255f);
    public Color PickerItemTextColorSelected = new Color(80f / 255f, 167f / 255f, 220f / 255f);

    public CallbackFuncPicker Callback;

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

    void OnInit()
    {
        m_textMessage.text = AlertMessage;
        m_textOK.text = ButtonTextOK;
        m_textCancel.text = ButtonTextCancel;

        // GetComponentsInChildren includes the layout itself, which is skipped so only the old
        // rows are destroyed.
        RectTransform[] ltLayout = m_rctPickerItemsLayout.GetComponentsInChildren<RectTransform>();
        for (int n = 0; n < ltLayout.Length; n++)
        {
            if (ltLayout[n] == m_rctPickerItemsLayout)
                continue;

            Destroy(ltLayout[n].gameObject);
        }

        m_ltPickerObjItems.Clear();
        if (ltPickerItems.Count > 0)
        {
            for (int n = 0; n < ltPickerItems.Count; n++)
            {
                // Each index is overwritten with the list position. OnItemSelecteChanged compares
                // these values, so each row's index differs from every other row's.
                ltPickerItems[n].nItemIndex = n; // index

                PopupPickerBtnItem objItem = Instantiate(m_objPickerItem);
                objItem.transform.SetParent(m_rctPickerItemsLayout);
                objItem.transform.localScale = new Vector3(1f, 1f, 1f);
                objItem.TextColorNormal = PickerItemTextColorNormal;
                objItem.TextColorSelected = PickerItemTextColorSelected;
                // Colours are set before SetItem, so the first paint already uses the popup's
                // colours.
                objItem.SetItem(ltPickerItems[n], this);
                m_ltPickerObjItems.Add(objItem);
            }
        }

        // Starts the layout half the scroll view's height up, which is where the list sits when no
        // entry is selected.
        m_rctPickerItemsLayout.localPosition = new Vector3(m_rctPickerItemsLayout.localPosition.x,
                                                      m_scrollRect.GetComponent<RectTransform>().sizeDelta.y / 2f, 
                                                      m_rctPickerItemsLayout.localPosition.z);

        // Delayed so the scroll position is computed after the new rows exist for a short time.
        Invoke("UpdateView", 0.1f);
    }

    public override bool OnBtnEscape()
    {
        // Back is Cancel, so the caller gets its result as from the Cancel button.
        OnBtnCancel();
        return false;
    }

    /// <summary>
    /// Only the first selected entry is used. With no selection, the list stays at the position set
    /// in OnInit.
    /// </summary>
    private void UpdateView()
    {
        int nFindIndex = -1;
        for (int n = 0; n < ltPickerItems.Count; n++)
        {
            if (ltPickerItems[n].bSelected == true)
            {
                nFindIndex = n;
                break;
            }
        }

        if (nFindIndex >= 0)
        {
            // Same offset as the date picker: a row at y = −250 with height 100 moves the layout
            // to y = 300.
            RectTransform rctTarget = m_ltPickerObjItems[nFindIndex].GetComponent<RectTransform>();
            float fAddPos = ((rctTarget.localPosition.y * -1f) + rctTarget.sizeDelta.y / 2f);

            m_rctPickerItemsLayout.localPosition = new Vector3(m_rctPickerItemsLayout.localPosition.x,
                                                                      fAddPos, m_rctPickerItemsLayout.localPosition.z);
        }
    }

    /// <summary>
    /// Only acts in single-select mode after a row turns on. It clears every other row, so at most
    /// one stays selected, then scrolls to it. In multi-select mode rows are independent and
    /// nothing is done here.
    /// </summary>
    public void OnItemSelecteChanged(PopupPickerBtnItem a_objItem)
    {
        if (AllowMultiSelect == false && a_objItem.Selected == true)
        {
            for (int n = 0; n < m_ltPickerObjItems.Count; n++)
            {
                if (m_ltPickerObjItems[n].DataItem.nItemIndex != a_objItem.DataItem.nItemIndex)
                    m_ltPickerObjItems[n].Selected = false;
            }

            UpdateView();
        }
    }

    

    //======================================================================
    // UI Handler
    public void OnBtnClose()
    {
        // Close and Cancel both report null, meaning no choice was made.
        SuperView.current.PopPopup(this);

        if (Callback != null)
            Callback(null);
    }

    public void OnBtnOK()
    {
        int nSelectedCount = 0;
        for (int n = 0; n < m_ltPickerObjItems.Count; n++)
        {
            if (m_ltPickerObjItems[n].Selected == true)
                ++nSelectedCount;
        }

        // With nothing selected, an alert is shown and the popup stays open.
        if (nSelectedCount < 1)
        {
            SuperView.current.PushPopupAlert("항목을 선택해주세요.");
            return;
        }

        SuperView.current.PopPopup(this);

        // The full list is returned, including unselected entries; the caller reads bSelected to
        // find the choices.
        if (Callback != null)
            Callback(ltPickerItems);
    }

    public void OnBtnCancel()
    {
        SuperView.current.PopPopup(this);

        if (Callback != null)
            Callback(null);
    }

}
