// Stands in for the GameAnalytics SDK (GameAnalyticsSDK): events are kept in a list that tests can read.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

    public static class GameAnalytics
    {
        /// <summary>Every event given, oldest first, as text ("design:..." / "progression:...").</summary>
        public static readonly List<string> Events = new List<string>();

        public static bool Initialized { get; private set; }

        public static void Initialize() { Initialized = true; }

        public static void NewDesignEvent(string eventName) { Events.Add("design:" + eventName); }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, int score)
        {
            Events.Add("progression:" + status + ":" + progression01 + ":" + score);
        }
    }
}
