/*
 * Builds one row per mission from the app values, showing progress, the reward or a done label,
 * and a claim button. The button is enabled only while IsClaimable holds, and a click checks it
 * again before AppManager asks for the reward. The reply rebuilds the rows and, when the lobby
 * exists, refreshes its mission icon.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Mission list: each "Mission" event with its progress against maxcnt; a finished mission whose
/// event is not yet owned can be claimed for its reward.
/// </summary>
public class UIMissionPopup : HPopup
{
	public GameObject Item;
	public Transform List;

	private DataManager.AppData m_appData;

	void Awake()
	{
		m_appData = DataManager.shared().appData;
		InitCanvas();
	}

	void Start()
	{
		UpdateView();
	}

	void UpdateView()
	{
		DestroyChildren( List );

		List<AppValues.EventItem> ltMissionItems = m_appData.appValue.GetMissionItems();
		for( int i = 0; i < ltMissionItems.Count; i++ )
		{
			AppValues.EventItem item = ltMissionItems[i];
			int nCurCount = m_appData.user.GetMissionCount( item.nEventNo );
			int nMaxCount = HString.ToAtoi( item.GetParamXmlData( "maxcnt" ), 0 );

			GameObject objItem = Instantiate( Item );
			objItem.transform.SetParent( List );
			objItem.transform.localScale = Vector3.one;
			objItem.transform.Find( "Name" ).GetComponent<Text>().text = item.strName;
			// The shown count is capped at the target, so 7 done of 5 reads "5/7" never; it reads
			// "5/5".
			objItem.transform.Find( "Count" ).GetComponent<Text>().text = Mathf.Min( nCurCount, nMaxCount ) + "/" + nMaxCount;
			Transform tranReward = objItem.transform.Find( "Reward" );
			tranReward.GetComponent<Text>().text = m_appData.user.HasEvent( item.nEventNo ) ? Language.GetString( "DONE" ) : "+" + item.nRewardGold + "별";

			Button btnReward = tranReward.GetComponent<Button>();
			btnReward.interactable = IsClaimable( item );
			// item is declared inside the loop body, so each row's listener keeps its own event
			// number.
			btnReward.onClick.AddListener( () => OnBtnReward( item.nEventNo ) );
		}
	}

	bool IsClaimable( AppValues.EventItem a_item )
	{
		return m_appData.user.GetMissionCount( a_item.nEventNo ) >= HString.ToAtoi( a_item.GetParamXmlData( "maxcnt" ), 0 )
			&& !m_appData.user.HasEvent( a_item.nEventNo );
	}

	public void OnBtnReward( int a_nEventNo )
	{
		AppValues.EventItem item = m_appData.appValue.GetEventItem( a_nEventNo );
		// The button state was set when the rows were built, so a stale row or a second click on a
		// claimed mission stops here.
		if( !IsClaimable( item ) )
		{
			return;
		}

		AppManager.current.EventReward( a_nEventNo, OnEventRewardResult );
	}

	void OnEventRewardResult( int a_nRcode, string a_strResponse )
	{
		// Rebuilding turns the claimed row to the done label and disables its button.
		UpdateView();

		if( UILobby.current != null )
		{
			UILobby.current.UpdateMissionIcon();
		}
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup( this );
	}
}
