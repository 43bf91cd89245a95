/// <summary>
/// Holds one news feed post of a hero, filled by FromDataString from a string of single-letter
/// tags. The retweet count, like count and new flag are not part of that data.
/// </summary>
public class NewsFeedDataItem
{
    public enum Type { NEWS = 1, PROJECT = 2, OTHER = 5 }
    public int      nResNo              = 0;
    public int      nLine               = 0;
    public int      nHeroNo             = 0;
    public int      nType               = 0;
    public int      nCheckScene         = 0;
    public int      nRetweetCount       = 0;
    public int      nLikeCount          = 0;
    public bool     bIsNew              = false;
    public string   strIcon             = string.Empty;
    public string   strName             = string.Empty;
    public string   strMessage          = string.Empty;
    public string   strPhoto            = string.Empty;
    
    public NewsFeedDataItem()
    {
    }

    //임시 프로젝트, 데이터화 시키지 않고 스트링과 배열화 시켜서 처리
    public void FromDataString(string a_strData)
    {
        nResNo              = HString.ParsingXml(a_strData, "A", 0, -1, string.Empty).ToAtoi();
        nLine               = HString.ParsingXml(a_strData, "B", 0, -1, string.Empty).ToAtoi();
        strName             = HString.ParsingXml(a_strData, "C", 0, -1, string.Empty).ToString();
        strMessage          = HString.ParsingXml(a_strData, "D", 0, -1, string.Empty).ToString();
        strIcon             = HString.ParsingXml(a_strData, "E", 0, -1, string.Empty).ToString();
        strPhoto            = HString.ParsingXml(a_strData, "F", 0, -1, string.Empty).ToString();
        nHeroNo             = HString.ParsingXml(a_strData, "G", 0, -1, string.Empty).ToAtoi();
        // Type and check scene pass 0 as an explicit conversion default.
        nType               = HString.ParsingXml(a_strData, "H", 0, -1, string.Empty).ToAtoi(0);
        nCheckScene         = HString.ParsingXml(a_strData, "I", 0, -1, string.Empty).ToAtoi(0);
    }
}
