using System;

public class CallInfoItem : ResItem
{
    public int      nCallNo     = 0;
    public int      nHeroNo     = 0;
    public int      nPrice      = 0;
    public string   strName     = string.Empty;
	
    public CallInfoItem()
    {
        strResType      = "CallInfoItem";
    }

    public string strHeroName
    {
        get
        {
            return ResManager.shared().HeroInfoItems[nHeroNo].strName;
        }
    }

    /// <summary>
    /// Fields in order: res no, call no, hero no, name, price. Fewer than five fields leave the item as it is.
    /// </summary>
    public void FromDataString(string a_strData)
    {
        string[] strValue = a_strData.Split('`');

        if (strValue.Length >= 5)
        {
            nResNo             = HString.ToAtoi(strValue[0]);
            nCallNo            = HString.ToAtoi(strValue[1]);
            nHeroNo            = HString.ToAtoi(strValue[2]);
			strName            = strValue[3];
            nPrice             = HString.ToAtoi(strValue[4]);
        }
    }
}
