/*
 * Holds one hint tied to a hero, scene and line, with its price, parsed from a backtick-separated
 * line. A line with fewer than six fields leaves the item unchanged.
 */
using System;

public class HintItem : ResItem
{
    public int nHintItemNo  = 0;
    public int nHeroNo      = 0;
    public int nScene       = 0;
    public int nLine        = 0;
    public int nPrice       = 0;
	
    public HintItem()
    {
        strResType  = "HintItem";
    }

    public void FromDataString(string a_strData)
    {
        string[] strValue = a_strData.Split('`');

        if (strValue.Length >= 6)
        {
            nResNo          = HString.ToAtoi(strValue[0]);
            nHintItemNo     = HString.ToAtoi(strValue[1]);
            nHeroNo         = HString.ToAtoi(strValue[2]);
            nScene          = HString.ToAtoi(strValue[3]);
            nLine           = HString.ToAtoi(strValue[4]);
            nPrice          = HString.ToAtoi(strValue[5]);
        }
    }
}
