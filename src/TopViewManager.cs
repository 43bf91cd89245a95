/*
 * Top bar that shows the user's gold and second currency, with back and buy-gold buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopViewManager : HView
{

	public Text GoldText;
	public Text TicketText;

	private DataManager.AppData m_appData;

	void Start()
	{
		m_appData = DataManager.shared().appData;
		RepreshGold();
	}

	void Update()
	{
	}

	public void OnBakcBtn()
	{
		// Back does nothing while a UIGame(Clone) object exists.
		if (GameObject.Find("UIGame(Clone)"))
		{
			return;
		}
		SuperView.current.PopView(true);
	}

	public void OnPlusBtn()
	{
		SuperView.current.PushBuyGoldPopup();
	}
	public void RepreshGold()
	{
		// This can run before Start, so app data is fetched on demand, and missing labels are
		// skipped.
		if (m_appData == null)
		{
			m_appData = DataManager.shared().appData;
		}
		if (GoldText != null)
		{
			GoldText.text = HString.ToItoa(m_appData.user.nUserGold);
		}
		if (TicketText != null)
		{
			TicketText.text = HString.ToItoa(m_appData.user.nUserCur2);
		}
	}
}
