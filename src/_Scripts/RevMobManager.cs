/*
 * Drives RevMob banner, fullscreen interstitial and rewarded video ads, and reports each outcome
 * through a one-shot Action<bool>. Each show method stores its callback and creates the ad at once
 * if the session has started; otherwise SessionIsStarted later creates an ad for every callback
 * still pending. RevMob's listener methods then move the flow on: AdDidReceive shows a received
 * banner or fullscreen ad, AdDisplayed and AdDidFail pass true or false, and the rewarded video
 * methods show the video on load and report completion. Each callback is cleared after it is
 * called, so it fires at most once.
 */
using System.Collections.Generic;
using Revmob;
using UnityEngine;
using System;

class RevMobManager : MonoBehaviour, IRevMobListener
{
    RevMob m_Revmob;
    /// <summary>
    /// Set only by SessionIsStarted; until then the show methods just store their callbacks.
    /// </summary>
    bool m_SessionIsStarted;
    RevMobBanner m_Banner;
    RevMobFullscreen m_Interstitial;
    RevMobFullscreen m_RewardedVideo;

    Action<bool> m_ShowBannerCB;
    Action<bool> m_ShowInterstitialCB;
    Action<bool> m_ShowRewardedVideoCB;

    /// <summary>
    /// RevMob.Start returns the object used to create every ad; the session counts as started only
    /// once SessionIsStarted is called.
    /// </summary>
    public void init(Dictionary<string, string> REVMOB_APP_IDS, string gameObjectName)
    {
        m_Revmob = RevMob.Start(REVMOB_APP_IDS, gameObjectName);
    }

    public void showBanner(Action<bool> cb)
    {
        m_ShowBannerCB = cb;
        if (m_SessionIsStarted)
        {
            createBanner();
        }
    }

    public void showInterstitial(Action<bool> cb)
    {
        m_ShowInterstitialCB = cb;
        // A fullscreen ad created earlier is shown again directly; otherwise a new one is created
        // and later shown from AdDidReceive once it arrives.
        if (m_SessionIsStarted && m_Interstitial != null)
            m_Interstitial.Show();
        else if (m_SessionIsStarted)
            createInterstitial();
    }

    public void showRewardedVideo(Action<bool> cb)
    {
        m_ShowRewardedVideoCB = cb;
        if (m_SessionIsStarted)
        {
            createRewardedVideo();
        }
    }

    void createBanner()
    {
        m_Banner = m_Revmob.CreateBanner();
    }

    void createInterstitial()
    {
        m_Interstitial = m_Revmob.CreateFullscreen();
    }

    void createRewardedVideo()
    {
        m_RewardedVideo = m_Revmob.CreateRewardedVideo();
    }

    public void SessionIsStarted()
    {
        m_SessionIsStarted = true;
        Debug.LogFormat("SessionStarted");

        // A non-null callback marks a show request made before the session started; each is served
        // now, in the order banner, interstitial, rewarded video.
        if(m_ShowBannerCB != null)
        {
            createBanner();
        }

        if(m_ShowInterstitialCB != null)
        {
            createInterstitial();
        }
        if (m_ShowRewardedVideoCB != null)
        {
            createRewardedVideo();
        }
    }

    public void SessionNotStarted(string message)
    {
        Debug.LogFormat("SessionNotStarted: {0}", message);
    }

    public void AdDisplayed(string revMobAdType)
    {
        Debug.Log("RevMob Ad Displayed: " + revMobAdType);

        // Any type other than banner is routed to the interstitial callback; each callback is
        // nulled after use, so later events of that type report nothing.
        if (revMobAdType.Equals(RevMob.ADTYPE.BANNER, StringComparison.Ordinal) &&
            m_ShowBannerCB != null)
        {
            m_ShowBannerCB(true);
            m_ShowBannerCB = null;
        }
        else if (!revMobAdType.Equals(RevMob.ADTYPE.BANNER, StringComparison.Ordinal) &&
            m_ShowInterstitialCB != null)
        {
            m_ShowInterstitialCB(true);
            m_ShowInterstitialCB = null;
        }
    }

    public void AdDidReceive(string revMobAdType)
    {
        Debug.LogFormat("AdDidReceive: {0}", revMobAdType);

        // Shows the ad as soon as it is received, using m_Interstitial for every type other than
        // banner.
        if (revMobAdType.Equals(RevMob.ADTYPE.BANNER, StringComparison.Ordinal))
            m_Banner.Show();
        else
            m_Interstitial.Show();
    }

    public void AdDidFail(string revMobAdType)
    {
        Debug.Log("RevMob Ad Failed: " + revMobAdType);

        if (revMobAdType.Equals(RevMob.ADTYPE.BANNER, StringComparison.Ordinal) &&
            m_ShowBannerCB != null)
        {
            m_ShowBannerCB(false);
            m_ShowBannerCB = null;
        }
        else if (!revMobAdType.Equals(RevMob.ADTYPE.BANNER, StringComparison.Ordinal) &&
            m_ShowInterstitialCB != null)
        {
            m_ShowInterstitialCB(false);
            m_ShowInterstitialCB = null;
        }
    }

    public void UserClickedInTheAd(string revMobAdType)
    {
        Debug.LogFormat("UserClickedInTheAd: {0}", revMobAdType);
    }

    public void UserClosedTheAd(string revMobAdType)
    {
        Debug.LogFormat("UserClosedTheAd: {0}", revMobAdType);
    }

    public void VideoLoaded()
    {
        Debug.Log("VideoLoaded");
    }

    public void VideoNotCompletelyLoaded()
    {
        Debug.Log("VideoNotCompletelyLoaded");
    }

    public void VideoStarted()
    {
        Debug.Log("VideoStarted");
    }

    public void VideoFinished()
    {
        Debug.Log("VideoFinished");
    }

    public void RewardedVideoLoaded()
    {
        Debug.Log("RewardedVideoLoaded");

        // The video is shown as soon as it loads; if no rewarded video was created, the waiting
        // caller is told false instead.
        if (m_RewardedVideo != null)
        {
            m_RewardedVideo.ShowRewardedVideo();
        }
        else if (m_ShowRewardedVideoCB != null)
        {
            m_ShowRewardedVideoCB(false);
            m_ShowRewardedVideoCB = null;
        }
    }

    public void RewardedVideoNotCompletelyLoaded()
    {
        Debug.Log("RewardedVideoNotCompletelyLoaded");

        // Reports failure to the waiting caller, if there is one.
        if (m_ShowRewardedVideoCB != null)
        {
            m_ShowRewardedVideoCB(false);
            m_ShowRewardedVideoCB = null;
        }
    }

    public void RewardedVideoStarted()
    {
        Debug.Log("RewardedVideoStarted");
    }

    public void RewardedVideoFinished()
    {
        Debug.Log("RewardedVideoFinished");
    }

    public void RewardedVideoCompleted()
    {
        Debug.Log("RewardedVideoCompleted");

        // Only this event passes true to the rewarded video callback.
        if (m_ShowRewardedVideoCB != null)
        {
            m_ShowRewardedVideoCB(true);
            m_ShowRewardedVideoCB = null;
        }
    }

    public void RewardedPreRollDisplayed()
    {
        Debug.Log("RewardedPreRollDisplayed");
    }
}
