/*
 * A tappable cell in the date picker's year, month or day column. SetItem binds a PopupPickerItem
 * and its owning UIPopupDatePicker, then paints the item's name in the normal or selected colour.
 * Each click flips the item's bSelected flag, repaints, and reports to the parent, which decides
 * what the new state means.
 */
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupDatePickerBtnItem : MonoBehaviour
{
    public Text m_textName;

    public Color TextColorNormal = new Color(107f / 255f, 107f / 255f, 107f / 255f);
    public Color TextColorSelected = new Color(80f / 255f, 167f / 255f, 220f / 255f);

    private UIPopupDatePicker m_parentPopup;

    /// <summary>
    /// A null DataItem reads as unselected, and writes are dropped; a real write also repaints.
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

    public void SetItem(PopupPickerItem a_item, UIPopupDatePicker a_parent)
    {
        DataItem = a_item;
        if (DataItem == null)
            return;

        // The parent is only stored for a non-null item, so an unbound cell never calls back.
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

        // The flag is flipped both ways here, but the date popup acts only when the item ends up
        // selected.
        DataItem.bSelected = !DataItem.bSelected;
        OnUpdateItem();

        if (m_parentPopup != null)
            m_parentPopup.OnItemSelecteChanged(this);  // callback
    }
}
