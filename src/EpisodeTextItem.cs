/*
 * Holds one line of episode text for a hero, with a type number and a voice resource name, parsed
 * from a backtick-separated line.
 */
using System;

public class EpisodeTextItem : ResItem
{
    public int     nEpisodeTextItemNo  = 0;
    public int     nHeroNo             = 0;
    public int     nType               = 0;
    public string  strText             = string.Empty;
    public string  strVoiceResName     = string.Empty;
	
    public EpisodeTextItem()
    {
        strResType  = "EpisodeTextItem";
    }
	
	public void FromDataString(string a_strData)
	{
		string[] strValue = a_strData.Split('`');
		
		// Needs six fields in the order res no, item no, hero no, type, text, voice name. A
		// shorter line leaves the item unchanged.
		if (strValue.Length >= 6)
		{
			nResNo              = HString.ToAtoi(strValue[0]);
			nEpisodeTextItemNo  = HString.ToAtoi(strValue[1]);
			nHeroNo             = HString.ToAtoi(strValue[2]);
			nType               = HString.ToAtoi(strValue[3]);
			strText             = strValue[4];
			strVoiceResName     = strValue[5];
		}
	}
}
