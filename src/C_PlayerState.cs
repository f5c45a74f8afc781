using System.Collections.Generic;

/// <summary>
/// One player of a battle, with the tank stats it fights with.
/// </summary>
[System.Serializable]
public class C_PlayerState
{
    public string Id;
    public string DisplayName;
    public string DisplayId;
    public string ClanName;
    public int Avatar;
    public int Team;
    public int PositionIndex;
    public bool IsAI;
    public int Trophy;
    public int Arena;
    public int ExpLevel;
    public int BronzeMedal;
    public int AmmoShopLevel;
    public List<string> achivementMedals;

    public int TankId;
    public int TankLevel;
    public int Health;
    public int Damage;
    public int Fuel;
    public SafeInt PTFuel;
    public SafeInt Degree;
    public SafeInt Speed;
}
