/*
 * Wraps the Google Mobile Ads plugin behind AdsManager.ManagerInterface to load and show a bottom
 * smart banner, an interstitial and a rewarded video. Each Request method builds a fresh ad
 * request and wires event handlers, and the banner and interstitial close handlers request a new
 * ad, so another one starts loading after every close. Rewarded video progress is tracked in
 * videoCompleted by the open and reward handlers. The close handler then queues the caller's
 * callback on ExecuteOnMainThread, which Update drains under a lock. The Request methods must run
 * before the show methods, which dereference the fields they set.
 */
using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdmobManager : AdsManager.ManagerInterface
{
    private BannerView bannerView;
    private RewardBasedVideoAd rewardBasedVideo;
    private InterstitialAd interstitial;

    /// <summary>
    /// Static, so it is shared by every instance; the video close handler adds work here and Update
    /// runs it, both while holding a lock on the queue object itself.
    /// </summary>
    public static readonly Queue<Action> ExecuteOnMainThread = new Queue<Action>();

    /// <summary>
    /// cbsAdded keeps the rewarded video handlers from being attached more than once;
    /// videoCompleted stays false from the opening of a video until its reward event.
    /// </summary>
    private bool cbsAdded = false, videoCompleted = false;
    /// <summary>
    /// Callback from showRewardedVideo, replaced on each successful show and given videoCompleted
    /// after the video closes.
    /// </summary>
    Action<bool> handleRewardVideo;

    void Awake()
    {
    }

    public void RequestBanner()
    {
        string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
        // Hides and destroys any previous banner before the field is replaced, so repeated
        // requests leave a single live view.
        if (bannerView != null) {
            bannerView.Hide();
            bannerView.Destroy();
        }

        AdSize adSize = AdSize.SmartBanner;
        bannerView = new BannerView(adUnitId, adSize, AdPosition.Bottom);

        AdRequest request = new AdRequest.Builder().Build();

        bannerView.LoadAd(request);

        // Handlers go on the new view each time, because the previous view was destroyed above.
        bannerView.OnAdLoaded += HandleOnAdLoaded;
        bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        bannerView.OnAdOpening += HandleOnAdOpening;
        bannerView.OnAdClosed += HandleOnAdClosed;
        bannerView.OnAdLeavingApplication += HandleOnAdLeavingApplication;
    }

    #region admob banner callbacks
    void HandleOnAdLoaded(object sender, EventArgs args)
    {
        Debug.LogFormat("Admob: HandleOnAdLoaded: {0}", args.ToString());
    }

    void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.LogFormat("Admob: HandleOnAdFailedToLoad: {0}", args.Message);
    }

    void HandleOnAdOpening(object sender, EventArgs args)
    {
        Debug.LogFormat("Admob: HandleOnAdOpening: {0}", args.ToString());
    }

    void HandleOnAdClosed(object sender, EventArgs args)
    {
        Debug.LogFormat("Admob: HandleOnAdClosed: {0}", args.ToString());
        // Loads a new banner whenever one closes, which destroys the current view first.
        RequestBanner();
    }

    void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
        Debug.LogFormat("Admob: HandleOnAdLeavingApplication: {0}", args.ToString());
    }
    #endregion

    public void RequestInterstitial()
    {
        string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
        if (interstitial != null) {
            interstitial.Destroy();
        }

        interstitial = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);

        interstitial.OnAdClosed += HandleOnInterstitialClosed;
    }

    #region admob interstitial callbacks
    void HandleOnInterstitialClosed(object sender, EventArgs args)
    {
        // Starts loading the next interstitial so showInterstitial has one available after each
        // close.
        RequestInterstitial();
    }
    #endregion


    public void RequestRewardBasedVideo()
    {
        string adunitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

        // Instance is the plugin's shared rewarded video object, so the same object is reloaded on
        // every call.
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        AdRequest request = new AdRequest.Builder().Build();
        this.rewardBasedVideo.LoadAd(request, adunitId);

        // Because the object is shared, attaching handlers on each reload would stack duplicates
        // and run the close handler, and with it the caller's callback, several times per video.
        if (!cbsAdded)
        {
            this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
            this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
            this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
            this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
            this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
            this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
            this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
            cbsAdded = true;
        }
    }

    public override bool hasRewardedVideo()
    {
        // False before RequestRewardBasedVideo has ever run, since the field is still null.
        bool hasVideo = rewardBasedVideo != null && rewardBasedVideo.IsLoaded();
        Debug.LogFormat("Admob: hasRewardedVideo: {0}", hasVideo);
        return hasVideo;
    }

    #region RewardBasedVideo callbacks
    private void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        Debug.LogFormat("Admob: HandleRewardBasedVideoLoaded: {0}", args.ToString());
    }

    private void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.LogFormat("Admob: HandleRewardBasedVideoFailedToLoad: {0}", args.Message);
    }

    private void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        Debug.LogFormat("Admob: HandleRewardBasedVideoOpened: {0}", args.ToString());
        // Resets the result at the start of each viewing so a reward from an earlier video is not
        // carried over.
        videoCompleted = false;
    }

    private void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        Debug.LogFormat("Admob: HandleRewardBasedVideoStarted: {0}", args.ToString());
    }

    private void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        Debug.LogFormat("Admob: HandleRewardBasedVideoRewarded: {0}", args.ToString());
        videoCompleted = true;
    }

    private void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        Debug.LogFormat("Admob: HandleRewardBasedVideoClosed: {0}", args.ToString());
        // Work is queued for Update instead of running here; the lambda reads videoCompleted when
        // Update runs it, not when it is queued, then passes it to the caller and loads the next
        // video.
        lock (ExecuteOnMainThread)
        {
            ExecuteOnMainThread.Enqueue(() => {
                if (handleRewardVideo != null)
                {
                    handleRewardVideo(videoCompleted);
                }
                RequestRewardBasedVideo();
            });
        }
    }

    private void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        Debug.LogFormat("Admob: HandleRewardBasedVideoLeftApplication: {0}", args.ToString());
    }
    #endregion

    public override void showBanner()
    {
        bannerView.Show();
    }

    public override void hideBanner()
    {
        bannerView.Hide();
    }

    public override void showInterstitial()
    {
        if (interstitial.IsLoaded())
            interstitial.Show();
    }

    public override void showRewardedVideo(Action<bool> cb)
    {
        // If no video is loaded, nothing is shown, the callback is not stored and cb is never
        // called.
        if (rewardBasedVideo.IsLoaded())
        {
            handleRewardVideo = cb;
            rewardBasedVideo.Show();
        }
    }

    void Update()
    {
        lock (ExecuteOnMainThread)
        {
            // Runs every queued action in the order added; the lock is held throughout, so a close
            // handler arriving meanwhile waits until draining ends.
            while (ExecuteOnMainThread.Count > 0)
            {
                ExecuteOnMainThread.Dequeue().Invoke();
            }
        }
    }
}
