/*
 * Serves AdsManager's Chartboost interstitials and rewarded videos through the Chartboost static
 * API at the default location, with empty banner methods. OnEnable attaches the handlers to
 * Chartboost's static events and OnDisable detaches them, so callbacks arrive only while the
 * component is enabled. Dismissal handlers request the next ad of the same kind, which keeps
 * hasInterstitial and hasRewardedVideo able to report one ready. The first interstitial cached
 * after the component starts is shown at once unless remove-ads was bought. Rewarded-video
 * completion reports back through the callback stored by showRewardedVideo.
 */
using ChartboostSDK;
using UnityEngine;
using System;

public class ChartboostManager : AdsManager.ManagerInterface
{
    /// <summary>
    /// Holds the callback from the most recent showRewardedVideo; each call replaces it.
    /// </summary>
    Action<bool> m_RewardedVideoCompleted;
    /// <summary>
    /// True until the first didCacheInterstitial, which uses it to auto-show only the first cached
    /// interstitial.
    /// </summary>
    bool m_Startup = true;

    public bool hasInterstitial()
    {
        return Chartboost.hasInterstitial(CBLocation.Default);
    }

    public override bool hasRewardedVideo()
    {
        return Chartboost.hasRewardedVideo(CBLocation.Default);
    }

    public override void hideBanner()
    { }

    public override void showBanner()
    { }

    public override void showInterstitial()
    {
        Chartboost.showInterstitial(CBLocation.Default);
    }

    public override void showRewardedVideo(Action<bool> cb)
    {
        // Stored before the show call because completion arrives later as a separate event.
        m_RewardedVideoCompleted = cb;
        Chartboost.showRewardedVideo(CBLocation.Default);
    }

    #region delegate methods
    /// <summary>
    /// Paired with OnDisable so no handler stays attached to the static events after the component
    /// is disabled or destroyed.
    /// </summary>
    void OnEnable()
    {
        Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
        Chartboost.didDismissInterstitial += didDismissInterstitial;
        Chartboost.didCloseInterstitial += didCloseInterstitial;
        Chartboost.didClickInterstitial += didClickInterstitial;
        Chartboost.didCacheInterstitial += didCacheInterstitial;
        Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
        Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
        Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
        Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
        Chartboost.didClickRewardedVideo += didClickRewardedVideo;
        Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
        Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        Chartboost.didPauseClickForConfirmation += didPauseClickForConfirmation;
        Chartboost.willDisplayVideo += willDisplayVideo;
    }

    void OnDisable()
    {
        Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
        Chartboost.didDismissInterstitial -= didDismissInterstitial;
        Chartboost.didCloseInterstitial -= didCloseInterstitial;
        Chartboost.didClickInterstitial -= didClickInterstitial;
        Chartboost.didCacheInterstitial -= didCacheInterstitial;
        Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
        Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
        Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
        Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
        Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
        Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
        Chartboost.shouldDisplayRewardedVideo -= shouldDisplayRewardedVideo;
        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
        Chartboost.didPauseClickForConfirmation -= didPauseClickForConfirmation;
        Chartboost.willDisplayVideo -= willDisplayVideo;
    }

    #region Interstitial Delegate methods

    void didFailToLoadInterstitial(CBLocation location, CBImpressionError error)
    {
        Debug.Log(string.Format("didFailToLoadInterstitial: {0} at location {1}", error, location));
    }

    void didDismissInterstitial(CBLocation location)
    {
        Debug.Log("didDismissInterstitial: " + location);
        // Requests a replacement after dismissal so the next showInterstitial can use Chartboost
        // instead of falling back to Admob.
        Chartboost.cacheInterstitial(CBLocation.Default);
    }

    void didCloseInterstitial(CBLocation location)
    {
        Debug.Log("didCloseInterstitial: " + location);
    }

    void didClickInterstitial(CBLocation location)
    {
        Debug.Log("didClickInterstitial: " + location);
    }

    void didCacheInterstitial(CBLocation location)
    {
        Debug.Log("didCacheInterstitial: " + location);

        // The flag is cleared whether or not the ad was shown, so later cache events never trigger
        // an automatic show.
        if (m_Startup)
        {
            if (PlayerData.m_RemoveAdsBought.Value == 0)
                showInterstitial();
            m_Startup = false;
        }
    }

    bool shouldDisplayInterstitial(CBLocation location)
    {
        Debug.Log("shouldDisplayInterstitial: " + location);
        // Returning true lets Chartboost display every interstitial it is asked to show.
        return true;
    }
    #endregion

    #region Rewarded Video Delegates

    void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
    {
        Debug.Log(string.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));
    }

    void didDismissRewardedVideo(CBLocation location)
    {
        Debug.Log("didDismissRewardedVideo: " + location);
        // Re-caches after dismissal so hasRewardedVideo can be true for the next request.
        Chartboost.cacheRewardedVideo(CBLocation.Default);
    }

    void didCloseRewardedVideo(CBLocation location)
    {
        Debug.Log("didCloseRewardedVideo: " + location);
    }

    void didClickRewardedVideo(CBLocation location)
    {
        Debug.Log("didClickRewardedVideo: " + location);
    }

    void didCacheRewardedVideo(CBLocation location)
    {
        Debug.Log("didCacheRewardedVideo: " + location);
    }

    bool shouldDisplayRewardedVideo(CBLocation location)
    {
        Debug.Log("shouldDisplayRewardedVideo: " + location);
        // Returning true lets every rewarded-video request display.
        return true;
    }

    /// <summary>
    /// The callback only ever receives true here, and the reward amount is only logged; dismissal
    /// or load failure does not invoke it.
    /// </summary>
    void didCompleteRewardedVideo(CBLocation location, int reward)
    {
        if (m_RewardedVideoCompleted != null)
        {
            m_RewardedVideoCompleted(true);
        }
        Debug.Log(string.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
    }

    void didPauseClickForConfirmation()
    {
        Debug.Log("didPauseClickForConfirmation called");
    }

    void willDisplayVideo(CBLocation location)
    {
        Debug.Log("willDisplayVideo: " + location);
    }
    #endregion
    #endregion
}
