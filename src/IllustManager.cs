using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class IllustManager : MonoBehaviour {

    bool isShow;
    IllustItem illustItem;
    float delayTime = 2;

    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// The illust number is matched against the resource name "illust"+n; if several match, the
    /// last one is kept. Numbers of 1000 or more are recorded but never become dismissible.
    /// </summary>
    void SetIllust(int a_nIllustNo)
    {
        foreach (var item in ResManager.shared().IllustItems)
        {
            if (item.strResName == "illust" + a_nIllustNo)
            {
                illustItem = item;
                AppManager.current.AddIllust(illustItem.nResNo);
            }
        }

       
        // When nothing matches, illustItem keeps any earlier value, so the delay from that earlier
        // illust is used.
        if (illustItem != null)
        {
            delayTime = illustItem.delayTime;
        }

        if (a_nIllustNo >= 1000)
        {
            return;
        }
        else
        {
            StartCoroutine("SetShow");
        }
    }

    IEnumerator SetShow()
    {
        yield return new WaitForSeconds(delayTime);
        // UnShowIllust does nothing until this delay has passed.
        isShow = true;
    }
    public void UnShowIllust()
    {
        if (isShow == true)
        {
            transform.parent.gameObject.SetActive(false);

        }
    }

   
}
