/*
 * Holds one ammo upgrade outcome as plain integer fields: progress values plus one count per named
 * resource.
 */
using System;

[Serializable]
public class AmmoUpdateResult {
    public int xp;
    /// <summary>
    /// ammoId and state default to -1, not 0, so unset values differ from id or state 0.
    /// </summary>
    public int ammoId = -1;
    public int state = -1;
    public int level;
    public int gem;
    public int metal;

    public int Res_Battery;
    public int Res_ChemicalMaterials;
    public int Res_Chip;
    public int Res_GearWheel;
    public int Res_GunPowder;
    public int Res_SteelFoil;
    public int Res_Stone;
    public int Res_Talisman;
    public int Res_Uranium;
    public int Res_Wood;

    public int Res_Pellet;
    public int Res_Rope;
    public int Res_Screw;
    public int Res_Fire;
    public int Res_Wick;
    public int Res_Gas;
    public int Res_Wire;
    public int Res_C4;
    public int Res_Amber;
}
