/*
 * Tracks the player's trophy counts and five base buildings, and derives each building's level
 * data and production figures from the shared cached level tables. A Building is keyed by its name
 * string, which each method switches on to choose a table or a counting rule. Level is the
 * building's current level and is matched against each table entry's LLevel. The current, next and
 * last level entries feed the upgrade costs, upgrade time, rates and capacities, while collector
 * storage capacity is read from the Storage building's level in the shared menu data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MenuData
{
    public int Trophy = 0;
    public int LastTrophy = 0;
    public Building TankShop = new Building("TankShop");
    public Building MetalCollector = new Building("MetalCollector");
    public Building Storage = new Building("Storage");
    public Building OilCollector = new Building("OilCollector");
    public Building AmmoShop = new Building("AmmoShop");
}

public class Building
{
    private string _name = "";
    public DateTime lastCollectedTime;
    public int Level = 0;
    public int CollectorValue = 0;
    public bool BuildingUpdated = false;
    public int CollectorMax = 0;

    public Building(string name)
    {
        _name = name;
    }

    public List<C_Level> GetAllLevels()
    {
        // Stays null when _name matches no case label, so callers then receive null instead of a
        // list.
        List<C_Level> lvls = null;
        switch (_name)
        {
            case "TankShop":
                lvls = SharedInfo.cache.biuldingLevels.TankShop;
                break;
            case "MetalCollector":
                lvls = SharedInfo.cache.biuldingLevels.MetalColector;
                break;
            case "Storage":
                lvls = SharedInfo.cache.biuldingLevels.StorageLevel;
                break;
            case "OilCollector":
                lvls = SharedInfo.cache.biuldingLevels.OilColector;
                break;
            case "AmmoShop":
                lvls = SharedInfo.cache.biuldingLevels.AmmoShop;
                break;
        }

        return lvls;
    }

    public C_Level GetLevel()
    {
        // First throws InvalidOperationException when no entry has LLevel equal to Level.
        return GetAllLevels().First(x => x.LLevel == Level);
    }

    public C_Level GetNextLevel()
    {
        // Find returns null when no entry has LLevel equal to Level + 1, which is how the callers
        // below detect the top level.
        return GetAllLevels().Find(x => x.LLevel == Level + 1);
    }

    public TimeSpan GetUpdateTime()
    {
        var nextLevel = GetNextLevel();
        // PHUpdateTime is in hours; for example 1.5 gives 1.5 * 3600 = 5400 seconds, and the int
        // cast drops any fractional second.
        if (nextLevel != null) return new TimeSpan(0, 0, 0, (int)(nextLevel.PHUpdateTime * 60 * 60));
        return new TimeSpan();
    }

    public C_Level GetLastLevel()
    {
        return GetAllLevels().First(x => x.LLevel == GetAllLevels().Max(x2 => x2.LLevel));
    }

    public bool isMaxLeve()
    {
        return Level == GetAllLevels().Max(x => x.LLevel);
    }

    public int LevelupMetalRequire()
    {
        // Upgrade costs come from the next level's entry; at the top level all three cost methods
        // return 0.
        var nl = GetNextLevel();
        if (nl == null)
            return 0;
        return nl.MetalRequire;
    }

    public int LevelupOilRequire()
    {
        var nl = GetNextLevel();
        if (nl == null)
            return 0;
        return nl.OilRequire;
    }

    public int LevelupGemRequire()
    {
        var nl = GetNextLevel();
        if (nl == null)
            return 0;
        return nl.GemRequire;
    }

    public int MaxCollectRate()
    {
        switch (_name)
        {
            case "TankShop":
                // TankShop counts only level-1 tanks, and its maximum is every such tank
                // regardless of this building's level.
                return SharedInfo.cache.AllTanks.Where(x => x.Level == 1).ToList().Count;
            case "AmmoShop":
                // Any exception while reading or filtering the bullet list is swallowed and
                // counted as 0.
                try { return SharedInfo.cache.AllBulletsInfo.Where(x => x.type != BulletType.Special).ToList().Count; } catch { return 0; }
            default:
                return GetLastLevel().LMaxValue;
        }
    }

    public int CollectorCapacity()
    {
        switch (_name)
        {
            case "TankShop":
                return 0;
            case "AmmoShop":
                return 0;
            case "Storage":
                return 0;
            default:
                // For collectors, the current level's LMinValue serves as the capacity, while
                // LMaxValue serves as the collect rate.
                return GetLevel().LMinValue;
        };
    }

    public int NextLevelCollectorCapacity()
    {
        switch (_name)
        {
            case "TankShop":
                return 0;
            case "AmmoShop":
                return 0;
            case "Storage":
                return 0;
            default:
                // Requires a next level to exist for collector names, because GetNextLevel returns
                // null at the top level.
                return GetNextLevel().LMinValue;
        };
    }

    public int MaxCollectorCapacity()
    {
        switch (_name)
        {
            case "MetalCollector":
                return SharedInfo.cache.biuldingLevels.MetalColector.First(x => x.LLevel == GetLastLevel().LLevel).LMinValue;
            case "OilCollector":
                return SharedInfo.cache.biuldingLevels.OilColector.First(x => x.LLevel == GetLastLevel().LLevel).LMinValue;
            default:
                return 0;
        };
    }

    public int CollectRate()
    {
        switch (_name)
        {
            case "TankShop":
                // Counts the level-1 tanks unlocked at the current level; with Level 3, a tank
                // needing LevelRequire 3 counts and one needing 4 does not.
                return SharedInfo.cache.AllTanks.Where(x => x.Level == 1 && x.LevelRequire <= Level).ToList().Count;
            case "AmmoShop":
                try { return SharedInfo.cache.AllBulletsInfo.Where(x => x.LevelRequire <= Level && x.type != BulletType.Special).ToList().Count; } catch { return 0; }
            default:
                return GetLevel().LMaxValue;
        }
    }

    public int NextLevelCollectRate()
    {
        switch (_name)
        {
            case "TankShop":
                return SharedInfo.cache.AllTanks.Where(x => x.Level == 1 && x.LevelRequire <= (Level + 1)).ToList().Count;
            case "AmmoShop":
                try { return SharedInfo.cache.AllBulletsInfo.Where(x => x.LevelRequire <= (Level + 1) && x.type != BulletType.Special).ToList().Count; } catch { return 0; }
            default:
                return GetNextLevel().LMaxValue;
        }
    }

    public int Capacity()
    {
        switch (_name)
        {
            case "MetalCollector":
                // Capacity follows the Storage building's level, read from the shared menu data,
                // not this building's own level; a missing storage entry throws.
                return SharedInfo.cache.biuldingLevels.MetalStorage.First(x => x.LLevel == SharedInfo.menuData.Storage.Level).LMaxValue;
            case "OilCollector":
                return SharedInfo.cache.biuldingLevels.OilStorage.First(x => x.LLevel == SharedInfo.menuData.Storage.Level).LMaxValue;
            default:
                return 0;
        }
    }

    public int NextLevelCapacity()
    {
        switch (_name)
        {
            case "MetalCollector":
                return SharedInfo.cache.biuldingLevels.MetalStorage.First(x => x.LLevel == SharedInfo.menuData.Storage.Level + 1).LMaxValue;
            case "OilCollector":
                return SharedInfo.cache.biuldingLevels.OilStorage.First(x => x.LLevel == SharedInfo.menuData.Storage.Level + 1).LMaxValue;
            default:
                return 0;
        }
    }

    public int MaxCapacity()
    {
        switch (_name)
        {
            case "MetalCollector":
                return SharedInfo.cache.biuldingLevels.MetalStorage.First(x => x.LLevel == GetLastLevel().LLevel).LMaxValue;
            case "OilCollector":
                return SharedInfo.cache.biuldingLevels.OilStorage.First(x => x.LLevel == GetLastLevel().LLevel).LMaxValue;
            default:
                return 0;
        }
    }
}
