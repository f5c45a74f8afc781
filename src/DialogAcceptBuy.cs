using UnityEngine;

/// <summary>
/// The purchase confirmation that buildings, tanks, avatars, ammo and chests open (prefab
/// "DialogAcceptBuy"). It is the ammo confirmation with metal prices as well, and the price in
/// red when the player cannot pay it (IsRed). A metal price shows in the same value text as oil.
/// LateUpdate runs after the ammo confirmation's Update, so this has the last word each frame.
/// </summary>
public class DialogAcceptBuy : DialogAcceptBuyAmmo
{
    public Sprite MetalIcon;
    public bool IsRed;

    void LateUpdate()
    {
        if (resourceType == ResourceType.Metal)
        {
            Icon.sprite = MetalIcon;
            txtGemValue.enabled = false;
            txtOilValue.enabled = true;
            txtOilValue.text = value.ToString();
        }

        if (IsRed)
        {
            txtOilValue.color = Color.red;
            txtGemValue.color = Color.red;
        }
    }
}
