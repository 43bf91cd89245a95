/*
 * Holds one in-game call segment for a hero: the scene, the start and end lines and two actor
 * numbers. They are parsed from a backtick-separated line of at least eight fields.
 */
using System;

public class InGameCallItem : ResItem
{
	public int  nIngameCallItemNo = 0;
    public int  nHeroNo     = 0;
    public int  nScene      = 0;
    public int  nStartLine  = 0;
    public int  nEndLine    = 0;
    /// <summary>
    /// Each instance gets its own two-slot array; fields six and seven of the data fill slots 0 and
    /// 1.
    /// </summary>
    public int[] nActorNo   = new int[2] { 0, 0 };
	
    public InGameCallItem()
    {
        strResType  = "InGameCallItem";
    }

    public void FromDataString(string a_strData)
    {
        string[] strValue = a_strData.Split('`');

        if (strValue.Length >= 8)
        {
            nResNo                  = HString.ToAtoi(strValue[0]);
            nIngameCallItemNo       = HString.ToAtoi(strValue[1]);
            nHeroNo                 = HString.ToAtoi(strValue[2]);
            nScene                  = HString.ToAtoi(strValue[3]);
            nStartLine              = HString.ToAtoi(strValue[4]);
            nEndLine                = HString.ToAtoi(strValue[5]);
            nActorNo[0]             = HString.ToAtoi(strValue[6]);
            nActorNo[1]             = HString.ToAtoi(strValue[7]);
        }
    }
}
