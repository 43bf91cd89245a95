/*
 * Shows one reply with its writer, grey time and text, choosing background and indent from how far
 * its type is past LETTER. An offset of 2 picks SprBG[2] and pads 80 pixels, and the offset must
 * be inside SprBG.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReplyItem : MonoBehaviour
{
	private DocumentDataItem m_selDocItem;

	public Sprite[] SprBG;
	public VerticalLayoutGroup Layout;
	public Image BG;
	public Text Title;
	public Text ContentsText;

	public void SetItem(DocumentDataItem a_item)
	{
		m_selDocItem = a_item;
		if (m_selDocItem != null)
		{
			int nUseSprite = m_selDocItem.nType - (int)DocumentDataItem.Type.LETTER;
			Title.text = m_selDocItem.strWriter + " | <color=#999999FF>" + m_selDocItem.strTime + "</color>";
			ContentsText.text = m_selDocItem.strComment;
			BG.sprite = SprBG[nUseSprite];
			Layout.padding.left = 30 + 25 * nUseSprite;
		}
	}
}
