/*
 * Shows a character preview built from a body image and a face image. SetAvatar derives sprite
 * names from the character number. Heroes up to PROJECT_HERO.ALL use a letter prefix and a body
 * index from the hero's stored clothing. Larger numbers use extra bodies with no face.
 * PrepareAvatar statically preloads the same body name, and SetSprite caches app data and the
 * scale both images take after native sizing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreviewActor : MonoBehaviour
{
    private DataManager.AppData m_appData;

    [SerializeField]
    public Image Body;
    [SerializeField]
    public Image Face;
    float scale;

    void Awake()
    {
        SetSprite();
    }

    void Start()
    {
        
    }

    void Update()
    {
    }

    public void SetAvatar(int a_num, int a_face = 1, bool isFaceEqual = true)
    {
        // A face number of 0 or less leaves the current images untouched.
        if (a_face <= 0)
        {
            return;
        }

        // Both images are cleared and made transparent first, so nothing stale shows if a load
        // fails or the object is inactive.
        Face.sprite = null;
        Body.sprite = null;

        Face.color = new Color(1, 1, 1, 0);
        Body.color = new Color(1, 1, 1, 0);

        if (m_appData == null)
        {
            SetSprite();
        }
        // The prefix is the lowercase letter counted from a: 0 gives a, 1 gives b.
        string strPrefix = ((char)(97 + a_num)).ToString();
        int nClothe = 0;

        ResManager.LoadSpriteItem bodyItem = null;
        if (a_num <= (int)PROJECT_HERO.ALL)
        {
            m_appData = DataManager.shared().appData;
            if (a_num > (int)PROJECT_HERO.NONAME && a_num <= (int)PROJECT_HERO.HEEJUN)
            {
                nClothe = m_appData.game.HeroInfos[a_num - 1].nHeroclothe;
            }

            // The body index subtracts 30000 plus 1000 per hero from the clothing number and adds
            // 1, floored at 1. For example, hero 2 with clothing 32002 loads b_body3, and clothing
            // 0 goes negative, so it loads b_body1.
            bodyItem = ResManager.shared().LoadSprite(strPrefix + "_body" + Mathf.Max(1, nClothe - 30000 - (a_num * 1000) +1), 1);
        }
        else
        {
            // Extras count from 1000, so character 1000 loads extra1.
            bodyItem = ResManager.shared().LoadSprite("extra" + (a_num - 1000 + 1), 1);
            Face.color = new Color(1, 1, 1, 0);
        }

        ResManager.LoadSpriteItem faceItem = null;
        if (a_num <= (int)PROJECT_HERO.ALL)
        {
            // A JAEON clothing value of exactly 3 loads faces with b4_ after the prefix.
            if (a_num == (int)PROJECT_HERO.JAEON && nClothe == 3)
            {
                faceItem = ResManager.shared().LoadSprite(strPrefix + "b4_" + a_face, 1);
            }
            else
            {
                faceItem = ResManager.shared().LoadSprite(strPrefix + a_face, 1);
            }

        }

        // Images are filled only while this object itself is active; otherwise both stay blank.
        if (this.gameObject.activeSelf)
        {
            if (bodyItem != null)
            {
                this.Body.color = new Color(1, 1, 1, 1);
                this.Body.sprite = bodyItem.sprite;
                this.Body.gameObject.transform.localPosition = new Vector2(bodyItem.rcPos.x, bodyItem.rcPos.y);
                this.Body.SetNativeSize();
                this.Body.gameObject.transform.localScale = new Vector3(scale, scale, scale);
            }
            else
            {
                this.Body.color = new Color(1, 1, 1, 0);

            }
            if (faceItem != null)
            {
                this.Face.color = new Color(1, 1, 1, 1);
                this.Face.sprite = faceItem.sprite;
                this.Face.gameObject.transform.localPosition = new Vector2(faceItem.rcPos.x, faceItem.rcPos.y);
                this.Face.SetNativeSize();
                this.Face.gameObject.transform.localScale = new Vector3(scale, scale, scale);
            }
            else
            {
                this.Face.color = new Color(1, 1, 1, 0);
            }
        }
    }

    public static void PrepareAvatar(int a_num, int a_face, int a_nUseLine)
    {
        // Negative numbers are ignored, and a_nUseLine passes to PrepareSprite unchanged.
        if (a_num < 0)
        {
            return;
        }

        DataManager.AppData appData = DataManager.shared().appData;
        string strPrefix = ((char)(97 + a_num)).ToString();
        if (a_num <= (int)PROJECT_HERO.ALL)
        {
            int nClothe = 0;
            if (a_num > (int)PROJECT_HERO.NONAME && a_num <= (int)PROJECT_HERO.HEEJUN)
            {
                nClothe = appData.game.HeroInfos[a_num - 1].nHeroclothe;
            }
            // The body SetAvatar loads for the hero's clothing.
            ResManager.shared().PrepareSprite(strPrefix + "_body" + Mathf.Max(1, nClothe - 30000 - (a_num * 1000) +1), null, null, 0, a_nUseLine);
        }
        else
        {
            ResManager.shared().PrepareSprite("extra" + (a_num - 1000 + 1), null, null, 0, a_nUseLine);
        }
    }

    private void SetSprite()
    {
        m_appData = DataManager.shared().appData;

        // scale must be set before SetAvatar scales the images. Awake sets it, and SetAvatar calls
        // this again only if app data was never cached.
        scale = m_appData.appValue.fSprRenScaleActor;
        Debug.Log("scale : " + scale);
    }
}
