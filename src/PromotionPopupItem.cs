/*
 * Holds one promotion popup that points at an item res number and names an action to take. It is
 * parsed from a backtick-separated line of at least six fields.
 */
using HutongGames.PlayMaker;


public class PromotionPopupItem : ResItem
{
    //소개하고자 하는 ID
    public int nPopupNo         = 0;

    //리소스 ID
    public int nItemResNo       = 0;

    //어큐 액션, 0 무시
    public PromotionPopupItemAction action = PromotionPopupItemAction.NONE;

    //상품명
    public string strName       = string.Empty;

    //추가파라메타(확장예비용)
    public string strExtra      = string.Empty;

    public PromotionPopupItem()
    {
        strResType      = "PromotionPopupItem";
    }

    public void FromDataString(string a_strData)
    {
        string[] strValue = a_strData.Split('`');

        if (strValue.Length >= 6)
        {
            nResNo               = HString.ToAtoi(strValue[0]);
            // Field 1 is the popup number and field 3 the item res number; field 2 between them is
            // the name.
            nPopupNo         = HString.ToAtoi(strValue[1]);
			strName              = strValue[2];
            nItemResNo              = HString.ToAtoi(strValue[3]);
            // The number is cast without a check, so a value outside the enum, such as 7, is kept
            // as an unnamed action. 100 gives LINK_URL.
            action             = (PromotionPopupItemAction)HString.ToAtoi(strValue[4]);
            strExtra             = strValue[5];
        }
    }

    public enum PromotionPopupItemAction
    {
        NONE                                  = 0,     
        BUY_ITEM_GOLD                         = 1,                      
        BUY_ITEM_IAB                          = 2,                      
        EVENT_REWARD_GOLD_FACEBOOK            = 3,
        EVENT_REWARD_GOLD_TWITTER             = 4,
        EVENT_REWARD_GOLD_KAKAOLINK           = 5,
        EVENT_REWARD_GOLD_KAKAOSTORY          = 6,
        LINK_URL                              = 100,             
    }
}
