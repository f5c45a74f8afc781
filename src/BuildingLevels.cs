using System.Collections.Generic;

/// <summary>
/// The level tables of the buildings, the two storages and the player's experience. The list
/// names are the server's.
/// </summary>
public class BuildingLevels
{
    public List<C_Level> TankShop = new List<C_Level>();
    public List<C_Level> MetalColector = new List<C_Level>();
    public List<C_Level> OilColector = new List<C_Level>();
    public List<C_Level> StorageLevel = new List<C_Level>();
    public List<C_Level> AmmoShop = new List<C_Level>();
    public List<C_Level> MetalStorage = new List<C_Level>();
    public List<C_Level> OilStorage = new List<C_Level>();
    public List<C_Level> Exp = new List<C_Level>();
}
