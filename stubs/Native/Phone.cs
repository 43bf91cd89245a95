// Stand-in for the phone's native layer (the plugin behind the game's NativeManager): toasts, push
// info, in-app billing, offerwalls, sharing, Google sign-in and the back button at the root. It
// answers as the plugin does, by GameObject.Find(receiver).SendMessage(method, text). Billing
// answers unpaid; only a test's own call (PayNextPurchase) makes one purchase paid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NativeStandIn
{
	public static class Phone
	{
		static string m_strReceiver = string.Empty;
		static string m_strPackageName = string.Empty;
		// The phone keeps the push setting across launches, as the plugin's own preferences do.
		const string PUSH_ENABLE_KEY = "NATIVE_PUSH_ENABLE";
		static bool m_bPayNext = false;
		static List<string> m_ltPurchases = new List<string>();

		public static void Init(string a_strReceiver, string a_strPackageName)
		{
			m_strReceiver = a_strReceiver;
			m_strPackageName = a_strPackageName;
		}

		/// <summary>For tests only: the next purchase is paid.</summary>
		public static void PayNextPurchase()
		{
			m_bPayNext = true;
		}

		static void Answer(string a_strMethod, string a_strValue)
		{
			GameObject objReceiver = GameObject.Find(m_strReceiver);
			if (objReceiver == null)
			{
				return;
			}
			if (a_strValue == null)
			{
				objReceiver.SendMessage(a_strMethod);
			}
			else
			{
				objReceiver.SendMessage(a_strMethod, a_strValue);
			}
		}

		public static void UserLogin(string a_strUserNo)
		{
			Debug.Log("Phone: user " + a_strUserNo);
		}

		public static void Toast(string a_strMessage)
		{
			Debug.Log("Phone toast: " + a_strMessage);
		}

		public static void GetPushInfo()
		{
			string strDeviceId = SystemInfo.deviceUniqueIdentifier;
			Answer("OnReceivePushInfo", "<pe>" + PlayerPrefs.GetInt(PUSH_ENABLE_KEY, 1) + "</pe><pk>push-" + strDeviceId + "</pk><uuid>" + strDeviceId + "</uuid>");
		}

		public static void SetPushEnable(bool a_bEnable)
		{
			PlayerPrefs.SetInt(PUSH_ENABLE_KEY, a_bEnable ? 1 : 0);
		}

		// rc: 0 paid, 1 cancelled (not paid), 7777 restored
		public static void BuyItem(string a_strPid)
		{
			if (!m_bPayNext)
			{
				Answer("OnReceiveIAB", "<rc>1</rc><pid>" + a_strPid + "</pid>");
				return;
			}
			m_bPayNext = false;

			string strOrderId = "GPA." + Guid.NewGuid().ToString("N");
			string strData = "{\"orderId\":\"" + strOrderId + "\",\"packageName\":\"" + m_strPackageName + "\",\"productId\":\"" + a_strPid
				+ "\",\"purchaseToken\":\"" + Guid.NewGuid().ToString("N") + "\"}";
			string strPurchase = "<pid>" + a_strPid + "</pid><orderid>" + strOrderId + "</orderid><signature>standin</signature><data>" + strData + "</data>";
			m_ltPurchases.Add(strPurchase);

			Answer("OnReceiveIABReport", strPurchase);
			Answer("OnReceiveIAB", "<rc>0</rc>" + strPurchase);
		}

		public static void CheckIabInventory()
		{
			// Each purchase is consumed as soon as it is paid, so none is left to report.
		}

		public static void CheckIapRestore()
		{
			for (int i = 0; i < m_ltPurchases.Count; i++)
			{
				Answer("OnReceiveIAB", "<rc>7777</rc>" + m_ltPurchases[i]);
			}
		}

		public static void ShowOfferwall(string a_strName)
		{
			// No offer is shown or completed, so no free cash is credited; the game resumes.
			Debug.Log("Phone offerwall: " + a_strName);
			Answer("OnResume", null);
		}

		public static void Share(string a_strKind, string a_strParams)
		{
			Debug.Log("Phone share (" + a_strKind + "): " + a_strParams);
		}

		public static void GoogleLogin()
		{
			Answer("OnReceiveGoogleLogin", "<rc>1</rc><email>player-" + SystemInfo.deviceUniqueIdentifier + "@google.example</email>");
		}

		public static void GoogleLogout()
		{
			Answer("OnReceiveGoogleLogout", "<rc>1</rc>");
		}

		public static void BackButtonInMain()
		{
			// At the root the phone closes the app.
			Application.Quit();
		}
	}
}
