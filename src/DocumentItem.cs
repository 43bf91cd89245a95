/*
 * A post row in a thread list: it shows the title, writer, time and view count, and expands in
 * place to show the body and replies. SetItem stores the post and the parent UIThread, fills the
 * header, folds the row and refreshes its read state. OnBtnItem passes clicks to the parent unless
 * the row is expanded. ShowDetail marks the post read, builds its reply rows once, opens the
 * contents and shows the loading popup. It then re-enables the row's size fitter and asks the
 * parent to recompute the list height, each after a 0.05 s delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DocumentItem : MonoBehaviour 
{
	private DocumentDataItem m_selDocItem = null;
	public DocumentDataItem docDataItem {get{return m_selDocItem;}}
	private UIThread    m_parent = null;

	public ReplyItem m_objReplyItem;
	public Transform ReplyParent;

	public GameObject New;
	public Text Title;
	public Text Info;
	public ContentSizeFitter TitleLayout;
	public GameObject DocContents;
	public Text ContentsText;
	public Text ReplyText;

	/// <summary>
	/// True while the row is expanded. ShowDetail sets it and Fold clears it, and OnBtnItem ignores
	/// clicks while it is set.
	/// </summary>
	public bool ButtonLock;
	/// <summary>
	/// Reply rows built by ShowDetail. They are kept across folds so that reopening the post does
	/// not create them again.
	/// </summary>
	private List<ReplyItem> m_ltReplyItems = new List<ReplyItem>();

	public void SetItem(DocumentDataItem a_item, UIThread a_parent)
	{
		m_selDocItem = a_item;
		m_parent     = a_parent;

		// With a null item the post and parent are stored but the header is left unchanged and no
		// fold or refresh happens.
		if (m_selDocItem != null)
		{
			// Appends the reply count in teal brackets. For example, title "Hi" with 3 replies
			// shows as "Hi [3]".
			Title.text = m_selDocItem.strTitle + " <color=#39CCC0FF>["+m_selDocItem.ltReply.Count+"]</color>";
			Info.text = m_selDocItem.strWriter + " | "+m_selDocItem.strTime+" | 조회 "+m_selDocItem.nViewCount;

			Fold ();
			UpdateItem();
		}
	}

	public void OnBtnItem()
	{
		if (ButtonLock)
			return;

		if (m_parent != null) 
		{
			m_parent.OnBtnDocItem(this);
		}
	}

	public void UpdateItem()
	{
		// The read flag lives in saved game data under "DOC_READ_" plus the post's nResNo and
		// defaults to false. ShowDetail sets it to true.
		bool isRead = DataManager.shared().appData.game.GetBool("DOC_READ_"+m_selDocItem.nResNo, false);

		New.SetActive(isRead ? false : true);
		Title.color = isRead ? new Color(0.7f,0.7f,0.7f,1f) : new Color(0f,0f,0f,1f);

		// The title fitter is switched off now and back on next frame by OnUpdateItem, so the
		// title is re-measured after its text and colour change.
		TitleLayout.enabled = false;
		HProcManager.RunNextFrameOnMainThread(OnUpdateItem);
	}

	public void OnUpdateItem()
	{
		TitleLayout.enabled = true;
	}

	public void ShowDetail()
	{
		DataManager.shared().appData.game.SetBool("DOC_READ_"+m_selDocItem.nResNo, true, true);
		// The row's own fitter stays off while the contents are filled. OnUpdateListHeight turns
		// it back on after the delay.
		GetComponent<ContentSizeFitter> ().enabled = false;
		UpdateItem ();
		ContentsText.text = m_selDocItem.strComment;
		ReplyText.text = m_selDocItem.ltReply.Count + "개의 댓글이 있습니다.";

		// Reply rows are instantiated only when the list is still empty.
		if (m_ltReplyItems.Count < 1)
		{
			for (int i = 0; i < m_selDocItem.ltReply.Count; i++) {
				var item = m_selDocItem.ltReply [i];
				var objReply = Instantiate (m_objReplyItem);
				objReply.transform.SetParent (ReplyParent.transform);
				objReply.transform.localScale = Vector3.one;
				objReply.SetItem (item);

				m_ltReplyItems.Add (objReply);
			}
		}

		DocContents.SetActive(true);
		ButtonLock = true;

		SuperView.current.ShowPopupLoading(true);
		HProcManager.RunOnMainThread (OnUpdateListHeight, 0.05f);
	}

	public void Fold()
	{
		DocContents.SetActive(false);
		ButtonLock = false;
	}

	private void OnUpdateListHeight()
	{
		GetComponent<ContentSizeFitter> ().enabled = true;
		
		if (m_parent != null) 
		{
			// The parent recalculates the list height a further 0.05 s after this row has resized.
			HProcManager.RunOnMainThread(m_parent.OnUpdateListHeight, 0.05f);
		}
	}
}
