using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds one page from PageItem for each entry of ltItemList, in order, under PageParent.
/// </summary>
public class HPageView : MonoBehaviour
{
	public HScrollListItem PageItem;
	public Transform PageParent;

	public List<object> ltItemList = new List<object>();

	private List<HScrollListItem> m_ltPages = new List<HScrollListItem>();

	/// <summary>
	/// Pages built before are destroyed and the pages are made again from ltItemList.
	/// </summary>
	public void InitPageView()
	{
		for (int i = 0; i < m_ltPages.Count; i++)
		{
			Destroy(m_ltPages[i].gameObject);
		}
		m_ltPages.Clear();

		for (int i = 0; i < ltItemList.Count; i++)
		{
			HScrollListItem page = Instantiate(PageItem);
			page.transform.SetParent(PageParent, false);
			page.OnUpdateItem(ltItemList[i]);
			m_ltPages.Add(page);
		}
	}
}
