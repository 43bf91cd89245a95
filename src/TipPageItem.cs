/*
 * Shows one tip page image in a scroll list, casting the list's item to a sprite load result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TipPageItem : HScrollListItem
{
	public Image m_imgImage;

	private ResManager.LoadSpriteItem m_item;
	private DataManager.AppData m_appData;

	private void Awake()
	{
		m_appData = DataManager.shared().appData;
	}
	public override void OnUpdateItem(object a_item)
	{
		SetItem((ResManager.LoadSpriteItem)a_item);
	}
	public void SetItem(ResManager.LoadSpriteItem a_item)
	{
		if (a_item == null)
			return;

		m_item = a_item;
		StartCoroutine("OnSetImage");
	}

	/// <summary>
	/// The sprite may still be loading, so this waits a frame at a time while it is null, then
	/// assigns it once.
	/// </summary>
	IEnumerator OnSetImage()
	{
		while (m_item.sprite == null)
		{
			yield return null;
		}
		m_imgImage.sprite = m_item.sprite;
	}
}
