/*
 * Plain data for one picker row: its position, a type tag, an integer value, its selection flag
 * and its display text.
 */
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupPickerItem
{
    public int nItemIndex = 0;
    public int nType = 0;
    public int nIntVal = 0;
    public bool bSelected = false;

    public string strPickerItemName = string.Empty;

    public PopupPickerItem()
    {
    }
}
