/*
 * Parses a story script into an HDecTree of StorydataItem lines keyed by line number. ResManager
 * loads the text, which is split into item elements. Each element's fields are read by position as
 * tags A, B, C and so on into a string array that the XML_ constants index. Every line is also
 * linked to its neighbours in file order, so callers can walk the script in sequence or jump by
 * line number.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class StoryManager
{
	public const int STORY_XML_COUNT = 5;
	public const int MAX_ANSWER_COUNT = 4;
	public const int STORY_ITEM_PARAM_COUNT = 33;

	/// <summary>
	/// Index into the parsed tag array: 0 is tag A and 1 is B, so XML_TALK (9) reads tag J.
	/// </summary>
	public const int XML_SCENE_INDEX = 0;
	public const int XML_LINE_INDEX = 1;
	public const int XML_TALK_TYPE = 2;
	public const int XML_BG_INDEX = 3;
	public const int XML_DIALOG_FACE_INDEX = 4;
	public const int XML_DIALOG_ACTOR_INDEX = 5;
	public const int XML_FACE_INDEX = 6;
	public const int XML_ACTOR_INDEX = 7;
	public const int XML_ACTOR_NAME = 8;
	public const int XML_TALK = 9;
	public const int XML_BGM = 10;
	public const int XML_EFFECT_SOUND = 11;
	public const int XML_GO_TO_LINE = 12;
	public const int XML_DEV_COMMENT = 13;
    public const int XML_VOICE = 14;
    public const int XML_ILLUST = 15;
	public const int XML_ANSWER_START_POS = 16;
	public const int XML_ANSWER_GO_TO_LINE_START_POS = 20;
	public const int XML_ANSWER_POINT = 24;
	public const int XML_ANSWER_POINT_TYPE = 28;

	/// <summary>
	/// Scene 1 loads the shared p-1 for every character. Otherwise character 1 maps to a and 2 to
	/// b, so scene 3 for character 2 loads b-3.
	/// </summary>
	public static HDecTree LoadStory(int a_sceneNum, int a_charaNum)
    {
		string strFullName = (a_sceneNum == 1 ? "p" : (char)('a' + (a_charaNum - 1)) + string.Empty)
			+ "-" + a_sceneNum;

        if (ResManager.DEBUG_MODE) Debug.Log("strResName : " + strFullName);

        return StoryManager.LoadStory(strFullName);
	}

	public static HDecTree LoadStory(string a_strStoryResName, int a_nReplaceSceneNum = -1)
	{
        HDecTree outStory = new HDecTree();
        Debug.Log("Load Scene xml : " + a_strStoryResName);
        StorydataItem prevLine = null;

        string strResources = ResManager.shared().LoadText(a_strStoryResName);
        // Missing or empty text returns null, not an empty tree.
        if (strResources == null || strResources.Length < 1)
        {
            Debug.Log("LoadStory => " + a_strStoryResName + " file length = 0");
            return null;
        }

        List<HString> items = HString.ParsingXmlAllNodes(strResources, "item", 0, -1);

        for (int k = 0; k < items.Count; k++)
        {
            string item = items[k].ToString();
            char chTagBase = 'A';
            int nCurPos = 0;
            int nSrcLen = item.Length;

            // Sized 28, so indices 0 to 27 read tags A to Z, AA and AB.
            string[] strTagValues = new string[StoryManager.XML_ANSWER_POINT_TYPE];

            for (int v = 0; v < strTagValues.Length; v++)
            {
                string strTag = (char)(chTagBase + v % 26) + string.Empty;
                if (v >= 26)
                    strTag = (char)(chTagBase + (v / 26 - 1)) + strTag;

                // Stops once the unread length cannot hold an empty element, which is the tag name
                // twice plus five bracket and slash characters; later entries are left null. Only
                // non-empty values advance nCurPos.
                if (nCurPos + strTag.Length * 2 + 5 >= nSrcLen) break;
                strTagValues[v] = HString.ParsingXml(item, strTag, 0, -1).ToString();
                if (strTagValues[v].Length > 0)
                    nCurPos += strTagValues[v].Length + strTag.Length * 2 + 5;
            }

            // nFace and nPose get one slot per comma entry in the face field, and nActor one per
            // entry in the actor field, so a face field of "2,5" gives two slots. nPose is not
            // filled in here.
            StorydataItem storydataItem = new StorydataItem
            {
                nScene = HString.ToAtoi(strTagValues[XML_SCENE_INDEX]),

                nLineNum = HString.ToAtoi(strTagValues[XML_LINE_INDEX]),
                nTalkType = HString.ToAtoi(strTagValues[XML_TALK_TYPE]),

                nBG = HString.ToAtoi(strTagValues[XML_BG_INDEX], -1),
                nFace = new int[strTagValues[XML_FACE_INDEX].Split(',').Length],
                nPose = new int[strTagValues[XML_FACE_INDEX].Split(',').Length],
                nActor = new int[strTagValues[XML_ACTOR_INDEX].Split(',').Length],
                nDiologActor = HString.ToAtoi(strTagValues[XML_DIALOG_ACTOR_INDEX], -1),
                nDiologFace = HString.ToAtoi(strTagValues[XML_DIALOG_FACE_INDEX], -1),
                strName = strTagValues[XML_ACTOR_NAME],
                strDialog = strTagValues[XML_TALK],
                nBgmNum = HString.ToAtoi(strTagValues[XML_BGM], -1),
                nEffectNum = HString.ToAtoi(strTagValues[XML_EFFECT_SOUND], -1),
                nNextDialog = HString.ToAtoi(strTagValues[XML_GO_TO_LINE], -1),
				strDevComment = strTagValues[XML_DEV_COMMENT],
				strSelect = new string[MAX_ANSWER_COUNT],
				nSelectPoint = new int[MAX_ANSWER_COUNT],
				nSelectGotoLine = new int[MAX_ANSWER_COUNT],
                strVoiceName = strTagValues[XML_VOICE],
                nIilluNum = HString.ToAtoi(strTagValues[XML_ILLUST], -1)
            };

            string[] strFace = strTagValues[XML_FACE_INDEX].Split(',');
            for (int i = 0; i < storydataItem.nFace.Length; i++)
            {
                storydataItem.nFace[i] = HString.ToAtoi(strFace[i], -1);
            }

            string[] strActor = strTagValues[XML_ACTOR_INDEX].Split(',');

            for (int i = 0; i < storydataItem.nActor.Length; i++)
            {
                storydataItem.nActor[i] = HString.ToAtoi(strActor[i], -1);
            }

			// answer
			if (storydataItem.nTalkType != 0)
			{
				for (int i = 0; i < MAX_ANSWER_COUNT; i++)
				{
					storydataItem.strSelect[i] = strTagValues[XML_ANSWER_START_POS + i];
				}
			
				for (int i = 0; i < MAX_ANSWER_COUNT; i++)
				{
					storydataItem.nSelectPoint[i] = HString.ToAtoi(strTagValues[XML_ANSWER_POINT + i]);
				}

				for (int i = 0; i < MAX_ANSWER_COUNT; i++)
				{
					storydataItem.nSelectGotoLine[i] = HString.ToAtoi(strTagValues[XML_ANSWER_GO_TO_LINE_START_POS + i]);
				}
			}

			outStory.Set(storydataItem, storydataItem.nLineNum);

			// A positive a_nReplaceSceneNum overrides the scene number read from the file.
			if (a_nReplaceSceneNum > 0)
			{
				storydataItem.nScene = a_nReplaceSceneNum;
			}

            // prevLine links each line to its neighbour in file order, so here the first line gets
            // no beforeLine and the last gets no nextLine.
            if (prevLine != null)
            {
                prevLine.nextLine = storydataItem;
                storydataItem.beforeLine = prevLine;
            }
            prevLine = storydataItem;
        }

        return outStory;
	}
}
