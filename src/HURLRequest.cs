using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// One form POST to a URL. The RequestPost coroutines call back once the request has ended, also
/// when it failed: WWW.bytes is then empty.
/// </summary>
public class HURLRequest
{
	public delegate void CallbackFunc(WWW a_response);
	public delegate void CallbackFuncArg(WWW a_response, object a_objArg);

	private string m_strUrl;
	private WWWForm m_form = new WWWForm();
	private StringBuilder m_sbArguments = new StringBuilder();

	public HURLRequest(string a_strUrl)
	{
		m_strUrl = a_strUrl;
	}

	public void AddArgument(string a_strKey, string a_strValue)
	{
		if (a_strValue == null)
			a_strValue = string.Empty;

		m_form.AddField(a_strKey, a_strValue);

		if (m_sbArguments.Length > 0)
			m_sbArguments.Append('&');
		m_sbArguments.Append(a_strKey).Append('=').Append(a_strValue);
	}

	public void AddArgument(string a_strKey, int a_nValue)
	{
		AddArgument(a_strKey, a_nValue.ToString());
	}

	public void AddFile(string a_strField, string a_strFileName, byte[] a_bytes)
	{
		m_form.AddBinaryData(a_strField, a_bytes, a_strFileName, "application/octet-stream");
	}

	/// <summary>
	/// The arguments as "key=value" pairs joined by '&amp;', for the log.
	/// </summary>
	public string ToArgumentsString()
	{
		return m_sbArguments.ToString();
	}

	public IEnumerator RequestPost(CallbackFunc a_cb)
	{
		return RequestPost(delegate(WWW a_response, object a_objArg) { a_cb(a_response); }, null);
	}

	public IEnumerator RequestPost(CallbackFuncArg a_cb, object a_objArg)
	{
		WWW www = new WWW(m_strUrl, m_form);
		yield return www;

		if (a_cb != null)
			a_cb(www, a_objArg);
	}
}
