/*
 * Holds one illustration answer entry: for a hero, scene and line, it keeps the answer index, its
 * price and the illustration number tied to it. FromDataString reads these from a
 * backtick-separated line and needs eight fields; a shorter line changes nothing.
 */
using System;

public class IlluAnswer : ResItem
{
	public int nIlluAnswerNo    = 0;
	public int nHeroNo          = 0;
	public int nScene           = 0;
	public int	nLine           = 0;
    public int nAnswerIndex     = 0;
	public int nPrice           = 0;
	public int nIllustNo        = 0;

	public IlluAnswer()
    {
        strResType      = "IlluAnswer";
    }

    public void FromDataString(string a_strData)
    {
        string[] strValue = a_strData.Split('`');

        if (strValue.Length >= 8)
        {
            nResNo             = HString.ToAtoi(strValue[0]);
            nIlluAnswerNo      = HString.ToAtoi(strValue[1]);
            nHeroNo            = HString.ToAtoi(strValue[2]);
            nScene             = HString.ToAtoi(strValue[3]);
			nLine              = HString.ToAtoi(strValue[4]);
			nAnswerIndex	   = HString.ToAtoi(strValue[5]);
			nPrice              = HString.ToAtoi(strValue[6]);
			nIllustNo		   = HString.ToAtoi(strValue[7]);
		}
    }
}
