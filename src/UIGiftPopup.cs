using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Gift box (prefab "UIPopupGift", found by ServerData under its clone name): lists the user's
/// gifts and claims one or all of them. ServerData sends the list and the claimed rewards here.
/// </summary>
public class UIGiftPopup : HPopup
{
	public GameObject Item;
	public Transform List;
	public GameObject EmptyText;
	public ToastItemManager ToastItem;

	private DataManager.AppData m_appData;

	void Awake()
	{
		m_appData = DataManager.shared().appData;
		InitCanvas();
	}

	void Start()
	{
		m_appData.server.GetGiftList( null );
	}

	/// <summary>
	/// Sent by ServerData with every gift list reply.
	/// </summary>
	void SetGiftList( List<GiftItem> a_ltGifts )
	{
		DestroyChildren( List );

		for( int i = 0; i < a_ltGifts.Count; i++ )
		{
			GiftItem gift = a_ltGifts[i];
			GameObject objItem = Instantiate( Item );
			objItem.transform.SetParent( List );
			objItem.transform.localScale = Vector3.one;
			objItem.transform.Find( "Sender" ).GetComponent<Text>().text = gift.strSender;
			objItem.transform.Find( "Message" ).GetComponent<Text>().text = gift.strMessage;
			objItem.transform.Find( "EndTime" ).GetComponent<Text>().text = gift.EndTime;
			objItem.transform.Find( "Recv" ).GetComponent<Button>().onClick.AddListener( () => OnBtnRecv( gift.GiftID ) );
		}

		EmptyText.SetActive( a_ltGifts.Count < 1 );

		if( UILobby.current != null )
		{
			UILobby.current.UpdateGiftIcon();
		}
	}

	public void OnBtnRecv( int a_nGiftID )
	{
		m_appData.server.RecvGift( a_nGiftID, OnRecvGiftResult );
	}

	public void OnBtnRecvAll()
	{
		m_appData.server.RecvGiftAll( OnRecvGiftResult );
	}

	/// <summary>
	/// ServerData applied the rewarded user data; the screens show it now.
	/// </summary>
	void OnRecvGiftResult( int a_nRcode, string a_strResponse )
	{
		AppManager.current.UpdateUserInfo();
	}

	/// <summary>
	/// One toast per claimed reward; an empty list shows the "no gifts" toast.
	/// </summary>
	void ShowToastAnim( List<string> a_ltMessages )
	{
		if( a_ltMessages.Count < 1 )
		{
			ShowToast( string.Empty );
		}
		for( int i = 0; i < a_ltMessages.Count; i++ )
		{
			ShowToast( a_ltMessages[i] );
		}
	}

	void ShowRandomAnim( List<string> a_ltMessages )
	{
		ShowToastAnim( a_ltMessages );
	}

	void ShowToast( string a_strMessage )
	{
		ToastItemManager objToast = Instantiate( ToastItem );
		objToast.transform.SetParent( transform );
		objToast.transform.localScale = Vector3.one;
		objToast.SendMessage( "SetMSG", a_strMessage );
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup( this );
	}
}
