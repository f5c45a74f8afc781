/// <summary>
/// What one reward of an opened chest is.
/// </summary>
public enum ChestDetailItemType
{
    Metal,
    Oil,
    Gem,
    Bullet,
    AmmoResource
}
