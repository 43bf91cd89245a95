// Stand-in for the game's own server: the HTTP front on 127.0.0.1. API calls (a form field "f") go to
// GameApi; plain GETs get the content files (res-info, app-info DB, asset bundles) and uploaded files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServerStandIn
{
	public class Server
	{
		private HttpListener m_listener = null;
		private string m_strUrl = string.Empty;
		private Content m_content = null;
		private GameApi m_api = null;

		public string Url { get { return m_strUrl; } }

		/// <summary>
		/// Starts answering on 127.0.0.1; port 0 takes any free port.
		/// </summary>
		public static Server Start(int a_nPort, string a_strDataDir, string a_strStateDir)
		{
			if (a_nPort == 0)
			{
				TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
				tcp.Start();
				a_nPort = ((IPEndPoint)tcp.LocalEndpoint).Port;
				tcp.Stop();
			}

			Server server = new Server();
			server.m_strUrl = "http://127.0.0.1:" + a_nPort;
			server.m_content = new Content(a_strDataDir, server.m_strUrl);
			server.m_api = new GameApi(server.m_content, ServerState.Load(a_strStateDir));
			server.m_listener = new HttpListener();
			server.m_listener.Prefixes.Add(server.m_strUrl + "/");
			// also reached by the name, as GAME_SERVER_URL may give it
			server.m_listener.Prefixes.Add("http://localhost:" + a_nPort + "/");
			server.m_listener.Start();

			Thread thread = new Thread(server.Run);
			thread.IsBackground = true;
			thread.Start();
			return server;
		}

		public void Stop()
		{
			m_listener.Close();
		}

		private void Run()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext ctx = null;
				try
				{
					ctx = m_listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(a_obj => Answer(ctx));
			}
		}

		private void Answer(HttpListenerContext a_ctx)
		{
			int nStatus = 200;
			string strType = "text/plain; charset=utf-8";
			byte[] bytes = null;
			try
			{
				List<GameApi.UploadFile> ltFiles = new List<GameApi.UploadFile>();
				Dictionary<string, string> args = ReadArgs(a_ctx.Request, ltFiles);
				if (args.ContainsKey("f"))
				{
					// The client reads only the tagged body, so every API answer is 200.
					bytes = Encoding.UTF8.GetBytes(m_api.Call(args, ltFiles));
				}
				else
				{
					strType = "application/octet-stream";
					string strPath = a_ctx.Request.Url.AbsolutePath;
					bytes = m_content.GetFile(strPath);
					if (bytes == null)
						bytes = m_api.GetUploadedFile(strPath);
					if (bytes == null)
					{
						nStatus = 404;
						bytes = Encoding.UTF8.GetBytes("not found");
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
				nStatus = 500;
				bytes = Encoding.UTF8.GetBytes("<rc>0</rc>");
			}

			try
			{
				a_ctx.Response.StatusCode = nStatus;
				a_ctx.Response.ContentType = strType;
				a_ctx.Response.ContentLength64 = bytes.Length;
				a_ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				a_ctx.Response.Close();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Query string, url-encoded body and multipart body merged into one table; multipart parts
		/// with a file name go to a_ltFiles.
		/// </summary>
		private static Dictionary<string, string> ReadArgs(HttpListenerRequest a_req, List<GameApi.UploadFile> a_ltFiles)
		{
			Dictionary<string, string> args = new Dictionary<string, string>();
			ParseUrlEncoded(a_req.Url.Query.TrimStart('?'), args);

			if (!a_req.HasEntityBody)
				return args;

			MemoryStream ms = new MemoryStream();
			a_req.InputStream.CopyTo(ms);
			byte[] body = ms.ToArray();
			string strContentType = a_req.ContentType ?? string.Empty;

			if (strContentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
			{
				int nPos = strContentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
				string strBoundary = strContentType.Substring(nPos + 9).Trim('"', ' ');
				ParseMultipart(body, strBoundary, args, a_ltFiles);
			}
			else
			{
				ParseUrlEncoded(Encoding.UTF8.GetString(body), args);
			}
			return args;
		}

		private static void ParseUrlEncoded(string a_strData, Dictionary<string, string> a_args)
		{
			foreach (string strPair in a_strData.Split('&'))
			{
				if (strPair.Length < 1)
					continue;
				int nEq = strPair.IndexOf('=');
				string strKey = WebUtility.UrlDecode(nEq < 0 ? strPair : strPair.Substring(0, nEq));
				string strValue = nEq < 0 ? string.Empty : WebUtility.UrlDecode(strPair.Substring(nEq + 1));
				a_args[strKey] = strValue;
			}
		}

		private static void ParseMultipart(byte[] a_body, string a_strBoundary, Dictionary<string, string> a_args, List<GameApi.UploadFile> a_ltFiles)
		{
			// Latin1 keeps one char per byte, so binary parts survive the string split.
			string strBody = Encoding.Latin1.GetString(a_body);
			string[] arrParts = strBody.Split("--" + a_strBoundary);
			foreach (string strPart in arrParts)
			{
				int nHeadEnd = strPart.IndexOf("\r\n\r\n");
				if (nHeadEnd < 0)
					continue;
				string strHead = strPart.Substring(0, nHeadEnd);
				string strData = strPart.Substring(nHeadEnd + 4);
				if (strData.EndsWith("\r\n"))
					strData = strData.Substring(0, strData.Length - 2);

				string strName = HeaderValue(strHead, "name");
				if (strName == null)
					continue;
				byte[] data = Encoding.Latin1.GetBytes(strData);
				string strFileName = HeaderValue(strHead, "filename");
				if (strFileName != null)
				{
					GameApi.UploadFile file = new GameApi.UploadFile();
					file.strFileName = strFileName;
					file.data = data;
					a_ltFiles.Add(file);
				}
				else
				{
					a_args[strName] = Encoding.UTF8.GetString(data);
				}
			}
		}

		private static string HeaderValue(string a_strHead, string a_strKey)
		{
			// " name=" does not match inside " filename=", as the letter before differs; the value
			// may come quoted or not.
			int nPos = a_strHead.IndexOf(" " + a_strKey + "=");
			if (nPos < 0)
				nPos = a_strHead.IndexOf(";" + a_strKey + "=");
			if (nPos < 0)
				return null;
			nPos += a_strKey.Length + 2;
			if (nPos < a_strHead.Length && a_strHead[nPos] == '"')
				return a_strHead.Substring(nPos + 1, a_strHead.IndexOf('"', nPos + 1) - nPos - 1);
			int nEnd = a_strHead.IndexOfAny(new char[] { ';', '\r', '\n' }, nPos);
			return (nEnd < 0 ? a_strHead.Substring(nPos) : a_strHead.Substring(nPos, nEnd - nPos)).Trim();
		}

	}
}
