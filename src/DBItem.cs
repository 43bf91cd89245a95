/*
 * Keeps app launch statistics and user logs in the default SQLite database that the constructor
 * opens. AppLaunch counts launches per local calendar day in AppLaunch and appends one
 * AppLaunchLog row for each launch it counts. GetNotReportedLaunchData summarizes the unreported
 * log rows by day, and ReportLaunchDataSuccess then flags them as reported, so these two belong in
 * that order around a successful send. WriteLog stores percent-encoded entries in UserLog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Data;

public class DBItem : HSqliteItem
{
    /// <summary>
    /// Zero until the first AppLaunch call on this instance; after that it holds today's count and
    /// blocks further database updates.
    /// </summary>
    int m_nAppLaunchCountToday;

    public DBItem()
    {
        OnInit("dataDefault.bytes");
    }

    public int AppLaunch()
    {
        // Only the first call on an instance touches the database. Later calls return the cached
        // count, so each instance counts at most one launch.
        if (m_nAppLaunchCountToday < 1)
        {
            bool bFirstLaunchOfToday = false;
            
            //오늘 실행회수 업데이트
            DateTime dtToday            = DateTime.Now;
            string strToday             = dtToday.ToString("yyyyMMdd");
            string strNow               = dtToday.ToString("yyyy-MM-dd HH:mm:ss");

            // LaunchDate uses the local yyyyMMdd form. If several rows exist for the day, the one
            // with the highest AppLaunchNo is used.
            DataTable dt                = dbItem.ExecuteQuery("select * from AppLaunch where LaunchDate='" + strToday + "' order by AppLaunchNo desc;");

            if (dt.Rows.Count > 0)
            {
                DataRow dr          = dt.Rows[0];

                int nAppLaunchNo    = HString.ToAtoi(dr["AppLaunchNo"].ToString());
                m_nAppLaunchCountToday  = HString.ToAtoi(dr["LaunchCount"].ToString());
                // Example: a stored LaunchCount of 3 is written back as 4, and 4 is returned.
                ++m_nAppLaunchCountToday;
                dbItem.ExecuteNonQuery("update AppLaunch set LaunchCount='" + m_nAppLaunchCountToday + "' where AppLaunchNo='" + nAppLaunchNo + "';");
            }
            else
            {
                ++m_nAppLaunchCountToday;
                bFirstLaunchOfToday     = true;
                dbItem.ExecuteNonQuery("insert into AppLaunch(LaunchDate, LaunchCount) values('" + strToday + "', '1');");
            }

            //AppLaunchLog 처리
            dbItem.ExecuteNonQuery("insert into AppLaunchLog(LaunchDateTime, TodayFirstLaunch, Reported) values('" + strNow + "', '" + (bFirstLaunchOfToday ? "1" : "0") + "', '0');");
        }

        return m_nAppLaunchCountToday;
    }

    public string GetNotReportedLaunchData()
    {
        string strResult    = string.Empty;
        Dictionary<string, int[]> dicLaunchData = new Dictionary<string, int[]>();
        DataTable dtLaunchDB        = dbItem.ExecuteQuery("select * from AppLaunchLog where Reported='0' order by AppLaunchLogNo desc;");

        for (int i = 0; i < dtLaunchDB.Rows.Count; i++)
        {
            string strLogDateTime   = dtLaunchDB.Rows[i]["LaunchDateTime"].ToString();

            string[] strHmsd        = strLogDateTime.Split(' ');

            // Turns the stored yyyy-MM-dd part into yyyyMMdd, the same day key that AppLaunch
            // writes.
            string strLogDate       = strHmsd[0].Replace("-", string.Empty);

            if (!dicLaunchData.ContainsKey(strLogDate))
            {
                dicLaunchData.Add(strLogDate, new int[2]);

                for (int j = 0; j < dicLaunchData[strLogDate].Length; j++)
                {
                    dicLaunchData[strLogDate][j] = 0;
                }
            }
            
            //레코드 회수
            dicLaunchData[strLogDate][0]++;

            //오늘 첫 실행
            if (HString.ToAtoi(dtLaunchDB.Rows[i]["TodayFirstLaunch"].ToString()) == 1)
            {
                // The flag becomes 1 if any row of that day was a first launch, and it is never
                // set back to 0.
                dicLaunchData[strLogDate][1] = 1;
            }
        }

        foreach (KeyValuePair<string, int[]> p in dicLaunchData)
        {
            if (strResult.Length < 1)
            {
                // Each day is written as day`count`flag and the days are joined by commas. For
                // example, two rows of one day, one of them a first launch, give day`2`1. With no
                // rows the result is an empty string.
                strResult           = p.Key + "`" + p.Value[0] + "`" + p.Value[1];
            }
            else
            {
                strResult           += "," + p.Key + "`" + p.Value[0] + "`" + p.Value[1];
            }
        }

        return strResult;
    }

    public void ReportLaunchDataSuccess()
    {
        // Marks every row still at Reported='0', including any row logged after the summary was
        // built.
        dbItem.ExecuteNonQuery("update AppLaunchLog set Reported='1' where Reported='0';");
    }
	
	//유저 로그 기록!!!(안드로이드 로그캣에 찍기와는 또 다름)
    public bool WriteLog(string a_strLogData, string a_strLogName, string a_strLogCategory)
    {
        // The arguments must not be null, because their Length is read. Empty data writes nothing
        // and returns false.
        if (a_strLogData.Length < 1)            
            return false;

        if (a_strLogName.Length < 1)
            a_strLogName        = "info";

        if (a_strLogCategory.Length < 1)
            a_strLogCategory    = "none";

        //특수문자 때문에 튕기는 이슈때문에 변경함
        a_strLogData            = Uri.EscapeDataString(a_strLogData);
        a_strLogName            = Uri.EscapeDataString(a_strLogName);
        a_strLogCategory        = Uri.EscapeDataString(a_strLogCategory);

        Debug.Log("WriteLog => " + a_strLogData);

        String strNow           = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        // Values are stored percent-encoded by Uri.EscapeDataString, so readers must unescape
        // them. The time is local.
        dbItem.ExecuteNonQuery("insert into UserLog(UserLogName, UserLogCat, UserLogData, UserLogTime) values('" + a_strLogName.Replace("'", "''") + "', '" + a_strLogCategory.Replace("'", "''") + "', '" + a_strLogData.Replace("'", "''") + "', '" + strNow + "');");

        return true;
	} 
}
