// Stand-in for the ad SDKs the game calls: Unity Ads (UnityEngine.Advertisements) and Google Mobile Ads
// (GoogleMobileAds.Api). Ads load at once (a rewarded video fails to load while a test sets LoadFailure), show nothing, and every show reports as finished (rewarded).
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isSupported { get { return true; } }
		// A test may set it false after the game's init: no ad is ready then.
		public static bool isInitialized { get; set; }
		public static bool isShowing { get { return false; } }

		public static void Initialize(string a_strGameId, bool a_bTestMode) { isInitialized = true; }

		public static bool IsReady(string a_strPlacementId) { return isInitialized; }

		public static void Show(string a_strPlacementId, ShowOptions a_options)
		{
			if (a_options != null && a_options.resultCallback != null)
				a_options.resultCallback(ShowResult.Finished);
		}
	}
}

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public enum AdPosition { Top, Bottom }

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message;
	}

	public class Reward : EventArgs
	{
		public double Amount = 1;
	}

	public class BannerView
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<EventArgs> OnAdClosed;

		public BannerView(string a_strAdUnitId, AdSize a_size, AdPosition a_position) { }

		// The request finishes at once; the handlers attached by then hear of it.
		public void LoadAd(AdRequest a_request) { if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty); }
		public void Hide() { }
		public void Destroy() { }
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<EventArgs> OnAdClosed;
		bool m_bLoaded;

		public InterstitialAd(string a_strAdUnitId) { }

		public void LoadAd(AdRequest a_request)
		{
			m_bLoaded = true;
			if (OnAdLoaded != null)
				OnAdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded() { return m_bLoaded; }

		public void Show()
		{
			m_bLoaded = false;
			if (OnAdClosed != null)
				OnAdClosed(this, EventArgs.Empty);
		}
	}

	public class RewardBasedVideoAd
	{
		internal static RewardBasedVideoAd s_instance = new RewardBasedVideoAd();
		bool m_bLoaded;

		public static RewardBasedVideoAd Instance { get { return s_instance; } }

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;
		public event EventHandler<Reward> OnAdRewarded;

		// Set by a test: each load fails with this message.
		public string LoadFailure;

		public void LoadAd(AdRequest a_request, string a_strAdUnitId)
		{
			if (LoadFailure != null)
			{
				if (OnAdFailedToLoad != null)
					OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = LoadFailure });
				return;
			}
			m_bLoaded = true;
			if (OnAdLoaded != null)
				OnAdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded() { return m_bLoaded; }

		// Plays nothing: opening, started, the reward, then closed.
		public void Show()
		{
			m_bLoaded = false;
			if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
			if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
			if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}
	}
}
