/// <summary>
/// Rarity of an ammo resource.
/// </summary>
public enum AmmoResourceType
{
    Common,
    Rare,
    Scarce
}
