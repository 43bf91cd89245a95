// Stand-in for the game's own server: the content it hands out, read from data/ at start. The
// launch settings and the bootstrap settings get this server's own address; the app-info database
// is built from a plain row file and the asset bundles are zipped from folders (the engine stand-in's
// bundle format: one entry per asset, and a manifest bundle named after the platform).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Data.Sqlite;

namespace GameServerStandIn
{
	public class Content
	{
		private string m_strBootstrapValues = string.Empty;
		private string m_strLaunchValues = string.Empty;
		private string m_strServerConfig = string.Empty;
		private string m_strResInfo = string.Empty;
		private Dictionary<string, byte[]> m_dicFiles = new Dictionary<string, byte[]>();		// path -> res-info, app-info DB, cdn files
		private Dictionary<string, byte[]> m_dicBundles = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		private Dictionary<int, int> m_dicPrices = new Dictionary<int, int>();
		private Dictionary<int, string> m_dicPackages = null;
		private Dictionary<int, string> m_dicEvents = null;
		private Dictionary<int, string> m_dicGachas = null;
		private Dictionary<string, string> m_dicIabProducts = new Dictionary<string, string>();
		private List<string> m_ltAttendanceDays = null;

		public string strBootstrapValues { get { return m_strBootstrapValues; } }
		public string strServerConfig { get { return m_strServerConfig; } }
		public string strLaunchValues { get { return m_strLaunchValues; } }
		public List<string> ltAttendanceDays { get { return m_ltAttendanceDays; } }

		public Content(string a_strDataDir, string a_strUrl)
		{
			m_strResInfo = File.ReadAllText(Path.Combine(a_strDataDir, "resinfo.txt"));
			string strResInfoPath = AddFile("/res/resinfo-", ".txt", Encoding.UTF8.GetBytes(m_strResInfo));
			string strAppInfoPath = AddFile("/res/appinfo-", ".db", BuildAppInfoDB(File.ReadAllText(Path.Combine(a_strDataDir, "appinfo.txt"))));
			// <APP_CDN_URL>/...: the share images in data/cdn.
			string strCdnDir = Path.Combine(a_strDataDir, "cdn");
			foreach (string strFile in Directory.GetFiles(strCdnDir, "*", SearchOption.AllDirectories))
				m_dicFiles["/cdn/" + Path.GetRelativePath(strCdnDir, strFile).Replace(Path.DirectorySeparatorChar, '/')] = File.ReadAllBytes(strFile);

			m_strBootstrapValues = File.ReadAllText(Path.Combine(a_strDataDir, "bootstrap.txt")).Replace("{SERVER}", a_strUrl);
			m_strLaunchValues = File.ReadAllText(Path.Combine(a_strDataDir, "launch.txt"))
				.Replace("{RES_INFO_URL}", a_strUrl + strResInfoPath)
				.Replace("{APP_INFO_URL}", a_strUrl + strAppInfoPath)
				.Replace("{SERVER}", a_strUrl);
			m_strServerConfig = File.ReadAllText(Path.Combine(a_strDataDir, "server.txt"));

			m_dicPackages = Index("PkgItems", "pkgitem", "BuyItemNo");
			m_dicEvents = Index("EventItems", "eventitem", "EventNo");
			m_dicGachas = Index("GachaListItems", "gachalistitem", "GachaNo");
			foreach (string strRes in Tags.Nodes(Tags.Get(m_strLaunchValues, "ResItems"), "resitem"))
			{
				string strParams = Tags.Get(strRes, "Params");
				if (Tags.Get(strRes, "Category") == "Iab")
					m_dicIabProducts.TryAdd(Tags.Get(strParams, "PID"), strParams);
			}
			m_ltAttendanceDays = Tags.Nodes(Tags.Get(m_strServerConfig, "attendance"), "item");

			BuildBundles(Path.Combine(a_strDataDir, "bundles"));
			BuildPrices();
		}

		/// <summary>
		/// Serves a_data at a path that carries a hash of it: the client caches the res-info and app-info
		/// files by their URL, so the URL changes with the content.
		/// </summary>
		private string AddFile(string a_strPrefix, string a_strExt, byte[] a_data)
		{
			string strPath = a_strPrefix + Hash(a_data).Substring(0, 8) + a_strExt;
			m_dicFiles[strPath] = a_data;
			return strPath;
		}

		/// <summary>
		/// The launch section's rows by their number; the first row of a number counts.
		/// </summary>
		private Dictionary<int, string> Index(string a_strSection, string a_strNode, string a_strKey)
		{
			Dictionary<int, string> dic = new Dictionary<int, string>();
			foreach (string strRow in Tags.Nodes(Tags.Get(m_strLaunchValues, a_strSection), a_strNode))
				dic.TryAdd(Tags.GetInt(strRow, a_strKey, 0), strRow);
			return dic;
		}

		/// <summary>
		/// A GET of a content file, or null when the path names none.
		/// </summary>
		public byte[] GetFile(string a_strPath)
		{
			if (m_dicFiles.ContainsKey(a_strPath))
				return m_dicFiles[a_strPath];

			// <ASSET_BUNDLE_URL>/<resolution>/<bundle>: every resolution gets the same bundles.
			string[] arrPath = a_strPath.Trim('/').Split('/');
			if (arrPath.Length == 3 && arrPath[0] == "bundles" && m_dicBundles.ContainsKey(arrPath[2]))
				return m_dicBundles[arrPath[2]];
			return null;
		}

		/// <summary>
		/// Gold price of a shop item, from the same tables the client reads: the res-info rows, the
		/// launch packages and the server's own price list. Unlisted items (illustrations, news feed
		/// and ending unlocks) cost nothing.
		/// </summary>
		public int GetPrice(int a_nItemNo)
		{
			int nPrice = 0;
			m_dicPrices.TryGetValue(a_nItemNo, out nPrice);
			return nPrice;
		}

		/// <summary>
		/// The launch package whose item is a_nBuyItemNo, or an empty string.
		/// </summary>
		public string GetPackage(int a_nBuyItemNo)
		{
			return m_dicPackages.GetValueOrDefault(a_nBuyItemNo, string.Empty);
		}

		public string GetEvent(int a_nEventNo)
		{
			return m_dicEvents.GetValueOrDefault(a_nEventNo, string.Empty);
		}

		public string GetGacha(int a_nGachaNo)
		{
			return m_dicGachas.GetValueOrDefault(a_nGachaNo, string.Empty);
		}

		/// <summary>
		/// The Params of the in-app product with this store id (ResItems of category Iab).
		/// </summary>
		public string GetIabProduct(string a_strPID)
		{
			return m_dicIabProducts.GetValueOrDefault(a_strPID, string.Empty);
		}

		public int GetLaunchInt(string a_strKey, int a_nDefault)
		{
			return Tags.GetInt(m_strLaunchValues, a_strKey, a_nDefault);
		}

		private void BuildPrices()
		{
			// res-info section and the field index of its price
			AddPrices("dressshopitems", 4);
			AddPrices("hintitems", 5);
			AddPrices("substory", 5);
			AddPrices("illuansweritems", 6);
			foreach (KeyValuePair<int, string> kv in m_dicPackages)
				m_dicPrices[kv.Key] = Tags.GetInt(kv.Value, "GoldPrice", 0);
			foreach (string strItem in Tags.Nodes(Tags.Get(m_strServerConfig, "prices"), "item"))
			{
				string[] arrValue = strItem.Split('`');
				m_dicPrices[int.Parse(arrValue[0])] = int.Parse(arrValue[1]);
			}
		}

		private void AddPrices(string a_strSection, int a_nPriceIndex)
		{
			foreach (string strItem in Tags.Nodes(Tags.Get(m_strResInfo, a_strSection), "item"))
			{
				string[] arrValue = strItem.Split('`');
				m_dicPrices[int.Parse(arrValue[0])] = int.Parse(arrValue[a_nPriceIndex]);
			}
		}

		/// <summary>
		/// A SQLite file with the table SlicedInfo, one row a line: ResNo`ResName`ResPath`PosX`PosY`Width`Height.
		/// </summary>
		private static byte[] BuildAppInfoDB(string a_strRows)
		{
			string strPath = Path.Combine(Path.GetTempPath(), "appinfo-" + Guid.NewGuid().ToString("N") + ".db");
			using (SqliteConnection conn = new SqliteConnection("Data Source=" + strPath + ";Pooling=False"))
			{
				conn.Open();
				SqliteCommand cmd = conn.CreateCommand();
				cmd.CommandText = "CREATE TABLE SlicedInfo(ResNo INTEGER, ResName TEXT, ResPath TEXT, PosX REAL, PosY REAL, Width REAL, Height REAL);";
				cmd.ExecuteNonQuery();
				foreach (string strLine in a_strRows.Split('\n'))
				{
					string[] arrValue = strLine.Trim().Split('`');
					if (arrValue.Length < 7)
						continue;
					SqliteCommand ins = conn.CreateCommand();
					ins.CommandText = "INSERT INTO SlicedInfo VALUES($no, $name, $path, $x, $y, $w, $h);";
					ins.Parameters.AddWithValue("$no", int.Parse(arrValue[0]));
					ins.Parameters.AddWithValue("$name", arrValue[1]);
					ins.Parameters.AddWithValue("$path", arrValue[2]);
					ins.Parameters.AddWithValue("$x", double.Parse(arrValue[3], System.Globalization.CultureInfo.InvariantCulture));
					ins.Parameters.AddWithValue("$y", double.Parse(arrValue[4], System.Globalization.CultureInfo.InvariantCulture));
					ins.Parameters.AddWithValue("$w", double.Parse(arrValue[5], System.Globalization.CultureInfo.InvariantCulture));
					ins.Parameters.AddWithValue("$h", double.Parse(arrValue[6], System.Globalization.CultureInfo.InvariantCulture));
					ins.ExecuteNonQuery();
				}
			}
			byte[] bytes = File.ReadAllBytes(strPath);
			File.Delete(strPath);
			return bytes;
		}

		/// <summary>
		/// One ZIP bundle per folder, entries named after the files; the manifest bundle "Android"
		/// lists "<bundle> <hash>" per line.
		/// </summary>
		private void BuildBundles(string a_strDir)
		{
			StringBuilder sbManifest = new StringBuilder();
			string[] arrDirs = Directory.GetDirectories(a_strDir);
			Array.Sort(arrDirs, StringComparer.Ordinal);
			foreach (string strDir in arrDirs)
			{
				string strName = Path.GetFileName(strDir);
				string[] arrFiles = Directory.GetFiles(strDir);
				Array.Sort(arrFiles, StringComparer.Ordinal);
				MemoryStream msHash = new MemoryStream();
				Dictionary<string, byte[]> dicEntries = new Dictionary<string, byte[]>();
				foreach (string strFile in arrFiles)
				{
					byte[] data = File.ReadAllBytes(strFile);
					dicEntries[Path.GetFileName(strFile)] = data;
					byte[] nameBytes = Encoding.UTF8.GetBytes(Path.GetFileName(strFile));
					msHash.Write(nameBytes, 0, nameBytes.Length);
					msHash.Write(data, 0, data.Length);
				}
				m_dicBundles[strName] = Zip(dicEntries);
				sbManifest.Append(strName + " " + Hash(msHash.ToArray()) + "\n");
			}

			Dictionary<string, byte[]> dicManifest = new Dictionary<string, byte[]>();
			dicManifest["AssetBundleManifest.txt"] = Encoding.UTF8.GetBytes(sbManifest.ToString());
			m_dicBundles["Android"] = Zip(dicManifest);
		}

		private static byte[] Zip(Dictionary<string, byte[]> a_dicEntries)
		{
			MemoryStream ms = new MemoryStream();
			using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			{
				foreach (KeyValuePair<string, byte[]> kv in a_dicEntries)
				{
					using (Stream s = zip.CreateEntry(kv.Key).Open())
						s.Write(kv.Value, 0, kv.Value.Length);
				}
			}
			return ms.ToArray();
		}

		private static string Hash(byte[] a_data)
		{
			return Convert.ToHexString(MD5.HashData(a_data)).ToLowerInvariant();
		}
	}

	/// <summary>
	/// The flat tag format the client reads: the text between the first &lt;tag&gt; and the next &lt;/tag&gt;.
	/// </summary>
	public static class Tags
	{
		public static string Get(string a_strSrc, string a_strTag)
		{
			int nStart = a_strSrc.IndexOf("<" + a_strTag + ">", StringComparison.Ordinal);
			if (nStart < 0)
				return string.Empty;
			nStart += a_strTag.Length + 2;
			int nEnd = a_strSrc.IndexOf("</" + a_strTag + ">", nStart, StringComparison.Ordinal);
			return nEnd < 0 ? string.Empty : a_strSrc.Substring(nStart, nEnd - nStart);
		}

		public static int GetInt(string a_strSrc, string a_strTag, int a_nDefault)
		{
			int nValue = 0;
			return int.TryParse(Get(a_strSrc, a_strTag).Trim(), out nValue) ? nValue : a_nDefault;
		}

		public static List<string> Nodes(string a_strSrc, string a_strTag)
		{
			List<string> lt = new List<string>();
			string strOpen = "<" + a_strTag + ">";
			string strClose = "</" + a_strTag + ">";
			int nPos = 0;
			while (true)
			{
				int nStart = a_strSrc.IndexOf(strOpen, nPos, StringComparison.Ordinal);
				if (nStart < 0)
					break;
				nStart += strOpen.Length;
				int nEnd = a_strSrc.IndexOf(strClose, nStart, StringComparison.Ordinal);
				if (nEnd < 0)
					break;
				lt.Add(a_strSrc.Substring(nStart, nEnd - nStart));
				nPos = nEnd + strClose.Length;
			}
			return lt;
		}
	}
}
