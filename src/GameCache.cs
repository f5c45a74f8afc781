using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The game's tables (tanks, ammo, building levels, rage levels, arenas, chests) and the shop
/// offers, as the server sends them. Empty until then; ShopDetails stays null until the shop is
/// fetched.
/// </summary>
public class GameCache
{
    public C_TankInfo[] AllTanks = new C_TankInfo[0];
    public GameBullet[] AllBulletsInfo = new GameBullet[0];
    public BuildingLevels biuldingLevels = new BuildingLevels();
    public List<C_RageLevel> rageLevels = new List<C_RageLevel>();
    public List<UpdateAmmoValue> updateAmmoValues = new List<UpdateAmmoValue>();
    public List<C_ArenaChest> allChests = new List<C_ArenaChest>();
    public List<C_Arena> arenas = new List<C_Arena>();

    public C_ShopDetail ShopDetails;
    public C_ChestPreview ShopChest1;
    public C_ChestPreview ShopChest2;
    public C_ChestPreview ShopChest3;
    public List<C_ArenaBundle> ArenaBundles = new List<C_ArenaBundle>();
    public List<C_ArenaBundle> SpecialBundles = new List<C_ArenaBundle>();

    /// <summary>
    /// Ids (1-based) of the avatars that speak with the female voice set.
    /// </summary>
    public List<int> FemaleAvatars = new List<int>();

    /// <summary>
    /// The ammo with this id, or null.
    /// </summary>
    public GameBullet GetBullet(int id)
    {
        return AllBulletsInfo.FirstOrDefault(x => x.bltID == id);
    }

    /// <summary>
    /// avatarIndex is the avatar id - 1.
    /// </summary>
    public bool AvatarIsFemale(int avatarIndex)
    {
        return FemaleAvatars.Contains(avatarIndex + 1);
    }

    /// <summary>
    /// A tank's class is the ammo class its level-1 deck holds most of (a tie goes to the lighter
    /// class); None when the tank is not in the table.
    /// </summary>
    public BulletType GetTankType(int tankId)
    {
        C_TankInfo tank = AllTanks.FirstOrDefault(x => x.Id == tankId && x.Level == 1);
        if (tank == null)
            return BulletType.None;
        if (tank.HeavyDeckCount > tank.MediumDeckCount && tank.HeavyDeckCount > tank.LightDeckCount)
            return BulletType.Heavy;
        if (tank.MediumDeckCount > tank.LightDeckCount)
            return BulletType.Medium;
        return BulletType.Ligh;
    }
}
