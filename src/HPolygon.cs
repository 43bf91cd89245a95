using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Screen-space polygon with a point-in-polygon test.
/// </summary>
public class HPolygon
{
	private List<Vector2> m_ltPoints = new List<Vector2>();

	public int size()
	{
		return m_ltPoints.Count;
	}

	public void clear()
	{
		m_ltPoints.Clear();
	}

	public void addPoint(float a_fX, float a_fY)
	{
		m_ltPoints.Add(new Vector2(a_fX, a_fY));
	}

	public Vector2 getPoint(int a_nIndex)
	{
		return m_ltPoints[a_nIndex];
	}

	/// <summary>
	/// Even-odd test: a point is inside when a ray to its right crosses the edges an odd number of
	/// times. Fewer than three points contain nothing.
	/// </summary>
	public bool IsContain(Vector2 a_vtPos)
	{
		bool bInside = false;
		int nCount = m_ltPoints.Count;
		if (nCount < 3)
			return false;

		for (int i = 0, j = nCount - 1; i < nCount; j = i++)
		{
			Vector2 a = m_ltPoints[i];
			Vector2 b = m_ltPoints[j];
			if ((a.y > a_vtPos.y) != (b.y > a_vtPos.y) &&
			    a_vtPos.x < (b.x - a.x) * (a_vtPos.y - a.y) / (b.y - a.y) + a.x)
			{
				bInside = !bInside;
			}
		}

		return bInside;
	}

	/// <summary>
	/// Turns every point by a_fDegree degrees, counterclockwise, around a_vtCenter.
	/// </summary>
	public void Rotate(Vector2 a_vtCenter, float a_fDegree)
	{
		double dRad = a_fDegree * System.Math.PI / 180.0;
		float fCos = (float)System.Math.Cos(dRad);
		float fSin = (float)System.Math.Sin(dRad);

		for (int i = 0; i < m_ltPoints.Count; i++)
		{
			float fX = m_ltPoints[i].x - a_vtCenter.x;
			float fY = m_ltPoints[i].y - a_vtCenter.y;
			m_ltPoints[i] = new Vector2(a_vtCenter.x + fX * fCos - fY * fSin, a_vtCenter.y + fX * fSin + fY * fCos);
		}
	}
}
