/*
 * Holds one posted document, such as a letter, with its writer, title, text, time and view count.
 * Replies are nested as items of the same type in ltReply.
 */
using System.Collections.Generic;

public class DocumentDataItem
{
    public enum Type { LETTER = 10 }      // 댓글 (11: 대댓글)
    public int      nType           = 0;
    public int      nResNo          = 0;
    public int      nHeroNo         = 0;
    public int      nCheckScene     = 0;
    public int      nViewCount      = 0;
    public string   strWriter       = string.Empty;
    public string   strTitle        = string.Empty;
    public string   strComment      = string.Empty;
    public string   strTime         = string.Empty;
    public List<DocumentDataItem> ltReply = new List<DocumentDataItem>();

    public DocumentDataItem()
    {
    }
}
