/*
 * A page in a horizontal scroll list that shows an event card image. OnUpdateItem casts the list
 * entry to a string URL. SetItem ignores null or empty URLs, then loads the image through the
 * ResLoader as a one-element URL array.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventCardPageItem : HScrollListItem
{
    public ResLoader resLoader;
    
    private string m_strCardUrl = null;

    private DataManager.AppData m_appData = null;

	void Awake()
	{
		m_appData = DataManager.shared().appData;
	}

    public override void OnUpdateItem(object a_item)
    {
        SetItem((string)a_item);
    }

    public void SetItem(string a_item)
	{
        if (a_item == null || a_item.Length < 1)
            return;

        m_strCardUrl = a_item;
            
        resLoader.ResourceUrl = new string[1] { m_strCardUrl };
        resLoader.LoadImage();
	}
}
