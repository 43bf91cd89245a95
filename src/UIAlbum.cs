/*
 * Shows the album screen for one heroine at a time: picture thumbnails, story replay bars and paid
 * side stories, plus a name-entry page for the player when heroine 5 is chosen. Selecthero is the
 * hub. It reads owned items and saved skip flags and rewires the buttons, so it runs again when
 * the view becomes visible and after a purchase. Side stories go through OnBtnSubStory, then
 * OnBtnSubstoryBuy or OnBtnSubStoryOK. A buy passes the popup index through OnBuyPopupResult into
 * nowSubstory, which OnBuyItemResponse reads to open the story. Heroine numbers are 1-based
 * throughout, and the static current holds the live instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIAlbum : HView
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy only while it still points at this instance, so an
	/// older album's teardown never unsets a newer one.
	/// </summary>
	public static UIAlbum current;
	DataManager.AppData m_appData;
	// Use this for initialization
	void Awake()
	{
		m_appData = DataManager.shared().appData;
		current = this;
		InitCanvas();
		SetLocalrize();

		// illus and subStoryItems must be loaded before Selecthero, which indexes illus and wires
		// buttons that lead to ShowSubStory.
		illus = ResManager.shared().IllustItems;
		SetStory();
		// The extra picture's own thumbnail, put back when it unlocks after being shown locked.
		m_sprExtraCG = CGBtns[7].image.sprite;
		Selecthero(m_appData.game.nHeroIndex);
		ShowAlbum();
		NameField.text =  m_appData.game.strPlayerName;
		LastNameField.text = m_appData.game.strPlayerLastName;
		Name.text =  m_appData.game.strPlayerLastName + m_appData.game.strPlayerName;
	}
	void Start()
	{
	}
	

	void OnDestroy()
	{
		if (current == this)
		{
			current = null;
		}
	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Runs Selecthero again for the heroine already shown, so lock states and sprites pick up
	/// items or flags gained while the view was hidden.
	/// </summary>
	void OnProcViewVisible()
	{
		this.Selecthero(m_nSelHeroNo);
	}
	public override bool OnBtnEscape()
	{
		if (PopupSubStory.activeSelf )
		{
			PopupSubStory.SetActive(false);
		}
		else
		{
			OnBackBtn();
		}
		return false;
	}
	
	public Button[] CGBtns;
	int m_nSelHeroNo;
	Sprite m_sprExtraCG;


	public static bool DEBUG_MODE = false;

	//선택된 히로인
	public void Selecthero(int a_heroNum)
	{
		// Heroines are numbered from 1. The chosen icon gets CharaIconImages[i] and the others
		// take the second half at i + CharaIcon.Length, so with five icons heroine 2 shows entry 1
		// and the rest show entries 5, 7, 8 and 9.
		m_nSelHeroNo = a_heroNum;

		for (int i = 0; i < CharaIcon.Length; i++)
		{
			
			if (i == a_heroNum - 1)
			{
				CharaIcon[i].image.sprite = CharaIconImages[i];
			}
			else
			{
				CharaIcon[i].image.sprite = CharaIconImages[i + CharaIcon.Length];
			}
		}
		// Heroine 5 is the player page. Only picture slots 6 and 7 show, the story tab is hidden
		// with the album tab forced on, and the name fields appear.
		if (m_nSelHeroNo == 5)
		{
			ShowAlbum();

			CGBtns[6].gameObject.SetActive(true);
			CGBtns[7].gameObject.SetActive(true);
			CGBtns[0].gameObject.SetActive(false);
			CGBtns[1].gameObject.SetActive(false);
			CGBtns[2].gameObject.SetActive(false);
			CGBtns[3].gameObject.SetActive(false);
			CGBtns[4].gameObject.SetActive(false);
			CGBtns[5].gameObject.SetActive(false);

				CGBtns[6].onClick.RemoveAllListeners();
				CGBtns[7].onClick.RemoveAllListeners();
				CGBtns[6].onClick.AddListener(() => { ShowImage(new IllustItem() { strResName = "illust13" }); });
				// Slot 7 opens only when all four items 60003, 60006, 60009 and 60012 are owned.
				// These are the ids 60003 + (n - 1) * 3 that the story list and the side-story buy
				// check for heroines 1 to 4.
				if (DataManager.shared().appData.user.HasItem(60003) && DataManager.shared().appData.user.HasItem(60006) && DataManager.shared().appData.user.HasItem(60009) && DataManager.shared().appData.user.HasItem(60012))
				{
				CGBtns[7].onClick.AddListener(() => { ShowImage(new IllustItem() { strResName = "illust14" }); });
				CGBtns[7].image.sprite = m_sprExtraCG;
				CGBtns[7].enabled = true;
				}
				else 
				{
					CGBtns[7].image.sprite = AlbumSumnailLock[25];
					CGBtns[7].enabled = false;
				}
			Tabs[1].gameObject.SetActive(false);
			NameField.gameObject.SetActive(true);
			LastNameField.gameObject.SetActive(true);
			Name.gameObject.SetActive(true);
		}
		else
		{
			CGBtns[0].gameObject.SetActive(true);
			CGBtns[1].gameObject.SetActive(true);
			CGBtns[2].gameObject.SetActive(true);
			CGBtns[3].gameObject.SetActive(true);
			CGBtns[4].gameObject.SetActive(true);
			CGBtns[5].gameObject.SetActive(true);
			CGBtns[6].gameObject.SetActive(false);
			CGBtns[7].gameObject.SetActive(false);

			for (int i = 0; i < photoCount; i++)
			{
				CGBtns[i].image.sprite = AlbumSumnail[i + (m_nSelHeroNo - 1) * photoCount];
			}
			// Six illustrations per heroine, taken from two groups of three in illus. For heroine
			// 2 the order is illus[5], illus[3], illus[4], then illus[15], illus[16], illus[17].
			// The thumbnail index is slot + (heroine - 1) * photoCount, so heroine 2 uses 6 to 11
			// in both thumbnail arrays.
			IllustItem[] curillusts = { illus[2 + (m_nSelHeroNo - 1) * 3], illus[0 + (m_nSelHeroNo - 1) * 3], illus[1 + (m_nSelHeroNo - 1) * 3],
			illus[ 12 + (m_nSelHeroNo - 1) * 3] , illus[ 13 + (m_nSelHeroNo - 1) * 3], illus[ 14 + (m_nSelHeroNo - 1) * 3]};
			for (int i = 0; i < curillusts.Length; i++)
			{
				// A picture not yet added gets the locked thumbnail and a disabled button, so its
				// click listener set below cannot fire.
				if (AppManager.current.IsAddedIllust(curillusts[i].nResNo))
				{
					CGBtns[i].image.sprite = AlbumSumnail[i +  ((m_nSelHeroNo -1) * photoCount)];
					CGBtns[i].enabled = true;
				}
				else
				{
					CGBtns[i].image.sprite = AlbumSumnailLock[i + ((m_nSelHeroNo -1) * photoCount)];
					CGBtns[i].enabled = false;
				}
			}
			
			for (int i = 0; i < curillusts.Length; i++)
			{
				// Each lambda must capture its own copy of the index; capturing i directly would
				// make all six see the loop's final value.
				int slot = i;
				CGBtns[i].onClick.RemoveAllListeners();
				// Slots 3 to 5 show a new item whose resource name has every 'm' replaced by 'w'
				// and whose type is 1. Slots 0 to 2 keep their item, with type 0.
				if (i > 2)
				{
					curillusts[slot] = new IllustItem() { nResNo = curillusts[slot].nResNo, nIllustNo = curillusts[slot].nIllustNo, strName = curillusts[slot].strName, strResName = curillusts[slot].strResName.Replace("m","w") };
					curillusts[slot].nIllustType = 1;
				}
				else
				{
					curillusts[slot].nIllustType = 0;
				}
				CGBtns[i].onClick.AddListener(() => { ShowImage(curillusts[slot]); });
			}
			
			Tabs[1].gameObject.SetActive(true);
			NameField.gameObject.SetActive(false);
			LastNameField.gameObject.SetActive(false);
			Name.gameObject.SetActive(false);
            // A true value here makes the bar clickable with dark text, and false disables and
            // greys it. Bar i maps to episode[i], except the last bar, which checks item 60003 +
            // (heroine - 1) * 3 instead. So the child count must not exceed episode.Length + 1.
            bool locked = true;
            for(int i= 0; i<StoryScroll.transform.childCount;i++)
            {
                if(i == StoryScroll.transform.childCount - 1)
                {
                    if(DataManager.shared().appData.user.HasItem(60003 + (m_nSelHeroNo - 1) * 3))
                    {
						locked = true;

                    }
                    else
                    {
						locked = false;

                    }
                }
                else if(episode[i] == 11)
                {
                    // Episodes 11 and 16 also need the heroine's item 31001 or 31002 plus (heroine
                    // - 1) * 1000, besides the skip flag. For heroine 2 these are 32001 and 32002.
                    if(DataManager.shared().appData.user.HasItem(31001 + (m_nSelHeroNo - 1) * 1000) && DataManager.GetBool("SKIP_SCENE_" + m_nSelHeroNo + "_" + episode[i], false))
                    {
						locked = true;

                    }
                    else
                    {
						locked = false;
                    }
                }
                else if(episode[i] == 16)
                {
                    if(DataManager.shared().appData.user.HasItem(31002 + (m_nSelHeroNo - 1) * 1000) && DataManager.GetBool("SKIP_SCENE_" + m_nSelHeroNo + "_" + episode[i], false))
                    {
						locked = true;
                    }
                    else
                    {
						locked = false;                    
					}
                }
                else if(episode[i] == 1)
                {
                    // Episode 1 uses one shared prologue flag for every heroine. Other episodes
                    // use SKIP_SCENE_<heroine>_<episode>, such as SKIP_SCENE_2_5.
                    if( DataManager.GetBool("SKIP_SCENE_PROLOGUE_1", false) == true)
                    {
						locked = true;
                    }
                    else
                    {
						locked = false;
                    }
                }
                else if(DataManager.GetBool("SKIP_SCENE_" + m_nSelHeroNo + "_" + episode[i], false))
                {
					locked = true;
                }
                else
                    {
						locked = false;
                }
				if(locked == true)
				{
                    StoryScroll.transform.GetChild(i).GetComponent<Button>().enabled = true;
                    StoryScroll.transform.GetChild(i).GetComponent<Button>().image.sprite = StoryBarSprites[1];
                    StoryScroll.transform.GetChild(i).GetComponentInChildren<Text>().color = new Color32(50, 54, 58, 255);
				}
				else
				{
                    StoryScroll.transform.GetChild(i).GetComponent<Button>().enabled = false;
                    StoryScroll.transform.GetChild(i).GetComponent<Button>().image.sprite = StoryBarSprites[0];
                    StoryScroll.transform.GetChild(i).GetComponentInChildren<Text>().color = Color.gray;
				}
            }
            // The ScrollRect sits two levels above the bar list; (0, 1) moves it back to the top
            // left after a heroine change.
            StoryScroll.transform.parent.parent.GetComponent<ScrollRect>().normalizedPosition = new Vector2(0,1);

            for(int i = 0; i < SubStoryBtns.Length; i++)
            {
                // Side story i of heroine n is item 11001 + (n - 1) * 10 + i, so heroine 3's
                // second one is 11022. The button stays enabled whether or not the story is owned,
                // so the popup can still offer the purchase; only the sprite differs.
                if(DataManager.shared().appData.user.HasItem(11001 + (m_nSelHeroNo - 1)*10 + i))
                {
                    SubStoryBtns[i].image.sprite = StoryBarSprites[3];
                	SubStoryBtns[i].enabled = true;
                }
                else
                {
                    SubStoryBtns[i].image.sprite = StoryBarSprites[2];
                	SubStoryBtns[i].enabled = true;
                }
            }


		}
	



		// Needs a_heroNum of at least 1, since 0 would index -1.
		CharaImage.GetComponent<Image>().sprite = CharaImages[a_heroNum-1];
        
	}

	public void OnBtnSubStory(int a_nIndex)
	{
		m_nSubStoryPopupIndexCur = a_nIndex;
        // Two backgrounds per heroine, so heroine 2 with index 1 uses entry 3. The popup's button
        // 0 is shown for an owned story and button 1 otherwise.
        PopupSubStoryBG.sprite = SprPopupSubStoryBG[(m_nSelHeroNo-1)*2 + m_nSubStoryPopupIndexCur];
        for (int i = 0; i < PopupSubStoryBtns.Length; i++)
		{
			PopupSubStoryBtns[i].SetActive(false);
		}

		if (DataManager.shared().appData.user.HasItem(11001 + (m_nSelHeroNo - 1) * 10 + m_nSubStoryPopupIndexCur))
		{
			PopupSubStoryBtns[0].SetActive(true);
		}
		else
		{
			PopupSubStoryBtns[1].SetActive(true);
		}

		PopupSubStory.SetActive(true);
	}
	public void OnBtnSubstoryBuy()
	{
		// Buying first needs the heroine's item 60003 + (heroine - 1) * 3. Without it, an alert
		// appears and either of its buttons just closes the side-story popup. Otherwise the popup
		// index travels as the alert argument and comes back to OnBuyPopupResult.
		if (!DataManager.shared().appData.user.HasItem(60003 + (m_nSelHeroNo - 1) * 3))
		{
			SuperView.current.PushPopupAlert( Language.GetString("HERO_"+m_nSelHeroNo+"_NAME")+"의 해피엔딩을 본 이후 열람이 가능합니다.", new UIPopupAlert.CallbackFunc(OnPopupSubStoryCancelResult), Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"), null); 
		}
		else
		{
			SuperView.current.PushPopupAlert(Language.GetString("BUY_CONFIRM_MESSAGE"), new UIPopupAlert.CallbackFunc(OnBuyPopupResult), Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"), m_nSubStoryPopupIndexCur);

		}
	}
	public void OnBtnSubStoryOK()
	{
		// Opens the story only if it is already owned; otherwise nothing happens.
		if (DataManager.shared().appData.user.HasItem(11001 + (m_nSelHeroNo - 1) * 10 + m_nSubStoryPopupIndexCur))
		{
			ShowSubStory(m_nSubStoryPopupIndexCur);
		}
	}

	void OnPopupSubStoryCancelResult(int a_nResultIndex, object a_obj)
    {
		OnBtnSubStoryCancel();
	}

	public void OnBtnSubStoryCancel()
	{
		PopupSubStory.SetActive(false);
	}



	public GameObject PopupSubStory;
	public Image PopupSubStoryBG;
	public Sprite[] SprPopupSubStoryBG;
	public GameObject[] PopupSubStoryBtns;
	public Sprite[] CharaImages;
	public Sprite[] AlbumSumnail;
	public Sprite[] AlbumSumnailLock;
	public Button[] CharaIcon;
	public Sprite[] CharaIconImages;
	public GameObject CharaImage;
	public GameObject AlbumObj, StoryObj, StoryItem, StoryScroll, Epilogue, Side;
	public Button[] Tabs;
	public Sprite[] TabSprites;
	public InputField NameField, LastNameField;
	public Text Name;
	public Image BG;
	/// <summary>
	/// Pictures per heroine, and the stride into AlbumSumnail and AlbumSumnailLock for the six
	/// CGBtns slots.
	/// </summary>
	int photoCount = 6;
	IllustItem[] illus;





	List<SubStoryInfoItem> subStoryItems;
	/// <summary>
	/// Episode number of each story bar by child index, used in the SKIP_SCENE keys and in the
	/// special cases for 1, 11 and 16.
	/// </summary>
	int[] episode = {1, 3, 4, 5, 7, 8, 9, 11, 12, 13, 14, 16, 17, 18, 20};
	public Sprite[] StoryBarSprites;

	public Button[] SubStoryBtns;
	/// <summary>
	/// Side-story index kept between the buy request and its response, because the response carries
	/// no index.
	/// </summary>
	int nowSubstory;
	int m_nSubStoryPopupIndexCur;


	void ShowImage(IllustItem a_illustItem)
	{
		SuperView.current.PushEndingPopup(a_illustItem);
	}
	public void ShowStory()
	{
		StoryObj.SetActive(true);
		AlbumObj.SetActive(false);
		Tabs[0].image.sprite = TabSprites[0];
		Tabs[1].image.sprite = TabSprites[3];

	}
	public void ShowAlbum()
	{
		StoryObj.SetActive(false);
		AlbumObj.SetActive(true);
		Tabs[0].image.sprite = TabSprites[1];
		Tabs[1].image.sprite = TabSprites[2];
	}

	public void OnBackBtn()
	{
		SuperView.current.PopView(this, true);
		SoundManager.current.StopVoice();
	}



	public void OnChangeName()
	{
		// On heroine 5's page this edits the player's name. An invalid first name is corrected
		// first, then an invalid last name, one per call, and data is saved only when both pass.
		// Other heroines open their thread view instead.
		if(m_nSelHeroNo == 5)
		{
			if (!HString.IsNameString(NameField.text))
			{
				NameField.text = HString.ReplaceToNameString(NameField.text);
				Name.text = LastNameField.text + NameField.text;
			}
			else if (!HString.IsNameString(LastNameField.text))
			{
				LastNameField.text = HString.ReplaceToNameString(LastNameField.text);
				Name.text = LastNameField.text + NameField.text;
			}
			else
			{
				m_appData.game.strPlayerName = NameField.text;
				m_appData.game.strPlayerLastName = LastNameField.text;
				m_appData.game.SaveData(true);
				Name.text = LastNameField.text + NameField.text;
			}
		}
		else
		{
			SuperView.current.PushThreadView(m_nSelHeroNo);
		}
		
	}



	void SetStory()
	{
		subStoryItems = new List<SubStoryInfoItem>();
		for (int i = 0; i < ResManager.shared().SubStoryInfoItems.Length; i++)
		{
			subStoryItems.Add(ResManager.shared().SubStoryInfoItems[i]);
		}
	}

	public void ShowStory(int a_num)
	{
		m_appData.game.SaveData(false);
		m_appData.game.isReplay = true;
		m_appData.game.nReplay = a_num;
		m_appData.game.nReHeroIndex = m_nSelHeroNo;


		// Episode 21 is a second entry into episode 20 that starts with 250 love points, while
		// episode 20 itself starts at 0. Other episodes leave nReLovePoint as it was.
		if (a_num == 20)
		{
			m_appData.game.nReLovePoint = 0;
		}
		else if (a_num == 21)
		{
			m_appData.game.nReplay = 20;
			m_appData.game.nReLovePoint = 250;
		}

		SuperView.current.PushGameView();
	}
	void ShowGameView()
	{
	}

	public void ShowSubStory(int a_num)
	{
		// Linear search by resource id. If no side story matches, the popup stays open and no game
		// view is pushed.
		for (int i = 0; i < subStoryItems.Count; i++)
		{
			if (subStoryItems[i].nResNo == 11001 + (m_nSelHeroNo - 1) * 10 + a_num)
			{
				OnBtnSubStoryCancel();
				m_appData.game.SaveData(false);
				m_appData.game.subStoryItem = subStoryItems[i];
				SuperView.current.PushGameView();
				break;
			}
		}
	}


	private void OnBuyPopupResult(int a_nButtonIndex, object a_objArg)
	{
		// Index 0 is the first button, labelled POPUP_OK. The argument is the side-story index
		// passed in by OnBtnSubstoryBuy.
		if (a_nButtonIndex == 0)
		{
			int id = (int)a_objArg;
			nowSubstory = id;
			AppManager.current.BuyItem(11001 + (m_nSelHeroNo - 1) * 10 + nowSubstory, OnBuyItemResponse, false, false);
		}
	}

	private void OnBuyItemResponse(int a_nRcode, string a_strData)
	{
		// Codes 1 and 102 both count as success: the story opens and Selecthero refreshes the
		// heroine's sprites.
		if (a_nRcode == 1 || a_nRcode == 102)
		{
			ShowSubStory(nowSubstory);
			this.Selecthero(m_nSelHeroNo);
		}
	}

	void SetLocalrize()
	{
		
	}


}
