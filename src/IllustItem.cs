/*
 * Holds one illustration's number, name, image resource name and type, plus three social event res
 * numbers. FromDataString fills all of these from a backtick-separated line of at least eight
 * fields.
 */
using System;
using UnityEngine;

public class IllustItem : ResItem
{
    public int nIllustNo        = 0;    //일러스트번호
    public int nIllustType      = 0;
    public int nKakaoStoryEventResNo      = 0;
    public int nTwitterEventResNo      = 0;
    public int nFacebookEventResNo      = 0;
    public string strName       = string.Empty;    //일러스트이름
    public string strResName    = string.Empty;    //이미지 리소스명
	/// <summary>
	/// delayTime and nIllustCount are not read from the data, so they keep 2.0 and 1 unless set
	/// elsewhere.
	/// </summary>
	public float delayTime = 2.0f;
	public int  nIllustCount = 1;
    public IllustItem()
    {
        strResType      = "IllustItem";        

    }

    public void FromDataString(string a_strData)
    {
        string[] strValue = a_strData.Split('`');

        if (strValue.Length >= 8)
        {

            nResNo          = HString.ToAtoi(strValue[0]);
            nIllustNo       = HString.ToAtoi(strValue[1]);
            strName         = strValue[2];
            strResName      = strValue[3];
            nIllustType     = HString.ToAtoi(strValue[4]);
            nKakaoStoryEventResNo = HString.ToAtoi(strValue[5]);
            nTwitterEventResNo = HString.ToAtoi(strValue[6]);
            nFacebookEventResNo = HString.ToAtoi(strValue[7]);
        }
    }
}
