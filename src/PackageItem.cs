/*
 * Displays one shop package and starts its purchase. SetItem sets the background sprite and a
 * remaining-time label from the expiry string. OnBtnItem buys with gold when both the gold price
 * and the item number are set, and otherwise buys through in-app billing by product id. Gold
 * purchases refresh the open package popup, and billing results only raise alerts for two specific
 * codes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PackageItem : MonoBehaviour
{
	private AppValues.PackageItem m_selPackagetem;

	public Image BG;
	public Text RemainDate;

	public void SetItem(AppValues.PackageItem a_item)
	{
		m_selPackagetem = a_item;
		if (m_selPackagetem != null)
		{
			if (m_selPackagetem.strResName.Length > 0)
			{
				ResManager.LoadSpriteItem bgItem = ResManager.shared().LoadSprite(m_selPackagetem.strResName);
				if (bgItem != null && bgItem.sprite != null)
				{
					BG.sprite = bgItem.sprite;
				}
			}
			// The label is hidden when there is no expiry or it fails to parse.
			if (m_selPackagetem.strExpireDt.Length > 0)
			{
				DateTime expireDate = new DateTime();
				if (DateTime.TryParse(m_selPackagetem.strExpireDt, out expireDate))
				{
					TimeSpan remainTime = expireDate - DateTime.Now;
					string strMessage = string.Empty;
					// Units shrink with the time left: 2 days 5 hours shows days and hours, 3
					// hours 20 minutes shows hours and minutes, and less shows only minutes. A
					// past expiry has negative parts, so it falls through to the minutes branch.
					if (remainTime.Days > 0)
					{
						strMessage = remainTime.Days + "일 " + remainTime.Hours + "시간";
					}
					else if (remainTime.Hours > 0)
					{
						strMessage = remainTime.Hours + "시간 " + remainTime.Minutes + "분";
					}
					else
					{
						strMessage = remainTime.Minutes + "분";
					}
					RemainDate.text = strMessage;
					RemainDate.gameObject.SetActive(true);
				}
				else
				{
					RemainDate.gameObject.SetActive(false);
				}
			}
			else
			{
				RemainDate.gameObject.SetActive(false);
			}
		}
	}

	public void OnBtnItem()
	{
		if (m_selPackagetem.nGoldPrice > 0 && m_selPackagetem.nBuyItemNo > 0)
		{
            // Owning the item, or the package contents by HasPackageItems, stops the purchase with
            // an alert before BuyItem is called.
            if (DataManager.shared().appData.user.HasItem(m_selPackagetem.nBuyItemNo))
			{
				SuperView.current.PushPopupAlert(Language.GetString("ALREADY_HAVE_ITEM_POPUP_MESSAGE"), null, Language.GetString("POPUP_OK"), string.Empty, null);
				return;
			}
			if (DataManager.shared().appData.user.HasPackageItems(m_selPackagetem.strPkgItems))
			{
				SuperView.current.PushPopupAlert(Language.GetString("ALREADY_HAVE_ITEM_POPUP_MESSAGE"), null, Language.GetString("POPUP_OK"), string.Empty, null);
				return;
			}
			AppManager.current.BuyItem(m_selPackagetem.nBuyItemNo, OnBuyItemResult, false, false);
		}
		else if (m_selPackagetem.strIabPID.Length > 0)
		{
			// The loading popup stays up until OnInAppBillingResult hides it, whatever the result
			// code.
			SuperView.current.ShowPopupLoading(true);
			AppManager.current.InAppBilling(m_selPackagetem.strIabPID, OnInAppBillingResult);
		}
	}
	private void OnInAppBillingResult(int a_nResult)
	{
		SuperView.current.HidePopupLoading();
		// Only 10 and -1 show alerts; every other code just closes the loading popup.
		if (a_nResult == 10)
		{
			SuperView.current.PushPopupAlert(Language.GetString("ALREADY_HAVE_ITEM_POPUP_MESSAGE"), null, Language.GetString("POPUP_OK"), string.Empty, null);
		}
		else if (a_nResult == -1)
		{
			SuperView.current.PushPopupAlert(Language.GetString("NOT_SELL_ITEM_POPUP_MESSAGE"), null, Language.GetString("POPUP_OK"), string.Empty, null);
		}
	}
	private void OnBuyItemResult(int a_nRcode, string a_strResponse)
	{
		if (UIPackagePopup.current != null)
		{
			UIPackagePopup.current.UpdateView();
		}
	}
}
