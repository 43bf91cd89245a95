/*
 * An in-app purchase button. SetItem parses gold, bonus, cash and an icon index from the item's
 * strExtra and hides the bonus label when its text is empty. OnBtnItem shows the loading popup and
 * starts billing for strPID. The result callback hides the loading popup and shows an alert for
 * the duplicate-purchase and error results. Any other result closes the popup without showing an
 * alert.
 */
using UnityEngine;
using UnityEngine.UI;

public class InAppBtnItem : MonoBehaviour
{
	private IabInfoItem m_selIabInfo = null;

	public HUSprite SprIcon;
	public RectTransform TransGold;
	public Text TextGold;
	public Text TextBonus;
	public Text TextCash;

	public void SetItem(IabInfoItem a_item)
	{
		m_selIabInfo = a_item;

		string strGold = HString.ParsingXml(m_selIabInfo.strExtra, "gold").ToString();
		string strBonus = HString.ParsingXml(m_selIabInfo.strExtra, "bonus").ToString();
		string strCash = HString.ParsingXml(m_selIabInfo.strExtra, "cash").ToString();
		// The icon tag is turned into an integer with ToAtoi and used as the HUSprite index.
		int nIconRes = HString.ParsingXml(m_selIabInfo.strExtra, "icon").ToAtoi();

		SprIcon.SetSprite(nIconRes);

		TextGold.text = strGold;
		TextBonus.text = strBonus;
		TextCash.text = strCash;

		if (strBonus.Length > 0)
		{
			TextBonus.gameObject.SetActive(true);
		}
		else
		{
			TextBonus.gameObject.SetActive(false);
		}
	}

	public void OnBtnItem()
	{
		SuperView.current.ShowPopupLoading (true);
		AppManager.current.InAppBilling(m_selIabInfo.strPID, OnInAppBillingResult);
	}

	private void OnInAppBillingResult(int a_nResult)
	{
		SuperView.current.HidePopupLoading ();
		// Both failure results show a single OK-button alert with no callback.
		if (a_nResult == (int)AppManager.RESULT.ERROR_CASH_DUPLICATE) {	// 중복 결제
			SuperView.current.PushPopupAlert (Language.GetString ("ALREADY_HAVE_ITEM_POPUP_MESSAGE"), null, Language.GetString ("POPUP_OK"), string.Empty, null);
		} else if (a_nResult == (int)AppManager.RESULT.ERROR) {	// 결제 오류
			SuperView.current.PushPopupAlert (Language.GetString ("NOT_SELL_ITEM_POPUP_MESSAGE"), null, Language.GetString ("POPUP_OK"), string.Empty, null);
		}
	}
}
