/*
 * A row in the event list. SetItem shows the event name and, when the icon URL is longer than 5
 * characters, loads its sprite. Free-charge events show Layout[1]; all other events show Layout[0]
 * with a reward label. For movie-ad events the count label shows today's views against the daily
 * maximum, and the reward reads DONE once the user has the event or the daily cap is reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventBtnItem : MonoBehaviour
{
	private AppValues.EventItem m_selEventItem = null;
	private DataManager.AppData m_appData = null;

	public Text Name;
	public Image Icon;
	public Text Reward;
	public Text Count;
	public GameObject[] Layout;

	void Awake()
	{
		// SetItem reads this cached app data, so it must run after Awake.
		m_appData = DataManager.shared().appData;
	}

	public void SetItem(AppValues.EventItem a_item)
	{
		m_selEventItem = a_item;

		if (m_selEventItem != null)
		{
			Name.text = m_selEventItem.strName;
			Count.text = string.Empty;

			// URLs of 5 characters or fewer are treated as no icon. If the load returns no sprite,
			// the current sprite is kept.
			if (m_selEventItem.strIconUrl.Length > 5)
			{
				ResManager.LoadSpriteItem sprItem = ResManager.shared().LoadSprite(m_selEventItem.strIconUrl);
				if (sprItem != null && sprItem.sprite != null)
					Icon.sprite = sprItem.sprite;
			}

			if (m_selEventItem.nType == AppValues.EventItem.EVENT_TYPE_FREECHARGE)		// Free Charge
			{
				Layout[0].SetActive(false);
				Layout[1].SetActive(true);
			}
			else
			{
				bool bMaxVideo = false;
				if (m_selEventItem.nType == AppValues.EventItem.EVENT_TYPE_MOVIE_AD)		// Movie AD
				{
					Name.text = m_selEventItem.strName;
					// For example, 2 ads watched today with a maximum of 5 shows "2/5".
					Count.text = AppManager.current.GetMovieAdCountToday()+"/"+m_appData.appValue.nMovieAdMaxCountPerDay;

					if (AppManager.current.GetMovieAdCountToday() >= m_appData.appValue.nMovieAdMaxCountPerDay)
						bMaxVideo = true;
				}



				Layout[0].SetActive(true);
				Layout[1].SetActive(false);

				if (m_appData.user.HasEvent (m_selEventItem.nEventNo) || (m_selEventItem.nType == AppValues.EventItem.EVENT_TYPE_MOVIE_AD && bMaxVideo)) {
					Reward.text = Language.GetString ("DONE");
					Reward.fontSize = 35;
				} else {
					// Otherwise the label shows the gold reward, for example "+50별" for
					// nRewardGold 50.
					Reward.text = "+" + m_selEventItem.nRewardGold + "별";
				}
			}
		}
	}

	public void OnBtnItem()
	{
		AppManager.current.ProcEvent (m_selEventItem);
	}

	public void OnBtnFreeCharge(int a_nIndex)
	{
		// The index comes from the button that called this and is passed straight to AppManager.
		AppManager.current.CallFreeCharge(a_nIndex);
	}
}
