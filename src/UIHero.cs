/*
 * Shows one heroine's side stories as buttons and plays or sells them. SelectHero stores the hero
 * number and redraws the name and every button. GetSubStoryItem turns a button index into a story
 * using that stored number, so each lookup follows the last SelectHero. A tap on an owned story
 * plays it. Otherwise the tap opens a confirm alert, then a purchase whose reply redraws the
 * buttons and plays the story. m_nSubStoryIndexCur carries the tapped index through those
 * callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A heroine's side stories. Side story i of hero h is item 11001 + (h - 1) * 10 + i, as in the
/// album: an owned one is played, another is offered for gold and played once bought. Holding a
/// StoryItem named "..._N" previews side story N - 1.
/// </summary>
public class UIHero : HView
{

	// 0 opens the hero of the saved game.
	public int StartHeroIndex = 0;

	public Button[] SubStoryBtns;
	public Sprite[] StoryBarSprites;
	public Text TextHeroName;
	public GameObject Preview;
	public Text TextPreview;

	private DataManager.AppData m_appData;
	private int m_nSelHeroNo;
	private int m_nSubStoryIndexCur;

	void Awake()
	{
		m_appData = DataManager.shared().appData;
		InitCanvas();
	}

	void Start()
	{
		SelectHero(StartHeroIndex > 0 ? StartHeroIndex : m_appData.game.nHeroIndex);
	}

	public override void OnViewVisible()
	{
		// Zero means no hero has been selected yet; otherwise the buttons are redrawn so ownership
		// gained elsewhere shows.
		if( m_nSelHeroNo > 0 )
		{
			SelectHero( m_nSelHeroNo );
		}
	}

	public void SelectHero(int a_nHeroNo)
	{
		m_nSelHeroNo = a_nHeroNo;
		TextHeroName.text = Language.GetString( "HERO_" + m_nSelHeroNo + "_NAME" );
		Preview.SetActive( false );

		for( int i = 0; i < SubStoryBtns.Length; i++ )
		{
			SubStoryInfoItem item = GetSubStoryItem( i );
			// Buttons past this hero's stories are hidden, so they never keep text from the
			// previous hero.
			SubStoryBtns[i].gameObject.SetActive( item != null );
			if( item == null ) continue;

			SubStoryBtns[i].GetComponentInChildren<Text>().text = item.strName;
			SubStoryBtns[i].image.sprite = m_appData.user.HasItem( item.nResNo ) ? StoryBarSprites[1] : StoryBarSprites[0];
		}
	}

	SubStoryInfoItem GetSubStoryItem(int a_nIndex)
	{
		SubStoryInfoItem[] items = ResManager.shared().SubStoryInfoItems;
		for( int i = 0; i < items.Length; i++ )
		{
			// Hero 2, index 3 gives 11001 + 10 + 3 = 11014; no match returns null.
			if( items[i].nResNo == 11001 + (m_nSelHeroNo - 1) * 10 + a_nIndex )
			{
				return items[i];
			}
		}
		return null;
	}

	private void PreviewItem(int a_nIndex)
	{
		SubStoryInfoItem item = GetSubStoryItem( a_nIndex - 1 );
		if( item == null ) return;

		TextPreview.text = item.strInfo;
		Preview.SetActive( true );
	}

	private void UnPreviewItem()
	{
		Preview.SetActive( false );
	}

	public void OnBtnSubStory(int a_nIndex)
	{
		SubStoryInfoItem item = GetSubStoryItem( a_nIndex );
		if( item == null ) return;

		// The buy callbacks look the story up again from this index, against the current hero.
		m_nSubStoryIndexCur = a_nIndex;
		if( m_appData.user.HasItem( item.nResNo ) )
		{
			ShowSubStory( item );
		}
		else
		{
			SuperView.current.PushPopupAlert( Language.GetString( "BUY_CONFIRM_MESSAGE" ), new UIPopupAlert.CallbackFunc( OnBuyPopupResult ), Language.GetString( "POPUP_OK" ), Language.GetString( "POPUP_CANCEL" ), null );
		}
	}

	private void OnBuyPopupResult(int a_nButtonIndex, object a_objArg)
	{
		// Only OK (0) buys; cancel leaves everything as it was.
		if( a_nButtonIndex == 0 )
		{
			AppManager.current.BuyItem( GetSubStoryItem( m_nSubStoryIndexCur ).nResNo, OnBuyItemResponse, false, false );
		}
	}

	private void OnBuyItemResponse(int a_nRcode, string a_strData)
	{
		// 1 and 102 both mean the side story is owned now.
		if( a_nRcode == 1 || a_nRcode == 102 )
		{
			// The bars are redrawn first, so this view already shows the story as owned under the
			// game view.
			SelectHero( m_nSelHeroNo );
			ShowSubStory( GetSubStoryItem( m_nSubStoryIndexCur ) );
		}
	}

	void ShowSubStory(SubStoryInfoItem a_item)
	{
		m_appData.game.SaveData( false );
		m_appData.game.subStoryItem = a_item;
		SuperView.current.PushGameView();
	}

	public void OnBackBtn()
	{
		SuperView.current.PopView( this, true );
	}
}
