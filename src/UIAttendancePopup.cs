/*
 * SetList fills one reward slot per entry, marks earlier days and puts a blinking cursor on today,
 * whose day comes from the last entry. The basic button or a watched movie ad calls recvAttReward
 * with rt 0 or 1. On rc 1 the user data and gifts are refreshed and GetReward animates today's
 * mark, closes the popup and shows a toast. Failures restart the cursor so the claim can be
 * retried.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIAttendancePopup : HPopup
{
	public GameObject[] Rewards;
	public Text TextRewardBtn;
	public Text TextMovieAdBtn;
	public HUAlphaAnimation Cursor;
	public Sprite[] RewardIcons;
	private int nowDay;
	public GameObject ImgToastItem;

	private List<AttendanceItem> m_attList;
	private DataManager.AppData m_appData;
	private bool m_bRewarded;

	private void Awake()
	{
		m_appData = DataManager.shared().appData;
		InitCanvas();
	}

	void Start()
	{
		OnInit();
		GetReward();
	}
	void OnInit()
	{
	}

	void Update()
	{
	}

	public override bool OnBtnEscape()
	{
		return false;
	}

	private void SetList(List<AttendanceItem> a_attList)
	{
		m_attList = a_attList;

		// Slots and list entries share an index, so the list needs at least as many entries as
		// Rewards has slots.
		for (int i = 0; i < Rewards.Length; i++)
		{
			Rewards[i].transform.Find("Mark").GetComponent<Image>().color = new Color(1, 1, 1, 0);
			// Only item types 0 and 1 set an icon; other types keep the slot's existing image.
			switch (HString.ToAtoi(a_attList[i].ItemType))
			{
				case 0:
					Rewards[i].transform.Find("Image").GetComponent<UnityEngine.UI.Image>().sprite = RewardIcons[0];
					Debug.Log("0번 아이템");
					break;

				case 1:
					Rewards[i].transform.Find("Image").GetComponent<UnityEngine.UI.Image>().sprite = RewardIcons[1];
					Debug.Log("1번 아이템");
					break;
			}
			String extra = a_attList[i].Extra;
			Rewards[i].transform.Find("TextTitle").GetComponent<Text>().text = HString.ParsingXml(extra, "text1").ToString();
			Rewards[i].transform.Find("TextReward").GetComponent<Text>().text = HString.ParsingXml(extra, "text2").ToString();
		}

		// nowDay is 1-based: with day 3, slots 0 and 1 get solid marks, and slot 2 gets the cursor
		// and the button labels.
		nowDay = a_attList[a_attList.Count - 1].Day;
		for (int i = 0; i < nowDay - 1; i++)
		{
			Rewards[i].transform.Find("Mark").GetComponent<Image>().color = new Color(1, 1, 1, 1);
		}

		TextRewardBtn.text = HString.ParsingXml(a_attList[nowDay - 1].Extra, "lbtn").ToString();
		TextMovieAdBtn.text = HString.ParsingXml(a_attList[nowDay - 1].Extra, "rbtn").ToString();

		Transform ani = Rewards[nowDay - 1].transform.Find("Mark");
		Cursor.transform.position = ani.transform.position;
		OnCursorStart();
	}

	void OnCursorStart()
	{
		Cursor.gameObject.SetActive(true);
		Cursor.AddAlphaAnimation(0.0f, 0.0f, 1.0f, 0.5f, 0.1f);
		// The second step passes OnCursorStart as its callback, so the blink keeps repeating until
		// OnCursorStop hides the cursor.
		Cursor.AddAlphaAnimation(1.0f, 1.0f, 0.0f, 0.5f, 0.1f, OnCursorStart);
	}

	void OnCursorStop()
	{
		Cursor.gameObject.SetActive(false);
	}

	public void OnBtnReward()
	{
		if (m_bRewarded) { return; }
		OnCursorStop();
		SuperView.current.ShowPopupLoading(true);
		m_appData.server.CallServerApi("f=recvAttReward&uno=" + m_appData.user.nUserNo + "&rt=0", null, OnRewardResponse);
	}

	public void OnBtnMovieAd()
	{
		if (m_bRewarded) { return; }
		OnCursorStop();
		// A false return means no ad was shown, so no loading popup is left up. Android reports
		// this with a native toast, and other platforms with an alert.
		bool bResult = AdManager.current.ShowMovieAd(OnMovieAdsResult);
		if (bResult == true)
		{
			SuperView.current.ShowPopupLoading(true);
		}
		else
		{
			OnCursorStart();
			if (DataManager.bIsAndroid == true)
				NativeManager.CallToast(Language.GetString("MOVIE_AD_FAILED_MESSAGE"));
			else
				SuperView.current.PushPopupAlert(Language.GetString("MOVIE_AD_FAILED_MESSAGE"), null, "확인", string.Empty, null);
		}
	}

	void OnMovieAdsResult(int a_nRcode)
	{
		// Codes 1 and 2 both count as watched and claim the ad reward; the loading popup stays up
		// until OnRewardResponse.
		if (a_nRcode == 1 || a_nRcode == 2)
		{
			m_appData.server.CallServerApi("f=recvAttReward&uno=" + m_appData.user.nUserNo + "&rt=1", null, OnRewardResponse);
		}
		// Offline (-2) the ad manager also returns false, and OnBtnMovieAd shows the message.
		else if (a_nRcode != -2)
		{
			SuperView.current.HidePopupLoading();
			OnCursorStart();
			if (DataManager.bIsAndroid == true)
				NativeManager.CallToast(Language.GetString("MOVIE_AD_FAILED_MESSAGE"));
			else
				SuperView.current.PushPopupAlert(Language.GetString("MOVIE_AD_FAILED_MESSAGE"), null, "확인", string.Empty, null);
		}
	}
	void OnRewardResponse(string a_strResponse, object a_obj)
	{

		// Any rc other than 1 hides the loading popup and keeps the popup open, so the reward can be
		// asked for again.
		int nRcode = HString.ParsingXml(a_strResponse, "rc").ToAtoi();
		if (nRcode == 1)
		{
			// The gift count is the number of gift nodes in the returned gift list.
			m_appData.user.FromUserDataString(a_strResponse);
			m_appData.user.strUserGiftItems = HString.ParsingXml(a_strResponse, "gifts").ToString();
			List<HString> giftItems = HString.ParsingXmlAllNodes(m_appData.user.strUserGiftItems, "gift");
			m_appData.user.nUserGiftCount = giftItems.Count;

			AppManager.current.UpdateUserInfo();

			// This is set before the one-second animation, so reward taps during it are ignored.
			m_bRewarded = true;

			SuperView.current.HidePopupLoading();
			StartCoroutine("GetReward");
            
        }
		else
		{
			SuperView.current.HidePopupLoading();
			OnCursorStart();
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NO_REWARD_MESSAGE"), null, "확인", string.Empty, null);
		}
	}

	void OnPopView()
	{
		SuperView.current.PopPopup(this, true);
		// After closing, a FAD popup may follow, but only when enabled and online. FAD_TIME
		// records the first run, and a stored day of month that differs from today clears FAD_OFF
		// so the popup shows again.
		if (m_appData.appValue.bUseFad && HUtil.IsConnectedInternet())
		{
			if (DataManager.GetString("FAD_TIME", string.Empty) == string.Empty) //최초 실행,삭제 후 재실행
			{
				DataManager.SetString("FAD_TIME", DateTime.Now.ToString());
			}
			else
			{
				if (DateTime.Parse(DataManager.GetString("FAD_TIME", string.Empty)).Day != DateTime.Now.Day)
				{
					DataManager.SetBool("FAD_OFF", false);

				}
			}
			Debug.Log(DataManager.GetBool("FAD_OFF", false));
			if (!DataManager.GetBool("FAD_OFF", false))
			{
				SuperView.current.PushFADPopup();
			}

		}
	}

	IEnumerator GetReward()
	{
		Transform ani = Rewards[nowDay - 1].transform.Find("Mark");
		ani.GetComponent<Image>().color = new Color(1, 1, 1, 1);
		ani.GetComponent<HScaleAnimation>().AddScaleAnimation(0.1f, 0.1f, 1.2f, 0.2f, 0.0f);
		ani.GetComponent<HScaleAnimation>().AddScaleAnimation(1.2f, 1.2f, 1f, 0.1f, 0.0f);

		// The popup closes one second after the mark animation starts, then the reward toast
		// appears.
		yield return new WaitForSeconds(1f);
		OnPopView();
		SuperView.current.ShowToast(Language.GetString("ATT_REWARD_MEESAGE"),1f);
    }
}

/// <summary>
/// One attendance day: Day is 1-based, ItemType is a number or a comma-separated list, and Extra
/// holds the tags read for titles and button labels.
/// </summary>
public class AttendanceItem
{
	public int Day;
	public string ItemType;
	public string Amount;
	public string Extra;
}
