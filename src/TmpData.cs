/*
 * Holds a list of notice numbers in memory only, never saved.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

#region Temp DataBase TITLE INFO
public class TmpData
{
	public List<int> ltRemainNotices = new List<int>();
}
#endregion
