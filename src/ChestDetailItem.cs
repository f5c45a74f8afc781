/// <summary>
/// One reward shown when a chest opens. BulletId holds the ammo id, or the ammo resource id.
/// </summary>
public class ChestDetailItem
{
    public ChestDetailItemType type;
    public int Value;
    public int BulletId;
    public AmmoResourceType ammoResType;
}
