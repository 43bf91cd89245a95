using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// A string with the parsing helpers for the flat tag format of the server replies and data
/// files, e.g. "&lt;rc&gt;1&lt;/rc&gt;&lt;ug&gt;300&lt;/ug&gt;".
/// </summary>
public class HString
{
	public class SearchXmlItem
	{
		public string strKey = string.Empty;
		public string strValue = string.Empty;
	}

	private string m_str;

	public HString(string a_str)
	{
		m_str = (a_str == null) ? string.Empty : a_str;
	}

	public override string ToString()
	{
		return m_str;
	}

	public HString ParsingXml(string a_strTag, int a_nStart = 0, int a_nEnd = -1, string a_strDefault = "")
	{
		return ParsingXml(m_str, a_strTag, a_nStart, a_nEnd, a_strDefault);
	}

	public List<HString> ParsingXmlAllNodes(string a_strTag, int a_nStart = 0, int a_nEnd = -1)
	{
		return ParsingXmlAllNodes(m_str, a_strTag, a_nStart, a_nEnd);
	}

	public int ToAtoi(int a_nDefault = 0)
	{
		return ToAtoi(m_str, a_nDefault);
	}

	public long ToAtol(long a_lDefault = 0)
	{
		return ToAtol(m_str, a_lDefault);
	}

	/// <summary>
	/// Index of a_strFind at or after a_nStart, or -1.
	/// </summary>
	public int Find(string a_strFind, int a_nStart, bool a_bIgnoreCase)
	{
		if (a_nStart < 0 || a_nStart > m_str.Length)
			return -1;
		return m_str.IndexOf(a_strFind, a_nStart, a_bIgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
	}

	/// <summary>
	/// The text between the first &lt;tag&gt; and the &lt;/tag&gt; after it, searched from a_nStart up to
	/// a_nEnd (-1: the end), as character offsets. The tag must match exactly: "A" does not find
	/// &lt;AA&gt;. A missing tag gives a_strDefault.
	/// </summary>
	public static HString ParsingXml(string a_strSrc, string a_strTag, int a_nStart = 0, int a_nEnd = -1, string a_strDefault = "")
	{
		int nValueStart, nValueEnd;
		if (FindNode(a_strSrc, a_strTag, a_nStart, a_nEnd, out nValueStart, out nValueEnd) < 0)
			return new HString(a_strDefault);

		return new HString(a_strSrc.Substring(nValueStart, nValueEnd - nValueStart));
	}

	/// <summary>
	/// Every &lt;tag&gt;...&lt;/tag&gt; body in order; an empty list when there is none.
	/// </summary>
	public static List<HString> ParsingXmlAllNodes(string a_strSrc, string a_strTag, int a_nStart = 0, int a_nEnd = -1)
	{
		List<HString> ltResult = new List<HString>();
		int nValueStart, nValueEnd;
		int nPos = a_nStart;

		while ((nPos = FindNode(a_strSrc, a_strTag, nPos, a_nEnd, out nValueStart, out nValueEnd)) >= 0)
		{
			ltResult.Add(new HString(a_strSrc.Substring(nValueStart, nValueEnd - nValueStart)));
		}

		return ltResult;
	}

	/// <summary>
	/// Every element whose tag name starts with a_strTagPrefix, in order, with its name and body.
	/// </summary>
	public static List<SearchXmlItem> SearchXmlAllNodes(string a_strSrc, string a_strTagPrefix)
	{
		List<SearchXmlItem> ltResult = new List<SearchXmlItem>();

		string strOpen = "<" + a_strTagPrefix;
		int nPos = 0;
		while ((nPos = a_strSrc.IndexOf(strOpen, nPos, StringComparison.Ordinal)) >= 0)
		{
			int nNameEnd = a_strSrc.IndexOf('>', nPos);
			if (nNameEnd < 0)
				break;

			string strKey = a_strSrc.Substring(nPos + 1, nNameEnd - nPos - 1);
			int nValueStart, nValueEnd;
			int nNext = FindNode(a_strSrc, strKey, nPos, -1, out nValueStart, out nValueEnd);
			if (nNext < 0)
			{
				nPos = nNameEnd + 1;
				continue;
			}

			SearchXmlItem item = new SearchXmlItem();
			item.strKey = strKey;
			item.strValue = a_strSrc.Substring(nValueStart, nValueEnd - nValueStart);
			ltResult.Add(item);
			nPos = nNext;
		}

		return ltResult;
	}

	/// <summary>
	/// Finds the first &lt;tag&gt;...&lt;/tag&gt; in [a_nStart, a_nEnd) and returns the offset after its
	/// closing tag, or -1.
	/// </summary>
	static int FindNode(string a_strSrc, string a_strTag, int a_nStart, int a_nEnd, out int a_nValueStart, out int a_nValueEnd)
	{
		a_nValueStart = a_nValueEnd = -1;
		if (a_strSrc == null || a_strTag == null)
			return -1;

		int nEnd = (a_nEnd < 0 || a_nEnd > a_strSrc.Length) ? a_strSrc.Length : a_nEnd;
		int nStart = a_nStart < 0 ? 0 : a_nStart;
		if (nStart >= nEnd)
			return -1;

		string strOpen = "<" + a_strTag + ">";
		string strClose = "</" + a_strTag + ">";

		int nOpen = a_strSrc.IndexOf(strOpen, nStart, nEnd - nStart, StringComparison.Ordinal);
		if (nOpen < 0)
			return -1;

		int nValueStart = nOpen + strOpen.Length;
		int nClose = a_strSrc.IndexOf(strClose, nValueStart, nEnd - nValueStart, StringComparison.Ordinal);
		if (nClose < 0)
			return -1;

		a_nValueStart = nValueStart;
		a_nValueEnd = nClose;
		return nClose + strClose.Length;
	}

	/// <summary>
	/// A whole integer, e.g. " 42" or "-7"; null, empty or anything else gives a_nDefault.
	/// </summary>
	public static int ToAtoi(string a_str, int a_nDefault = 0)
	{
		int nResult;
		if (a_str != null && int.TryParse(a_str, NumberStyles.Integer, CultureInfo.InvariantCulture, out nResult))
			return nResult;
		return a_nDefault;
	}

	public static long ToAtol(string a_str, long a_lDefault = 0)
	{
		long lResult;
		if (a_str != null && long.TryParse(a_str, NumberStyles.Integer, CultureInfo.InvariantCulture, out lResult))
			return lResult;
		return a_lDefault;
	}

	/// <summary>
	/// A number with a dot as decimal point, e.g. "1.5"; anything else gives a_fDefault.
	/// </summary>
	public static float ToAtof(string a_str, float a_fDefault = 0f)
	{
		float fResult;
		if (a_str != null && float.TryParse(a_str, NumberStyles.Float, CultureInfo.InvariantCulture, out fResult))
			return fResult;
		return a_fDefault;
	}

	public static string ToItoa(int a_nValue)
	{
		return a_nValue.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Thousands separated by commas, e.g. 1234567 gives "1,234,567".
	/// </summary>
	public static string ToMoneyString(int a_nValue)
	{
		return a_nValue.ToString("#,##0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A name is one or more letters (Hangul included) or digits, nothing else.
	/// </summary>
	public static bool IsNameString(string a_str)
	{
		if (string.IsNullOrEmpty(a_str))
			return false;

		for (int i = 0; i < a_str.Length; i++)
		{
			if (!char.IsLetterOrDigit(a_str[i]))
				return false;
		}
		return true;
	}

	/// <summary>
	/// Drops every character that IsNameString does not accept.
	/// </summary>
	public static string ReplaceToNameString(string a_str)
	{
		if (a_str == null)
			return string.Empty;

		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < a_str.Length; i++)
		{
			if (char.IsLetterOrDigit(a_str[i]))
				sb.Append(a_str[i]);
		}
		return sb.ToString();
	}
}
