using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Gold shop: in-app product rows (InAppBtnItem) and the event, free-charge and movie-ad rows
/// (EventBtnItem) of the free-gold category.
/// </summary>
public class UIBuyGoldPopup : HPopup
{
	public const string IAB_CATEGORY = "gold";
	public const string EVENT_CATEGORY = "FreeGold";

	public static UIBuyGoldPopup current = null;

	// Set when the player leaves for the store to install an app; the installed apps are checked
	// again when the popup becomes visible.
	public static bool RefreshAppList = false;

	public Text TextGold;
	public InAppBtnItem InAppItem;
	public Transform InAppList;
	public EventBtnItem EventItem;
	public Transform EventList;

	private DataManager.AppData m_appData;

	void Awake()
	{
		m_appData = DataManager.shared().appData;
		current = this;
		InitCanvas();
	}

	void Start()
	{
		UpdateView();
	}

	void OnDestroy()
	{
		if( current == this )
		{
			current = null;
		}
	}

	public override void OnViewVisible()
	{
		if( RefreshAppList )
		{
			RefreshAppList = false;
			OnCheckInstalledAppList();
		}
	}

	/// <summary>
	/// Shows the gold and rebuilds the rows, so owned products and claimed events show as done.
	/// </summary>
	public void UpdateView()
	{
		TextGold.text = HString.ToItoa( m_appData.user.nUserGold );

		DestroyChildren( InAppList );
		DestroyChildren( EventList );

		List<IabInfoItem> ltIabItems = m_appData.resManager.GetIabInfoItems( IAB_CATEGORY );
		for( int i = 0; i < ltIabItems.Count; i++ )
		{
			InAppBtnItem objItem = Instantiate( InAppItem );
			objItem.transform.SetParent( InAppList );
			objItem.transform.localScale = Vector3.one;
			objItem.SetItem( ltIabItems[i] );
		}

		List<AppValues.EventItem> ltEventItems = m_appData.appValue.GetEventItems( EVENT_CATEGORY );
		for( int i = 0; i < ltEventItems.Count; i++ )
		{
			EventBtnItem objItem = Instantiate( EventItem );
			objItem.transform.SetParent( EventList );
			objItem.transform.localScale = Vector3.one;
			objItem.SetItem( ltEventItems[i] );
		}
	}

	/// <summary>
	/// Claims the first unclaimed app-install event whose app the user data lists as installed.
	/// </summary>
	public void OnCheckInstalledAppList()
	{
		List<AppValues.EventItem> ltEventItems = m_appData.appValue.GetEventItems( EVENT_CATEGORY );
		for( int i = 0; i < ltEventItems.Count; i++ )
		{
			AppValues.EventItem item = ltEventItems[i];
			if( item.nType == AppValues.EventItem.EVENT_TYPE_APP_INSTALL && !m_appData.user.HasEvent( item.nEventNo ) && m_appData.user.HasApp( item.strParams ) )
			{
				AppManager.current.EventReward( item.nEventNo, OnEventRewardedEnd );
				return;
			}
		}
	}

	public void OnEventRewardedEnd( int a_nRcode, string a_strResponse )
	{
		UpdateView();
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup( this );
	}
}
