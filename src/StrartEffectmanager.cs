/*
 * On start, collects the dialog text of story entries in StoryManager.LoadStory(1, 0), from key 1
 * upward, while each entry's dev comment contains a fixed marker; it stops at the first entry
 * without the marker. A coroutine then types each collected line into TextObj one character at a
 * time and clears the text between lines. When all lines are shown, the object destroys its own
 * GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class StrartEffectmanager : MonoBehaviour
{
    public Text TextObj;

    public List<string> m_Dialog;

    float speed = 2.0f;
	// Use this for initialization
	void Start ()
    {
        m_Dialog = new List<string>();

        HDecTree tree = StoryManager.LoadStory(1, 0);
        int nIndex = 0;
        while(true)
        {
            StorydataItem dataItem = (StorydataItem)tree.Get(nIndex + 1);

            // Lines are added only for consecutive marked entries starting at key 1; later marked
            // entries after an unmarked one are never read.
            if (dataItem.strDevComment.Contains("렌즈 플레어 효과"))
            {
                m_Dialog.Add(dataItem.strDialog);
            }
            else
                break;
            nIndex++;
        }

        StartCoroutine("Typing");
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}



    IEnumerator Typing()
    {
        // Waits speed seconds before the first character. Each character then takes 0.1 s, and
        // each finished line stays 0.5 s before it is cleared.
        yield return new WaitForSeconds(speed);
        for (int i = 0; i < m_Dialog.Count; i++)
        {
            for (int k = 0; k < m_Dialog[i].Length; k++)
            {
                TextObj.text += m_Dialog[i][k];
                yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForSeconds(0.5f);
            TextObj.text = string.Empty;
        }
        
        yield return new WaitForSeconds(0.5f);
        GameObject.Destroy(this.gameObject);
    }
}
