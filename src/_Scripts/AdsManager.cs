/*
 * Keeps one ad manager alive across scene loads and sends banner, interstitial and rewarded-video
 * requests to two ad-network components it adds to its own GameObject. Awake registers for
 * Chartboost's initialization event, adds both components, requests Admob banner and interstitial
 * only while the remove-ads flag is zero, and requests Admob rewarded video in every case.
 * Interstitials and rewarded videos go to Chartboost when it has one ready and otherwise to Admob,
 * while banners go only to Admob.
 */
using UnityEngine;
using System;

using ChartboostSDK;

public class AdsManager : MonoBehaviour
{
    AdmobManager m_AdmobManager;
    ChartboostManager m_CBManager;

    public static AdsManager instance;

    /// <summary>
    /// Both ad components derive from this, so each exposes the same show and query calls.
    /// </summary>
    public abstract class ManagerInterface : MonoBehaviour
    {
        public abstract void showBanner();
        public abstract void hideBanner();
        public abstract void showInterstitial();
        public abstract bool hasRewardedVideo();
        public abstract void showRewardedVideo(Action<bool> cb);
    }

    void Awake()
    {
        AdsManager.instance = this;
        DontDestroyOnLoad(gameObject);

        // Subscribed here so chartboostDidInitialize can issue the first Chartboost cache
        // requests.
        Chartboost.didInitialize += chartboostDidInitialize;

        m_AdmobManager = gameObject.AddComponent<AdmobManager>();
        m_CBManager = gameObject.AddComponent<ChartboostManager>();

        if (PlayerData.m_RemoveAdsBought.Value == 0)
        {
            m_AdmobManager.RequestBanner();
            m_AdmobManager.RequestInterstitial();
        }
        m_AdmobManager.RequestRewardBasedVideo();
    }

    void chartboostDidInitialize(bool initted)
    {
        if (initted && PlayerData.m_RemoveAdsBought.Value == 0)
            Chartboost.cacheInterstitial(CBLocation.Default);

        // Rewarded video is cached even when initialization failed or ads were removed.
        Chartboost.cacheRewardedVideo(CBLocation.Default);
    }

    #region framework interface
    public void showBanner()
    {
        m_AdmobManager.showBanner();
    }

    public void hideBanner()
    {
        m_AdmobManager.hideBanner();
    }

    public void showInterstitial()
    {
        if (m_CBManager.hasInterstitial())
        {
            m_CBManager.showInterstitial();
        }
        else
        {
            m_AdmobManager.showInterstitial();
        }
    }

    public bool hasRewardedVideo()
    {
        return m_CBManager.hasRewardedVideo() ||
            m_AdmobManager.hasRewardedVideo();
    }

    /// <summary>
    /// If neither network has a video ready, nothing is shown and cb is not invoked.
    /// </summary>
    public void showRewardedVideo(Action<bool> cb)
    {
        if (m_CBManager.hasRewardedVideo())
        {
            m_CBManager.showRewardedVideo(cb);
        }
        else if (m_AdmobManager.hasRewardedVideo())
        {
            m_AdmobManager.showRewardedVideo(cb);
        }
    }
    #endregion
}
