/*
 * A popup with three scrolling columns that picks a year, month and day. The popup fills each
 * column with PopupDatePickerBtnItem cells. After a short delay it turns scrolling on and calls
 * UpdateView. When a cell reports a new selection, OnItemSelecteChanged rebuilds SelectedDateTime
 * and clamps the day to the month's length. UpdateView then re-marks one cell per column, scrolls
 * to it and hides days the month lacks. OK, Close and Cancel remove the popup and pass
 * SelectedDateTime to Callback.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIPopupDatePicker : HPopup
{
    /// <summary>
    /// Receives a BtnIndexes value and the date held when the popup closed.
    /// </summary>
    public delegate void CallbackFuncDatePicker(int a_nBtnIndex, System.DateTime a_selTime);

    public Text m_textOK;
    public Text m_textCancel;

    public Text m_textSelectedDate;

    public ScrollRect[] m_scrollRect;

    public RectTransform[] m_rctPickerItemsLayout;
    /// <summary>
    /// Three lists, indexed by (int)DateTypes.Year, Month and Day. UpdateView also walks them in
    /// position order against {Year, Month, Day}, so those casts must be 0, 1 and 2 in that order.
    /// </summary>
    public List<PopupDatePickerBtnItem>[] m_ltDatePickerBtnItems = new List<PopupDatePickerBtnItem>[3];
    public PopupDatePickerBtnItem m_objPickerItem;

    public string ButtonTextOK = "선택";
    public string ButtonTextCancel = "취소";

    /// <summary>
    /// Assign before Start to preselect a date. The cells are marked from this value, and the hour,
    /// minute and second are carried through every change.
    /// </summary>
    public System.DateTime SelectedDateTime = System.DateTime.Now;

    public Color PickerItemTextColorNormal = new Color(107f / 255f, 107f / 255f, 107f / 255f);
    public Color PickerItemTextColorSelected = new Color(80f / 255f, 167f / 255f, 220f / 255f);

    public CallbackFuncDatePicker Callback;

    DataManager.AppData m_appData;

    public static bool DEBUG_MODE = false;

    /// <summary>
    /// The year column runs from this value to the current year inclusive, giving current year −
    /// 1990 + 1 cells.
    /// </summary>
    public const int YearStart = 1990;

    public const int MonthMaxCount  = 12;
    public const int DayMaxCount = 31;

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
        m_textOK.text = ButtonTextOK;
        m_textCancel.text = ButtonTextCancel;

        // Scrolling stays off while the columns are rebuilt. GetComponentsInChildren includes the
        // layout itself, which is skipped so only the old cells are destroyed.
        for (int n = 0; n < m_scrollRect.Length; n++)
        {
            m_scrollRect[n].enabled = false;

            RectTransform[] ltLayout = m_rctPickerItemsLayout[n].GetComponentsInChildren<RectTransform>();
            for (int nn = 0; nn < ltLayout.Length; nn++)
            {
                if (ltLayout[nn] == m_rctPickerItemsLayout[n])
                    continue;

                Destroy(ltLayout[nn].gameObject);
            }
        }



        for (int n = 0; n < m_ltDatePickerBtnItems.Length; n++)
            m_ltDatePickerBtnItems[n] = new List<PopupDatePickerBtnItem>();
        

        System.DateTime curTime = System.DateTime.Now;

        // Year
        int nItemIdx = 0;
        // Years get a running index from 0. Their value is the year itself, and only the year
        // equal to SelectedDateTime.Year starts selected.
        for (int n = YearStart; n <= curTime.Year; n++)
        {
            PopupPickerItem item = new PopupPickerItem();
            item.nItemIndex = nItemIdx; // index
            item.nType = (int)DateTypes.Year;
            item.nIntVal = (n);
            item.strPickerItemName = HString.ToItoa(n);
            item.bSelected = (n == SelectedDateTime.Year) ? true : false;

            PopupDatePickerBtnItem objItem = Instantiate(m_objPickerItem);
            objItem.transform.SetParent(m_rctPickerItemsLayout[(int)DateTypes.Year]);
            objItem.transform.localScale = new Vector3(1f, 1f, 1f);
            // SetItem paints with the prefab's colours. The popup colours assigned next only show
            // once UpdateView sets Selected on each cell.
            objItem.SetItem(item, this);
            objItem.TextColorNormal = PickerItemTextColorNormal;
            objItem.TextColorSelected = PickerItemTextColorSelected;

            m_ltDatePickerBtnItems[(int)DateTypes.Year].Add(objItem);
            nItemIdx++;
        }

        // Month
        for (int n = 0; n < MonthMaxCount; n++)
        {
            // Months 1–12 are stored at indexes 0–11.
            PopupPickerItem item = new PopupPickerItem();
            item.nItemIndex = n; // index
            item.nType = (int)DateTypes.Month;
            item.nIntVal = (n + 1);
            item.strPickerItemName = HString.ToItoa(n + 1);
            item.bSelected = (n + 1 == SelectedDateTime.Month) ? true : false;

            PopupDatePickerBtnItem objItem = Instantiate(m_objPickerItem);
            objItem.transform.SetParent(m_rctPickerItemsLayout[(int)DateTypes.Month]);
            objItem.transform.localScale = new Vector3(1f, 1f, 1f);
            objItem.SetItem(item, this);
            objItem.TextColorNormal = PickerItemTextColorNormal;
            objItem.TextColorSelected = PickerItemTextColorSelected;

            m_ltDatePickerBtnItems[(int)DateTypes.Month].Add(objItem);
        }

        // Day
        for (int n = 0; n < DayMaxCount; n++)
        {
            // All 31 days are always created; CheckMonthLastDay hides the ones the selected month
            // does not have.
            PopupPickerItem item = new PopupPickerItem();
            item.nItemIndex = n; // index
            item.nType = (int)DateTypes.Day;
            item.nIntVal = (n + 1);
            item.strPickerItemName = HString.ToItoa(n + 1);
            item.bSelected = (n + 1 == SelectedDateTime.Day) ? true : false;

            PopupDatePickerBtnItem objItem = Instantiate(m_objPickerItem);
            objItem.transform.SetParent(m_rctPickerItemsLayout[(int)DateTypes.Day]);
            objItem.transform.localScale = new Vector3(1f, 1f, 1f);
            objItem.SetItem(item, this);
            objItem.TextColorNormal = PickerItemTextColorNormal;
            objItem.TextColorSelected = PickerItemTextColorSelected;

            m_ltDatePickerBtnItems[(int)DateTypes.Day].Add(objItem);
        }
        


        // OnEnableScrollRect runs after this delay, so UpdateView reads cell positions later
        // rather than in the frame the cells were parented.
        Invoke("OnEnableScrollRect", 0.1f);
    }

    void OnEnableScrollRect()
    {
        // Scroll Rect Enable
        for (int n = 0; n < m_scrollRect.Length; n++)
            m_scrollRect[n].enabled = true;
        
        UpdateView();
    }

    public override bool OnBtnEscape()
    {
        // Back is Cancel, so the caller gets its result as from the Cancel button.
        OnBtnCancel();
        return false;
    }
    
    /// <summary>
    /// Finds the month's last day as the 1st of the next month minus one day. For a February with
    /// 29 days: 1 Feb → 1 Mar → 29 Feb, giving 29, so day cells 30 and 31 are hidden.
    /// </summary>
    void CheckMonthLastDay()
    {
        System.DateTime monthTime = new System.DateTime(SelectedDateTime.Year, SelectedDateTime.Month, 1);
        int nMonthLastDay = monthTime.AddMonths(1).AddDays(-1).Day;

        for (int n = 0; n < m_ltDatePickerBtnItems[(int)DateTypes.Day].Count; n++)
        {
            if (m_ltDatePickerBtnItems[(int)DateTypes.Day][n].DataItem.nIntVal > nMonthLastDay)
                m_ltDatePickerBtnItems[(int)DateTypes.Day][n].gameObject.SetActive(false);
            else
                m_ltDatePickerBtnItems[(int)DateTypes.Day][n].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Deselect reports are ignored, leaving the date unchanged. A year or month change keeps the
    /// old day but clamps it to the new month's length. For example, day 31 with month 4 chosen
    /// becomes day 30, because April ends on the 30th. A day pick is used as is, since days past
    /// the month's end are hidden and cannot be clicked.
    /// </summary>
    public void OnItemSelecteChanged(PopupDatePickerBtnItem a_objItem)
    {
        if (a_objItem != null)
        {
            if (a_objItem.Selected)
            {
                if (a_objItem.DataItem.nType == (int)DateTypes.Year)
                {
                    // Uses the newly picked year with the current month to find that month's last
                    // day.
                    System.DateTime monthTime = new System.DateTime(a_objItem.DataItem.nIntVal, SelectedDateTime.Month, 1);
                    int nMonthLastDay = monthTime.AddMonths(1).AddDays(-1).Day;

                    SelectedDateTime = new System.DateTime(a_objItem.DataItem.nIntVal, SelectedDateTime.Month, (SelectedDateTime.Day > nMonthLastDay) ? nMonthLastDay : SelectedDateTime.Day,
                                                            SelectedDateTime.Hour, SelectedDateTime.Minute, SelectedDateTime.Second);
                }
                else if (a_objItem.DataItem.nType == (int)DateTypes.Month)
                {
                    // Uses the current year with the newly picked month, which matters for
                    // February in leap years.
                    System.DateTime monthTime = new System.DateTime(SelectedDateTime.Year, a_objItem.DataItem.nIntVal, 1);
                    int nMonthLastDay = monthTime.AddMonths(1).AddDays(-1).Day;

                    SelectedDateTime = new System.DateTime(SelectedDateTime.Year, a_objItem.DataItem.nIntVal, (SelectedDateTime.Day > nMonthLastDay) ? nMonthLastDay : SelectedDateTime.Day,
                                                            SelectedDateTime.Hour, SelectedDateTime.Minute, SelectedDateTime.Second);
                }
                else
                    SelectedDateTime = new System.DateTime(SelectedDateTime.Year, SelectedDateTime.Month, a_objItem.DataItem.nIntVal, 
                                                            SelectedDateTime.Hour, SelectedDateTime.Minute, SelectedDateTime.Second);

                UpdateView();
            }
        }
    }

    public void UpdateView()
    {
        // Months and days are not zero-padded, so a month of 3 and a day of 5 show as 3 and 5.
        m_textSelectedDate.text = SelectedDateTime.Year+"-"+SelectedDateTime.Month+"-"+SelectedDateTime.Day;

        // check last day
        CheckMonthLastDay();


        // The order here must match the column indexes in m_ltDatePickerBtnItems.
        int[] selDatelist = { SelectedDateTime.Year, SelectedDateTime.Month, SelectedDateTime.Day };
        for (int n = 0; n < m_ltDatePickerBtnItems.Length; n++)
        {
            for (int nn = 0; nn < m_ltDatePickerBtnItems[n].Count; nn++)
            {
                // Exactly the cell whose value matches is selected and every other cell is
                // cleared, which undoes any toggle the click left behind.
                if (m_ltDatePickerBtnItems[n][nn].DataItem.nIntVal == selDatelist[n])
                {
                    m_ltDatePickerBtnItems[n][nn].Selected = true;

                    RectTransform rctTarget = m_ltDatePickerBtnItems[n][nn].GetComponent<RectTransform>();
                    // Moves the layout up by the cell's distance below the layout origin plus half
                    // the cell height. For example, a cell at y = −250 with height 100 puts the
                    // layout at y = 300.
                    float fAddPos = ((rctTarget.localPosition.y * -1f) + rctTarget.sizeDelta.y / 2f);

                    m_rctPickerItemsLayout[n].localPosition = new Vector3(m_rctPickerItemsLayout[n].localPosition.x,
                                                                              fAddPos, m_rctPickerItemsLayout[n].localPosition.z);
                }
                else
                    m_ltDatePickerBtnItems[n][nn].Selected = false;
            }
        }
    }


    //======================================================================
    // UI Handler
    public void OnBtnClose()
    {
        // The popup is removed before the callback runs. Close and Cancel both report BtnClose, so
        // the caller can only tell OK apart.
        SuperView.current.PopPopup(this);

        if (Callback != null)
            Callback((int)BtnIndexes.BtnClose, SelectedDateTime);
    }

    public void OnBtnOK()
    {
        SuperView.current.PopPopup(this);

        if (Callback != null)
            Callback((int)BtnIndexes.BtnOK, SelectedDateTime);
    }

    public void OnBtnCancel()
    {
        SuperView.current.PopPopup(this);

        if (Callback != null)
            Callback((int)BtnIndexes.BtnClose, SelectedDateTime);
    }

}
