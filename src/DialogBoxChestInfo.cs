/*
 * Fills a chest info dialog's four text fields from a C_ChestContent: oil and metal appear as
 * "from-to" ranges, for example fromOil 10 and toOil 50 give "10-50", and the ammo and resource
 * counts appear as "X" followed by the number.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogBoxChestInfo : Dialog
{
    public Text txtAmmoCount;
    public Text txtResourceCount;
    public Text txtOil;
    public Text txtMetal;

    public void Initialize(C_ChestContent chestContent)
    {
        txtOil.text = chestContent.fromOil.ToString() + "-" + chestContent.toOil.ToString();
        txtMetal.text = chestContent.fromMetal.ToString() + "-" + chestContent.toMetal.ToString();
        txtAmmoCount.text = "X" + chestContent.ammoCount.ToString();
        txtResourceCount.text = "X" + chestContent.resCount.ToString();

    }
}
