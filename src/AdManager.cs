/*
 * Shows ads: an AdMob bottom banner, an AdMob interstitial, and rewarded video from AdMob or Unity
 * Ads. InitAds must run with the interstitial enabled before ShowFad, because ShowFad calls
 * interstitialAd directly. The rewarded path starts at ShowMovieAd, which rotates a queue of
 * network names and sends the request to ShowAdmobMovieAd or ShowUnityMovieAd. Each show stores
 * its callback in the shared MovieAdCallback field, so a newer show replaces an older one.
 * Callback codes are 1 for a reward, 0 for an unfinished Unity Ads video, -1 for no video, -2 for
 * no network, and -10 for an AdMob close without a reward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour 
{
    /// <summary>
    /// Awake sets this to the instance, so the last one awakened is the one other code reaches.
    /// </summary>
    public static AdManager current = null;
    bool m_bUseBanner = false;
    bool m_bUseFad = false;
    /// <summary>
    /// Set true only by the load callback, so IsBannerOn reports a loaded banner, not a requested
    /// one.
    /// </summary>
    bool m_bBannerShowing = false;
    string m_strBannerAdid = string.Empty;
    string m_strFadAdid = string.Empty;
    BannerView bannerView = null;
    AdRequest adRequestBanner = null;
    InterstitialAd interstitialAd = null;
    AdRequest adRequestInterstitialAd = null;
    public delegate void CallbackFuncInt(int a_nRcode);
    CallbackFuncInt MovieAdCallback = null;
    /// <summary>
    /// OnShowUnityMovieAd checks readiness at most this many times, then reports -1.
    /// </summary>
    const int UNITYADS_MAX_RETRY_COUNT = 14;
    int m_nUnityAdsRetryCount = 0;

    /// <summary>
    /// Marks a ShowFad that is waiting for a load, so OnFadLoadedCB shows the ad instead of only
    /// caching it.
    /// </summary>
    bool m_bShowFadAfterLoaded = false;
    
    void Awake()
    {
        // singleton pattern
        current = this;
    }

    void OnApplicationPause(bool pauseStatus)
    {
    }
    public void InitAds(bool a_bUseBanner, bool a_bUseFad, string a_strBannerAdid, string a_strFadAdid)
    {
        m_bUseBanner = a_bUseBanner;
        m_bUseFad = a_bUseFad;
        m_strBannerAdid = a_strBannerAdid;
        m_strFadAdid = a_strFadAdid;
        if(true == m_bUseBanner)
        {
            Debug.Log("Admob Banner Init - " + m_strBannerAdid);
            AdRequest.Builder adRequestBuilder = new AdRequest.Builder();
            // Built once and reused by every BannerView that ShowBanner creates later.
            adRequestBanner = adRequestBuilder.Build();
        }
        // The null check means the interstitial is built only once, so later InitAds calls change
        // m_strFadAdid but not the id of the existing ad.
        if(true == m_bUseFad && null == interstitialAd)
        {
            Debug.Log("Admob Interstitial Ad Init - " + m_strFadAdid);
			AdRequest.Builder adRequestBuilder = new AdRequest.Builder();
			adRequestInterstitialAd = adRequestBuilder.Build();

            interstitialAd = new InterstitialAd(m_strFadAdid);
            interstitialAd.OnAdLoaded += OnFadLoadedCB;
            interstitialAd.OnAdClosed += OnFadCloseCB;

            // This first load only preloads, so the flag stays false and nothing is shown when it
            // finishes.
            m_bShowFadAfterLoaded = false;
            interstitialAd.LoadAd(adRequestInterstitialAd);
        }
    }
    /// <summary>
    /// Passing true does not display a banner, so ShowBanner must still be called.
    /// </summary>
    public void SetBannerOn(bool a_bOn)
    {
        m_bUseBanner = a_bOn;
        if(false == m_bUseBanner)
        {
            HideBanner();
        }
    }
    public void SetFadOn(bool a_bOn)
    {
        m_bUseFad = a_bOn;
    }
    public void ShowBanner()
    {
        if(false == m_bUseBanner)
        {
            return;
        }
        // Only one view exists at a time, so repeated calls do nothing until HideBanner clears
        // bannerView.
        if (null == bannerView)
        {
            bannerView = new BannerView(m_strBannerAdid, AdSize.Banner, AdPosition.Bottom);
            bannerView.LoadAd(adRequestBanner);
            bannerView.OnAdLoaded += OnBannerLoadedCB;
            bannerView.OnAdClosed += OnBannerCloseCB;
        }
    }
    /// <summary>
    /// Destroying the view instead of only hiding it makes the next ShowBanner create and load a
    /// fresh one.
    /// </summary>
    public void HideBanner()
    {
        if(null != bannerView)
        {
            bannerView.Hide();
            bannerView.Destroy();
            bannerView = null;
        }
        m_bBannerShowing = false;
    }

    public bool IsBannerOn()
    {
        return m_bBannerShowing;
    }
    void OnBannerLoadedCB(System.Object sender, EventArgs args)
    {
        m_bBannerShowing = true;
    }
    void OnBannerCloseCB(System.Object sender, EventArgs args)
    {
        m_bBannerShowing = false;
    }
    public void ShowFad()
    {
        if(false == m_bUseFad)
        {
            return;
        }

        if(true == interstitialAd.IsLoaded())
        {
            interstitialAd.Show();
        }
        else
        {
            // No ad is ready yet, so the show is deferred to OnFadLoadedCB when this load
            // finishes.
            m_bShowFadAfterLoaded = true;
            interstitialAd.LoadAd(adRequestInterstitialAd);
        }
    }
    void OnFadLoadedCB(System.Object sender, EventArgs args)
    {
        if(m_bShowFadAfterLoaded)
        {
            m_bShowFadAfterLoaded = false;
            interstitialAd.Show();
        }
    }

    /// <summary>
    /// Reloading right after a close lets the next ShowFad find an ad already loaded, unless
    /// interstitials were turned off.
    /// </summary>
    void OnFadCloseCB(System.Object sender, EventArgs args)
    {
        if(false == m_bUseFad)
        {
            return;
        }
        m_bShowFadAfterLoaded = false;
        interstitialAd.LoadAd(adRequestInterstitialAd);
    }
    // ------------------------------ Fad order ~
    List<string> m_ltMovieAdQueue = new List<string>();
    /// <summary>
    /// Fills the same m_ltMovieAdQueue as SetMovieAdPriority. Entries are not trimmed, so
    /// "AdmobVideoAd, UnityAds" stores " UnityAds", which ShowMovieAd's switch sends to the default
    /// AdMob case.
    /// </summary>
    public void SetFadPriority(string a_strPriodity)
    {
        string[] strPriority = a_strPriodity.Split(',');
        m_ltMovieAdQueue.Clear();
        for(int n=0; n<strPriority.Length; n++)
        {
            m_ltMovieAdQueue.Add(strPriority[n]);
        }
    }
    //////////////////////////////////////////////////////////////////
    public bool InitAdmobMovieAd(string a_strAdKey)
    {
        AdRequest.Builder adRequestBuilder = new AdRequest.Builder();
        adRequestVideoAd = adRequestBuilder.Build();
        // Called when an ad request has successfully loaded.
        RewardBasedVideoAd.Instance.OnAdLoaded += (sender, args) =>
        {
            if(m_bPlayAfterLoadAdmobVideoAd)
            {
                m_bPlayAfterLoadAdmobVideoAd = false;
                // Uses the callback that ShowAdmobMovieAd stored when it deferred the show.
                ShowAdmobMovieAd(MovieAdCallback);
            }
        };
        // Called when an ad request failed to load.
        RewardBasedVideoAd.Instance.OnAdFailedToLoad += (sender, args) =>
        {
            print(args.Message);
            // A show that waited for this load reports -1 (no video), as Unity Ads does when none
            // is ready, and is no longer pending.
            if(m_bPlayAfterLoadAdmobVideoAd)
            {
                m_bPlayAfterLoadAdmobVideoAd = false;
                if(null != MovieAdCallback) MovieAdCallback(-1);
            }
        };
        // Called when an ad is shown.
        RewardBasedVideoAd.Instance.OnAdOpening += (sender, args) =>
        {
        };
        // Called when the ad starts to play.
        RewardBasedVideoAd.Instance.OnAdStarted += (sender, args) =>
        {
        };
        // Called when the ad is closed.
        RewardBasedVideoAd.Instance.OnAdClosed += (sender, args) =>
        {
            if(null != MovieAdCallback)
            {
                // If OnAdRewarded has already run, it has set the callback to null, so this close
                // reports nothing further.
                MovieAdCallback(-10);
            }
        };
        // Called when the ad will leave the application (e.g. browser).
        RewardBasedVideoAd.Instance.OnAdLeavingApplication += (sender, args) =>
        {
        };
		RewardBasedVideoAd.Instance.OnAdRewarded += (sender, args) =>
		{
			if(null != MovieAdCallback)
			{
                // A reward with a zero amount is reported as -10, the same code a plain close
                // gives.
                if(args.Amount > 0.0f)
				MovieAdCallback(1);
                else MovieAdCallback(-10);
			}
			m_bPlayAfterLoadAdmobVideoAd = false;
			// Clearing the callback keeps a later close event from reporting this show again.
			MovieAdCallback = null;
		    // Preloads the next video so a later show can play at once.
		    LoadAdmobMovieAd();
		};


		m_strAdmobMovieAdKey = a_strAdKey;
        m_bInitAdmobVideoAd = true;
        m_bPlayAfterLoadAdmobVideoAd = false;
        LoadAdmobMovieAd();

        return true;
    }
    bool m_bInitAdmobVideoAd = false;
	bool m_bPlayAfterLoadAdmobVideoAd = false;

	string m_strAdmobMovieAdKey = string.Empty;
	AdRequest adRequestVideoAd = null;
    public void LoadAdmobMovieAd()
    {
        // Does nothing before InitAdmobMovieAd has stored a non-empty key.
        if(true == m_bInitAdmobVideoAd && m_strAdmobMovieAdKey.Length > 0)
        {
			RewardBasedVideoAd.Instance.LoadAd(adRequestVideoAd, m_strAdmobMovieAdKey);
        }
    }

    /// <summary>
    /// Returns false without calling the callback when AdMob is not initialized. True means the
    /// video was shown or a deferred load was started.
    /// </summary>
    public bool ShowAdmobMovieAd(CallbackFuncInt a_cb = null)
    {
        if(m_bInitAdmobVideoAd == false)
        {
            return false;
        }
        if (Application.internetReachability== NetworkReachability.NotReachable)
        {
            if(null != a_cb) a_cb(-2);
            return false;
        }

        // Replaces any callback left by an earlier show on either network.
        MovieAdCallback = a_cb;
        if (RewardBasedVideoAd.Instance.IsLoaded())
        {
			RewardBasedVideoAd.Instance.Show();
        }
		else
		{
			m_bPlayAfterLoadAdmobVideoAd = true;
			LoadAdmobMovieAd();
		}
        return true;
    }

    public bool ShowMovieAd(CallbackFuncInt a_cb = null)
    {
        // An empty queue is filled from the initialized networks, AdMob first.
        if(m_ltMovieAdQueue.Count < 1)
        {
            if(true == m_bInitAdmobVideoAd) m_ltMovieAdQueue.Add("AdmobVideoAd");
            if(true == m_bInitUnityAd) m_ltMovieAdQueue.Add("UnityAds");
        }
        if(m_ltMovieAdQueue.Count < 1)
        {
            return false;
        }

        // The first entry moves to the end. For example, ["AdmobVideoAd","UnityAds"] shows AdMob
        // and becomes ["UnityAds","AdmobVideoAd"], so the two networks alternate.
        string strType = m_ltMovieAdQueue[0];
        m_ltMovieAdQueue.RemoveAt(0);
        m_ltMovieAdQueue.Add(strType);

        bool bRet = false;
        switch(strType)
        {
            case "UnityAds":
                bRet = ShowUnityMovieAd(a_cb);
                break;
            case "AdmobVideoAd":
                bRet = ShowAdmobMovieAd(a_cb);
                break;
            // Unknown names fall back to AdMob.
            default:
                bRet = ShowAdmobMovieAd(a_cb);
                break;
        }
        return bRet;
    }
    public void SetMovieAdPriority(string a_strPriodity)
    {
        string[] strPriority = a_strPriodity.Split(',');
        m_ltMovieAdQueue.Clear();
        for(int n=0; n<strPriority.Length; n++)
        {
            m_ltMovieAdQueue.Add(strPriority[n]);
        }
    }

    //////////////////////////////////////////////////////////////////
    // unity 
    //
    public string UnityAdsKey = string.Empty;
    public string UnityZoneID = "rewardedVideoZone";
    bool m_bInitUnityAd = false;
    /// <summary>
    /// The key and zone are stored even when unsupported. Then the method returns false and
    /// m_bInitUnityAd stays false, so ShowMovieAd never queues Unity Ads.
    /// </summary>
    public bool InitUnityMovieAd(string a_strAdKey, string a_strZoneID = "rewardedVideoZone")
    {
        UnityAdsKey = a_strAdKey;
        UnityZoneID = a_strZoneID;
        if(!Advertisement.isSupported)
        {
            return false;
        }
        if (!Advertisement.isInitialized)
        {
            // The second argument is Unity Ads' testMode, passed as false.
            Advertisement.Initialize(UnityAdsKey, false);
        }
        m_bInitUnityAd = true;
        return true;
    }

    /// <summary>
    /// Reflects only Unity Ads, not AdMob videos.
    /// </summary>
    public bool isShowingMovieAd
    {
        get {
            return Advertisement.isShowing;
        }
    }
    public bool ShowUnityMovieAd(CallbackFuncInt a_cb = null)
    {
        if(m_bInitUnityAd == false)
        {
            return false;
        }
        if (Application.internetReachability== NetworkReachability.NotReachable)
        {
            if(null != a_cb) a_cb(-2);
            return false;
        }
        MovieAdCallback = a_cb;
        // Each show gets a full set of retries.
        m_nUnityAdsRetryCount = 0;
        OnShowUnityMovieAd();

        return true;
    }
    void OnShowUnityMovieAd()
    {
        if(m_nUnityAdsRetryCount < UNITYADS_MAX_RETRY_COUNT)
        {
            if (Advertisement.IsReady(UnityZoneID))
            {
                var options = new ShowOptions { resultCallback = OnUnityMovieAdResultCallback };
                Advertisement.Show(UnityZoneID, options);

            }
            else
            {
                m_nUnityAdsRetryCount ++;
                // Queues another call to this method through HProcManager.RunOnMainThread with a
                // 0.5 delay argument. After 14 failed checks, the next call reports -1.
                HProcManager.RunOnMainThread(OnShowUnityMovieAd, 0.5f);
            }
        }
        else
        {
            if(null != MovieAdCallback) MovieAdCallback(-1);
        }
    }

    /// <summary>
    /// Only Finished reports 1. Skipped and Failed both report 0.
    /// </summary>
    void OnUnityMovieAdResultCallback(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                if(null != MovieAdCallback) MovieAdCallback(1);
                break;
            default:
                if(null != MovieAdCallback) MovieAdCallback(0);
                break;
        }
    }

}
