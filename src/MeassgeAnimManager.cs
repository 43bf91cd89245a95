using UnityEngine;
using UnityEngine.UI;

public class MeassgeAnimManager : MonoBehaviour
{
    public Image MsgImage;
    public Sprite[] MsgImages;
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    /// <summary>
    /// Only 1 selects the first sprite; every other value selects the second.
    /// </summary>
    public void SetImage(int a_num)
    {
        if (a_num == 1)
            MsgImage.sprite = MsgImages[0];
        else
            MsgImage.sprite = MsgImages[1];
    }
}
