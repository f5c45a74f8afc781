/*
 * Tank stats and upgrade costs; several movement values and the deck counts use SafeInt, assigned
 * from int literals, while the rest are plain int.
 */
using System;

[System.Serializable]
public class C_TankInfo {

    public int Id = 1;
    public int Level = 1;
    public int LevelRequire = 1;
    public int MaxHealth = 500;
    public int Damage = 300;
    public int Fuel = 300;
    public SafeInt ETFuel = 250;
    public SafeInt Degree = 75;
    public SafeInt Speed = 750;

    public int MetalRequire;
    public int OilRequire;
    public int GemRequire;

    public SafeInt LightDeckCount;
    public SafeInt MediumDeckCount;
    public SafeInt HeavyDeckCount;
    public SafeInt[] SpecialBullets;
    public int EarnXP;
}
