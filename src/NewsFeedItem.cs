/*
 * Renders one news-feed entry and handles its like, share and photo buttons. SetItem stores the
 * data item, fills the icon, texts, optional thumbnail and new badge, then UpdateInfo draws the
 * counters and like state. A like and a successful share each count once per item. A local flag
 * keyed by hero, resource and line blocks repeats. Each counted action raises the item's counter,
 * bumps a server counter, rewards some item types with love points and saves the game data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NewsFeedItem : MonoBehaviour
{
	private NewsFeedDataItem m_selNewsFeedItem;

	public HUSprite SprLikeBtn;
	public Image Icon;
	public Text TextName;
	public Text TextMessage;
	public Image Photo;

	public GameObject New;
	public Text NickName;
	public Text TextTweetCount;
	public Text TextLikeCount;

	public NewsFeedDataItem DataItem
	{
		get { return m_selNewsFeedItem; }
	}

	public void SetItem(NewsFeedDataItem a_item)
	{
		m_selNewsFeedItem = a_item;
		if (m_selNewsFeedItem != null)
		{
			// An empty icon name or a failed load keeps whatever sprite Icon already shows.
			if (m_selNewsFeedItem.strIcon.Length > 0)
			{
				ResManager.LoadSpriteItem iconItem = ResManager.shared().LoadSprite(m_selNewsFeedItem.strIcon);
				if (iconItem != null && iconItem.sprite != null)
				{
					Icon.sprite = iconItem.sprite;
				}
			}
			TextName.text = m_selNewsFeedItem.strName;
			TextMessage.text = m_selNewsFeedItem.strMessage;

			if (m_selNewsFeedItem.strPhoto.Length > 0)
			{
				// The list loads the thumbnail under a thum_ prefix, while OnBtnPhoto passes the
				// bare photo name to the popup.
				ResManager.LoadSpriteItem resItem = ResManager.shared().LoadSprite("thum_" + m_selNewsFeedItem.strPhoto);
				if (resItem != null && resItem.sprite != null)
				{
					Photo.sprite = resItem.sprite;
					Photo.gameObject.SetActive(true);
				}
				else
				{
					Photo.gameObject.SetActive(false);
				}
			}
			else
			{
				Photo.gameObject.SetActive(false);
			}

			New.SetActive(m_selNewsFeedItem.bIsNew);
			String[] HeroNames = { "@PROJECT_EUNHA", "@PROJECT_JAEON", "@PROJECT_WOOBIN", "@PROJECT_HEEJUN" };
			// nHeroNo is 1-based and must be 1 to 4; any other value throws an index error here.
			NickName.text = HeroNames[m_selNewsFeedItem.nHeroNo - 1];

			UpdateInfo();
		}
	}
	private void UpdateInfo()
	{
		int nTweetCount = m_selNewsFeedItem.nRetweetCount;
		int nLikeCount = m_selNewsFeedItem.nLikeCount;
		String strTweetCount = HString.ToMoneyString(nTweetCount);
		String strLikeCount = HString.ToMoneyString(nLikeCount);
		bool bLike = DataManager.shared().appData.game.GetBool("FEED_LIKE_COUNT_" + DataItem.nHeroNo + "_" + DataItem.nResNo + "-" + DataItem.nLine, false);
		SprLikeBtn.SetSprite(bLike ? 1 : 0);

		// Zero counts show nothing rather than 0, and the like text is still tinted by like state.
		TextTweetCount.text = (nTweetCount < 1) ? string.Empty : strTweetCount;
		TextLikeCount.text = (bLike ? "<color=#FF9191FF>" : "<color=#38CDBEFF>")
			+ ((nLikeCount < 1) ? string.Empty : strLikeCount) + "</color>";
	}

	public void OnBtnPhoto()
	{
		SuperView.current.PushPhotoPopup(m_selNewsFeedItem.strPhoto);
	}
	public void OnBtnShare()
	{
		// The shared image is named from resource and line, e.g. 15-3.jpg, under the CDN sharefeed
		// folder.
		string strImageFile = DataItem.nResNo + "-" + DataItem.nLine + ".jpg";
		string strImageUrl = DataManager.shared().appData.appValue.strAppCDNUrl + "/res/img/sharefeed/" + strImageFile;
		string strTweetMessage = DataManager.shared().appData.appValue.ParsingXmlData("TWITTER_FEED_MESSAGE").ToString();

		SuperView.current.PushPostTwitterPopup(strTweetMessage, strImageUrl, null, OnPostTwitterResult);
	}
	private void OnPostTwitterResult(string a_strData, object a_obj)
	{
		// Only rc 1 counts as posted; any other code changes nothing.
		int nRcode = HString.ParsingXml(a_strData, "rc", 0, -1, string.Empty).ToAtoi();
		if (nRcode == 1)
		{
			string strServerKey = "FEED_TWEET_COUNT_" + DataItem.nResNo + "-" + DataItem.nLine;
			bool bTweet = DataManager.shared().appData.game.GetBool("FEED_TWEET_COUNT_" + DataItem.nHeroNo + "_" + DataItem.nResNo + "-" + DataItem.nLine, false);
			// A repeat share of the same item only shows a toast and raises no counter.
			if (!bTweet)
			{
				m_selNewsFeedItem.nRetweetCount++;
				DataManager.shared().appData.game.SetBool("FEED_TWEET_COUNT_" + DataItem.nHeroNo + "_" + DataItem.nResNo + "-" + DataItem.nLine, true);
				DataManager.shared().appData.server.PlusServerAppData(strServerKey);

				// Only NEWS, PROJECT and OTHER items reward 2 love points; other types still raise
				// the counter.
				if (m_selNewsFeedItem.nType == (int)NewsFeedDataItem.Type.NEWS
					|| m_selNewsFeedItem.nType == (int)NewsFeedDataItem.Type.PROJECT
					|| m_selNewsFeedItem.nType == (int)NewsFeedDataItem.Type.OTHER)
				{
					DataManager.shared().appData.game.AddLovePoint(m_selNewsFeedItem.nHeroNo, 2);
					string strMessage = Language.GetString("NEWSFEED_REWARD_MESSAGE").Replace("HERONAME", ResManager.shared().HeroInfoItems[m_selNewsFeedItem.nHeroNo - 1].strName);
					SuperView.current.ShowToast(strMessage, 2.0f);
				}

				UpdateInfo();
				DataManager.shared().appData.game.SaveData(true);
			}
			else
			{
				SuperView.current.ShowToast(Language.GetString("NEWSFEED_LIKE_END"), 0.5f);
			}
		}
	}
	public void OnBtnLike()
	{
		string strServerKey = "FEED_LIKE_COUNT_" + DataItem.nResNo + "-" + DataItem.nLine;
		bool bLike = DataManager.shared().appData.game.GetBool("FEED_LIKE_COUNT_" + DataItem.nHeroNo + "_" + DataItem.nResNo + "-" + DataItem.nLine, false);
		// Uses the same once-only flow as a successful share, but with the like flag and a
		// one-second reward toast.
		if (!bLike)
		{
			m_selNewsFeedItem.nLikeCount++;
			DataManager.shared().appData.game.SetBool("FEED_LIKE_COUNT_" + DataItem.nHeroNo + "_" + DataItem.nResNo + "-" + DataItem.nLine, true);
			DataManager.shared().appData.server.PlusServerAppData(strServerKey);

			if (m_selNewsFeedItem.nType == (int)NewsFeedDataItem.Type.NEWS
				|| m_selNewsFeedItem.nType == (int)NewsFeedDataItem.Type.PROJECT
				|| m_selNewsFeedItem.nType == (int)NewsFeedDataItem.Type.OTHER)
			{
				DataManager.shared().appData.game.AddLovePoint(m_selNewsFeedItem.nHeroNo, 2);
				string strMessage = Language.GetString("NEWSFEED_REWARD_MESSAGE").Replace("HERONAME", ResManager.shared().HeroInfoItems[m_selNewsFeedItem.nHeroNo - 1].strName);
				SuperView.current.ShowToast(strMessage, 1.0f);
			}

			UpdateInfo();
			DataManager.shared().appData.game.SaveData(true);
		}
		else
		{
			SuperView.current.ShowToast(Language.GetString("NEWSFEED_LIKE_END"), 0.5f);
		}
	}

	private void OnCaptureFeed()
	{
		// For capture, the liked sprite is shown and both counters are blanked before the item
		// goes to the newsfeed view.
		SprLikeBtn.SetSprite(1);
		TextTweetCount.text = string.Empty;
		TextLikeCount.text = string.Empty;
		UINewsfeed.current.OnCaptureItem(this);
	}
}
