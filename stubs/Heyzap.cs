// Stand-in for the Heyzap ad SDK (an ad service, not rebuilt): a fetched video ad becomes
// available on a later frame; showing it reports "show" then "hide". Every call is logged.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public delegate void NetworkCallbackListener(string network, string callback);

        internal static NetworkCallbackListener listener;

        static HeyzapAds() => Host.reset += () => listener = null;

        public static void Start(string publisherId, int options) => Debug.Log("HeyzapAds.Start(" + publisherId + ", " + options + ")");

        public static void SetNetworkCallbackListener(NetworkCallbackListener l) => listener = l;
    }

    public static class HZVideoAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        static AdDisplayListener display;
        static bool available;

        static HZVideoAd() => Host.reset += () => { display = null; available = false; };

        public static void SetDisplayListener(AdDisplayListener l) => display = l;

        public static void Fetch() => Host.later(() =>
        {
            available = true;
            display?.Invoke("available", "default");
        });

        public static bool IsAvailable() => available;

        public static void Show()
        {
            Debug.Log("HZVideoAd.Show()");
            if (!available)
            {
                Host.later(() => display?.Invoke("failed", "default"));
                return;
            }
            available = false;
            // Unlike the SDK, no ad is displayed here: show and hide are reported back to back on
            // one later frame.
            Host.later(() =>
            {
                display?.Invoke("show", "default");
                HeyzapAds.listener?.Invoke("stand-in", "show");
                display?.Invoke("hide", "default");
            });
        }
    }

    public static class HZInterstitialAd
    {
        public static void Show() => Debug.Log("HZInterstitialAd.Show()");
    }

    public static class HZBannerAd
    {
        public static void Hide() => Debug.Log("HZBannerAd.Hide()");
    }
}
