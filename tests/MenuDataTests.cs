/*
 * Checks MenuData's buildings against level tables built here, with no server or scene. Menu
 * replaces SharedInfo.cache and SharedInfo.menuData, where the buildings read their rows, so each
 * test starts from the same tables.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class MenuDataTests
{
    /// <summary>
    /// In each row, oil is half the metal, gems are 5 per level and experience is 10 per level.
    /// Level 2 with 900 metal therefore gives 450 oil, 10 gems and 20 experience.
    /// </summary>
    static C_Level Row(int level, int min, int max, int metal = 0, float hours = 0)
    {
        return new C_Level { LLevel = level, LMinValue = min, LMaxValue = max, MetalRequire = metal, OilRequire = metal / 2, GemRequire = 5 * level, PHUpdateTime = hours, EarnXp = 10 * level };
    }

    static MenuData Menu()
    {
        SharedInfo.cache = new GameCache();
        BuildingLevels levels = SharedInfo.cache.biuldingLevels;
        // For a collector, a row's min value is its capacity and its max value is its collect
        // rate. For a metal-storage row, the max value is the capacity at that storage level.
        levels.MetalColector = new List<C_Level> { Row(0, 0, 0), Row(1, 200, 50, 100, 0.5f), Row(2, 600, 100, 400, 1.5f) };
        levels.MetalStorage = new List<C_Level> { Row(0, 0, 1000), Row(1, 0, 2500), Row(2, 0, 6000) };
        levels.StorageLevel = new List<C_Level> { Row(0, 0, 0), Row(1, 0, 0, 150, 1), Row(2, 0, 0, 900, 2) };
        SharedInfo.menuData = new MenuData();
        return SharedInfo.menuData;
    }

    [Fact]
    public void CollectorCapacityAndRateComeFromItsOwnLevel()
    {
        MenuData menu = Menu();
        menu.MetalCollector.Level = 1;
        // Level 1 reads row 1 (200 and 50), while the next and maximum values come from row 2, the
        // last row.
        Assert.Equal(200, menu.MetalCollector.CollectorCapacity());
        Assert.Equal(50, menu.MetalCollector.CollectRate());
        Assert.Equal(600, menu.MetalCollector.NextLevelCollectorCapacity());
        Assert.Equal(600, menu.MetalCollector.MaxCollectorCapacity());
        Assert.Equal(100, menu.MetalCollector.MaxCollectRate());
    }

    [Fact]
    public void StorageCapacityFollowsTheStorageLevel()
    {
        MenuData menu = Menu();
        menu.MetalCollector.Level = 2;
        menu.Storage.Level = 1;
        // The collector's capacity follows the storage level, not its own level: at storage 1 it
        // is the 2500 of row 1, and at storage 0 the 1000 of row 0.
        Assert.Equal(2500, menu.MetalCollector.Capacity());
        Assert.Equal(6000, menu.MetalCollector.NextLevelCapacity());
        Assert.Equal(6000, menu.MetalCollector.MaxCapacity());
        menu.Storage.Level = 0;
        Assert.Equal(1000, menu.MetalCollector.Capacity());
        Assert.Equal(0, menu.Storage.Capacity());
    }

    [Fact]
    public void UpgradeCostsAreTheNextLevelsUntilTheTop()
    {
        MenuData menu = Menu();
        menu.Storage.Level = 1;
        Assert.Equal(900, menu.Storage.LevelupMetalRequire());
        Assert.Equal(450, menu.Storage.LevelupOilRequire());
        Assert.Equal(10, menu.Storage.LevelupGemRequire());
        Assert.Equal(20, menu.Storage.GetNextLevel().EarnXp);
        Assert.Equal(TimeSpan.FromHours(2), menu.Storage.GetUpdateTime());
        Assert.False(menu.Storage.isMaxLeve());

        // Level 2 is the last row, so every upgrade value drops to zero.
        menu.Storage.Level = 2;
        Assert.True(menu.Storage.isMaxLeve());
        Assert.Equal(0, menu.Storage.LevelupMetalRequire());
        Assert.Equal(0, menu.Storage.LevelupOilRequire());
        Assert.Equal(0, menu.Storage.LevelupGemRequire());
        Assert.Equal(TimeSpan.Zero, menu.Storage.GetUpdateTime());
    }

    [Fact]
    public void ShopsCountTheTanksAndAmmoTheirLevelOffers()
    {
        MenuData menu = Menu();
        // Tank 1 is listed at two levels with the same requirement but counts once. Shop level 1
        // therefore offers 1 tank, level 2 offers 2, and the most any level offers is 3.
        SharedInfo.cache.AllTanks = new[]
        {
            new C_TankInfo { Id = 1, Level = 1, LevelRequire = 1 },
            new C_TankInfo { Id = 1, Level = 2, LevelRequire = 1 },
            new C_TankInfo { Id = 2, Level = 1, LevelRequire = 2 },
            new C_TankInfo { Id = 3, Level = 1, LevelRequire = 4 },
        };
        // The Special bullet, id 39, is not counted even with LevelRequire 1, so ammo shop level 1
        // offers 1 and the most is 2.
        SharedInfo.cache.AllBulletsInfo = new[]
        {
            new GameBullet { bltID = 0, type = BulletType.Ligh, LevelRequire = 1 },
            new GameBullet { bltID = 1, type = BulletType.Heavy, LevelRequire = 2 },
            new GameBullet { bltID = 39, type = BulletType.Special, LevelRequire = 1 },
        };
        menu.TankShop.Level = 1;
        menu.AmmoShop.Level = 1;
        Assert.Equal(1, menu.TankShop.CollectRate());
        Assert.Equal(2, menu.TankShop.NextLevelCollectRate());
        Assert.Equal(3, menu.TankShop.MaxCollectRate());
        Assert.Equal(1, menu.AmmoShop.CollectRate());
        Assert.Equal(2, menu.AmmoShop.MaxCollectRate());
        Assert.Equal(0, menu.TankShop.CollectorCapacity());
    }
}
