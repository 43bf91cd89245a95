/*
 * Holds one gold reward event with its reward amount, type, limit count and extra text, parsed
 * from a backtick-separated line of at least seven fields.
 */
using System;

public class GoldEventInfoItem : ResItem
{
    public int      nEventNo            = 0;
    public int      nRewardGold         = 0;
    public int      nEventType          = 0;
    public int      nLimitCount         = 0;
    public string   strName             = string.Empty;
    public string   strExtra            = string.Empty;

    public GoldEventInfoItem()
    {
        strResType      = "GoldEventInfoItem";
    }

    public void FromDataString(string a_strData)
    {
        string[] strValue = a_strData.Split('`');

        if (strValue.Length >= 7)
        {
            nResNo              = HString.ToAtoi(strValue[0]);
            nEventNo            = HString.ToAtoi(strValue[1]);
            strName             = strValue[2];
            nRewardGold         = HString.ToAtoi(strValue[3]);
            nEventType          = HString.ToAtoi(strValue[4]);
            nLimitCount         = HString.ToAtoi(strValue[5]);
            // Turns each two-character backslash-n sequence in the data into a real line break.
            strExtra            = strValue[6].Replace("\\n", "\n");
        }
    }
}
