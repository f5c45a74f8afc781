/// <summary>
/// Ammo class. Server power types cast to it (1 light, 2 medium, 3 heavy), and the deck filter
/// compares the values in that order.
/// </summary>
public enum BulletType
{
    None = 0,
    Ligh = 1,
    Medium = 2,
    Heavy = 3,
    Special = 4
}
