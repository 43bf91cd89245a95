/*
 * Collects device facts from Unity's SystemInfo and makes sure a Temp folder exists under the
 * persistent data path. Init fills only the ID, the device info and the capture path; the other
 * fields keep whatever values they are given.
 */
using UnityEngine;
using System.IO;

public class DeviceData
{
    public long   lDiskFreeSpace      = 0;
    public string strDeviceID         = string.Empty;
    public string strPushToken        = string.Empty;
    public string strHomeDirPath      = string.Empty;
    public string strCaptureDirPath   = string.Empty;
    public string strRecCode          = string.Empty;
    public string strDeviceInfo       = string.Empty;

    public DeviceData()
    {
    }

    public void Init()
    {
        strDeviceID = SystemInfo.deviceUniqueIdentifier;
        strDeviceInfo = SystemInfo.deviceModel + "/" + SystemInfo.operatingSystem;

        strCaptureDirPath = Application.persistentDataPath + "/Temp/";

        if (!Directory.Exists(strCaptureDirPath))
            Directory.CreateDirectory(strCaptureDirPath);
    }
}
