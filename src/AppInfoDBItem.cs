/*
 * Wraps an SQLite database of sliced-image placement rows. Init opens it by name or from raw bytes
 * through the base class. GetPosInfo reads one row of the SlicedInfo table by resource name into a
 * PosInfo, and GetPosDataItemCount counts that table's rows. Both queries run under the same lock
 * object, so calls from several threads never use dbItem at the same time.
 */
using UnityEngine;
using System;
using System.Data;

public class AppInfoDBItem : HSqliteItem
{
    public class PosInfo
    {
        public int    nResNo;
        public string strResName;
        public string strResPath;
        public float  fPosX;
        public float  fPosY;
        public float  fWidth;
        public float  fHeight;
        /// <summary>
        /// GetPosInfo does not fill this field, so it stays 0.
        /// </summary>
        public int    nLayerOrder;

        public PosInfo()
        {
            strResName  = string.Empty;
            strResPath  = string.Empty;
        }
    }

    private object m_objLock = new object();

    public AppInfoDBItem()
    {

    }

    public void Init(string a_strDBName)
    {
        base.OnInit(a_strDBName);
    }

    public void Init(string a_strDBName, byte[] a_bytes)
    {
        base.OnInit(a_strDBName, a_bytes, true);
    }
	
	public void Close()
	{
		if (m_dbItem != null)
			m_dbItem.Close();
	}
	
    public PosInfo GetPosInfo(string a_strResName)
    {
        PosInfo info = null;

        lock (m_objLock)
        {
            // Single quotes are doubled so a name such as a'b still matches as written, and a null
            // name is queried as an empty one.
            string strQuery = "select * from SlicedInfo where ResName='" + (a_strResName ?? string.Empty).Replace("'", "''") + "';";

            DataTable dt = dbItem.ExecuteQuery(strQuery);

            // With no match the method returns null; with several matches only the first row is
            // used.
            if (dt.Rows.Count > 0)
            {
                DataRow dr          = dt.Rows[0];                  

                info                = new PosInfo();
                info.nResNo         = HString.ToAtoi(dr["ResNo"].ToString());
                info.strResName     = dr["ResName"].ToString();
                info.strResPath     = dr["ResPath"].ToString();
                info.fPosX          = HString.ToAtof(dr["PosX"].ToString());
                info.fPosY          = HString.ToAtof(dr["PosY"].ToString());
                info.fWidth         = HString.ToAtof(dr["Width"].ToString());
                info.fHeight        = HString.ToAtof(dr["Height"].ToString());
            }
        }

        return info;
    }

    public int GetPosDataItemCount()
    {
        // Stays -1 when the count query returns no row, which tells that case apart from an empty
        // table's 0.
        int nResult = -1;

        lock (m_objLock)
        {
            string strQuery = "select count(*) as row_count from SlicedInfo;";

            DataTable dt = dbItem.ExecuteQuery(strQuery);


            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                nResult = HString.ToAtoi(dr["row_count"].ToString());
            }
        }

        return nResult;
    }
}
