/*
 * Holds one in-app purchase definition, which can be filled two ways. FromDataString reads a short
 * backtick-separated line and sets only the res no, definition no, gold, price, product ID and
 * shop item numbers. FromResItem reads named tags from an AppValues.ResItem's parameter string and
 * sets every field. Both turn the comma-separated shop item numbers into the nShopItemNo array in
 * the same way.
 */
using System;

//10.13 인앱정보 아이템 추가 10.17 신규버전은 이 아이템으로 사용하
public class IabInfoItem : ResItem
{
    public int      nIabDefNo           = 0;
    public int      nRewardGold         = 0;
    public int      nPrice              = 0;
    public int      nType               = 0;
    public int      nConsumableType     = 0;
    public bool     bHideBanner         = false;    //배너숨기기
    /// <summary>
    /// Null until a shop item string other than an empty string or "N" is parsed.
    /// </summary>
    public int[]    nShopItemNo;     //입양아템 번호
    public string   strPID              = string.Empty;
    public string   strCategory         = string.Empty;
    public string   strName             = string.Empty;
    public string   strPopupMessage     = string.Empty;
    public string   strShopItemNo       = string.Empty;//입양아템 번호
    public string   strExtra            = string.Empty; //비트컨텐츠 추가 실제 비트컨텐츠아이디
    
    public IabInfoItem()
    {
        strResType      = "IabInfoItem";        
    }

    public void FromDataString(string a_strData)
    {
        string[] strValue = a_strData.Split('`');

        if (strValue.Length >= 6)
        {
            nResNo         = HString.ToAtoi(strValue[0]);
            nIabDefNo      = HString.ToAtoi(strValue[1]);
			nRewardGold    = HString.ToAtoi(strValue[2]);
			nPrice         = HString.ToAtoi(strValue[3]);   
			strPID         = strValue[4];
			strShopItemNo  = strValue[5];
			//입양아템 번호
			if (strShopItemNo.Length > 0 && strShopItemNo.CompareTo("N") != 0)
			{
				string[] strItemNumber = strShopItemNo.Split(',');
				nShopItemNo = new int[strItemNumber.Length];
				for (int i = 0; i < strItemNumber.Length; i++)
				{
					nShopItemNo[i] = HString.ToAtoi(strItemNumber[i]);
				}
			}
			}
    }

    public void FromResItem(AppValues.ResItem a_resItem)
    {
        // The res no and definition no come from the ResItem itself, not from its parameter tags.
        nResNo = a_resItem.nResNo;
        nIabDefNo = a_resItem.nItemNo;

        // Each value is read by tag name from strParams, with an empty-string default when the tag
        // is absent.
        strPID = HString.ParsingXml(a_resItem.strParams, "PID", 0, -1, string.Empty).ToString();        
        nType = HString.ParsingXml(a_resItem.strParams, "Type", 0, -1, string.Empty).ToAtoi();
        strCategory = HString.ParsingXml(a_resItem.strParams, "Category", 0, -1, string.Empty).ToString();
        strName = HString.ParsingXml(a_resItem.strParams, "Name", 0, -1, string.Empty).ToString();
        strPopupMessage = HString.ParsingXml(a_resItem.strParams, "PopupMessage", 0, -1, string.Empty).ToString();
        // CashAmt and GoldAmt are the tag names behind nPrice and nRewardGold.
        nPrice = HString.ParsingXml(a_resItem.strParams, "CashAmt", 0, -1, string.Empty).ToAtoi();
        nRewardGold = HString.ParsingXml(a_resItem.strParams, "GoldAmt", 0, -1, string.Empty).ToAtoi();
        strShopItemNo = HString.ParsingXml(a_resItem.strParams, "ShopItemNo", 0, -1, string.Empty).ToString();
        bHideBanner = (HString.ParsingXml(a_resItem.strParams, "Type", 0, -1, string.Empty).ToAtoi() == 1 ? true : false);
        nConsumableType = HString.ParsingXml(a_resItem.strParams, "ConsumableType", 0, -1, string.Empty).ToAtoi();
        strExtra = HString.ParsingXml(a_resItem.strParams, "Extra", 0, -1, string.Empty).ToString();

        if (strShopItemNo.Length > 0 && strShopItemNo.CompareTo("N") != 0)
        {
            string[] strItemNumber = strShopItemNo.Split(',');
            nShopItemNo = new int[strItemNumber.Length];
            for (int i = 0; i < strItemNumber.Length; i++)
            {
                nShopItemNo[i] = HString.ToAtoi(strItemNumber[i]);
            }
        }
    }
}
