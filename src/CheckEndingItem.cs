/// <summary>
/// Ending checkpoints for one hero scene; each nLine field is a line number in that scene.
/// </summary>
public class CheckEndingItem : ResItem
{
    public int nCheckEndingItemNo   = 0;
    public int nHeroNo              = 0;
    public int nScene               = 0;
    public int nLineCheckEnding     = 0;
    public int nLineHappyEnding     = 0;
    public int nLineBadEnding       = 0;
    public int nLineNormalEnding    = 0;
	
    public CheckEndingItem()
    {
        strResType = "CheckEndingItem";
    }

    //임시 프로젝트, 데이터화 시키지 않고 스트링과 배열화 시켜서 처리
    public void FromDataString(string a_strData)
    {
        // Expects at least eight backtick-separated fields; a shorter line leaves the item as it is.
        string[] strValue = a_strData.Split('`');

        if (strValue.Length >= 8)
        {
            nResNo              = HString.ToAtoi(strValue[0]);
            nCheckEndingItemNo  = HString.ToAtoi(strValue[1]);
			nHeroNo             = HString.ToAtoi(strValue[2]);
			nScene              = HString.ToAtoi(strValue[3]);
			nLineCheckEnding    = HString.ToAtoi(strValue[4]);
            nLineHappyEnding    = HString.ToAtoi(strValue[5]);
            nLineBadEnding      = HString.ToAtoi(strValue[6]);
            nLineNormalEnding   = HString.ToAtoi(strValue[7]);
        }
    }
}
