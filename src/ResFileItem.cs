/// <summary>
/// Describes one downloadable resource file. Its identity and location are parsed from a tagged
/// string, and it also has download and extract state fields that parsing leaves alone.
/// </summary>
public class ResFileItem : ResItem
{
    /// <summary>
    /// Offset added to the file number to form nResNo.
    /// </summary>
    public const int FILE_RES_NO_START      = 1000000;

    public int      nFileNo                 = 0;
    public string   strResourceName         = string.Empty;
    public string   strResourceExt          = string.Empty;
    public string   strRelativePath         = string.Empty;
    public string   strVersionCode          = string.Empty;
    public string   strDecryptKey           = string.Empty;
    public string   strFileName             = string.Empty;
    public long     lFileSize               = 0;
    public string[] strExtraData;
    public string   strDownloadedFilePath   = string.Empty;
    public bool     bDownloadCompleted      = false;
    public bool     bExtractCompleted       = false;
    public int[]    nExtractProgress;
    public object   objArg                  = null;

    public ResFileItem()
    {
        strResType      = "ResFileItem";
        // Three slots, so the array exists before any parse.
        strExtraData    = new string[3];
    }

    public void FromDataString(string a_strData)
    {
        // An empty string leaves every field as it was.
        if (a_strData.Length > 0)
        {
            // Tags: A file no, B name, C extension, D relative path, E version code, F decrypt
            // key, G file name, H size as a long.
            nFileNo             = HString.ParsingXml(a_strData, "A", 0, -1, string.Empty).ToAtoi();                        
            strResourceName     = HString.ParsingXml(a_strData, "B", 0, -1, string.Empty).ToString();
            strResourceExt      = HString.ParsingXml(a_strData, "C", 0, -1, string.Empty).ToString();
            strRelativePath     = HString.ParsingXml(a_strData, "D", 0, -1, string.Empty).ToString();
            strVersionCode      = HString.ParsingXml(a_strData, "E", 0, -1, string.Empty).ToString();
            strDecryptKey       = HString.ParsingXml(a_strData, "F", 0, -1, string.Empty).ToString();
            strFileName         = HString.ParsingXml(a_strData, "G", 0, -1, string.Empty).ToString();
            lFileSize           = HString.ParsingXml(a_strData, "H", 0, -1, string.Empty).ToAtol();
            // Example: file number 42 gives res no 1000042.
            nResNo              = nFileNo + FILE_RES_NO_START;

            // Each parse replaces the array with a new one, filled from tags I, J and K.
            strExtraData        = new string[3];
            strExtraData[0]     = HString.ParsingXml(a_strData, "I", 0, -1, string.Empty).ToString();
            strExtraData[1]     = HString.ParsingXml(a_strData, "J", 0, -1, string.Empty).ToString();
            strExtraData[2]     = HString.ParsingXml(a_strData, "K", 0, -1, string.Empty).ToString();
        }
    }
}
