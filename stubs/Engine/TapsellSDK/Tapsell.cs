// Stands in for the Tapsell ad SDK (TapsellSDK): every request answers "no ad available", unless a
// test's own call to SetAd has put an ad in place.
using System;

namespace TapsellSDK
{
    public class TapsellAd
    {
        public string adId;
        public string zoneId;
    }

    public class TapsellError
    {
        public string error;
        public string zoneId;
    }

    public class TapsellShowOptions
    {
        public bool backDisabled;
        public bool immersiveMode;
        public int rotationMode;
        public bool showDialog;
    }

    public class TapsellAdFinishedResult
    {
        public string adId;
        public string zoneId;
        public bool completed;
        public bool rewarded;
    }

    public static class Tapsell
    {
        static TapsellAdFinishedResult nextAd;
        static bool adShown;

        /// <summary>
        /// For tests: later requests find an ad, whose showing ends as given (watched to the end,
        /// rewarded); null goes back to "no ad".
        /// </summary>
        public static void SetAd(TapsellAdFinishedResult ad)
        {
            nextAd = ad;
            adShown = false;
        }

        /// <summary>No ad is available (onNoAdAvailable is called at once with the zone), unless a
        /// test set one (onAdAvailable).</summary>
        public static void requestAd(string zoneId, bool cached, Action<TapsellAd> onAdAvailable, Action<string> onNoAdAvailable,
            Action<TapsellError> onError, Action<string> onNoNetwork, Action<TapsellAd> onExpiring)
        {
            if (nextAd != null)
                onAdAvailable?.Invoke(new TapsellAd { adId = "ad", zoneId = zoneId });
            else
                onNoAdAvailable?.Invoke(zoneId);
        }

        /// <summary>Shows the test's ad; with none, nothing happens and no reward follows.</summary>
        public static void showAd(TapsellAd ad, TapsellShowOptions showOptions)
        {
            adShown = nextAd != null;
        }

        /// <summary>The ad just shown has played: the listener gets how it ended.</summary>
        public static void setRewardListener(Action<TapsellAdFinishedResult> onFinished)
        {
            if (adShown)
            {
                adShown = false;
                onFinished(nextAd);
            }
        }
    }
}
