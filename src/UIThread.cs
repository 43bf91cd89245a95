/*
 * Builds a hero's fan board from document data and switches between a list mode and a single-post
 * detail mode. SetList filters the hero's documents against progress and owned items. It places
 * notices at the top in source order and posts below them, newest first, then re-enables the size
 * fitter after a short delay under a loading popup. Depth records the mode: OnBtnDocItem hides
 * every post but the chosen one and sets 1. CloseBtn at depth 1 restores the list, and at depth 0
 * it pops the view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIThread : HView
{
    public static UIThread current = null;

    private DataManager.AppData m_appData = null;

    public Text Title;

    public NoticeItem noticeItem;
    public DocumentItem docItem;
    public GameObject Scroll;
    private List<DocumentItem> m_ltDocItems = new List<DocumentItem>();
    public ScrollRect scrollRect;

    /// <summary>
    /// 0 while the list is shown, 1 while one post is opened in detail.
    /// </summary>
    public int Depth = 0;

    private List<DocumentDataItem> m_ltDocDataItems;

    /// <summary>
    /// Hero whose board is shown; it must be set before Start runs SetList. It indexes the
    /// comma-split ACTOR_NAMES directly but HeroInfos as nHeroNo - 1.
    /// </summary>
    public int nHeroNo;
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
        CloseBtn();
        return false;
    }

    public void CloseBtn()
    {
        if (Depth == 1)
        {
            // The fitter is off while posts are folded and shown again, and is turned back on
            // after a frame under the loading popup.
            Scroll.GetComponent<ContentSizeFitter>().enabled = false;
            for (int i = 0; i < m_ltDocItems.Count; i++)
            {
                m_ltDocItems[i].Fold();
                m_ltDocItems[i].gameObject.SetActive(true);
            }
            scrollRect.normalizedPosition = new Vector2(0, 1);
            Depth = 0;

            SuperView.current.ShowPopupLoading();
            HProcManager.RunNextFrameOnMainThread(OnUpdateListHeight);
        }
        else
        {
            SuperView.current.PopView();
        }
    }
    public void SetList()
    {
        string[] strIDName = Language.GetString("ACTOR_NAMES").Split(',');

        Title.text = "별소년 : " + strIDName[nHeroNo] + " 게시판";
        m_ltDocDataItems = ResManager.shared().GetDocumentItems(nHeroNo);

        m_ltDocItems.Clear();
        if (Scroll.transform.childCount > 0)
        {
            for (int i = Scroll.transform.childCount - 1; i >= 0; i--)
            {
                GameObject.Destroy(Scroll.transform.GetChild(i).gameObject);
            }
        }
        Scroll.GetComponent<ContentSizeFitter>().enabled = false;



        // Type 1 notices are inserted at positions 0, 1, 2 and so on, so they stay at the front in
        // source order ahead of any post.
        int nCount = 0;
        List<DocumentDataItem> docDataItems = new List<DocumentDataItem>();
        for (int i = 0; i < m_ltDocDataItems.Count; i++)
        {
            DocumentDataItem docData = m_ltDocDataItems[i];
            if (docData.nType == 1)
            {
                docDataItems.Insert(nCount++, docData);
            }
            else if (docData.nType == 0)
            {
                if (docData.nCheckScene == -1)
                {
                    // A post with nCheckScene -1 needs item 11003 plus ten per hero after the
                    // first, e.g. 11013 for hero 2. Its scene comes from FAN_SIGN_SCENE_INDEX,
                    // with 0 read as 13, and it is shown once the hero's scene is past that value.
                    if (m_appData.user.HasItem(11003 + (nHeroNo - 1) * 10))
                    {
                        int nSceneIndex = m_appData.game.GetInt("FAN_SIGN_SCENE_INDEX", 0);
                        if (nSceneIndex == 0) nSceneIndex = 13;
                        if (m_appData.game.HeroInfos[nHeroNo - 1].nScene > nSceneIndex)
                        {
                            bool isInsert = false;
                            for (int j = 0; j < docDataItems.Count; j++)
                            {
                                // The post is placed before the first collected entry whose
                                // nCheckScene exceeds that scene, or at the end if none does.
                                if (nSceneIndex < docDataItems[j].nCheckScene)
                                {
                                    docDataItems.Insert(j, docData);
                                    isInsert = true;
                                    break;
                                }
                            }
                            if (isInsert == false)
                            {
                                docDataItems.Add(docData);
                            }
                        }
                    }
                }
				else if (docData.nCheckScene == 20 && m_appData.game.HeroInfos[nHeroNo - 1].nScene == docData.nCheckScene && m_appData.game.GetBool("4TH_RANK_OPENED_" + nHeroNo, false))
				{
					// A scene 20 post shows only when the board hero's 4th rank is open and the
					// board hero's love points reach the happy-end threshold.
					if(m_appData.game.HeroInfos[nHeroNo - 1].GetLovePoint(true) >= m_appData.resManager.HeroInfoItems[nHeroNo - 1].nHappyEndPoint)
						docDataItems.Add(docData);
				}

				else if (m_appData.game.HeroInfos[nHeroNo - 1].nScene > docData.nCheckScene)
                {
                    // Any other post shows once the hero's scene is past its nCheckScene; this
                    // includes a scene 20 post when the hero is not at scene 20 or the 4th rank
                    // flag is off.
                    docDataItems.Add(docData);
                }
            }
        }
        

        for (int i = 0; i < docDataItems.Count; i++)
        {
            DocumentDataItem docData = docDataItems[i];
            if (docData.nType == 1)
            {
                NoticeItem newItem = GameObject.Instantiate(noticeItem);
                newItem.transform.SetParent(Scroll.transform);
                newItem.transform.localScale = Vector3.one;
                newItem.SetItem(docData);
            }
        }

        // Posts are created from the end of the list, so the last collected post appears first
        // under the notices.
        for (int i = docDataItems.Count - 1; i >= 0; i--)
        {
            DocumentDataItem docData = docDataItems[i];
            if (docData.nType == 0)
            {
                DocumentItem newItem = GameObject.Instantiate(docItem);
                newItem.transform.SetParent(Scroll.transform);
                newItem.transform.localScale = Vector3.one;
                // Each post is handed current, the instance set in Awake.
                newItem.SetItem(docData, current);
                m_ltDocItems.Add(newItem);
            }
        }

        SuperView.current.ShowPopupLoading();
        // Schedules OnUpdateListHeight with 0.05f, and that method schedules HidePopupLoading with
        // another 0.05f.
        HProcManager.RunOnMainThread(OnUpdateListHeight, 0.05f);
    }


    public void OnUpdateListHeight()
    {
        Scroll.GetComponent<ContentSizeFitter>().enabled = true;
        HProcManager.RunOnMainThread(SuperView.current.HidePopupLoading, 0.05f);
    }


    public void OnBtnDocItem(DocumentItem a_docItem)
    {
        Scroll.GetComponent<ContentSizeFitter>().enabled = false;
        for (int i = 0; i < m_ltDocItems.Count; i++)
        {
            m_ltDocItems[i].gameObject.SetActive(false);
        }
        // Jumps to the top so the opened post is in view; CloseBtn undoes the hiding and folds
        // every post.
        scrollRect.normalizedPosition = new Vector2(0, 1);
        Depth = 1;
        a_docItem.ShowDetail();
        a_docItem.gameObject.SetActive(true);
    }
}
