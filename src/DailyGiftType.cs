/// <summary>
/// The ammo a daily gift gives: light ammo, ammo type 2 or ammo type 3.
/// </summary>
public enum DailyGiftType
{
    LightAmmo,
    AmmoType2,
    AmmoType3
}
