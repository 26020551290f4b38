// Stand-in for the RevMob SDK (Revmob, ad service): RevMob.Start finds the named object's IRevMobListener and
// starts the session; no ad fills, so the listener hears AdDidFail or RewardedVideoNotCompletelyLoaded, unless a
// test sets RevMob.AdsAvailable (then ads load and show). The listener hears it on a later frame, as by UnitySendMessage.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Revmob
{
    public interface IRevMobListener
    {
        void SessionIsStarted();
        void AdDidReceive(string revMobAdType);
        void AdDidFail(string revMobAdType);
        void AdDisplayed(string revMobAdType);
        void UserClosedTheAd(string revMobAdType);
        void RewardedVideoLoaded();
        void RewardedVideoNotCompletelyLoaded();
        void RewardedVideoStarted();
        void RewardedVideoFinished();
        void RewardedVideoCompleted();
    }

    public class RevMob
    {
        public static class ADTYPE
        {
            public const string BANNER = "Banner";
            public const string FULLSCREEN = "Fullscreen";
        }

        // Test hook: the network has banners, fullscreens and rewarded videos to fill.
        public static bool AdsAvailable;

        private readonly IRevMobListener m_Listener;

        private RevMob(IRevMobListener listener)
        {
            m_Listener = listener;
        }

        /// <summary>
        /// appIds is ignored in this stub, unlike the real SDK, which starts its session with the
        /// app id given for the running platform.
        /// </summary>
        public static RevMob Start(Dictionary<string, string> appIds, string gameObjectName)
        {
            RevMob revMob = new RevMob(GameObject.Find(gameObjectName).GetComponent<IRevMobListener>());
            revMob.send(l => l.SessionIsStarted());
            return revMob;
        }

        public RevMobBanner CreateBanner()
        {
            sendLoaded(ADTYPE.BANNER);
            return new RevMobBanner(this);
        }

        public RevMobFullscreen CreateFullscreen()
        {
            sendLoaded(ADTYPE.FULLSCREEN);
            return new RevMobFullscreen(this, AdsAvailable);
        }

        public RevMobFullscreen CreateRewardedVideo()
        {
            bool loaded = AdsAvailable;
            send(l =>
            {
                if (loaded)
                {
                    l.RewardedVideoLoaded();
                }
                else
                {
                    l.RewardedVideoNotCompletelyLoaded();
                }
            });
            return new RevMobFullscreen(this, loaded);
        }

        private void sendLoaded(string adType)
        {
            bool loaded = AdsAvailable;
            send(l =>
            {
                if (loaded)
                {
                    l.AdDidReceive(adType);
                }
                else
                {
                    l.AdDidFail(adType);
                }
            });
        }

        internal void send(Action<IRevMobListener> call)
        {
            AndroidCallbacks.Post(() =>
            {
                if ((m_Listener as UnityEngine.Object) != null)
                {
                    call(m_Listener);
                }
            });
        }
    }

    public class RevMobBanner
    {
        private readonly RevMob m_RevMob;

        internal RevMobBanner(RevMob revMob)
        {
            m_RevMob = revMob;
        }

        public void Show()
        {
            m_RevMob.send(l => l.AdDisplayed(RevMob.ADTYPE.BANNER));
        }
    }

    public class RevMobFullscreen
    {
        private readonly RevMob m_RevMob;
        private bool m_Loaded;

        internal RevMobFullscreen(RevMob revMob, bool loaded)
        {
            m_RevMob = revMob;
            m_Loaded = loaded;
        }

        public void Show()
        {
            show(l => { });
        }

        /// <summary>
        /// In this stub the started, finished and completed callbacks all arrive on the same later
        /// frame, between AdDisplayed and UserClosedTheAd, whereas the real SDK sends them as the
        /// video plays.
        /// </summary>
        public void ShowRewardedVideo()
        {
            show(l =>
            {
                l.RewardedVideoStarted();
                l.RewardedVideoFinished();
                l.RewardedVideoCompleted();
            });
        }

        private void show(Action<IRevMobListener> played)
        {
            bool loaded = m_Loaded;
            m_Loaded = false;
            m_RevMob.send(l =>
            {
                if (!loaded)
                {
                    l.AdDidFail(RevMob.ADTYPE.FULLSCREEN);
                    return;
                }
                l.AdDisplayed(RevMob.ADTYPE.FULLSCREEN);
                played(l);
                l.UserClosedTheAd(RevMob.ADTYPE.FULLSCREEN);
            });
        }
    }
}
