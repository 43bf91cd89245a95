/*
 * A tappable row in the general picker list. SetItem binds a PopupPickerItem and its owning
 * UIPopupPicker, then paints the item's name in the normal or selected colour. A click changes the
 * item's bSelected flag according to the parent's AllowMultiSelect, repaints, and reports to the
 * parent.
 */
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupPickerBtnItem : MonoBehaviour
{
    public Text m_textName;

    public Color TextColorNormal = new Color(107f / 255f, 107f / 255f, 107f / 255f);
    public Color TextColorSelected = new Color(80f / 255f, 167f / 255f, 220f / 255f);

    private UIPopupPicker m_parentPopup;

    /// <summary>
    /// A null DataItem reads as unselected and writes are dropped; a real write repaints the text
    /// colour.
    /// </summary>
    public bool Selected
    {
        get { return (DataItem == null) ? false : DataItem.bSelected; }
        set
        {
            if (DataItem != null)
            {
                DataItem.bSelected = value;
                OnUpdateItem();
            }
        }
    }

    public PopupPickerItem DataItem;

    DataManager.AppData m_appData;

    // Func
    //======================================================================
    void Awake()
    {
        m_appData = DataManager.shared().appData;
    }

    public void SetItem(PopupPickerItem a_item, UIPopupPicker a_parent)
    {
        DataItem = a_item;
        if (DataItem == null)
            return;

        // The parent is only stored for a non-null item.
        m_parentPopup = a_parent;

        OnUpdateItem();
    }

    void OnUpdateItem()
    {
        if (DataItem == null)
            return;

        m_textName.text = DataItem.strPickerItemName;
        m_textName.color = (DataItem.bSelected) ? TextColorSelected : TextColorNormal;
    }

    //======================================================================
    public void OnBtnItem()
    {
        if (DataItem == null)
            return;

        // In single-select mode a click can only turn an item on; tapping the already-selected row
        // does nothing, so one choice stays selected. The parent then clears all the other rows.
        if (m_parentPopup.AllowMultiSelect == false)
        {
            if (DataItem.bSelected == false)
            {
                DataItem.bSelected = !DataItem.bSelected;
                OnUpdateItem();

                if (m_parentPopup != null)
                    m_parentPopup.OnItemSelecteChanged(this);  // callback
            }
        }
        else
        {
            // In multi-select mode every click toggles the row, and the parent leaves the other
            // rows alone.
            DataItem.bSelected = !DataItem.bSelected;
            OnUpdateItem();

            if (m_parentPopup != null)
                m_parentPopup.OnItemSelecteChanged(this);  // callback
        }
    }
}
