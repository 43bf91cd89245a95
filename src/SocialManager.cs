using NativeStandIn;

/// <summary>
/// Facebook sign-in and feed sharing, and Twitter posting. Each result is tagged text with
/// "rc" (1 = done) and, for the sign-in, "userid"; an empty result means cancelled.
/// </summary>
public class SocialManager
{
	public delegate void CallbackFunc(string a_strResult, object a_objArg);

	private static SocialManager m_instance = null;

	public static void Init()
	{
		share();
	}

	public static SocialManager share()
	{
		if (m_instance == null)
		{
			m_instance = new SocialManager();
		}
		return m_instance;
	}

	public void FacebookLogin(CallbackFunc a_cb)
	{
		a_cb(Social.FacebookLogin(), null);
	}

	public void FacebookLogout()
	{
		Social.FacebookLogout();
	}

	public void FacebookFeedShare(string a_strUrl, CallbackFunc a_cb)
	{
		a_cb(Social.FacebookFeedShare(a_strUrl), null);
	}

	public void InitTwitter()
	{
		Social.InitTwitter();
	}

	public void TwitterPostStatusUpdate(string a_strText, byte[] a_bytesImage, CallbackFunc a_cb)
	{
		a_cb(Social.TwitterPostStatusUpdate(a_strText, a_bytesImage), null);
	}
}
