using UnityEngine;

/// <summary>
/// One page or row of a list; the list hands it its item.
/// </summary>
public class HScrollListItem : MonoBehaviour
{
	public virtual void OnUpdateItem(object a_item)
	{
	}
}
