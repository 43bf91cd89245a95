/*
 * Holds one shop item for a hero: its gold price, love and attraction points, in-app ID and price,
 * and optional extra data, parsed from a backtick-separated line. The hero name is read from
 * ResManager by nHeroNo when asked for.
 */
using System;

//10.13 배신도 아이템 추가 10.17 신규버전은 이 아이템으로 사용한다.
public class ItemShopItem : ResItem
{
    public int nShopItemNo      = 0;
    public int nHeroNo          = 0;
    public int nPrice           = 0;
    public int nLovePoint       = 0;
    public int nAttraction      = 0;
    public int nIabPrice        = 0;
    public string strName = string.Empty;
    public string strIabID      = string.Empty;
    public string strExtra      = string.Empty;  //비트컨텐츠 id
                                                 
    public ItemShopItem()
    {
        strResType      = "ItemShopItem";
    }

    public string strHeroName
    {
        get
        {
            // Read fresh on each access, so it follows any change to HeroInfoItems.
            return ResManager.shared().HeroInfoItems[nHeroNo].strName;
        }
    }

    public void FromDataString(string a_strData)
    {
        string[] strValue = a_strData.Split('`');

        // Nine fields are required. A tenth field, when present, fills strExtra; otherwise
        // strExtra keeps its earlier value.
        if (strValue.Length >= 9)
        {           
			nResNo          = HString.ToAtoi(strValue[0]);
            nShopItemNo     = HString.ToAtoi(strValue[1]);
			nHeroNo        = HString.ToAtoi(strValue[2]);
			strName         = strValue[3];
            nPrice          = HString.ToAtoi(strValue[4]); 
			nLovePoint      = HString.ToAtoi(strValue[5]); 
			nAttraction     = HString.ToAtoi(strValue[6]); 
			strIabID        = strValue[7];
			nIabPrice       = HString.ToAtoi(strValue[8]);

            if (strValue.Length >= 10)  //추가
            {
                strExtra    = strValue[9];
            }
        }
    }
}
