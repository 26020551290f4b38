// Stand-in for the Google Mobile Ads SDK (AdMob, GoogleMobileAds.Api): no ad fills, so a load raises
// OnAdFailedToLoad and IsLoaded is false, unless a test sets AdRequest.AdsAvailable (then loads succeed and Show
// raises what a shown ad raises). Answers come on a later frame, as from the SDK's own thread.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        // Test hook: the network has ads to fill every request.
        public static bool AdsAvailable;

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    /// <summary>
    /// Here a reward has no Type or Amount, unlike the SDK's Reward.
    /// </summary>
    public class Reward : EventArgs
    {
    }

    // What the ad kinds share: loading, and raising their events on a later frame.
    public abstract class Ad
    {
        protected bool m_Loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        protected void load()
        {
            m_Loaded = AdRequest.AdsAvailable;
            if (m_Loaded)
            {
                raise(() => OnAdLoaded, EventArgs.Empty);
            }
            else
            {
                raise(() => OnAdFailedToLoad, new AdFailedToLoadEventArgs { Message = "No fill" });
            }
        }

        protected void raiseOpening()
        {
            raise(() => OnAdOpening, EventArgs.Empty);
        }

        protected void raiseClosed()
        {
            raise(() => OnAdClosed, EventArgs.Empty);
        }

        protected void raise<T>(Func<EventHandler<T>> handlers, T args)
        {
            AndroidCallbacks.Post(() =>
            {
                foreach (EventHandler<T> handler in AndroidCallbacks.Live(handlers()))
                {
                    handler(this, args);
                }
            });
        }
    }

    public class BannerView : Ad
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            load();
        }

        /// <summary>
        /// Does nothing in this stub; in the SDK it shows the banner.
        /// </summary>
        public void Show()
        {
        }

        /// <summary>
        /// Does nothing here; the SDK hides the banner.
        /// </summary>
        public void Hide()
        {
        }

        public void Destroy()
        {
        }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            load();
        }

        public bool IsLoaded()
        {
            return m_Loaded;
        }

        public void Show()
        {
            if (m_Loaded)
            {
                m_Loaded = false;
                raiseOpening();
                raiseClosed();
            }
        }

        public void Destroy()
        {
        }
    }

    public class RewardBasedVideoAd : Ad
    {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            load();
        }

        public bool IsLoaded()
        {
            return m_Loaded;
        }

        public void Show()
        {
            if (m_Loaded)
            {
                m_Loaded = false;
                raiseOpening();
                raise(() => OnAdStarted, EventArgs.Empty);
                raise(() => OnAdRewarded, new Reward());
                raiseClosed();
            }
        }
    }
}
