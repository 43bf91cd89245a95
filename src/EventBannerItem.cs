/*
 * Holds one event banner read from a backtick-separated line, and decides at parse time whether
 * the banner shows on the running platform.
 */
using System;

//LIVE 배너용 아이템
public class EventBannerItem : ResItem
{
	public int      nEventBannerNo  = 0;
    public bool     bActive         = false;
    public string   strName         = string.Empty;
    public string   strParams       = string.Empty;

    public EventBannerItem()
    {
        strResType  = "EventBannerItem";
    }

    public void FromDataString(string a_strData)
    {
        string[] strValue = a_strData.Split('`');

        if (strValue.Length >= 5)
        {
            nResNo              = HString.ToAtoi(strValue[0]);
            nEventBannerNo      = HString.ToAtoi(strValue[1]);
            strName             = strValue[2];
			strParams			= strValue[4];	

			// Platform code 1 activates the banner on every platform, 10 only on Android and 20
			// only on iOS. Any other code leaves bActive as it was, which is false on a fresh
			// item. Example: code 20 on Android stays inactive.
			int nPlatformNo		= HString.ToAtoi(strValue[3]);
            if (nPlatformNo == 1)
            {
                bActive         = true;
            }
            else if (DataManager.bIsAndroid && nPlatformNo == 10)
            {
                bActive         = true;
            }
            else if (DataManager.bIsIOS && nPlatformNo == 20)
            {
                bActive         = true;
            }
        }
    }
}
