/*
 * Shows a notice row by copying the document's comment into the title; a null item leaves the
 * label unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticeItem : MonoBehaviour
{
	private DocumentDataItem m_selDocItem;

	public Text Title;

	public void SetItem(DocumentDataItem a_item)
	{
		m_selDocItem = a_item;
		if (m_selDocItem != null)
		{
			Title.text = m_selDocItem.strComment;
		}
	}
}
