/*
 * Holds one alarm entry: an alarm number tied to a hero, with a price, a name and a voice resource
 * name. FromDataString fills it from one backtick-separated line. The hero's name is not stored
 * but looked up through ResManager when read.
 */
using System;

public class AlarmInfoItem : ResItem
{
    public int      nAlarmNo        = 0;
    public int      nHeroNo         = 0;
    public int      nPrice          = 0;
    public string   strName         = string.Empty;
    public string   strVoiceResName = string.Empty;
	
    public AlarmInfoItem()
    {
        strResType      = "AlarmInfoItem";
    }

    public string strHeroName
    {
        get
        {
            // The name is fetched on every read rather than cached, so it follows the current
            // contents of HeroInfoItems.
            return ResManager.shared().HeroInfoItems[nHeroNo].strName;
        }
    }

    public void FromDataString(string a_strData)
    {
        string[] strValue = a_strData.Split('`');

        // A line with fewer than six fields leaves the item as it is.
        if (strValue.Length >= 6)
        {
            nResNo             = HString.ToAtoi(strValue[0]);
			nAlarmNo           = HString.ToAtoi(strValue[1]);
            nHeroNo            = HString.ToAtoi(strValue[2]);
			strName            = strValue[3];
            nPrice             = HString.ToAtoi(strValue[4]);
            strVoiceResName    = strValue[5];
        }
    }
}
