// Stand-in for the Unity engine's WWW and WWWForm: real HTTP with HttpClient on a background task, and file://
// reads. Requests to a host that is not loopback go to the GAME_SERVER_URL setting (StandIn.GameServerUrl),
// keeping path and query, as a hosts file would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_ltFields = new List<KeyValuePair<string, string>>();
		internal readonly List<Tuple<string, byte[], string, string>> m_ltFiles = new List<Tuple<string, byte[], string, string>>();

		public void AddField(string a_strField, string a_strValue) { m_ltFields.Add(new KeyValuePair<string, string>(a_strField, a_strValue ?? string.Empty)); }

		public void AddBinaryData(string a_strField, byte[] a_contents, string a_strFileName, string a_strMimeType)
		{
			m_ltFiles.Add(Tuple.Create(a_strField, a_contents, a_strFileName ?? "file.dat", a_strMimeType ?? "application/octet-stream"));
		}


		// Form fields only: url-encoded; with binary data: multipart.
		internal HttpContent ToContent()
		{
			if (m_ltFiles.Count == 0)
				return new FormUrlEncodedContent(m_ltFields);
			MultipartFormDataContent content = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> field in m_ltFields)
				content.Add(new StringContent(field.Value, Encoding.UTF8), field.Key);
			foreach (Tuple<string, byte[], string, string> file in m_ltFiles)
			{
				ByteArrayContent part = new ByteArrayContent(file.Item2);
				part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(file.Item4);
				content.Add(part, file.Item1, file.Item3);
			}
			return content;
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
		static readonly List<Task> s_ltInFlight = new List<Task>();

		readonly string m_strUrl;
		readonly Task m_task;
		volatile bool m_bDone;
		byte[] m_bytes = new byte[0];
		string m_strError;
		string m_strCachePath;
		AssetBundle m_assetBundle;

		public WWW(string a_strUrl) : this(a_strUrl, (WWWForm)null) { }

		public WWW(string a_strUrl, WWWForm a_form)
		{
			m_strUrl = a_strUrl;
			HttpContent content = a_form == null ? null : a_form.ToContent();
			m_task = Task.Run(() => Fetch(content));
			lock (s_ltInFlight)
				s_ltInFlight.Add(m_task);
		}

		WWW(string a_strUrl, byte[] a_cached)
		{
			m_strUrl = a_strUrl;
			m_bytes = a_cached;
			m_bDone = true;
		}

		// Downloads (the Caching folder keeps what was fetched for the url and hash).
		public static WWW LoadFromCacheOrDownload(string a_strUrl, Hash128 a_hash)
		{
			string strPath = Caching.CachePath(a_strUrl, a_hash);
			if (File.Exists(strPath))
				return new WWW(a_strUrl, File.ReadAllBytes(strPath));
			WWW www = new WWW(a_strUrl);
			www.m_strCachePath = strPath;
			return www;
		}

		public string url { get { return m_strUrl; } }
		public bool isDone { get { return m_bDone; } }
		/// <summary>
		/// Progress is only 0 or 1 in this stub, while Unity reports fractional progress as a
		/// download runs.
		/// </summary>
		public float progress { get { return m_bDone ? 1f : 0f; } }
		public string error { get { return m_bDone ? m_strError : null; } }
		public byte[] bytes { get { return m_bDone ? m_bytes : new byte[0]; } }
		public string text { get { return m_bDone ? new TextAsset(m_bytes).text : string.Empty; } }

		public AssetBundle assetBundle
		{
			get
			{
				if (m_assetBundle == null && m_bDone && m_strError == null)
				{
					m_assetBundle = AssetBundle.FromBytes(m_bytes, Path.GetFileName(new Uri(m_strUrl).AbsolutePath));
					if (m_assetBundle != null && m_strCachePath != null)
					{
						Directory.CreateDirectory(Path.GetDirectoryName(m_strCachePath));
						File.WriteAllBytes(m_strCachePath, m_bytes);
					}
				}
				return m_assetBundle;
			}
		}

		/// <summary>
		/// The clip carries only a name taken from the url, with no audio data and a length of 0;
		/// Unity decodes the downloaded audio.
		/// </summary>
		public AudioClip GetAudioClip(bool a_b3D, bool a_bStream, AudioType a_type) { return new AudioClip { name = Path.GetFileNameWithoutExtension(m_strUrl) }; }

		/// <summary>
		/// Does nothing in this stub, unlike Unity, where Dispose stops a running download; the
		/// background fetch here still runs to its end.
		/// </summary>
		public void Dispose() { }

		async Task Fetch(HttpContent a_content)
		{
			try
			{
				Uri uri = new Uri(m_strUrl);
				if (uri.IsFile)
				{
					m_bytes = File.ReadAllBytes(uri.LocalPath);
					return;
				}
				uri = Redirect(uri);
				using (HttpResponseMessage response = a_content == null ? await s_client.GetAsync(uri) : await s_client.PostAsync(uri, a_content))
				{
					if (!response.IsSuccessStatusCode)
					{
						m_strError = (int)response.StatusCode + " " + response.ReasonPhrase;
						return;
					}
					m_bytes = await response.Content.ReadAsByteArrayAsync();
				}
			}
			catch (Exception ex)
			{
				m_strError = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
			}
			finally
			{
				m_bDone = true;
			}
		}

		static Uri Redirect(Uri a_uri)
		{
			string strBase = StandIn.GameServerUrl ?? Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if (a_uri.IsLoopback || string.IsNullOrEmpty(strBase))
				return a_uri;
			return new Uri(strBase.TrimEnd('/') + a_uri.PathAndQuery);
		}

		// Called by the frame: while requests are in flight, a frame waits for one of them up to a frame's time.
		internal static void WaitInFlight(float a_fSeconds)
		{
			Task[] tasks;
			lock (s_ltInFlight)
			{
				s_ltInFlight.RemoveAll(task => task.IsCompleted);
				tasks = s_ltInFlight.ToArray();
			}
			if (tasks.Length > 0)
				Task.WaitAny(tasks, (int)(a_fSeconds * 1000));
		}
	}
}
