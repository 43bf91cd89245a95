/*
 * Holds one hero's number, name, happy and sad ending points and last scene, parsed from a
 * backtick-separated line of at least six fields.
 */
using System;

public class HeroInfoItem : ResItem
{
	public int      nHeroNo         = 0;
	public int 		nHappyEndPoint  = 0;
	public int 		nSadEndPoint    = 0;
    /// <summary>
    /// Stays 20 when a line is too short to parse.
    /// </summary>
    public int      nLastScene      = 20;
	public string   strName         = string.Empty;
	
    public HeroInfoItem()
    {
        strResType      = "HeroInfoItem";
    }
    
    public void FromDataString(string a_strData)
    {
        string[] strValue = a_strData.Split('`');

        if (strValue.Length >= 6)
        {
            nResNo              = HString.ToAtoi(strValue[0]);            
			nHeroNo             = HString.ToAtoi(strValue[1]);
			strName             = strValue[2];
			nHappyEndPoint      = HString.ToAtoi(strValue[3]);
			nSadEndPoint        = HString.ToAtoi(strValue[4]);   
            nLastScene          = HString.ToAtoi(strValue[5]); 
        }
    }
}
