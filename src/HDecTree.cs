using System.Collections.Generic;

/// <summary>
/// Values keyed by int. Get gives null for a missing key; safe to use from worker threads.
/// </summary>
public class HDecTree
{
	private Dictionary<int, object> m_dicItems = new Dictionary<int, object>();

	/// <summary>
	/// A key that is set again replaces its earlier value.
	/// </summary>
	public void Set(object a_objValue, int a_nKey)
	{
		lock (m_dicItems)
		{
			m_dicItems[a_nKey] = a_objValue;
		}
	}

	public object Get(int a_nKey)
	{
		object objValue = null;
		lock (m_dicItems)
		{
			m_dicItems.TryGetValue(a_nKey, out objValue);
		}
		return objValue;
	}

	public void Clear()
	{
		lock (m_dicItems)
		{
			m_dicItems.Clear();
		}
	}
}
