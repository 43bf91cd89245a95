/*
 * Runs the lobby screen. Awake caches the shared app data, keeps the hero index at 1 or above,
 * registers this instance as current and loads the background sprites. Start either shows the
 * attendance and mission popups, or shows at most one of the package popup, the FAD popup or an ad
 * from AdManager. UpdateView reads the persisted flags again and redraws the banner offset,
 * folder, dress shop rows, profile images and badges; each toggle calls it, and it also runs one
 * frame after the view becomes visible. Every ten seconds Update changes the hero's bubble text
 * and avatar expression. OnStart sends the hero's current scene number to a thread, ranking,
 * backstage, ending or game view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class UILobby : HView
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, but only while it still points at this instance, so
    /// destroying an older lobby never unregisters a newer one.
    /// </summary>
    public static UILobby current = null;
    public static bool DEBUG_MODE = false;

    private DataManager.AppData m_appData;

    // Side Notification & Admob Dummy Size
	public RectTransform TransBannerShift = null;

    public GameObject SideMenuCloseArea;
    public GameObject SideMenuNew;

    public GameObject ShopObject;

    int n_itemIndex;
    int n_maxItem = 3;


    ItemShopItem currentItem;
    ItemShopItem[] items;
    ItemShopItem selectItem;

    public GameObject BalloonOpened;
    public GameObject BalloonClosed;

    public GameObject SideMenu;

    public Image[] Profile;
    public Sprite[] ProfileImgs;

    public Text BaloonText;
    public Text UserMessage;

    /// <summary>
    /// Index into the text half of the split bubble message list; the matching expression number
    /// sits at this index plus half the list length.
    /// </summary>
    int m_nBubbleMessageIndex;

    private void Awake()
    {	
        // UpdateView fetches this reference again before it rebuilds the shop and badges.
        this.m_appData = DataManager.shared().appData;

        // Hero indices are 1-based everywhere below, and arrays are read at nHeroIndex - 1, so a
        // stored 0 is raised to 1 here.
        if (this.m_appData.game.nHeroIndex < 1)
        {
            this.m_appData.game.nHeroIndex = 1;
        }

        items = ResManager.shared().DressShopItems;
        
        current = this;
        
        InitCanvas();

        // assetbundleImages needs at least four slots assigned; slots 0 to 3 get the menu
        // background, the backstage popup art and two help pages, in that order.
        BG.sprite = ResManager.shared().LoadSprite("bg39", 1).sprite;
        assetbundleImages[0].sprite = ResManager.shared().LoadSprite("menu_bg", 1).sprite;
        assetbundleImages[1].sprite = ResManager.shared().LoadSprite("backstage1_popup", 1).sprite;
        assetbundleImages[2].sprite = ResManager.shared().LoadSprite("help_01", 1).sprite;
        assetbundleImages[3].sprite = ResManager.shared().LoadSprite("help_02", 1).sprite;

        // The first bubble text and avatar pose are set right away, not after the first ten-second
        // interval.
        OnUpdateBubbleMessage();

        // The Animator stays off so the menu keeps its scene position, and that X is stored as the
        // closed position that OnBtnEscape compares against.
        this.SideMenu.GetComponent<Animator>().enabled = false;
        m_fSideMenuOriginPosX = this.SideMenu.transform.localPosition.x;

    }
    /// <summary>
    /// Seconds between automatic bubble changes; m_fBubbleChangeTimeCur adds frame time and returns
    /// to 0 on each change and in RefreshAvatar.
    /// </summary>
    float m_fBubbleChangeInterval =  10.0f;
    float m_fBubbleChangeTimeCur = 0.0f;
    void Update()
    {
        m_fBubbleChangeTimeCur += Time.deltaTime;
        // At 60 frames per second deltaTime is about 0.0167, so this fires after roughly 600
        // frames; any time past 10 seconds is dropped because the counter resets to 0.
        if (m_fBubbleChangeTimeCur >= m_fBubbleChangeInterval)
        {
            m_fBubbleChangeTimeCur = 0.0f;
            OnUpdateBubbleMessage();
        }
    }

    public TopViewManager topbarManager;

    public GameObject GiftChekIcon;
    public Text GiftNum;

    /// <summary>
    /// Resource number of the dress whose purchase is pending; OnBuyPopupResult sets it and
    /// OnBuyItemResponse sets it back to 0.
    /// </summary>
    int m_nBuyingItemResNo = 0;

    int m_nTmpIndex;
    List<AppValues.EventItem> m_ltMissionItems;
    public GameObject MissionIcon;

    private void Start()
    {
        this.SetLocalrize();

        // UpdateView compares this copy with m_nBeforeSelHeroNo, so the newsfeed scene check runs
        // once for each change.
        m_nSelectedCharaNum = this.m_appData.game.nHeroIndex;

        UpdateView();

        // Pending attendance entries come first. The mission and attendance popups are pushed, the
        // list is handed to the attendance popup, then the list is emptied and saved so it shows
        // only once.
        if (m_appData.user.Attlist.Count > 0)
        {
            SuperView.current.PushMissionPopup();
            SuperView.current.PushAttPopup();
            // The lookup needs the popup pushed on the line above to already exist under its clone
            // name.
            GameObject.Find("UIPopupAttendance(Clone)").SendMessage("SetList", m_appData.user.Attlist);
            DataManager.SetInt("DAILYMISSON_NOW", 0);            
            m_appData.user.Attlist = new List<AttendanceItem>();
            m_appData.user.SaveData();
            GiftChekIcon.SetActive(true);
        }
        else
        {
            bool isPopupPushed = false;
            // Today as an eight-digit year-month-day string. PACKAGE_FAD_DATE is written only when
            // the package popup is shown, so it shows at most once per day.
            String now = System.DateTime.Now.ToString("yyyyMMdd");
            if (DataManager.GetString("PACKAGE_FAD_DATE", string.Empty).CompareTo(now) != 0)
            {
                // Random.Range(0, 2) returns 0 or 1, so on a day when the popup hasn't shown yet
                // it has a 50% chance.
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    bool isPlaying = false;
                    // The popup is held back while an ending popup or game view instance exists,
                    // and the date is then left unchanged.
                    if (UIPopupEnding.current != null) isPlaying = true;
                    if (UIGame.current != null) isPlaying = true;
                    if (!isPlaying)
                    {
                        SuperView.current.PushPackageFadPopup(0); 
                        DataManager.SetString("PACKAGE_FAD_DATE", now);
                        isPopupPushed = true;
                    }
                }
            }

            // The FAD flow runs only when no popup was pushed yet, the feature is on in the app
            // values, and there is an internet connection.
            if (!isPopupPushed && m_appData.appValue.bUseFad && HUtil.IsConnectedInternet())
            {
                // On the first run the time is only recorded; FAD_OFF is reset on a later day.
                if (DataManager.GetString("FAD_TIME", string.Empty) == string.Empty)
                {
                    DataManager.SetString("FAD_TIME", System.DateTime.Now.ToString());
                }
                else
                {
                    // FAD_TIME holds DateTime.Now as text; FAD_OFF is cleared once its day has
                    // passed, and the time moves on to today.
                    if (System.DateTime.Parse(DataManager.GetString("FAD_TIME", string.Empty)).Date != System.DateTime.Now.Date)
                    {
                        DataManager.SetBool("FAD_OFF", false);
                        DataManager.SetString("FAD_TIME", System.DateTime.Now.ToString());
                    }
                }
                Debug.Log(DataManager.GetBool("FAD_OFF", false));
                // The popup needs FAD_OFF false and FAD_ON true. FAD_ON is then set to false, so
                // each time it is set the popup shows once.
                if (!DataManager.GetBool("FAD_OFF", false))
                {
                    if (DataManager.GetBool("FAD_ON", false))
                    {
                        isPopupPushed = true;
                        SuperView.current.PushFADPopup();
                        DataManager.SetBool("FAD_ON", false);
                    }
                }
            }

            // When this branch pushed no popup, AdManager.ShowFad is called as the fallback.
            if (!isPopupPushed)
            {
                AdManager.current.ShowFad();
            }
        }

		SoundManager.current.PlayMainBGM();
        SetChara();
        
        
    }

    /// <summary>
    /// Only clears the static reference when it still names this object.
    /// </summary>
    void OnDestroy()
    {
        if (UILobby.current == this)
            UILobby.current = null;
    }

    public override void OnViewVisible()
	{
		// Runs each time the lobby is shown again: it checks the purchase inventory, restarts the
		// main music and stops voice and effect sounds.
		NativeManager.CallCheckIabInventory();
		SoundManager.current.PlayMainBGM ();
        SoundManager.current.StopVoice();
        SoundManager.current.StopEffect();

        // UpdateView and the bubble refresh run one frame later through HProcManager, not inside
        // this call.
        HProcManager.RunNextFrameOnMainThread(OnProcViewVisible, "none", 1);
        this.SideMenu.GetComponent<Animator>().enabled = false;
    }

    void OnProcViewVisible()
    {
        this.UpdateView();
        this.OnUpdateBubbleMessage();
    }

    /// <summary>
    /// Returns true only when nothing handled the key. Open popups are closed one per press in a
    /// fixed order: notice, ending, backstage, hint.
    /// </summary>
    public override bool OnBtnEscape()
    {
        if (this.NoticePopup.activeSelf)
        {
            this.NoticePopup.SetActive(false);
            return false;
        }
        else if (this.EndingPopup.activeSelf)
        {
            this.EndingPopup.SetActive(false);
            return false;
        }
        else if (this.BackstagePopup.activeSelf)
        {
            this.BackstagePopup.SetActive(false);
            return false;
        }
        else if (this.HintPopup.activeSelf)
        {
            this.HintPopup.SetActive(false);
            return false;
        }
        

        // Exact float comparisons: the menu at its closed X lets the escape through, fully open at
        // 0 closes it, and any position between them, such as mid-animation, swallows the key.
        if (SideMenu.transform.localPosition.x == m_fSideMenuOriginPosX)
        {
            return true;
        }
        else if (SideMenu.transform.localPosition.x == 0)
        {
            UnShowLobbyMenu();
            return false;
        }

        
        return false;
    }

    /// <summary>
    /// Starts at -1 so the first UpdateView always runs CheckSceneNewsfeed.
    /// </summary>
    int m_nBeforeSelHeroNo = -1;
    public void UpdateView()
    {
        if (!this.m_appData.user.bBannerOff)
        {
            // With banners on, the view shifts up by the banner height string from the app values,
            // parsed with a default of 0; for example "100" gives y = 100.
            this.TransBannerShift.localPosition = new Vector3(0, HString.ToAtof(this.m_appData.appValue.strAdmobBannerHeight, 0.0f), 0.0f);
        }
        else
        {
            this.TransBannerShift.localPosition = new Vector3(0, 0, 0.0f);
        }

        if (m_appData.game.nHeroIndex < 1)
        {
            m_nSelectedCharaNum = 0;
        }

        // m_bBalloonOpened starts true, so the open balloon shows until the close button is
        // pressed.
        BalloonOpened.SetActive(m_bBalloonOpened);
        BalloonClosed.SetActive(!m_bBalloonOpened);
        
        // The persisted SHOW_LOBBY_FOLDER flag chooses between ObjFolder[0] (folded) and
        // ObjFolder[1] (opened); both entries must be assigned.
        bool IsOpenFolded = DataManager.GetBool("SHOW_LOBBY_FOLDER", false);
        if (IsOpenFolded)
        {
            ObjFolder[0].SetActive(false);
            ObjFolder[1].SetActive(true);
        }
        else
        {
            ObjFolder[0].SetActive(true);
            ObjFolder[1].SetActive(false);
        }

        topbarManager.RepreshGold();

        m_appData = DataManager.shared().appData;

        
        SetItem();
        SetChara();
        UpdateGiftIcon();
        UpdateMissionIcon();

        NewsfeedNew.SetActive(AppManager.current.IsNewFeedExist());
        SideMenuNew.SetActive(AppManager.current.IsNewFeedExist());

        // Fires only when the selected hero number differs from the one seen on the previous call.
        if (m_nBeforeSelHeroNo != m_nSelectedCharaNum)
        {
            m_nBeforeSelHeroNo = m_nSelectedCharaNum;
            AppManager.current.CheckSceneNewsfeed();
        }
    }

    void OnUpdateBubbleMessage()
    {
        // Love point bands pick the message set: below 30 gives 1, 30–59 gives 2, 60–79 gives 3,
        // 80 and above gives 4. For example, 65 gives mode 3.
        int mode = 1;
        if (this.m_appData.game.GetLovePoint(this.m_appData.game.nHeroIndex, true) < 30)
        {
            mode = 1;
        }
        else if (this.m_appData.game.GetLovePoint(this.m_appData.game.nHeroIndex, true) < 60)
        {
            mode = 2;
        }
        else if (this.m_appData.game.GetLovePoint(this.m_appData.game.nHeroIndex, true) < 80)
        {
            mode = 3;
        }
        else
        {
            mode = 4;
        }
        // The key is built from the hero index and mode; for example, hero 2 with mode 3 reads
        // HERO2_LOBBY_MESSAGE_3. The '/'-split parts hold the texts first, then the same number of
        // expression ids.
        String[] messageStrings = Language.GetString("HERO" + this.m_appData.game.nHeroIndex + "_LOBBY_MESSAGE_" + mode).Split('/');
        // The upper bound of Random.Range for ints is exclusive, so the index stays inside the text
        // half; an odd-length list leaves its middle element out of the picked texts, and the
        // expression is read at that index + Length / 2.
        m_nBubbleMessageIndex = UnityEngine.Random.Range(0, messageStrings.Length / 2);
        this.BaloonText.text = messageStrings[m_nBubbleMessageIndex];

        // For a six-part list, half is 3 and the index is 0–2. Index 1 shows part 1 as text and
        // parses part 4 as the expression id, so the second half must hold integers or int.Parse
        // throws.
        StandingObj.GetComponent<PreviewActor>().SetAvatar(this.m_appData.game.nHeroIndex, int.Parse(messageStrings[m_nBubbleMessageIndex + (messageStrings.Length / 2)]), true);
    }

    /// <summary>
    /// Resets the timer so the next automatic change is a full interval after this manual refresh.
    /// </summary>
    public void RefreshAvatar()
    {
        this.OnUpdateBubbleMessage();
        this.m_fBubbleChangeTimeCur = 0.0f;
    }

    /// <summary>
    /// The flag is persisted first, because UpdateView reads it back from DataManager.
    /// </summary>
    public void OnBtnShowFolder()
    {
        DataManager.SetBool("SHOW_LOBBY_FOLDER", true);
        this.UpdateView();
    }

    public void OnBtnHideFolder()
    {
        DataManager.SetBool("SHOW_LOBBY_FOLDER", false);
        this.UpdateView();
    }

    public void BuyDeress(int a_num)
    {
        // The resource number goes in as the alert argument and comes back to OnBuyPopupResult as
        // a_objArg.
        SuperView.current.PushPopupAlert(Language.GetString("BUY_CONFIRM_MESSAGE"), OnBuyPopupResult, Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"), a_num);
    }
    
    private void OnBuyPopupResult(int a_nButtonIndex, object a_objArg)
    {
        // Button index 0 is the confirm button here; the argument is unboxed back to the int given
        // by BuyDeress.
        if (a_nButtonIndex == 0)
        {
            int num = (int)a_objArg;

            m_nBuyingItemResNo = num;

            // A linear scan in which the last entry with a matching resource number wins;
            // OnBuyItemResponse equips the result.
            for (int i = 0; i < ResManager.shared().DressShopItems.Length; ++i)
            {
                if (ResManager.shared().DressShopItems[i].nResNo == m_nBuyingItemResNo)
                {
                    selectItem = ResManager.shared().DressShopItems[i];
                }
            }

            // BuyItem reports back through OnBuyItemResponse with a result code and data string.
            AppManager.current.BuyItem(m_nBuyingItemResNo, OnBuyItemResponse, false, false);
        }
    }

    void OnBuyItemResponse(int a_nRcode, string a_strData)
    {

        // Codes 1 and 102 both lead to equipping the dress and the share popup; for any other code
        // only the pending number is cleared.
        if (a_nRcode == 1 || a_nRcode == 102)
        {
            UseDress(selectItem.nResNo);
            SuperView.current.PushShareEventItemPopup(m_nBuyingItemResNo);            
        }

        m_nBuyingItemResNo = 0;
    }
 
    public void UseDress(int a_nResNo)
    {		
        // A resource number ending in 0 is the default outfit and is stored as 0; for example,
        // 32000 stores 0, while 32001 is looked up in the shop list.
        if (a_nResNo % 10 == 0)
        {
            this.m_appData.game.HeroInfos[this.m_appData.game.nHeroIndex - 1].nHeroclothe = 0;
        }
        else
        {
            for (int i = 0; i < ResManager.shared().DressShopItems.Length; i++)
            {
                if (ResManager.shared().DressShopItems[i].nResNo == a_nResNo)
                {
                    currentItem = ResManager.shared().DressShopItems[i];
                }
            }
            // currentItem is a field kept from earlier calls, so when a_nResNo is not found the
            // previous match is equipped again instead of nothing.
            if (currentItem != null)
                this.m_appData.game.HeroInfos[this.m_appData.game.nHeroIndex - 1].nHeroclothe = currentItem.nResNo;
        }

        // After the change the pending selection is cleared, the shop rows are redrawn, the effect
        // plays and the game data is saved. The bubble and avatar then refresh, but the timer is
        // not reset.
        selectItem = null;

        SetItem();

        SoundManager.current.PlayDressEffect();
        m_appData.game.SaveData(false);


        OnUpdateBubbleMessage();
    }


    public GameObject[] ShopItems;
    public Sprite[] ShopItemSprites;
    public Sprite[] ShopButtonSprites;

    public void SetItem()
    {
        for (int i = 0; i < ShopItems.Length; ++i)
        {
            // Sprites are grouped per hero in blocks of ShopItems.Length; with 3 slots, hero 2
            // slot 1 reads sprite 3 * 1 + 1 = 4.
            ShopItems[i].GetComponent<Image>().sprite = this.ShopItemSprites[ShopItems.Length * (this.m_appData.game.nHeroIndex - 1) + i];
            // The key for hero 2 slot 1 is 30000 + 2000 + 1 = 32001. Because it is declared inside
            // the loop, each button's listener captures its own key.
            int itemKey = 30000 + this.m_appData.game.nHeroIndex * 1000 + i;
            ItemShopItem tempItem = null;
            for (int j = 0; j < ResManager.shared().DressShopItems.Length; j++)
            {
                if (ResManager.shared().DressShopItems[j].nResNo == itemKey)
                {
                    tempItem = ResManager.shared().DressShopItems[j];
                }
            }

            // Slot 0 always counts as owned. Owned rows hide Buy, and their Set button is disabled
            // while that dress is worn (slot 0 when clothe is 0). Listeners are cleared before
            // being added, so repeated SetItem calls don't stack handlers.
            if (DataManager.shared().appData.user.HasItem(itemKey) || i == 0)
            {
                (ShopItems[i].transform.Find("Buy")).gameObject.SetActive(false);

                if (this.m_appData.game.HeroInfos[this.m_appData.game.nHeroIndex - 1].nHeroclothe == itemKey || (i == 0 && this.m_appData.game.HeroInfos[this.m_appData.game.nHeroIndex - 1].nHeroclothe == 0))
                {
                    (ShopItems[i].transform.Find("Set").GetComponent<UnityEngine.UI.Button>()).image.sprite = this.ShopButtonSprites[0];
                    (ShopItems[i].transform.Find("Set").GetComponent<UnityEngine.UI.Button>()).interactable = false;
                }
                else
                {
                    (ShopItems[i].transform.Find("Set").GetComponent<UnityEngine.UI.Button>()).image.sprite = this.ShopButtonSprites[1];
                    (ShopItems[i].transform.Find("Set").GetComponent<UnityEngine.UI.Button>()).interactable = true;

                    (ShopItems[i].transform.Find("Set").GetComponent<UnityEngine.UI.Button>()).onClick.RemoveAllListeners();
                    (ShopItems[i].transform.Find("Set").GetComponent<UnityEngine.UI.Button>()).onClick.AddListener(() => {
                        UseDress(itemKey);
                    });
                }
            }
            else
            {
                (ShopItems[i].transform.Find("Buy")).gameObject.SetActive(true);

                if (tempItem != null)
                {
                    (ShopItems[i].transform.Find("Buy")).GetComponentInChildren<UnityEngine.UI.Text>().text = tempItem.nPrice.ToString();
                }

                // Items priced below 1 are not sold directly; their Buy button gets a fixed label
                // and opens the gacha view, while other prices go through BuyDeress.
                if (tempItem.nPrice < 1)
                {
                    (ShopItems[i].transform.Find("Buy")).GetComponentInChildren<UnityEngine.UI.Text>().text = "뽑기";

                    (ShopItems[i].transform.Find("Buy")).GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
                    (ShopItems[i].transform.Find("Buy")).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
                        OnGachaBtn();
                    });
                }
                else
                {
                    (ShopItems[i].transform.Find("Buy")).GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
                    (ShopItems[i].transform.Find("Buy")).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
                        BuyDeress(itemKey);
                    });
                }
            }
        }
    }
    
	/// <summary>
	/// Routing by scene: 2 and 19 skip and open the thread view, 6, 10 and 15 open ranking views 1,
	/// 2 and 3, 11 and 16 open the backstage popup, 21 opens the thread view without skipping, and
	/// everything else opens the game view.
	/// </summary>
	public void OnStart()
	{
        // A hero whose scene has passed the last scene in its info, for example scene 25 with a
        // last scene of 24, gets the reset confirmation instead.
        if (this.m_appData.game.nHeroIndex != 0 && this.m_appData.game.HeroInfos[this.m_appData.game.nHeroIndex - 1].nScene > this.m_appData.resManager.HeroInfoItems[this.m_appData.game.nHeroIndex - 1].nLastScene)
        {
            SuperView.current.PushPopupAlert(Language.GetString("START_POPUP_MESSAGE"), ResetStart, Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"), null);
        }
        else
        {
            m_appData.game.isReplay = false;
            int nSceneNo = m_appData.game.HeroInfos[m_appData.game.nHeroIndex - 1].nScene;
            if (nSceneNo == 2)
            {
                SkipScene();
                SuperView.current.PushThreadView(-1);
            }
            else if (nSceneNo == 6)
            {
                SkipScene();
                SuperView.current.PushRankingView(1);
            }
            else if (nSceneNo == 10)
            {
                // For scene 10 the ranking view is pushed before SkipScene advances the scene; for
                // 6 and 15 the skip comes first.
                SuperView.current.PushRankingView(2);
                SkipScene();
            }
            else if (nSceneNo == 11)
            {
                ShowBackstagePopup();
            }
            else if (nSceneNo == 15)
            {
                SkipScene();
                SuperView.current.PushRankingView(3);
            }
            else if (nSceneNo == 16)
            {
                ShowBackstagePopup();
            }
            else if (nSceneNo == 19)
            {
                SkipScene();
                SuperView.current.PushThreadView(-1);
            }
            else if (nSceneNo == 20 && (m_appData.game.HeroInfos[m_appData.game.nHeroIndex - 1].nLine < 2)) // Ending 
            {
                // Only while nLine is below 2; with nLine 2 or more, scene 20 falls through to the
                // game view.
                ShowEndingPopup();
            }
            else if (nSceneNo == 21)
            {
                SuperView.current.PushThreadView(-1);
            }
            else
            {
                ShowGameView();
            }
        }
	}

    void ResetStart(int a_btnIndex, object a_objArg)
    {
        // On OK the hero's info is reset and its feed tweet and like keys and fourth-rank flag are
        // cleared. The data is then saved and an alert with no callback confirms it.
        if (a_btnIndex == UIPopupAlert.BUTTON_OK)
        {
            this.m_appData.game.HeroInfos[this.m_appData.game.nHeroIndex - 1].Reset(this.m_appData.game.nHeroIndex);

            m_appData.game.SetKeyValueIncludeKeyword("FEED_TWEET_COUNT_" + m_appData.game.nHeroIndex + "_", string.Empty, false);
            m_appData.game.SetKeyValueIncludeKeyword("FEED_LIKE_COUNT_" + m_appData.game.nHeroIndex + "_", string.Empty, false);
            m_appData.game.SetBool("4TH_RANK_OPENED_" + m_appData.game.nHeroIndex, false, true);            
            m_appData.game.SaveData(true);

            SuperView.current.PushPopupAlert(Language.GetString("RESET_POPUP_MESSAGE"), null, "확인", string.Empty, null);
        }
    }

    void PushGameView()
    {
        SuperView.current.PushGameView(null);
    }

    public void ShowCallView()
    {
        
    }

    public void ShowLovePointView()
    {
        SuperView.current.PushLovePointView();
    }

    public void ShowDiceView()
    {
        // Each call creates a new GameObject with a UIDice component and pushes it as a popup.
        SuperView.current.PushPopup(new GameObject("UIDice").AddComponent<UIDice>());
    }

    public void ShowMissionPopup()
    {
        SuperView.current.PushMissionPopup();
    }

    public void ShowGiftPopup()
    {
        SuperView.current.PushGiftPopup();
    }

    public void ShowPackageAdPopup()
    {
        SuperView.current.PushPackagePopup(0);
    }

    public void ChangeTip()
    {
    }

    public GameObject HintPopup;
    public Sprite[] HintIcons;

    public void OnTipBtn()
    {
        HintPopup.SetActive(true);
        // The listener is removed before being added, so opening the hint popup again doesn't
        // register SetHintIcon twice.
        HintPopup.GetComponentInChildren<ScrollRect>().onValueChanged.RemoveAllListeners();
        HintPopup.GetComponentInChildren<ScrollRect>().onValueChanged.AddListener(SetHintIcon);
    }

    public void OnGoldBtn()
    {
        SuperView.current.PushBuyGoldPopup();
    }

    public void OnMsgBtn()
    {
        SuperView.current.PushBuyGoldPopup();
    }

    public void OnCardEventBtn()
    {
    }

    public void OnBackBtn()
    {
        // Unused assets are unloaded and the ResManager cache cleared before this view is popped.
        Resources.UnloadUnusedAssets();
        ResManager.shared().ClearCache(false);
        SuperView.current.PopView(this, true);
    }
    
    public void OnCloseBalloonBtn()
    {
        m_bBalloonOpened = false;
        UpdateView();
    }

    public void OnOpenBalloonBtn()
    {
        m_bBalloonOpened = true;
        UpdateView();
    }

    private void SetLocalrize()
    {

    }

    public void OnBtnEvent()
    {

    }

    public void OnGachaBtn()
    {
        SuperView.current.PushGachaView();
    }

    public void OnDateBtn()
    {
        SuperView.current.PushDateView();
    }

    public void OnHeroBtn()
    {
        SuperView.current.PushHeroView(0);
    }

    public void UpdateGiftIcon()
    {
        // The badge shows only for a count above 0, but the number text is always updated.
        GiftChekIcon.SetActive(m_appData.user.nUserGiftCount > 0);
        GiftNum.text = m_appData.user.nUserGiftCount.ToString();
    }

    /// <summary>
    /// Counts missions whose progress has reached maxcnt and whose reward is not yet recorded; for
    /// example, a count of 3 with maxcnt 3 and no event counts as 1.
    /// </summary>
    public void UpdateMissionIcon()
    {
        int missonNum = 0;

        m_ltMissionItems = m_appData.appValue.GetMissionItems();
        for (int i = 0; i < m_ltMissionItems.Count; ++i)
        {
            AppValues.EventItem item = m_ltMissionItems[i];

            int curCount = m_appData.user.GetMissionCount(item.nEventNo);
            // A missing maxcnt parses to 0, so such a mission counts once it is unclaimed.
            int maxCount = HString.ToAtoi(item.GetParamXmlData("maxcnt"), 0);

            if (curCount >= maxCount)
            {
                if (!m_appData.user.HasEvent(item.nEventNo))
                    missonNum++;
            }
        }
        
        if (missonNum > 0)
        {
            MissionIcon.SetActive(true);
            MissionIcon.GetComponentInChildren<Text>().text = missonNum.ToString();
        }
        else
        {
            MissionIcon.SetActive(false);
        }
    }

    bool isShop = false;
    public void ShowShop()
    {
        // isShop true means the shop has been moved down to y = -421; each call toggles between
        // that and y = 0.
        if (isShop == true)
        {
            isShop = false;
            ShopObject.transform.localPosition = new Vector2(0f, 0f);
        }
        else
        {
            isShop = true;
            ShopObject.transform.localPosition = new Vector2(0f, -421f);
        }
    }

    public void ShowLobbyMenu()
    {
        // The Animator is turned on only for these clips; Awake and OnViewVisible turn it off
        // again.
        SideMenuCloseArea.SetActive(true);
        this.SideMenu.GetComponent<Animator>().enabled = true;
        this.SideMenu.GetComponent<Animator>().Play("LobbyMenuAnim");
    }

    public void UnShowLobbyMenu()
    {
        SideMenuCloseArea.SetActive(false);
        this.SideMenu.GetComponent<Animator>().Play("LobbyMenuAnim_");
        this.SideMenu.GetComponent<Animator>().enabled = true;
    }


    /// <summary>
    /// Awake overwrites this default with the menu's starting X.
    /// </summary>
    float m_fSideMenuOriginPosX = 410.0f;



    int m_nSelectedCharaNum;
    
	public void ChangeChara()
    {
        SuperView.current.PushSelectHeroView(true);
    }

	public void ShowcouponPopup()
    {
        Application.OpenURL("http://www.coupon-site.example");
    }

    public void ShowNewsfeed()
    {
        SuperView.current.PushNewsView();
    }

    public void ShowOption()
    {
        SuperView.current.PushOptionPopup();
    }

    public GameObject FADPopup;
    private GameObject fasPopup;
    public Image BG;

    private bool m_isShop = false;

    void SetChara()
    {
        // Profile
        Profile[0].sprite = ProfileImgs[this.m_appData.game.nHeroIndex - 1];
        // SideBar
        Profile[1].sprite = ProfileImgs[this.m_appData.game.nHeroIndex - 1 + DataManager.HERO_COUNT];

        return;
    }
    public GameObject StandingObj;
    public GameObject DateBtn;
    public GameObject StartBtn;
    public GameObject[] ObjFolder;

    public GameObject NewsfeedNew;

    public Image[] assetbundleImages;


    #region Ending
    public GameObject EndingPopup;
    public GameObject BackstagePopup;
    public Sprite[] EndingPopupSprites;
    public Sprite[] BackstageSprites;
    public GameObject NoticePopup;
    private void ShowEndingPopup()
    {
        EndingPopup.SetActive(true);
        // The thumbnail comes from slot nHeroIndex - 1, and slots 4 and 5 hold the ending text
        // images.
        EndingPopup.transform.Find("Sumnail").GetComponent<Image>().sprite = EndingPopupSprites[this.m_appData.game.nHeroIndex - 1];
        HeroInfoItem item = ResManager.shared().HeroInfoItems[this.m_appData.game.nHeroIndex - 1];
        // For example, a love point of 70 against a happy-end point of 80 shows text slot 4; 80 or
        // above shows slot 5.
        if (m_appData.game.GetLovePoint(this.m_appData.game.nHeroIndex, true) < item.nHappyEndPoint)
        {
            EndingPopup.transform.Find("TextImg").GetComponent<Image>().sprite = EndingPopupSprites[4];
        }
        else
        {
            EndingPopup.transform.Find("TextImg").GetComponent<Image>().sprite = EndingPopupSprites[5];
        }
    }
    public void UnShowEndingPopup()
    {
        EndingPopup.SetActive(false);
    }
    private void ShowBackstagePopup()
    {
        BackstagePopup.SetActive(true);
        // Scene 11 is the first backstage, which uses image 0 and thumbnail nHeroIndex + 1 (hero 1
        // gets 2). Other scenes use image 1 and thumbnail nHeroIndex + 5 (hero 1 gets 6).
        if (this.m_appData.game.HeroInfos[this.m_appData.game.nHeroIndex - 1].nScene == 11)
        {
            BackstagePopup.transform.Find("Image").GetComponent<Image>().sprite = BackstageSprites[0];
            BackstagePopup.transform.Find("Sumnail").GetComponent<Image>().sprite = BackstageSprites[this.m_appData.game.nHeroIndex + 1];
            BackstagePopup.transform.Find("Title").GetComponent<Text>().text = Language.GetString("HERO_"+this.m_appData.game.nHeroIndex+"_NAME")+ "의 1차 생방송 BACK STAGE";
            BackstagePopup.transform.Find("Discrit").GetComponent<Text>().text = "생방송 무대를 꾸미기 위해 '슈트의상' 준비가 필요합니다";
        }
        else
        {
            BackstagePopup.transform.Find("Image").GetComponent<Image>().sprite = BackstageSprites[1];
            BackstagePopup.transform.Find("Sumnail").GetComponent<Image>().sprite = BackstageSprites[this.m_appData.game.nHeroIndex + 5];
            BackstagePopup.transform.Find("Title").GetComponent<Text>().text = Language.GetString("HERO_" + this.m_appData.game.nHeroIndex + "_NAME") + "의 2차 생방송 BACK STAGE";
            BackstagePopup.transform.Find("Discrit").GetComponent<Text>().text = "생방송 무대를 꾸미기 위해 '캐주얼룩' 준비가 필요합니다";
        }
    }
    void UnShowBackstagePopup(int a_nButtonIndex, object a_objArg)
    {
        // Hides the backstage popup only when OK was pressed in the alert.
        if (a_nButtonIndex == UIPopupAlert.BUTTON_OK)
        {
            BackstagePopup.SetActive(false);
        }
    }
    public void SkipScene()
    {
        // The flag is keyed by hero and the scene before it is increased; for example, hero 1 at
        // scene 6 sets SKIP_SCENE_1_6, then the scene becomes 7 and is saved.
        DataManager.SetBool("SKIP_SCENE_" + this.m_appData.game.nHeroIndex + "_" + this.m_appData.game.HeroInfos[this.m_appData.game.nHeroIndex - 1].nScene, true);
        this.m_appData.game.HeroInfos[this.m_appData.game.nHeroIndex - 1].nScene += 1;
        this.m_appData.game.SaveData(false);
        BackstagePopup.SetActive(false);
        NoticePopup.SetActive(false);
    }
    public void CheckBackStage()
    {
        // Scene 11 needs item 31001 + (hero - 1) * 1000, which is 32001 for hero 2, the same key
        // SetItem gives slot 1. Other scenes need the slot 2 key, 31002 + ....
        if (this.m_appData.game.HeroInfos[this.m_appData.game.nHeroIndex - 1].nScene == 11)
        {
            if (DataManager.shared().appData.user.HasItem((31001 + (this.m_appData.game.nHeroIndex - 1) * 1000)))
            {
                ShowGameView();
                BackstagePopup.SetActive(false);
            }
            else
            {
                // Without the dress, an alert opens whose OK closes the backstage popup through
                // UnShowBackstagePopup.
                SuperView.current.PushPopupAlert("의상이 준비되지 않아\n1차 생방송 BACK STAGE를 \n볼 수 없습니다.\n의상을 준비해주세요.", UnShowBackstagePopup, Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"), null);
            }
        }
        else
        {
            if (DataManager.shared().appData.user.HasItem((31002 + (this.m_appData.game.nHeroIndex - 1) * 1000)))
            {
                ShowGameView();
                BackstagePopup.SetActive(false);
            }
            else
            {
                SuperView.current.PushPopupAlert("의상이 준비되지 않아\n2차 생방송 BACK STAGE를 \n볼 수 없습니다.\n의상을 준비해주세요.", UnShowBackstagePopup, Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"), null);
            }
        }
    }

    public void ShowNoticePopup()
    {
        NoticePopup.SetActive(true);
        // The same scene 11 test as ShowBackstagePopup chooses the first or second backstage
        // wording.
        if (this.m_appData.game.HeroInfos[this.m_appData.game.nHeroIndex - 1].nScene == 11)
        {
            NoticePopup.transform.Find("Text").GetComponent<Text>().text = "정말 1차 생방송 BACK STAGE를 포기하시겠습니까?";
        }
        else
        {
            NoticePopup.transform.Find("Text").GetComponent<Text>().text = "정말 2차 생방송 BACK STAGE를 포기하시겠습니까?";
        }
    }
    public void UnShowNoticePopup()
    {
        NoticePopup.SetActive(false);
    }
    public void HideBackstagePopup()
    {
        BackstagePopup.SetActive(false);
    }
    public void ShowGameView()
    {
        // An open ending popup is hidden before the game view is pushed.
        if (EndingPopup.activeSelf)
        {
            EndingPopup.SetActive(false);
        }
        SuperView.current.PushGameView(null);
    }

    public void UnShowHintPopup()
    {
        HintPopup.SetActive(false);
    }

    public void SetHintIcon(Vector2 a_vtPos)
    {
        // The ScrollRect reports a normalized position from 0 to 1; past the middle (x > 0.5) the
        // icons show in order 0, 1, otherwise swapped.
        if (a_vtPos.x > 0.5f)
        {
            HintPopup.transform.Find("Icon1").GetComponent<Image>().sprite = HintIcons[0];
            HintPopup.transform.Find("Icon2").GetComponent<Image>().sprite = HintIcons[1];
        }
        else
        {
            HintPopup.transform.Find("Icon1").GetComponent<Image>().sprite = HintIcons[1];
            HintPopup.transform.Find("Icon2").GetComponent<Image>().sprite = HintIcons[0];
        }
    }

    #endregion

    /// <summary>
    /// Starts true, so the lobby opens with the balloon expanded.
    /// </summary>
    private bool m_bBalloonOpened = true;
    private int m_nPlayedVoiceNum = -1;
}
