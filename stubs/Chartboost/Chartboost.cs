// Stand-in for the Chartboost SDK (ChartboostSDK, ad service): the Chartboost behaviour raises didInitialize(true)
// when it starts; no ad fills, so caching raises didFailToLoad* and has* is false, unless a test sets
// Chartboost.AdsAvailable (then caching succeeds and show* raises what a shown ad raises). Answers come on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        private readonly string m_Name;

        private CBLocation(string name)
        {
            m_Name = name;
        }

        public override string ToString()
        {
            return m_Name;
        }
    }

    public enum CBImpressionError { NoAdFound }

    public class Chartboost : MonoBehaviour
    {
        // Test hook: the network has interstitials and rewarded videos to cache.
        public static bool AdsAvailable;

        private static readonly HashSet<CBLocation> s_Interstitials = new HashSet<CBLocation>();
        private static readonly HashSet<CBLocation> s_RewardedVideos = new HashSet<CBLocation>();

        public static event Action<bool> didInitialize;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        /// <summary>
        /// The two click events and didPauseClickForConfirmation are never raised here, since no ad
        /// is ever shown to tap; Chartboost raises the click events when the player taps a shown
        /// ad.
        /// </summary>
        public static event Action<CBLocation> didClickInterstitial;
        public static event Action<CBLocation> didCacheInterstitial;
        public static event Func<CBLocation, bool> shouldDisplayInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;
        public static event Action<CBLocation> didClickRewardedVideo;
        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action didPauseClickForConfirmation;
        public static event Action<CBLocation> willDisplayVideo;

        private void Start()
        {
            foreach (Action<bool> handler in AndroidCallbacks.Live(didInitialize))
            {
                handler(true);
            }
        }

        public static void cacheInterstitial(CBLocation location)
        {
            cache(s_Interstitials, location, () => didCacheInterstitial, () => didFailToLoadInterstitial);
        }

        public static bool hasInterstitial(CBLocation location)
        {
            return s_Interstitials.Contains(location);
        }

        public static void showInterstitial(CBLocation location)
        {
            if (!s_Interstitials.Remove(location))
            {
                raise(() => didFailToLoadInterstitial, location, CBImpressionError.NoAdFound);
                return;
            }
            AndroidCallbacks.Post(() =>
            {
                if (shouldDisplay(shouldDisplayInterstitial, location))
                {
                    // The ad counts as closed at once with nothing displayed; Chartboost raises
                    // these only after the player leaves the shown ad.
                    raise(() => didCloseInterstitial, location);
                    raise(() => didDismissInterstitial, location);
                }
            });
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
            cache(s_RewardedVideos, location, () => didCacheRewardedVideo, () => didFailToLoadRewardedVideo);
        }

        public static bool hasRewardedVideo(CBLocation location)
        {
            return s_RewardedVideos.Contains(location);
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (!s_RewardedVideos.Remove(location))
            {
                raise(() => didFailToLoadRewardedVideo, location, CBImpressionError.NoAdFound);
                return;
            }
            AndroidCallbacks.Post(() =>
            {
                if (shouldDisplay(shouldDisplayRewardedVideo, location))
                {
                    // The video counts as watched at once; Chartboost raises
                    // didCompleteRewardedVideo only after the player has watched the shown video.
                    raise(() => willDisplayVideo, location);
                    raise(() => didCompleteRewardedVideo, location, 1);
                    raise(() => didCloseRewardedVideo, location);
                    raise(() => didDismissRewardedVideo, location);
                }
            });
        }

        private static void cache(HashSet<CBLocation> cached, CBLocation location,
            Func<Action<CBLocation>> didCache, Func<Action<CBLocation, CBImpressionError>> didFail)
        {
            if (AdsAvailable)
            {
                cached.Add(location);
                raise(didCache, location);
            }
            else
            {
                cached.Remove(location);
                raise(didFail, location, CBImpressionError.NoAdFound);
            }
        }

        private static bool shouldDisplay(Func<CBLocation, bool> handlers, CBLocation location)
        {
            bool display = true;
            foreach (Func<CBLocation, bool> handler in AndroidCallbacks.Live(handlers))
            {
                display = handler(location);
            }
            return display;
        }

        private static void raise(Func<Action<CBLocation>> handlers, CBLocation location)
        {
            AndroidCallbacks.Post(() => AndroidCallbacks.Live(handlers()).ForEach(h => h(location)));
        }

        private static void raise<T>(Func<Action<CBLocation, T>> handlers, CBLocation location, T value)
        {
            AndroidCallbacks.Post(() => AndroidCallbacks.Live(handlers()).ForEach(h => h(location, value)));
        }
    }
}
