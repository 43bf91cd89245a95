/*
 * Dress shop and date replay screen for one heroine, indexed from 0 here. SetHero picks the
 * heroine's dress item, highlights her select button, sets both preview avatars, chooses the buy
 * or wear buttons from ownership and unlocks the date buttons; every change of state calls it
 * again. A buy runs BuyDeress, then OnBuyPopupResult, then OnBuyItemResponse, which wears the
 * dress at once. PreviewItem must run before UnPreviewItem, which restores the sprites that
 * PreviewItem saved in originalItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDate : HView
{
	public static UIDate current = null;
	public GameObject Actor1;
	public GameObject Actor2;
	public Button[] SelectBtns;
	public Sprite[] SelectBtnSprites;
	public GameObject CoupleBtn;
	public Sprite[] CoupleSprites;
	public Button[] DateBtns;
	public Sprite[] DateSprites;
	public GameObject[] Previews;


	int n_selectHero;

	ResManager.LoadSpriteItem[] originalItem = new ResManager.LoadSpriteItem[2];
	ItemShopItem selectItem;
	public GameObject BuyBtn;
	public GameObject WearBtn;
	public GameObject UnWearBtn;
	ItemShopItem currentItem;
	public Image BG;
	ItemShopItem[] items;
	DataManager.AppData m_appData;
	// Use this for initialization
	void Awake()
	{
		m_appData = DataManager.shared().appData;
		current = this;
		InitCanvas();
		BG.sprite = ResManager.shared().LoadSprite("date_bg", 1).sprite;
		BG.transform.localScale = new Vector3(m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor);
	}
	void Start()
	{
		// items is loaded here rather than in Awake, so SetHero must not run before Start.
		m_appData = DataManager.shared().appData;
		items = ResManager.shared().DressShopItems;
		SetHero(0);
	}
	void OnDestroy()
	{
		if (current == this)
		{
			current = null;
		}
	}

	public override bool OnBtnEscape()
	{
		return true;
	}
	// Update is called once per frame
	void Update()
	{

	}

	public void UpdateView()
	{
		// Refreshes the gold display on the object named TopBar, if one exists in the scene.
		if (GameObject.Find("TopBar"))
		{
			GameObject.Find("TopBar").GetComponent<TopViewManager>().RepreshGold();
		}
	}

	/// <summary>
	/// a_num is 0-based here; the lobby's heroine (nHeroIndex) stays as it is.
	/// </summary>
	public void SetHero(int a_num)
	{
		n_selectHero = a_num;
		for (int i = 0; i < items.Length; i++)
		{
			// The hero's dress id is 31001 + hero index * 1000, so hero index 1 uses 32001. If no item
			// matches, currentItem keeps its previous value.
			if (items[i].nResNo == (31001 + n_selectHero * 1000))
			{
				currentItem = items[i];
			}
		}
		for (int i = 0; i < SelectBtns.Length; i++)
		{
			if (n_selectHero == i)
			{
				// The selected button uses the first half of SelectBtnSprites, and the rest use
				// the same index in the second half.
				SelectBtns[i].GetComponent<Button>().image.sprite = SelectBtnSprites[i];
			}
			else
			{
				SelectBtns[i].GetComponent<Button>().image.sprite = SelectBtnSprites[i + SelectBtns.Length];
			}
		}

		Actor1.GetComponent<PreviewActor>().SetAvatar(0, 1);
		Actor2.GetComponent<PreviewActor>().SetAvatar(n_selectHero + 1, 1);
		CoupleBtn.GetComponent<Button>().image.sprite = CoupleSprites[n_selectHero];
		// Owning the dress hides Buy. Wear shows while nHeroclothe is 0, meaning nothing is worn,
		// and Unwear shows otherwise.
		if (DataManager.shared().appData.user.HasItem(31001 + n_selectHero * 1000))
		{
			BuyBtn.SetActive(false);
			WearBtn.SetActive(m_appData.game.HeroInfos[n_selectHero].nHeroclothe == 0 ? true : false);
			UnWearBtn.SetActive(m_appData.game.HeroInfos[n_selectHero].nHeroclothe == 0 ? false : true);
		}
		else
		{
			BuyBtn.SetActive(true);
			BuyBtn.GetComponentInChildren<Text>().text = currentItem.nPrice.ToString();
			WearBtn.SetActive(false);
			UnWearBtn.SetActive(false);
		}
		for (int i = 0; i < DateBtns.Length; i++)
		{
			// Date item ids are 60001 + hero index * 3 + date; hero index 1 starts at 60004.
			if (DataManager.shared().appData.user.HasItem(60001 + n_selectHero * 3 + i))
			{
				// Six sprites per date: entry i * 6 is the locked one, followed by one per
				// heroine. So heroine index 1's second date uses (1 + 1) + 1 * 6 = 8.
				DateBtns[i].image.sprite = DateSprites[(n_selectHero + 1) + i * 6];
				DateBtns[i].interactable = true;
			}
			else
			{
				DateBtns[i].image.sprite = DateSprites[i * 6];
				DateBtns[i].interactable = false;
			}
			// The third date also unlocks when the heroine's dress is owned.
			if (i == 2)
			{
				if (DataManager.shared().appData.user.HasItem(31001 + n_selectHero * 1000))
				{
					DateBtns[i].image.sprite = DateSprites[(n_selectHero + 1) + i * 6];
					DateBtns[i].interactable = true;
				}
			}
		}
	}
	public void PreviewItem()
	{
		for (int i = 0; i < Previews.Length; i++)
		{
			// Heroine index 0 gives the prefix 'b'. Preview 0 then loads a_body4 and the others
			// load b_body1.
			char ch= (char)('a' + (n_selectHero + 1));
			string strPrefix = ch.ToString();
			ResManager.LoadSpriteItem sprItem = i==0 ? ResManager.shared().LoadSprite("a_body" + (4 + n_selectHero), 0) : ResManager.shared().LoadSprite(strPrefix +"_body1", 0);
			if (sprItem != null)
			{
				// Keeps the sprite being replaced so UnPreviewItem can restore it, unless the preview
				// is already shown; if it never ran, originalItem entries are null.
				if (originalItem[i] == null || Previews[i].GetComponent<SpriteRenderer>().sprite != sprItem.sprite)
					originalItem[i] = ResManager.shared().LoadSprite(Previews[i].GetComponent<SpriteRenderer>().sprite.name, 0);
				Previews[i].transform.GetComponent<SpriteRenderer>().sprite = sprItem.sprite;
				Previews[i].transform.localScale = new Vector3(m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor);
				// rcPos is divided by 100 to give the local position.
				Previews[i].transform.localPosition = new Vector2(sprItem.rcPos.x / 100, sprItem.rcPos.y / 100);
			}
		}
	}
	public void UnPreviewItem()
	{
		for (int i = 0; i < Previews.Length; i++)
		{
			// Restores sprite and position but not scale. originalItem entries are null unless
			// PreviewItem ran first.
			Previews[i].transform.GetComponentInChildren<SpriteRenderer>().sprite = originalItem[i].sprite;
			Previews[i].transform.localPosition = new Vector2(originalItem[i].rcPos.x / 100, originalItem[i].rcPos.y / 100);
		}
	}

	public void UseDress()
	{
		// Writes the dress id to both the heroine's info and player item slot 0, saves, then
		// refreshes the buttons. UnUseDress writes 0 to the same two places.
		m_appData.game.HeroInfos[n_selectHero].nHeroclothe = currentItem.nResNo;
        m_appData.game.nPlayerItem[0] = currentItem.nResNo;
        SoundManager.current.PlayDressEffect();
        m_appData.game.SaveData(false);
		SetHero(n_selectHero);
	}

	public void UnUseDress()
	{
		m_appData.game.HeroInfos[n_selectHero].nHeroclothe = 0;
        m_appData.game.nPlayerItem[0] = 0;
        m_appData.game.SaveData(false);
		SetHero(n_selectHero);
	}


	public void BuyDeress()
	{
		SuperView.current.PushPopupAlert(Language.GetString("BUY_CONFIRM_MESSAGE"), new UIPopupAlert.CallbackFunc(OnBuyPopupResult), Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"), currentItem.nResNo);

	}
	private void OnBuyPopupResult(int a_nButtonIndex, object a_objArg)
	{
		if (a_nButtonIndex == 0)
		{
			int id = (int)a_objArg;
			for (int i = 0; i < ResManager.shared().DressShopItems.Length; i++)
			{
				if (ResManager.shared().DressShopItems[i].nResNo == id)
				{
					// If no shop item matches, selectItem keeps its earlier value.
					selectItem = ResManager.shared().DressShopItems[i];
				}
			}

			AppManager.current.BuyItem(id, OnBuyItemResponse, false, false);
		}
	}

	private void OnBuyItemResponse(int a_nRcode, string a_strData)
	{
		if (a_nRcode == 1 || a_nRcode == 102)
		{
			// A successful buy, code 1 or 102, puts the bought dress on at once, on its own hero;
			// the hero shown stays the one chosen.
			int nSelectHero = n_selectHero;
			// SetHero runs first so that n_selectHero and currentItem point at the bought dress's
			// heroine before UseDress reads them. For example, 32001 gives (32001 - 31001) / 1000
			// = 1.
			SetHero((selectItem.nResNo - 31001) / 1000);
			UseDress();
			SuperView.current.PushShareEventItemPopup(currentItem.nResNo);
			SetHero(nSelectHero);
		}
	}

	public void OnbackBtn()
	{
		SuperView.current.PopView(true);
	}
	public void OnPlusBtn()
	{
		SuperView.current.PushBuyGoldPopup();
	}
	public void OnDate1Btn()
	{
		// Each date button replays one episode, 4, 9 or 14, for the heroine as a 1-based number.
		// It then saves, opens the game view and removes this view.
		m_appData.game.isReplay = true;
		m_appData.game.nReplay = 4;
		m_appData.game.nReHeroIndex = n_selectHero + 1;
		m_appData.game.SaveData(false);
		SuperView.current.PushGameView();
		SuperView.current.PopView(this);
	}

	public void OnDate2Btn()
	{
		m_appData.game.isReplay = true;
		m_appData.game.nReplay = 9;
		m_appData.game.nReHeroIndex = n_selectHero + 1;
		m_appData.game.SaveData(false);
		SuperView.current.PushGameView();
		SuperView.current.PopView(this);
	}

	public void OnDate3Btn()
	{
		m_appData.game.isReplay = true;
		m_appData.game.nReplay = 14;
		m_appData.game.nReHeroIndex = n_selectHero + 1;
		m_appData.game.SaveData(false);
		SuperView.current.PushGameView();
		SuperView.current.PopView(this);
	}


}
