using UnityEngine;

/// <summary>
/// The player's sound and notification choices (kept in PlayerPrefs by the menu) and the game's
/// fixed settings.
/// </summary>
public class Settings
{
    public bool PlayMusic = true;
    public bool PlaySFX = true;
    public bool PlayDialogs = true;
    public bool ActiveNotifications = true;
    public bool ActiveVibration = true;

    /// <summary>
    /// Force of a shot at power 100. Applied for one 0.02 s physics step to a shell of mass 1, it
    /// gives 500 units/s, the speed the bot's aim predicts (10 units a step at power 100).
    /// </summary>
    public SafeInt BulletShotPower = 25000;
    public float MaxTankPower = 100;

    public Color blueLight = Color.blue;
    public Color redLight = Color.red;
    public Color yellowLight = Color.yellow;

    public int MajorVersion = 1;
    public string CafeBazaarPackageName = "com.example.tanks";
    public string WebsiteAddress = "https://example.com";
    public string InstagramAddress = "https://example.com/instagram";
    public string TelegramAddress = "https://example.com/telegram";
    public string SupportTelegramAddress = "https://example.com/support/telegram";
    public string SupportWhatsapp = "https://example.com/support/whatsapp";
}
