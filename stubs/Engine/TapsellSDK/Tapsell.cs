// Stands in for the Tapsell ad SDK (TapsellSDK): every request answers "no ad available".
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
        /// <summary>No ad is available: onNoAdAvailable is called at once with the zone.</summary>
        public static void requestAd(string zoneId, bool cached, Action<TapsellAd> onAdAvailable, Action<string> onNoAdAvailable,
            Action<TapsellError> onError, Action<string> onNoNetwork, Action<TapsellAd> onExpiring)
        {
            onNoAdAvailable?.Invoke(zoneId);
        }

        /// <summary>There is no ad to show: nothing happens and no reward follows.</summary>
        public static void showAd(TapsellAd ad, TapsellShowOptions showOptions) { }

        public static void setRewardListener(Action<TapsellAdFinishedResult> onFinished) { }
    }
}
