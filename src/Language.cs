using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The string table (Resources/Language.txt, one "KEY=value" a line, "\n" for a line break). It
/// loads on the first GetString, so it is ready when AppValues' constructor reads it.
/// </summary>
public class Language
{
	public static int LANGUAGE_TYPE = 0;														// 0: ko, 1: en, 2: tw, 3: jp

	private static Dictionary<string, string> m_dicStrings = null;

	/// <summary>
	/// A key that the table lacks gives an empty string, never null.
	/// </summary>
	public static string GetString(string a_strKey)
	{
		if (m_dicStrings == null)
		{
			LoadTable();
		}

		string strValue;
		if (m_dicStrings.TryGetValue(a_strKey, out strValue))
		{
			return strValue;
		}
		return string.Empty;
	}

	private static void LoadTable()
	{
		Dictionary<string, string> dicStrings = new Dictionary<string, string>();

		TextAsset textAsset = Resources.Load("Language", typeof(TextAsset)) as TextAsset;
		string[] arrLines = (textAsset == null) ? new string[0] : textAsset.text.Split('\n');
		for (int i = 0; i < arrLines.Length; i++)
		{
			string strLine = arrLines[i].TrimEnd('\r');
			int nPos = strLine.IndexOf('=');
			if (nPos > 0)
			{
				dicStrings[strLine.Substring(0, nPos)] = strLine.Substring(nPos + 1).Replace("\\n", "\n");
			}
		}
		m_dicStrings = dicStrings;
	}
}
