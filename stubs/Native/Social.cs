// Stand-in for the sign-in and posting services behind the game's SocialManager: Facebook sign-in
// and feed sharing, Twitter posting. The user agrees to each; the answers are the tagged text the
// game reads ("rc" 1 = done, "userid" for the sign-in).
using UnityEngine;

namespace NativeStandIn
{
	public static class Social
	{
		public static string FacebookLogin()
		{
			// A numeric id that stays the same for this device.
			long lUserId = 0;
			string strDeviceId = SystemInfo.deviceUniqueIdentifier;
			for (int i = 0; i < strDeviceId.Length; i++)
			{
				lUserId = (lUserId * 31 + strDeviceId[i]) % 1000000000000L;
			}
			return "<rc>1</rc><userid>" + (1000000000000L + lUserId) + "</userid>";
		}

		public static void FacebookLogout()
		{
		}

		public static string FacebookFeedShare(string a_strUrl)
		{
			Debug.Log("Facebook share: " + a_strUrl);
			return "<rc>1</rc>";
		}

		public static void InitTwitter()
		{
		}

		public static string TwitterPostStatusUpdate(string a_strText, byte[] a_bytesImage)
		{
			Debug.Log("Twitter post: " + a_strText + (a_bytesImage == null ? string.Empty : " (+ image " + a_bytesImage.Length + " bytes)"));
			return "<rc>1</rc>";
		}
	}
}
