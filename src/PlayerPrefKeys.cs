/*
 * Gathers in one place the string keys for stored settings, cached data and flags, so code that
 * reads and writes an entry can share one spelling of its key. The fields are static and not
 * readonly, so a value assigned at runtime changes the key for every later user.
 */
using UnityEngine;

public static class PlayerPrefKeys {
    // variables
    public static string PlayMusic = "PlayMusic";
    /// <summary>
    /// Here and below the stored key text can differ from the field name, as SFX and DialogSFX do;
    /// changing the text would leave values saved under the old key unread.
    /// </summary>
    public static string PlaySFX = "SFX";
    public static string PlayDialog = "DialogSFX";
    public static string ActiveNotifications = "ActiveNotifications";
    public static string ActiveVibration = "ActiveVibration";
    public static string VersionMinor = "VersionMinor";
    public static string VersionMajor = "VersionMajor";
    public static string CacheAmmo = "CacheAmmo";
    public static string CacheTank = "CacheTank";
    public static string CacheLevels = "CacheLevels";
    public static string CacheTutorialGifts = "CacheTutorialGifts";
    public static string CacheUpdateAmmoValue = "CacheUpdateAmmoValue";
    public static string CacheArena = "CacheArena";
    public static string CacheChests = "CacheChests";
    public static string CacheRageLevels = "CacheRageLevels";
    public static string CacheMainQuests = "CacheMainQuests";
    public static string GoogleLoggedIn = "IsGoogleLoggedIn";
    public static string LastMessageSeenDate = "LastMessageSeenDate";
    public static string HaveRateBefore = "HaveRateBefore";
    public static string LastVersionCode = "LastVersionCode";
}
