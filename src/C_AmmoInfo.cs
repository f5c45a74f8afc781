/*
 * Describes one ammo type with its costs, damage and a list of per-level upgrade requirements.
 * Lookups walk that list by level, and two static checks test an id against fixed id lists.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class C_AmmoInfo {

    public int RemainingTime;
    public int Id;
    public int PowerType;
    public int LevelRequire;
    public bool Unlimited;
    public int[] Damage;
    public int MetalRequire;
    public int OilRequire;
    public int GemRequire;
    public string Name = "";
    public int subType;
    public List<AmmoUpdateRequire> Updates = new List<AmmoUpdateRequire>();

    public static bool IsHealthyAmmo(int ammoId) {
        // True only for the three ids in the inline array; a new array is built on every call.
        return (new [] { 44, 57, 43 }.Contains(ammoId));
    }

    public static bool IsShieldAmmo(int ammoId) {
        return (new [] { 39 }.Contains(ammoId));
    }

    public AmmoUpdateRequire GetUpdateRequires(int thisLevel) {
        // Finds the entry for the next level, so passing 2 returns the level-3 requirement, or
        // null when the list has none.
        return Updates.FirstOrDefault(x => x.level == thisLevel+1);
    }

    public int GetMaxLevel() {
        // Starts at 1, so an empty list, or one with only lower levels, still reports level 1.
        int max = 1;
        foreach(var u in Updates) {
            if(u.level > max)
                max = u.level;
        }
        return max;
    }
}

[System.Serializable]
public class AmmoUpdateRequire {
    public int level;
    public int GunPowder;
    public int SteelFoil;
    public int Wood;
    public int Stone;
    public int ChemicalMaterials;
    public int Battery;
    public int GearWheel;
    public int Uranium;
    public int Chip;
    public int Talisman;
    public int Metal;

    public int Pellet;
    public int Rope;
    public int Screw;
    public int Fire;
    public int Wick;
    public int Gas;
    public int Wire;
    public int C4;
    public int Amber;
    
    public int XP;
}
