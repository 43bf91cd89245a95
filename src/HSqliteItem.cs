using System.Data;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// Base of the local SQLite databases. The database file lives in Application.persistentDataPath;
/// on first use it is copied there from the template of the same name in Resources (e.g.
/// dataDefault.bytes), or written from the bytes given.
/// </summary>
public class HSqliteItem
{
	/// <summary>
	/// One open connection to the database file.
	/// </summary>
	public class SqliteDB
	{
		private SqliteConnection m_connection;

		public SqliteDB(string a_strPath)
		{
			SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
			builder.DataSource = a_strPath;
			// Without pooling, Close releases the file.
			builder.Pooling = false;

			m_connection = new SqliteConnection(builder.ToString());
			m_connection.Open();
		}

		/// <summary>
		/// The rows of a query; every column is read under its own name.
		/// </summary>
		public DataTable ExecuteQuery(string a_strQuery)
		{
			DataTable dt = new DataTable();
			using (SqliteCommand cmd = m_connection.CreateCommand())
			{
				cmd.CommandText = a_strQuery;
				using (SqliteDataReader reader = cmd.ExecuteReader())
				{
					for (int i = 0; i < reader.FieldCount; i++)
						dt.Columns.Add(reader.GetName(i), typeof(object));

					while (reader.Read())
					{
						object[] values = new object[reader.FieldCount];
						reader.GetValues(values);
						dt.Rows.Add(values);
					}
				}
			}
			return dt;
		}

		public int ExecuteNonQuery(string a_strQuery)
		{
			using (SqliteCommand cmd = m_connection.CreateCommand())
			{
				cmd.CommandText = a_strQuery;
				return cmd.ExecuteNonQuery();
			}
		}

		public void Close()
		{
			m_connection.Close();
		}
	}

	protected SqliteDB m_dbItem = null;

	public SqliteDB dbItem
	{
		get { return m_dbItem; }
	}

	protected void OnInit(string a_strDBName)
	{
		OnInit(a_strDBName, null, false);
	}

	/// <summary>
	/// a_bytes, when given, are written to the file if it is missing or a_bOverwrite is set.
	/// </summary>
	protected void OnInit(string a_strDBName, byte[] a_bytes, bool a_bOverwrite)
	{
		string strPath = Path.Combine(Application.persistentDataPath, a_strDBName);

		if (a_bytes == null && !File.Exists(strPath))
		{
			TextAsset template = Resources.Load(Path.GetFileNameWithoutExtension(a_strDBName)) as TextAsset;
			if (template != null)
				a_bytes = template.bytes;
		}

		if (a_bytes != null && (a_bOverwrite || !File.Exists(strPath)))
		{
			Directory.CreateDirectory(Path.GetDirectoryName(strPath));
			File.WriteAllBytes(strPath, a_bytes);
		}

		m_dbItem = new SqliteDB(strPath);
	}
}
