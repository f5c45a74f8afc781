/*
 * Checks GameBullet's ammo count and infinite flag, its per-level upgrade data and resource
 * lookup, the fixed ammo ids for shot kinds and for healing or shield ammo, and how GameCache
 * classes a tank. Tests that need resources or tanks set SharedInfo.resources or SharedInfo.cache
 * first, because the code under test reads them from there.
 */
using System.Collections.Generic;
using Xunit;

public class GameBulletTests
{
    [Fact]
    public void InfiniteAmmoKeepsItsCountUntilMadeFinite()
    {
        var bullet = new GameBullet();
        bullet.Count = 5;
        Assert.Equal(5, bullet.Count.Get());
        bullet.Count = -3;
        Assert.True(bullet.isEmpty);

        // While the flag is set, any count written reads back as -1, and the ammo is never empty.
        bullet.IsInfinit = true;
        bullet.Count = 7;
        Assert.Equal(-1, bullet.Count.Get());
        Assert.False(bullet.isEmpty);

        // Clearing the flag resets the count to 0, and a later count does not turn the flag back
        // on.
        bullet.IsInfinit = false;
        Assert.Equal(0, bullet.Count.Get());
        bullet.Count = 7;
        Assert.False(bullet.IsInfinit);
        Assert.Equal(7, bullet.Count.Get());
    }

    [Fact]
    public void UpgradesGoLevelByLevel()
    {
        var bullet = new GameBullet { Updates = new List<AmmoUpdateRequire> { new AmmoUpdateRequire { level = 2, Metal = 100 }, new AmmoUpdateRequire { level = 3, Metal = 300 } } };
        // The entry asked for at a level is the next level's: level 2 gives level 3 with 300
        // metal, level 3 has nothing past it, and a bullet with no list has a top level of 1.
        Assert.Equal(300, bullet.GetUpdateRequires(2).Metal);
        Assert.Null(bullet.GetUpdateRequires(3));
        Assert.Equal(3, bullet.GetMaxLevel());
        Assert.Equal(1, new GameBullet().GetMaxLevel());
    }

    [Fact]
    public void UpdateResourcesAreCountedOverTheNonZeroRequirements()
    {
        SharedInfo.resources = new Resource();
        SharedInfo.resources.Res_Chip = 4;
        var require = new AmmoUpdateRequire { Wood = 2, Chip = 6 };
        string name = "";
        int req = 0, have = 0;

        // With Wood 2 and Chip 6, index 2 lands on Chip, setting the 6 required against the 4
        // held. Index 3 runs past the last non-zero requirement, returns false and leaves the name
        // as it was.
        Assert.True(new GameBullet().GetUpdateResource(require, 2, ref name, ref req, ref have));
        Assert.Equal(("Chip", 6, 4), (name, req, have));
        Assert.False(new GameBullet().GetUpdateResource(require, 3, ref name, ref req, ref have));
        Assert.Equal("Chip", name);

        Assert.Equal(1, GameBullet.GetAmmoResId("GunPowder"));
        Assert.Equal(13, GameBullet.GetAmmoResId("Gas"));
        // Names match case-sensitively, and an unknown spelling gives -1.
        Assert.Equal(-1, GameBullet.GetAmmoResId("gas"));
    }

    [Fact]
    public void ShotKindsAndHealingAmmoAreFixedIds()
    {
        Assert.True(GameBullet.IsMoveLinear(27) && GameBullet.IsGhost(27));
        Assert.False(GameBullet.IsGhost(25));
        Assert.True(GameBullet.IsSplash(51));
        Assert.True(C_AmmoInfo.IsHealthyAmmo(57));
        Assert.False(C_AmmoInfo.IsHealthyAmmo(39));
        Assert.True(C_AmmoInfo.IsShieldAmmo(39));
    }

    [Fact]
    public void ATanksClassIsItsLargestDeck()
    {
        SharedInfo.cache = new GameCache();
        SharedInfo.cache.AllTanks = new[]
        {
            new C_TankInfo { Id = 1, Level = 1, LightDeckCount = 5, MediumDeckCount = 4, HeavyDeckCount = 2 },
            new C_TankInfo { Id = 2, Level = 1, LightDeckCount = 2, MediumDeckCount = 4, HeavyDeckCount = 4 },
            new C_TankInfo { Id = 3, Level = 1, LightDeckCount = 1, MediumDeckCount = 2, HeavyDeckCount = 5 },
        };
        Assert.Equal(BulletType.Ligh, SharedInfo.cache.GetTankType(1));
        // Tank 2 ties its medium and heavy decks at 4 and is classed Medium, so a tie goes to the
        // lighter class.
        Assert.Equal(BulletType.Medium, SharedInfo.cache.GetTankType(2));
        Assert.Equal(BulletType.Heavy, SharedInfo.cache.GetTankType(3));
        Assert.Equal(BulletType.None, SharedInfo.cache.GetTankType(9));
        Assert.Equal("Heavy tank", MessaageManager.GetMessage(489 + (int)SharedInfo.cache.GetTankType(3)));
    }
}
