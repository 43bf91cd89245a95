using UnityEngine;
using System;
using System.Text;

#region DataBase SERVER INFO

public class ServerDataBase
{
	#region DAT SERVER CONFIG
	// for debug
	public static bool _DEBUG_MODE = true;
	#endregion
	#region SERVER Callback Delegate
	public delegate void CallbackFuncObjArr(string a_strResponse, object[] a_obj);
	public delegate void CallbackFuncObj(string a_strResponse, object a_obj);
	#endregion


	/// <summary>
	/// Calls the server API.
	/// </summary>
	/// <param name="a_strUrl">A_str URL.</param>
	/// <param name="a_strParams">A_str parameters.</param>
	/// <param name="a_obj">A_object.</param>
	/// <param name="a_bCB">A_b call back.</param>
	public void CallServerApi(string a_strUrl, string a_strParams, object a_obj = null, CallbackFuncObj a_bCB = null)
	{
		// With no connection, an empty URL or empty params, the callback still fires once with an
		// empty response, so callers always get exactly one reply.
		if (HUtil.IsConnectedInternet() == false ||
		    a_strUrl.Length < 1 ||
		    a_strParams.Length < 1)
		{
			if (a_bCB != null) a_bCB.Invoke(String.Empty, a_obj);
			return;
		}

		try
		{
			string strReqName = string.Empty;
			HURLRequest hURL = new HURLRequest(a_strUrl);
			
			// parse param
			string[] strReqs = a_strParams.Split('&');

			for (int i = 0; i < strReqs.Length; i++)
			{
				// Only "key=value" pairs become arguments; a piece with no '=' or with extra '='
				// signs is dropped silently.
				string[] strKeyValue = strReqs[i].Split('=');
				if (strKeyValue.Length == 2)
				{
					hURL.AddArgument(strKeyValue[0], strKeyValue[1]);

					// The value of an "f" or "tag" argument is the log label; the last one found
					// wins.
					if (strKeyValue[0].CompareTo("f") == 0 ||
					    strKeyValue[0].CompareTo("tag") == 0)
					{
						strReqName = strKeyValue[1];
					}
				}
			}

			// Falls back to the URL as the log label when no "f" or "tag" key was sent.
			if (strReqName.Length < 1) strReqName = a_strUrl;

			if (_DEBUG_MODE == true) Debug.Log( strReqName + " => " + hURL.ToArgumentsString() );

			// access
			AppManager.current.StartCoroutine
				(
					hURL.RequestPost(new HURLRequest.CallbackFuncArg(CallServerApiResponse), 
						             new object[] {a_obj, a_bCB, strReqName} )
				);
		}
		catch(Exception e)
		{
			Debug.Log(e);
			if (a_bCB != null) a_bCB.Invoke(String.Empty, a_obj);
		}
	}

	/// <summary>
	/// The state array is packed by CallServerApi in the order {a_obj, a_bCB, strReqName}; the
	/// casts here depend on that order.
	/// </summary>
	private void CallServerApiResponse(WWW a_response, object a_obj)
	{
		object[] aObj = (object[]) a_obj;
		object objPass = aObj[0];
		CallbackFuncObj bCB = (CallbackFuncObj) aObj[1];
		string strFunc = (string) aObj[2];

		string strResponse = String.Empty;
		try
		{
			HString str = new HString(Encoding.UTF8.GetString(a_response.bytes));

			if (_DEBUG_MODE == true) Debug.Log( strFunc + " => " + str.ToString());

			strResponse = str.ToString();
		}
		catch(Exception e)
		{
			Debug.Log(e);
		}

		// The callback runs once, outside the try, so an exception in it is not taken for a
		// failed reply.
		if (bCB != null) bCB.Invoke(strResponse, objPass);
	}
}
#endregion
