/// <summary>
/// Flat record of one document or reply entry, filled by FromDataString from a string of
/// single-letter tags.
/// </summary>
public class DocumentDataParsingItem
{
    public int      nResNo          = 0;
    public int      nHeroNo         = 0;
    public int      nReplyNo        = 0;
    public int      nScene          = 0;
    public int      nViewCount      = 0;
    public string   strDoc          = string.Empty;
    public string   strType         = string.Empty;
    public string   strWriter       = string.Empty;
    public string   strComment      = string.Empty;
    public string   strTime         = string.Empty;
    
    public DocumentDataParsingItem()
    {
    }

    /// <summary>
    /// Every call overwrites all ten fields, so a reused item keeps nothing from an earlier string.
    /// </summary>
    public void FromDataString(string a_strData)
    {
        nResNo        = HString.ParsingXml(a_strData, "A", 0, -1, string.Empty).ToAtoi();
        nHeroNo       = HString.ParsingXml(a_strData, "B", 0, -1, string.Empty).ToAtoi();
        strDoc        = HString.ParsingXml(a_strData, "C", 0, -1, string.Empty).ToString();
        nReplyNo      = HString.ParsingXml(a_strData, "D", 0, -1, string.Empty).ToAtoi();
        strType       = HString.ParsingXml(a_strData, "E", 0, -1, string.Empty).ToString();
        strWriter     = HString.ParsingXml(a_strData, "F", 0, -1, string.Empty).ToString();
        strComment    = HString.ParsingXml(a_strData, "G", 0, -1, string.Empty).ToString();
        strTime       = HString.ParsingXml(a_strData, "H", 0, -1, string.Empty).ToString();
        nScene        = HString.ParsingXml(a_strData, "I", 0, -1, string.Empty).ToAtoi();
        nViewCount    = HString.ParsingXml(a_strData, "J", 0, -1, string.Empty).ToAtoi();
    }
}
