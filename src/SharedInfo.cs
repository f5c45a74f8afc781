using System.Collections.Generic;

/// <summary>
/// The state every scene shares: the player's resources, buildings, profile and settings, the
/// game's tables, and the battle being played. Every member exists from the start; the tables and
/// the player's data are filled from the server.
/// </summary>
public static class SharedInfo
{
    public static Resource resources = new Resource();
    public static GameCache cache = new GameCache();
    public static MenuData menuData = new MenuData();
    public static Settings settings = new Settings();
    public static BattleDatas battleData = new BattleDatas();
    public static PlayerInfo playerInfo = new PlayerInfo();
    public static ProfileData profileData = new ProfileData();
    public static TapsellAdvertisement tapsellAd = new TapsellAdvertisement();
    public static WeaponSelection selectWeapons = new WeaponSelection();

    /// <summary>
    /// The deck chosen for the next battle.
    /// </summary>
    public static GameBullet[] bullets = new GameBullet[0];

    public static List<TutorialGift> TutorialGifts = new List<TutorialGift>();

    /// <summary>
    /// Where the shop scene scrolls to when it opens ("Gem", or "" for the start).
    /// </summary>
    public static string ShopSceneScrollTo = "";

    /// <summary>
    /// The ammo the ammo shop scrolls to when it opens; -1 for none.
    /// </summary>
    public static int AmmoShopScrollToBulletId = -1;

    /// <summary>
    /// The gift of a tutorial step, or null when the step has none.
    /// </summary>
    public static TutorialGift GetTutorialGift(int stepId)
    {
        return TutorialGifts.Find(x => x.StepId == stepId);
    }
}
