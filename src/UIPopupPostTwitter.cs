/*
 * Popup that previews a tweet and posts it, with an optional image downloaded first. The opener
 * sets PostText, UploadImageURL, ObjArg and Callback before Start. OnInit starts the download, and
 * the download callback keeps the file so OnBtnPostTwitter can attach its bytes. Posting is
 * refused while an image is expected but not yet downloaded. The post result is forwarded to
 * Callback, and then the popup closes itself.
 */
using UnityEngine;
using UnityEngine.UI;





using P31;

public class UIPopupPostTwitter : HPopup
{

	// ///////////////////////////////////////////////////////////////////////
	// Member variables.
	// ///////////////////////////////////////////////////////////////////////

	public delegate void CallbackFuncResult( string a_strData, object a_obj );


	public Text m_textTwitterText;
	public Image m_imageUpload;

	/// <summary>
	/// An empty string means text-only posting: no download starts and no wait is enforced.
	/// </summary>
	public string UploadImageURL = string.Empty;
	public string PostText = string.Empty;

	public object ObjArg;
	public CallbackFuncResult Callback;

	/// <summary>
	/// Stays null until a download finishes with bytes, which is the check OnBtnPostTwitter uses to
	/// wait.
	/// </summary>
	private HDownloadManager.HFileItem m_uploadFileItem = null;

	// ///////////////////////////////////////////////////////////////////////
	// Functions.
	// ///////////////////////////////////////////////////////////////////////

	// ///////////////////////////////////////////////////////////////////////
	// ///////////////////////////////////////////////////////////////////////
	private DataManager.AppData m_appData;

	void Awake()
	{
		m_appData = DataManager.shared().appData;
		InitCanvas();
	}

	// ///////////////////////////////////////////////////////////////////////
	void Start()
	{
		OnInit();
	}

	// ///////////////////////////////////////////////////////////////////////
	void OnInit()
	{
		SocialManager.share().InitTwitter();

		m_textTwitterText.text = PostText;

		if( UploadImageURL.Length > 0 )
		{
			HDownloadManager.DownloadImageFromURL( UploadImageURL, m_imageUpload, OnPostImageDownloadEnd, 0, true );
		}
	}

	// ///////////////////////////////////////////////////////////////////////
	void OnPostImageDownloadEnd( HDownloadManager.HFileItem a_fileItem )
	{
		if( a_fileItem == null || a_fileItem.bytes == null )
		{
			return;
		}

		m_uploadFileItem = a_fileItem;

		// The file is stored first, then the size update is scheduled on the main thread through
		// the no-argument overload.
		HProcManager.RunOnMainThread( OnPostImageDownloadEnd );
	}

	// ///////////////////////////////////////////////////////////////////////
	void OnPostImageDownloadEnd()
	{
		if( m_imageUpload != null )
		{
			m_imageUpload.SetNativeSize();
		}
	}

	// ///////////////////////////////////////////////////////////////////////
	public void OnBtnClose()
	{
		SuperView.current.PopPopup( this );
	}

	// ///////////////////////////////////////////////////////////////////////
	public void OnBtnPostTwitter()
	{
		// Shows a wait message if the image was requested but hasn't arrived. A download that
		// fails keeps posting blocked.
		if( UploadImageURL.Length > 0 && m_uploadFileItem == null )
		{
			SuperView.current.PushPopupAlert( Language.GetString( "TWITTER_POST_POPUP_WAIT_MESSAGE" ), null, "확인" );
			return;
		}

		SocialManager.share().TwitterPostStatusUpdate
		(
		 	PostText, m_uploadFileItem == null ? null : m_uploadFileItem.bytes, OnPostTwitterResult
		);
	}

	// ///////////////////////////////////////////////////////////////////////
	void OnPostTwitterResult( string a_strData, object a_obj )
	{
		if( Callback != null )
		{
			// Passes ObjArg, which the opener set, rather than the object that came back with the
			// result.
			Callback(a_strData, this.ObjArg);
		}
		SuperView.current.PopPopup( this );
	}

}
