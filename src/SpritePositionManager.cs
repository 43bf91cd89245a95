/*
 * Reads the Resources text asset Text/SpritePosition and returns StandingData entries keyed by
 * each item's third field. Each item's fields are read by position as tags A, B, C and so on, the
 * same way StoryManager reads story items.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class SpritePositionManager {

    public SpritePositionManager()
    {
        
    }

    public  static Dictionary<string,StandingData> SpritePositions()
    {
        TextAsset textAsset = Resources.Load("Text/SpritePosition") as TextAsset;
        List < HString >  items = HString.ParsingXmlAllNodes(Encoding.UTF8.GetString(textAsset.bytes), "item", 0, -1);

		Dictionary<string, StandingData> _imagePos = new Dictionary<string, StandingData>();
        Vector2 _pos = new Vector2(0f, 0f);

        for (int i = 0; i < items.Count; i++)
        {
            string item = items[i].ToString();
            char chTagBase = 'A';
            int nCurPos = 0;
            int nSrcLen = item.Length;
            string[] strTagValues = new string[28];
            for (int j = 0; j < strTagValues.Length; j++)
            {
                // Tag names run A to Z, then AA and AB for indices 26 and 27.
                string strTag = (char)(chTagBase + j % 26) + string.Empty;
                if (j >= 26)
                    strTag = (char)(chTagBase + (j / 26 - 1)) + strTag;

                // Stops once the unread length cannot hold even an empty element, which needs the
                // tag name twice plus five bracket and slash characters.
                if (nCurPos + strTag.Length * 2 + 5 >= nSrcLen) break;
                strTagValues[j] = HString.ParsingXml(item, strTag, 0, -1).ToString();
                if (strTagValues[j].Length > 0)
                    nCurPos += strTagValues[j].Length + strTag.Length * 2 + 5;
            }

            // The fourth field holds two comma-separated key=value pairs, so "x=1.5,y=-2" gives
            // (1.5, -2). Order is parsed from the same third field used as the key, and
            // Dictionary.Add throws on a repeated key.
            string[] strXY = strTagValues[3].Split(',');
            
            _pos = new Vector2(float.Parse(strXY[0].Split('=')[1]), float.Parse(strXY[1].Split('=')[1]));
            _imagePos.Add(strTagValues[2], new StandingData { Position = _pos, Order = HString.ToAtoi(strTagValues[2])});
        }

        return _imagePos;
    }


}
