/// <summary>
/// Choices for the weapon selection: whether the special chest is selected.
/// </summary>
public class WeaponSelection
{
    public bool SpecialChest;
}
