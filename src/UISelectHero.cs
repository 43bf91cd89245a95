/*
 * Drives the hero selection screen together with a UIShop carousel. n_selectNum holds the 1-based
 * chosen hero; stepping left or right wraps it, updates the title and shifts the carousel by one
 * slot. Choosing goes through StarGame, which asks for confirmation, or, when isCash is set and
 * the hero is locked, offers a purchase. A confirmed or bought choice is written to the game data
 * by the parameterless SetHero, which pushes the lobby and pops this view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISelectHero : HView
{
	public static bool DEBUG_MODE = false;
    public static UISelectHero current;
    private DataManager.AppData m_appData = null;

    public SaveDataItem gameData;
    public Text TitleTxt;

    /// <summary>
    /// 1-based hero number; wraps within 1 to StandingSprites.Length.
    /// </summary>
    int n_selectNum = 1;
    public Image[] Standing;
    public Sprite[] StandingSprites;
    public Sprite[] StandingSprites_;
    public UIShop m_shopObject;

    HeroInfo heroInfo;
    public Image BG;
    public bool isCash = false;

    public Text AlertText;
    public GameObject AlertPopup;

    void Awake()
    {
        m_appData = DataManager.shared().appData;
        gameData = m_appData.game;
        current = this;

        InitCanvas();
        SetHero(1);
        BG.sprite = ResManager.shared().LoadSprite("character_bg", 1).sprite;

        // Fills both sprite arrays by the same index, so StandingSprites_ must be at least as long
        // as StandingSprites; hero i+1 loads character_no(i+1) and its _s variant.
        for (int i = 0; i < StandingSprites.Length; i++)
        {
            StandingSprites[i] = ResManager.shared().LoadSprite("character_no" + (i + 1), 1).sprite;
            StandingSprites_[i] = ResManager.shared().LoadSprite("character_no" + (i + 1) + "_s", 1).sprite;
        }

    }

    // Use this for initialization
    void Start()
    {
        // Steps the carousel once per frame until it reaches the saved hero: nHeroIndex 3 gives
        // two NextHero calls, leaving n_selectNum at 3.
        StartCoroutine(NextPage(m_appData.game.nHeroIndex-1));
    }
    void OnDestroy()
    {
        if (current == this)
            current = null;
    }
    public override bool OnBtnEscape()
    {
        OnBackBtn();
        return false;
    }

    // Update is called once per frame
    void Update()
    {
    }

    IEnumerator NextPage(int a_nPageCount)
    {
        for (int i = 0; i < a_nPageCount; i++)
        {
            NextHero();
            yield return null;
        }
    }
    public void OnBackBtn()
    {
        SuperView.current.PopView();
    }

    /// <summary>
    /// Only button 0 acts: it stops sounds, pops the game view, and pops this view one frame later.
    /// </summary>
    public void GoLobby(int a_btnIndex, object a_objArg)
    {
        if (a_btnIndex == 0)
        {
            SoundManager.current.StopEffect();
            SoundManager.current.StopVoice();
            SuperView.current.PopView(UIGame.current);

			HProcManager.RunNextFrameOnMainThread(PopView);
		}
    }

	public void PopView()
	{
		SuperView.current.PopView(this);
	}

    public void OnPlusBtn()
    {
        SuperView.current.PushBuyGoldPopup();
    }

    public void SelectHero()
    {
        // HeroInfos is 0-based, so hero 1 reads index 0.
        heroInfo = m_appData.game.HeroInfos[n_selectNum - 1];
        StarGame();

    }
    public void preHero()
    {
        // Going left from hero 1 wraps to the last hero; SetLeftPos then moves the carousel by one
        // item width.
        n_selectNum--;
        if (n_selectNum < 1)
        {
            n_selectNum = StandingSprites.Length;
        }
        SetHero(n_selectNum);
        m_shopObject.SetLeftPos();
    }
    public void NextHero()
    {
        n_selectNum++;
        if (n_selectNum > StandingSprites.Length)
        {
            n_selectNum = 1;
        }
        SetHero(n_selectNum);
        m_shopObject.SetRightPos();
    }


    public void SetHero(int a_num)
    {
        n_selectNum = a_num;
        TitleTxt.text = Language.GetString("HERO_" + n_selectNum + "_NAME");
    }

    public void StarGame()
    {
        // With isCash set, choosing the current hero just closes. A hero is available when its
        // happy ending is owned, or item 21006, 21000 plus the hero number or 41000 plus the hero
        // number is owned; any other hero opens the purchase popup.
        if (isCash)
        {
            if (m_appData.game.nHeroIndex == n_selectNum)
            {
                OnBackBtn();
            }
            else if (m_appData.user.HasHappyEnding(n_selectNum) || m_appData.user.HasItem(21006) || m_appData.user.HasItem(21000 + n_selectNum) || m_appData.user.HasItem(41000 + n_selectNum))
            {
                SuperView.current.PushPopupAlert(Language.GetString("HERO_" + n_selectNum + "_NAME") + "을(를)" + " 선택하시겠습니까?", OnSelectHeroResult, Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"), null);
            }
            else
            {
                ShowalerPopup();
            }
        }
        else
        {
            SuperView.current.PushPopupAlert(Language.GetString("HERO_" + n_selectNum + "_NAME") + "을(를)" + " 선택하시겠습니까?", OnSelectHeroResult, Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"), null);
        }
    }

    void OnSelectHeroResult(int a_nButtonIndex, object a_objArg)
    {
        if (a_nButtonIndex == 0)
        {
            SetHero();
        }
    }

    private void ShowalerPopup()
    {
        AlertPopup.SetActive(true);
        AlertText.text = Language.GetString("HERO_" + n_selectNum + "_NAME") + "(으)로\n" + "내 별을 변경하시겠습니까?";
    }

    public void UnShowalerPopup()
    {
        AlertPopup.SetActive(false);
    }
    public void OnBuyPopupResult()
    {
        // Buys item 41000 plus the hero number, e.g. 41003 for hero 3, and hides the popup at once
        // without waiting for the reply.
        AppManager.current.BuyItem(41000 + n_selectNum, OnBuyItemResponse, true, false);
        UnShowalerPopup();
    }
    void OnBuyItemResponse(int a_nRcode, string a_strData)
    {
        // A duplicate-item code is handled like success, so a hero that is already owned is still
        // applied.
        if (a_nRcode == (int)ServerData.RESULT_CODE.RC_SUCCESS || a_nRcode == (int)ServerData.RESULT_CODE.RC_ITEM_DUPed)
        {
            SuperView.current.PushPopupAlert(Language.GetString("CHANGE_HERO_SUCCESS"), null, "확인", string.Empty, null);
            SetHero();
        }
    }

    /// <summary>
    /// Clears replay, stores the hero and marks the selection done before saving, then pushes the
    /// lobby before popping this view; heroInfo is set only by SelectHero.
    /// </summary>
    void SetHero()
    {
        m_appData.game.isReplay = false;
        m_appData.game.nHeroIndex = n_selectNum;
        m_appData.game.bHeroSelected = true;

        m_appData.game.SaveData();
        Debug.Log("heroInfo.nScene : " + heroInfo.nScene);
        SuperView.current.PushLobbyView();
		SuperView.current.PopView(this);
	}
}
