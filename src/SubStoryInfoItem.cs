/*
 * Holds one side story for a hero with its name, description, price, extra data and tab index,
 * parsed from a backtick-separated line. The hero name comes from ResManager by nHeroNo.
 */
using UnityEngine;
using System;

public class SubStoryInfoItem : ResItem
{
    public int      nSubStoryNo     = 0;
    public int      nHeroNo         = 0;
    public int      nPrice          = 0;
	public int		nTabIndex		= 0;
    public string   strName         = string.Empty;
    public string   strInfo         = string.Empty;
    public string   strExtra        = string.Empty;
	
    public SubStoryInfoItem()
    {
        strResType      = "SubStoryInfoItem";
    }
	
    public string strHeroName
    {
        get
        {
            return ResManager.shared().HeroInfoItems[nHeroNo].strName;
        }
    }
	
	public void FromDataString(string a_strData)
	{
		string[] strValue = a_strData.Split('`');
		
		// Eight fields are needed, in the order res no, story no, hero no, name, info, price,
		// extra, tab index. A shorter line changes nothing.
		if (strValue.Length >= 8)
		{
			nResNo          = HString.ToAtoi(strValue[0]);
			nSubStoryNo     = HString.ToAtoi(strValue[1]);
			nHeroNo         = HString.ToAtoi(strValue[2]);
			strName         = strValue[3];
			strInfo         = strValue[4];
			nPrice          = HString.ToAtoi(strValue[5]); 
			strExtra        = strValue[6];
			nTabIndex       = HString.ToAtoi(strValue[7]);
        }
    }

    public bool IsOpened()
    {
        return false;

    }
}
