using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Downloads files into a cache under Application.persistentDataPath and reads them back. Runs
/// its downloads as coroutines of one scene object made by Init, so every callback arrives on
/// the main thread, one frame or more after the call.
/// </summary>
public class HDownloadManager : MonoBehaviour
{
	public class HFileItem
	{
		public string strDownloadURL = string.Empty;
		public string strFileCachePath = string.Empty;
		public bool bDownloadSuccess = false;
		public byte[] bytes = null;
	}

	public delegate void CallbackFunc(HFileItem a_fileItem);

	private static HDownloadManager m_instance = null;

	public static void Init()
	{
		if (m_instance != null)
			return;

		GameObject obj = new GameObject("HDownloadManager");
		DontDestroyOnLoad(obj);
		m_instance = obj.AddComponent<HDownloadManager>();
	}

	public static HDownloadManager shared()
	{
		return m_instance;
	}

	/// <summary>
	/// The file is kept as a_strDirName + a_strCacheFileName under persistentDataPath. A cached
	/// file is used without downloading unless a_bOverwrite is set. a_nRetry is 0 at every call
	/// and not used.
	/// </summary>
	public static void DownloadFileFromURL(string a_strUrl, CallbackFunc a_cb, int a_nRetry, bool a_bOverwrite, string a_strCacheFileName, string a_strDirName)
	{
		m_instance.StartCoroutine(m_instance.OnDownload(a_strUrl, a_bOverwrite, a_strCacheFileName, a_strDirName, null, a_cb));
	}

	/// <summary>
	/// An empty cache name is made from the URL's MD5. a_nTimeout and a_objArg are not used: the
	/// engine's request ends on its own, and the callback gets the file item only.
	/// </summary>
	public static void DownloadImageFromURL(string a_strUrl, CallbackFunc a_cb, int a_nRetry, bool a_bOverwrite, string a_strCacheFileName, string a_strDirName, int a_nTimeout, object a_objArg)
	{
		DownloadFileFromURL(a_strUrl, a_cb, a_nRetry, a_bOverwrite, a_strCacheFileName, a_strDirName);
	}

	/// <summary>
	/// Also shows the downloaded image in a_imgTarget.
	/// </summary>
	public static void DownloadImageFromURL(string a_strUrl, Image a_imgTarget, CallbackFunc a_cb, int a_nRetry, bool a_bOverwrite)
	{
		m_instance.StartCoroutine(m_instance.OnDownload(a_strUrl, a_bOverwrite, string.Empty, string.Empty, a_imgTarget, a_cb));
	}

	/// <summary>
	/// The file's bytes, or null when there is no such file.
	/// </summary>
	public static byte[] LoadFileFromStorage(string a_strFilePath)
	{
		if (!File.Exists(a_strFilePath))
			return null;
		return File.ReadAllBytes(a_strFilePath);
	}

	IEnumerator OnDownload(string a_strUrl, bool a_bOverwrite, string a_strCacheFileName, string a_strDirName, Image a_imgTarget, CallbackFunc a_cb)
	{
		HFileItem item = new HFileItem();
		item.strDownloadURL = a_strUrl;
		if (string.IsNullOrEmpty(a_strCacheFileName))
			a_strCacheFileName = HUtil.MD5(a_strUrl);
		item.strFileCachePath = Path.Combine(Application.persistentDataPath, a_strDirName, a_strCacheFileName);

		if (!a_bOverwrite && File.Exists(item.strFileCachePath))
		{
			item.bytes = File.ReadAllBytes(item.strFileCachePath);
			item.bDownloadSuccess = true;
			yield return null;
		}
		else
		{
			WWW www = new WWW(a_strUrl);
			yield return www;

			if (string.IsNullOrEmpty(www.error) && www.bytes != null && www.bytes.Length > 0)
			{
				item.bytes = www.bytes;
				item.bDownloadSuccess = true;
				Directory.CreateDirectory(Path.GetDirectoryName(item.strFileCachePath));
				File.WriteAllBytes(item.strFileCachePath, item.bytes);
			}
		}

		if (item.bDownloadSuccess && a_imgTarget != null)
		{
			Texture2D tex = new Texture2D(2, 2);
			if (tex.LoadImage(item.bytes))
				a_imgTarget.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		}

		if (a_cb != null)
			a_cb(item);
	}

	/// <summary>
	/// Saves the screen area (x, y, w, h) as a JPG at the end of the frame. a_strDirName "R:/" is
	/// the root of persistentDataPath; any other directory is taken under it.
	/// </summary>
	public void CaptureScreen(string a_strFileName, string a_strDirName, int a_nX, int a_nY, int a_nWidth, int a_nHeight)
	{
		string strDir = (a_strDirName == "R:/") ? string.Empty : a_strDirName;
		string strPath = Path.Combine(Application.persistentDataPath, strDir, a_strFileName);
		StartCoroutine(OnCaptureScreen(strPath, new Rect(a_nX, a_nY, a_nWidth, a_nHeight)));
	}

	IEnumerator OnCaptureScreen(string a_strPath, Rect a_rcArea)
	{
		yield return new WaitForEndOfFrame();

		Texture2D tex = new Texture2D((int)a_rcArea.width, (int)a_rcArea.height, TextureFormat.RGB24, false);
		tex.ReadPixels(a_rcArea, 0, 0);
		tex.Apply();

		Directory.CreateDirectory(Path.GetDirectoryName(a_strPath));
		File.WriteAllBytes(a_strPath, tex.EncodeToJPG());
	}
}
