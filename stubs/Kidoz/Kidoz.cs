// Stand-in for the Kidoz ads SDK (KidozSDK.Kidoz): a blank interstitial that raises the SDK's callbacks and prints what it would do.
using System;
using UnityEngine;

namespace KidozSDK
{
    /// <summary>
    /// Subscribing to <see cref="initSuccess"/> starts the SDK: initSuccess is raised on the next
    /// frame. loadInterstitialAd: interstitialReady on the next frame (then shown at once when
    /// autoShow). showInterstitial of a loaded ad prints "[ads] interstitial shown", raises
    /// interstitialOpen on the next frame and interstitialClose on the frame after (a blank ad).
    /// Every callback gets an empty string. State and handlers are dropped when Host.Reset destroyed
    /// the runner (the next subscription starts a new session).
    /// </summary>
    public static partial class Kidoz
    {
        private static Action<string> onInitSuccess, onInitError, onInterstitialOpen, onInterstitialClose,
            onInterstitialReady, onInterstitialOnLoadFail, onInterstitialOnNoOffers;
        private static bool initialized, initializing, loaded, loading, showing;

        public static event Action<string> initSuccess
        {
            add
            {
                AdRunner.Ensure();
                onInitSuccess += value;
                if (initialized || initializing) return;
                initializing = true;
                Debug.Log("[ads] Kidoz init");
                AdRunner.Later(() =>
                {
                    initializing = false;
                    initialized = true;
                    Raise(onInitSuccess);
                });
            }
            remove { onInitSuccess -= value; }
        }

        public static event Action<string> initError
        {
            add { AdRunner.Ensure(); onInitError += value; }
            remove { onInitError -= value; }
        }

        public static event Action<string> interstitialOpen
        {
            add { AdRunner.Ensure(); onInterstitialOpen += value; }
            remove { onInterstitialOpen -= value; }
        }

        public static event Action<string> interstitialClose
        {
            add { AdRunner.Ensure(); onInterstitialClose += value; }
            remove { onInterstitialClose -= value; }
        }

        public static event Action<string> interstitialReady
        {
            add { AdRunner.Ensure(); onInterstitialReady += value; }
            remove { onInterstitialReady -= value; }
        }

        public static event Action<string> interstitialOnLoadFail
        {
            add { AdRunner.Ensure(); onInterstitialOnLoadFail += value; }
            remove { onInterstitialOnLoadFail -= value; }
        }

        public static event Action<string> interstitialOnNoOffers
        {
            add { AdRunner.Ensure(); onInterstitialOnNoOffers += value; }
            remove { onInterstitialOnNoOffers -= value; }
        }

        public static bool getIsInterstitialLoaded()
        {
            AdRunner.Ensure();
            return loaded;
        }

        public static void loadInterstitialAd(bool autoShow)
        {
            AdRunner.Ensure();
            Debug.Log("[ads] interstitial load" + (autoShow ? " (show when ready)" : ""));
            if (loaded)
            {
                if (autoShow) showInterstitial();
                return;
            }
            if (loading) return;
            loading = true;
            AdRunner.Later(() =>
            {
                loading = false;
                loaded = true;
                Raise(onInterstitialReady);
                if (autoShow) showInterstitial();
            });
        }

        public static void showInterstitial()
        {
            AdRunner.Ensure();
            if (!loaded || showing)
            {
                Debug.Log("[ads] interstitial show skipped: " + (showing ? "one is showing" : "none loaded"));
                return;
            }
            loaded = false;
            showing = true;
            Debug.Log("[ads] interstitial shown");
            AdRunner.Later(() =>
            {
                Raise(onInterstitialOpen);
                AdRunner.Later(() =>
                {
                    showing = false;
                    Debug.Log("[ads] interstitial closed");
                    Raise(onInterstitialClose);
                });
            });
        }

        private static void Raise(Action<string> handlers) => handlers?.Invoke("");

        private sealed class AdRunner : HiddenRunner<AdRunner>
        {
            /// <summary>A new session (after Host.Reset): the SDK starts over and forgets the old handlers.</summary>
            protected override void Fresh()
            {
                initialized = initializing = loaded = loading = showing = false;
                onInitSuccess = onInitError = onInterstitialOpen = onInterstitialClose = null;
                onInterstitialReady = onInterstitialOnLoadFail = onInterstitialOnNoOffers = null;
            }
        }
    }
}
