/*
 * Holds one in-scene promotion: the hero and scene that show it, a check type, a name, an action
 * and a sub-index. It is parsed from a backtick-separated line whose first field is the promotion
 * number, not a res number.
 */
using HutongGames.PlayMaker;


public class ScenePromotionItem : ResItem
{
    /// <summary>
    /// Offset added to the promotion number to form nResNo.
    /// </summary>
    public const int SCENE_PROMOTION_RES_NO_START = 200000;

    //소개하고자 하는 ID
    public int nPromotionItemNo = 0;

    //광고를 노출할 히어로의 인덱스
    public int nHeroNo          = 0;

    //광고를 노출할 씬번호
    public int nSceneNo         = 0;
    
    //광고 노출 조건 타입
    public int nCheckType       = 0;

    //어큐 액션, 0 무시
    public ScenePromotionItemAction action = ScenePromotionItemAction.NONE;

    //상품명
    public string strName       = string.Empty;

    //액션을 취할 서브 인덱스
    public int nSubIndex        = 0;

    public ScenePromotionItem()
    {
        strResType      = "ScenePromotionItem";
    }

    public string strHeroName
    {
        get
        {
            // Indexes HeroInfoItems with nHeroNo on each read.
            return ResManager.shared().HeroInfoItems[nHeroNo].strName;
        }
    }

    public void FromDataString(string a_strData)
    {
        string[] strValue = a_strData.Split('`');

        if (strValue.Length >= 7)
        {
            nPromotionItemNo    = HString.ToAtoi(strValue[0]);
            nHeroNo             = HString.ToAtoi(strValue[1]);
            nSceneNo            = HString.ToAtoi(strValue[2]);
            nCheckType          = HString.ToAtoi(strValue[3]);
            strName             = strValue[4];
            // The raw number is cast without a check. 10 gives PACKAGE_VOICE_VIEW, and an unlisted
            // value stays unnamed.
            action              = (ScenePromotionItemAction)HString.ToAtoi(strValue[5]);
            nSubIndex           = HString.ToAtoi(strValue[6]);

            // Example: promotion number 15 gives res no 200015.
            nResNo              = nPromotionItemNo + SCENE_PROMOTION_RES_NO_START;
        }
    }

    public enum ScenePromotionItemAction
    {
        NONE                    = 0,           
        PROMOTION_POPUP         = 1,           
        PAGE_VIEW               = 2,                         
        REVIEW_POPUP            = 3,                         
        LOVEPOINT_VIEW          = 4,
        PACKAGE_VOICE_VIEW      = 10,
        SIDE_STORY_POPUP_VIEW    = 11
    }
}
