/// <summary>
/// Kinds of resource. Ammo-resource ids cast to this type (AmmoShopController), so Gas..Amber are
/// 1..19 in the order of GameBullet.GetAmmoResId: Gas is the GunPowder id and Gang the Gas id.
/// </summary>
public enum ResourceType
{
    Gas = 1,
    Wood,
    Stone,
    Pellet,
    Rope,
    Screw,
    Fire,
    ChemicalMaterials,
    Battery,
    GearWheel,
    Wick,
    Wire,
    Gang,
    SteelFoil,
    Uranium,
    Chip,
    Talisman,
    C4,
    Amber,
    Metal,
    Oil,
    Experience,
    Gem,
    Coin,
    Trophy,
    Toman
}
