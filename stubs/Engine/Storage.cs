// Stand-in for the Unity engine's storage and assets: PlayerPrefs (a file under persistentDataPath), Resources
// (files copied beside the program), AssetBundle (stand-in format: a ZIP archive, one entry an asset), Caching,
// and the asset types (TextAsset, Sprite, Texture2D, AudioClip, Font) as plain in-memory objects without rendering.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string[]> s_dicPrefs;
		static string s_strPath;
		static bool s_bDirty;

		static Dictionary<string, string[]> Prefs
		{
			get
			{
				string strPath = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (s_dicPrefs == null || strPath != s_strPath)
				{
					s_strPath = strPath;
					s_bDirty = false;
					s_dicPrefs = File.Exists(strPath)
						? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(strPath))
						: new Dictionary<string, string[]>();
				}
				return s_dicPrefs;
			}
		}

		static string Get(string a_strKey, string a_strType)
		{
			string[] value;
			if (Prefs.TryGetValue(a_strKey, out value) && value[0] == a_strType)
				return value[1];
			return null;
		}

		static void Set(string a_strKey, string a_strType, string a_strValue)
		{
			Prefs[a_strKey] = new string[] { a_strType, a_strValue };
			s_bDirty = true;
		}

		public static string GetString(string a_strKey) { return GetString(a_strKey, string.Empty); }
		public static string GetString(string a_strKey, string a_strDefault) { return Get(a_strKey, "s") ?? a_strDefault; }
		public static int GetInt(string a_strKey) { return GetInt(a_strKey, 0); }
		public static int GetInt(string a_strKey, int a_nDefault) { string str = Get(a_strKey, "i"); return str == null ? a_nDefault : int.Parse(str); }
		public static float GetFloat(string a_strKey) { return GetFloat(a_strKey, 0f); }
		public static float GetFloat(string a_strKey, float a_fDefault) { string str = Get(a_strKey, "f"); return str == null ? a_fDefault : float.Parse(str, System.Globalization.CultureInfo.InvariantCulture); }
		public static void SetString(string a_strKey, string a_strValue) { Set(a_strKey, "s", a_strValue ?? string.Empty); }
		public static void SetInt(string a_strKey, int a_nValue) { Set(a_strKey, "i", a_nValue.ToString()); }
		public static void SetFloat(string a_strKey, float a_fValue) { Set(a_strKey, "f", a_fValue.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void DeleteAll()
		{
			Prefs.Clear();
			s_bDirty = true;
		}

		public static void Save()
		{
			Dictionary<string, string[]> dic = Prefs;
			Directory.CreateDirectory(Path.GetDirectoryName(s_strPath));
			File.WriteAllText(s_strPath, JsonSerializer.Serialize(dic));
			s_bDirty = false;
		}

		// Unsaved changes are written at the end of each frame (Unity writes them when the app pauses or quits).
		internal static void Flush()
		{
			if (s_bDirty && s_dicPrefs != null)
				Save();
		}

		internal static void ClearCache()
		{
			Flush();
			s_dicPrefs = null;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Always done at once in this stub; Unity's operations finish over later frames and report
		/// progress meanwhile.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object m_asset;
		public Object asset { get { return m_asset; } }
	}

	public static class Resources
	{
		internal static readonly string[] TEXT_EXTENSIONS = { ".txt", ".xml", ".bytes", ".json" };

		// Text files under <program>/Resources load as TextAsset; other types come as blank placeholders.
		public static Object Load(string a_strPath) { return Load(a_strPath, typeof(Object)); }

		public static Object Load(string a_strPath, Type a_type)
		{
			string strBase = Path.Combine(AppContext.BaseDirectory, "Resources", a_strPath);
			string strName = Path.GetFileName(a_strPath);
			if (a_type == typeof(Object) || a_type == typeof(TextAsset))
			{
				foreach (string strExt in TEXT_EXTENSIONS)
				{
					if (File.Exists(strBase + strExt))
						return new TextAsset(File.ReadAllBytes(strBase + strExt)) { name = strName };
				}
				return null;
			}
			return Placeholders.Asset(a_type, strName);
		}

		/// <summary>
		/// Frees nothing in this stub, unlike Unity, which unloads assets that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		internal TextAsset(byte[] a_bytes) { m_bytes = a_bytes; }

		public byte[] bytes { get { return m_bytes; } }

		public string text
		{
			get
			{
				int nStart = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, nStart, m_bytes.Length - nStart);
			}
		}

		public override string ToString() { return text; }
	}

	public struct Hash128
	{
		readonly string m_strHash;

		Hash128(string a_strHash) { m_strHash = a_strHash; }

		/// <summary>
		/// Keeps the text exactly as given and does not check that it is hex, so ToString returns
		/// it unchanged; Unity turns the hex text into a 128-bit value.
		/// </summary>
		public static Hash128 Parse(string a_strHash) { return new Hash128(a_strHash); }
		public override string ToString() { return m_strHash ?? "00000000000000000000000000000000"; }
	}

	// The manifest bundle holds one entry AssetBundleManifest.txt: a line "<bundleName> <hash>" per bundle.
	public class AssetBundleManifest : Object
	{
		readonly List<string> m_ltBundles = new List<string>();
		readonly Dictionary<string, Hash128> m_dicHashes = new Dictionary<string, Hash128>();

		internal AssetBundleManifest(string a_strText)
		{
			foreach (string strLine in a_strText.Split('\n'))
			{
				string[] strParts = strLine.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (strParts.Length < 1)
					continue;
				m_ltBundles.Add(strParts[0]);
				m_dicHashes[strParts[0]] = Hash128.Parse(strParts.Length > 1 ? strParts[1] : string.Empty);
			}
		}

		public string[] GetAllAssetBundles() { return m_ltBundles.ToArray(); }

		public Hash128 GetAssetBundleHash(string a_strBundle)
		{
			Hash128 hash;
			m_dicHashes.TryGetValue(a_strBundle, out hash);
			return hash;
		}
	}

	// Stand-in bundle format: a ZIP archive; each entry is one asset named "<asset name><extension>".
	public class AssetBundle : Object
	{
		readonly Dictionary<string, KeyValuePair<string, byte[]>> m_dicAssets = new Dictionary<string, KeyValuePair<string, byte[]>>(StringComparer.OrdinalIgnoreCase);

		internal static AssetBundle FromBytes(byte[] a_bytes, string a_strName)
		{
			try
			{
				AssetBundle bundle = new AssetBundle { name = a_strName };
				using (ZipArchive zip = new ZipArchive(new MemoryStream(a_bytes), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry entry in zip.Entries)
					{
						if (entry.FullName.EndsWith("/"))
							continue;
						MemoryStream ms = new MemoryStream();
						using (Stream stream = entry.Open())
							stream.CopyTo(ms);
						bundle.m_dicAssets[Path.GetFileNameWithoutExtension(entry.FullName)] = new KeyValuePair<string, byte[]>(entry.FullName, ms.ToArray());
					}
				}
				return bundle;
			}
			catch (Exception ex)
			{
				Debug.LogError("The AssetBundle '" + a_strName + "' can't be loaded: " + ex.Message);
				return null;
			}
		}

		public bool Contains(string a_strName) { return m_dicAssets.ContainsKey(a_strName); }

		public T LoadAsset<T>(string a_strName) where T : Object { return (T)LoadAsset(a_strName, typeof(T)); }

		public Object LoadAsset(string a_strName, Type a_type)
		{
			KeyValuePair<string, byte[]> asset;
			if (!m_dicAssets.TryGetValue(a_strName, out asset))
				return null;
			if (a_type == typeof(AssetBundleManifest))
				return new AssetBundleManifest(new TextAsset(asset.Value).text) { name = a_strName };
			string strExt = Path.GetExtension(asset.Key).ToLowerInvariant();
			if ((a_type == typeof(TextAsset) || a_type == typeof(Object)) && Array.IndexOf(Resources.TEXT_EXTENSIONS, strExt) >= 0)
				return new TextAsset(asset.Value) { name = a_strName };
			if (a_type == typeof(TextAsset))
				return null;
			return Placeholders.Asset(a_type, a_strName);
		}

		public AssetBundleRequest LoadAssetAsync<T>(string a_strName) where T : Object
		{
			// Loads at once, so the request is already done when returned; Unity loads in the
			// background over frames.
			return new AssetBundleRequest { m_asset = LoadAsset(a_strName, typeof(T)) };
		}
	}

	// Downloaded bundles are kept as files under persistentDataPath/Caching, so they outlive the process as in Unity.
	public static class Caching
	{
		public static bool CleanCache()
		{
			string strDir = Path.Combine(Application.persistentDataPath, "Caching");
			if (Directory.Exists(strDir))
				Directory.Delete(strDir, true);
			return true;
		}

		public static bool IsVersionCached(string a_strUrl, Hash128 a_hash) { return File.Exists(CachePath(a_strUrl, a_hash)); }

		internal static string CachePath(string a_strUrl, Hash128 a_hash)
		{
			byte[] hash = System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(a_strUrl + "#" + a_hash));
			return Path.Combine(Application.persistentDataPath, "Caching", Convert.ToHexString(hash));
		}
	}

	public class Texture : Object
	{
		public TextureWrapMode wrapMode;
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public enum TextureWrapMode { Repeat, Clamp }

	// Pixels are a plain array; LoadImage reads a PNG's size and leaves the pixels blank (nothing is drawn).
	public class Texture2D : Texture
	{
		Color32[] m_pixels;

		public Texture2D(int a_nWidth, int a_nHeight)
		{
			width = a_nWidth;
			height = a_nHeight;
		}

		/// <summary>
		/// Format and mipmap arguments are ignored; Unity uses them for the texture's pixel layout
		/// and mip chain.
		/// </summary>
		public Texture2D(int a_nWidth, int a_nHeight, TextureFormat a_format, bool a_bMipmap) : this(a_nWidth, a_nHeight) { }

		Color32[] Pixels
		{
			get
			{
				if (m_pixels == null || m_pixels.Length != width * height)
					m_pixels = new Color32[width * height];
				return m_pixels;
			}
		}

		public bool LoadImage(byte[] a_data)
		{
			if (a_data == null || a_data.Length == 0)
				return false;
			bool bPng = a_data.Length >= 24 && a_data[0] == 0x89 && a_data[1] == 'P' && a_data[2] == 'N' && a_data[3] == 'G';
			// Data that is not a PNG, such as a JPEG, is taken as 2x2 and still returns true;
			// Unity decodes JPEG as well.
			width = bPng ? (a_data[16] << 24) | (a_data[17] << 16) | (a_data[18] << 8) | a_data[19] : 2;
			height = bPng ? (a_data[20] << 24) | (a_data[21] << 16) | (a_data[22] << 8) | a_data[23] : 2;
			m_pixels = null;
			return true;
		}

		public Color GetPixel(int a_nX, int a_nY)
		{
			// Always clamps, whatever wrapMode holds; Unity repeats coordinates that are out of
			// range when the wrap mode is Repeat.
			a_nX = Mathf.Clamp(a_nX, 0, width - 1);
			a_nY = Mathf.Clamp(a_nY, 0, height - 1);
			return Pixels[a_nY * width + a_nX];
		}

		/// <summary>
		/// The mip level is ignored: the full-size pixels come back for any level.
		/// </summary>
		public Color[] GetPixels(int a_nMipLevel)
		{
			Color32[] pixels = Pixels;
			Color[] colors = new Color[pixels.Length];
			for (int i = 0; i < pixels.Length; i++)
				colors[i] = pixels[i];
			return colors;
		}

		public Color32[] GetPixels32() { return (Color32[])Pixels.Clone(); }

		public void SetPixels(Color[] a_colors)
		{
			Color32[] pixels = Pixels;
			for (int i = 0; i < pixels.Length && i < a_colors.Length; i++)
				pixels[i] = a_colors[i];
		}

		public void SetPixels32(Color32[] a_colors)
		{
			Color32[] pixels = Pixels;
			Array.Copy(a_colors, pixels, Math.Min(pixels.Length, a_colors.Length));
		}

		/// <summary>
		/// Does nothing in this stub; Unity uploads the changed pixels to the graphics card.
		/// </summary>
		public void Apply() { }

		// Nothing is rendered, so the screen reads back blank: the pixels stay as they are.
		public void ReadPixels(Rect a_rcSource, int a_nDestX, int a_nDestY) { }

		// No JPEG codec here: the pixels are encoded as PNG (which LoadImage takes alike).
		public byte[] EncodeToJPG()
		{
			MemoryStream msRaw = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(msRaw, CompressionLevel.Fastest, true))
			{
				Color32[] pixels = Pixels;
				for (int y = height - 1; y >= 0; y--)
				{
					zlib.WriteByte(0);
					for (int x = 0; x < width; x++)
					{
						Color32 c = pixels[y * width + x];
						zlib.Write(new byte[] { c.r, c.g, c.b, c.a }, 0, 4);
					}
				}
			}
			MemoryStream ms = new MemoryStream();
			ms.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
			WriteChunk(ms, "IHDR", new byte[] { (byte)(width >> 24), (byte)(width >> 16), (byte)(width >> 8), (byte)width,
				(byte)(height >> 24), (byte)(height >> 16), (byte)(height >> 8), (byte)height, 8, 6, 0, 0, 0 });
			WriteChunk(ms, "IDAT", msRaw.ToArray());
			WriteChunk(ms, "IEND", new byte[0]);
			return ms.ToArray();
		}

		static void WriteChunk(MemoryStream a_ms, string a_strType, byte[] a_data)
		{
			byte[] chunk = new byte[a_data.Length + 4];
			Encoding.ASCII.GetBytes(a_strType, 0, 4, chunk, 0);
			Array.Copy(a_data, 0, chunk, 4, a_data.Length);
			uint nCrc = 0xFFFFFFFF;
			foreach (byte b in chunk)
			{
				nCrc ^= b;
				for (int k = 0; k < 8; k++)
					nCrc = (nCrc & 1) != 0 ? 0xEDB88320 ^ (nCrc >> 1) : nCrc >> 1;
			}
			nCrc ^= 0xFFFFFFFF;
			int nLen = a_data.Length;
			a_ms.Write(new byte[] { (byte)(nLen >> 24), (byte)(nLen >> 16), (byte)(nLen >> 8), (byte)nLen }, 0, 4);
			a_ms.Write(chunk, 0, chunk.Length);
			a_ms.Write(new byte[] { (byte)(nCrc >> 24), (byte)(nCrc >> 16), (byte)(nCrc >> 8), (byte)nCrc }, 0, 4);
		}
	}

	public class Sprite : Object
	{
		Texture2D m_texture;
		Rect m_rect;

		public Texture2D texture { get { return m_texture; } }
		public Rect rect { get { return m_rect; } }

		/// <summary>
		/// The pivot is not kept in this stub; Unity stores it with the sprite.
		/// </summary>
		public static Sprite Create(Texture2D a_texture, Rect a_rect, Vector2 a_pivot)
		{
			return new Sprite { m_texture = a_texture, m_rect = a_rect };
		}

		internal static Sprite Blank(string a_strName)
		{
			Sprite sprite = Create(new Texture2D(2, 2) { name = a_strName }, new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
			sprite.name = a_strName;
			return sprite;
		}
	}

	public enum AudioType { UNKNOWN = 0, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class Font : Object { }
}
