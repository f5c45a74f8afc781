using TapsellSDK;

/// <summary>
/// The game's settings for the Tapsell rewarded video.
/// </summary>
public static class GameSettings
{
    public static string TAPSELL_ZONE_Default = "YOUR_TAPSELL_ZONE_ID";

    public static TapsellShowOptions TAPSELL_ShowOptions = new TapsellShowOptions();
}
