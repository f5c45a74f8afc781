/// <summary>
/// 1-based: callers index chest prefabs and names with (int)chestType - 1.
/// </summary>
public enum ChestType
{
    AmmoPack = 1,
    WarPack,
    ManoeuvrePack,
    LogisticsPack,
    RoyalPack,
    MissionPack
}
