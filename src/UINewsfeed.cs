/*
 * Builds a scrollable news feed for the current hero and lets one entry be lifted into a capture
 * overlay and saved as an image. SetList picks entries from the hero's resource list in four
 * passes and instantiates one NewsFeedItem per picked entry under Scroll. It also stores the first
 * entry's resource number, so the next build can mark newer entries. The ContentSizeFitter is off
 * during the build and back on a frame later, while a loading popup covers the change.
 * OnCaptureItem moves an item under CaptureParent and schedules the screen capture, and
 * OnCloseCaptureView puts the item back at its old sibling index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UINewsfeed : HView
{
    /// <summary>
    /// Set to each instance in Awake so other views can reach this one; nothing in this class
    /// clears it.
    /// </summary>
    public static UINewsfeed current = null;

    private DataManager.AppData m_appData = null;

    public NewsFeedItem Item;
    public GameObject Scroll;

    public Transform CaptureParent;
    /// <summary>
    /// The item shown in the capture overlay and its old sibling index inside Scroll, so
    /// OnCloseCaptureView can return it to the same spot; null while no item is lifted.
    /// </summary>
    private NewsFeedItem m_captureItem = null;
    private int m_nCaptureIndex = 0;

    void Awake()
    {
        m_appData = DataManager.shared().appData;
        current = this;

        InitCanvas();
    }

    // Use this for initialization
    void Start()
    {
        SetList();
    }

    public override bool OnBtnEscape()
    {
        // While the capture overlay is open, escape closes only the overlay and the feed stays;
        // otherwise the feed view is popped.
        if (CaptureParent.gameObject.activeSelf)
        {
            OnCloseCaptureView();
            return false;
        }
        CloseBtn();
        return false;
    }
    public void CloseBtn()
    {
        SuperView.current.PopView();
    }

    public void SetList()
    {
        // Clears rows left by a previous build before new ones are added.
        if (Scroll.transform.childCount > 0)
        {
            for (int i = Scroll.transform.childCount - 1; i >= 0; i--)
            {
                GameObject.Destroy(Scroll.transform.GetChild(i).gameObject);
            }
        }

        // Resource number of the top entry from the previous build, kept per hero; for nHeroIndex
        // 2 the key is LAST_FEED_RES_NO_2 and the source list below is NewsFeedItems[1].
        int lastNewsFeedResNo = DataManager.GetInt("LAST_FEED_RES_NO_" + m_appData.game.nHeroIndex, 0);
        // isNew starts true and becomes false at the first visited entry whose resource number
        // equals the stored one, then stays false; that entry and every entry visited after it, in
        // later passes too, get bIsNew false. With 70012 stored and a pass meeting 70020, 70015,
        // 70012, 70008, only the first two stay new.
        bool isNew = true;

        // Kept off while rows are added; OnUpdateListHeight turns it back on one frame later.
        Scroll.GetComponent<ContentSizeFitter>().enabled = false;

        List<NewsFeedDataItem> ltNewsFeedItems = ResManager.shared().NewsFeedItems[m_appData.game.nHeroIndex - 1];
        List<NewsFeedDataItem> ltTargetItems = new List<NewsFeedDataItem>();

        // Passes run in a fixed order that becomes the display order: type 4 when every happy
        // ending is owned, type 3 when this hero's happy ending is owned, types 1 and 2 unlocked
        // by owned items, then type 5 always. Each pass walks the source list from its end.
        if(m_appData.user.HasHappyEndingAll())
        {
            for (int i=ltNewsFeedItems.Count-1 ; i >= 0 ; i--)
            {
                if(ltNewsFeedItems[i].nType == 4)
                {
                    bool bHave = false;
                    // An entry with the same nResNo and nLine as one already picked is not added
                    // again, though its bIsNew flag is still set.
                    for (int j = 0; j < ltTargetItems.Count; j++)
                    {
                        if (ltTargetItems[j].nResNo == ltNewsFeedItems[i].nResNo && ltTargetItems[j].nLine == ltNewsFeedItems[i].nLine)
                        {
                            bHave = true;
                            break;
                        }
                    }

                    if (bHave == false)
                        ltTargetItems.Add(ltNewsFeedItems[i]);

                    if (lastNewsFeedResNo == ltNewsFeedItems[i].nResNo)
                        isNew = false;

                    ltNewsFeedItems[i].bIsNew = isNew;
                }
            }
        }

        if (m_appData.user.HasHappyEnding(m_appData.game.nHeroIndex))
        {
            for (int i = ltNewsFeedItems.Count - 1; i >= 0; i--)
            {
                if (ltNewsFeedItems[i].nType == 3)
                {
                    bool bHave = false;
                    for (int j = 0; j < ltTargetItems.Count; j++)
                    {
                        if (ltTargetItems[j].nResNo == ltNewsFeedItems[i].nResNo && ltTargetItems[j].nLine == ltNewsFeedItems[i].nLine)
                        {
                            bHave = true;
                            break;
                        }
                    }

                    if (bHave == false)
                        ltTargetItems.Add(ltNewsFeedItems[i]);

                    if (lastNewsFeedResNo == ltNewsFeedItems[i].nResNo)
                        isNew = false;

                    ltNewsFeedItems[i].bIsNew = isNew;
                }
            }
        }

        // Owned items are walked from last to first; only numbers from 70000 to 74999 unlock feed
        // entries, matched by nResNo.
        for (int index=m_appData.user.UserItems.Length-1 ; index >= 0; index--)
        {
            int nItem = m_appData.user.UserItems[index];
            if (nItem >= 70000 && nItem < 75000)
            {
                for (int i=ltNewsFeedItems.Count-1 ; i >= 0 ; i--)
                {
                    if (nItem == ltNewsFeedItems[i].nResNo)
                    {
                        if (ltNewsFeedItems[i].nType == 1 || ltNewsFeedItems[i].nType == 2)
                        {
                            bool bHave = false;
                            for (int j = 0; j < ltTargetItems.Count; j++)
                            {
                                if (ltTargetItems[j].nResNo == ltNewsFeedItems[i].nResNo && ltTargetItems[j].nLine == ltNewsFeedItems[i].nLine)
                                {
                                    bHave = true;
                                    break;
                                }
                            }

                            if (bHave == false)
                                ltTargetItems.Add(ltNewsFeedItems[i]);

                            if (lastNewsFeedResNo == ltNewsFeedItems[i].nResNo)
                                isNew = false;

                            ltNewsFeedItems[i].bIsNew = isNew;
                        }
                    }
                }
            }
        }

        // Type 5 entries are picked without any ownership check.
        for (int i = ltNewsFeedItems.Count - 1; i >= 0; i--)
        {
            if (ltNewsFeedItems[i].nType == 5)
            {
                bool bHave = false;
                for (int j = 0; j < ltTargetItems.Count; j++)
                {
                    if (ltTargetItems[j].nResNo == ltNewsFeedItems[i].nResNo && ltTargetItems[j].nLine == ltNewsFeedItems[i].nLine)
                    {
                        bHave = true;
                        break;
                    }
                }

                if (bHave == false)
                    ltTargetItems.Add(ltNewsFeedItems[i]);

                if (lastNewsFeedResNo == ltNewsFeedItems[i].nResNo)
                    isNew = false;

                ltNewsFeedItems[i].bIsNew = isNew;
            }
        }

        // Rows are created in selection order, so index 0 becomes the top of the feed.
        for (int i = 0; i < ltTargetItems.Count; i++)
        {
                NewsFeedItem newsfeeditem = GameObject.Instantiate(Item);
                newsfeeditem.transform.SetParent(Scroll.transform);
                newsfeeditem.transform.localScale = Vector3.one;
                newsfeeditem.SetItem(ltTargetItems[i]);
        }

        // The top row's resource number becomes the marker for the next build; an empty feed
        // leaves the stored value as it was.
        if (ltTargetItems.Count >0 )
        {
            lastNewsFeedResNo = ltTargetItems[0].nResNo;
            DataManager.SetInt("LAST_FEED_RES_NO_" + m_appData.game.nHeroIndex, lastNewsFeedResNo);
        }

        // The loading popup stays up until OnUpdateListHeight runs on the next frame and
        // re-enables the size fitter.
        SuperView.current.ShowPopupLoading();
        HProcManager.RunNextFrameOnMainThread(OnUpdateListHeight);

    }

    void OnUpdateListHeight()
    {
        Scroll.GetComponent<ContentSizeFitter>().enabled = true;
        SuperView.current.HidePopupLoading();
    }

    /// <summary>
    /// The sibling index is read before reparenting, because SetParent takes the item out of
    /// Scroll's child order.
    /// </summary>
    public void OnCaptureItem(NewsFeedItem a_item)
    {
        m_captureItem = a_item;
        m_nCaptureIndex = a_item.transform.GetSiblingIndex();

        a_item.transform.SetParent(CaptureParent);
        a_item.transform.SetAsLastSibling();

        CaptureParent.gameObject.SetActive(true);
        // Calls the object overload below through HProcManager, passing the item and 0.1f, after
        // the item has been moved and the overlay activated.
        HProcManager.RunOnMainThread(OnCaptureItem, a_item, 0.1f);
    }
    public void OnCloseCaptureView()
    {
        if (m_captureItem != null)
        {
            // Reparents first and then restores the saved index, so the row returns between its
            // former neighbours.
            m_captureItem.transform.SetParent(Scroll.transform);
            m_captureItem.transform.SetSiblingIndex(m_nCaptureIndex);
            m_captureItem = null;
        }
        CaptureParent.gameObject.SetActive(false);
    }
    private void OnCaptureItem(object a_obj)
    {
        NewsFeedItem _itemTarget = (NewsFeedItem)a_obj;
        // The file name joins the entry's resource number and line, for example 70012-3.jpg; the
        // capture size is the item's RectTransform sizeDelta, cast to int.
        string _strFilename = _itemTarget.DataItem.nResNo + "-" + _itemTarget.DataItem.nLine + ".jpg";
        HDownloadManager.shared().CaptureScreen(_strFilename, "R:/", 0, 0, (int)_itemTarget.GetComponent<RectTransform>().sizeDelta.x, (int)_itemTarget.GetComponent<RectTransform>().sizeDelta.y);
    }
}
