using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pop-up beside a held ammo button: the bullet's name, description, damage and level.
/// </summary>
public class BulletInfoPanel : MonoBehaviour
{
    public Text txtName;
    public Text txtDescription;
    public Text txtDamage;
    public Text txtLevel;

    /// <summary>
    /// The damage shown is the sum of the bullet's damages plus the tank's bonus.
    /// </summary>
    public void Show(int bulletId, int tankDamage, int level)
    {
        gameObject.SetActive(true);
        txtName.text = MessaageManager.GetBulletName(bulletId);
        txtDescription.text = MessaageManager.GetBulletDiscription(bulletId);
        GameBullet bullet = SharedInfo.cache.GetBullet(bulletId);
        int damage = tankDamage;
        if (bullet != null)
            damage += bullet.Damage.Sum();
        txtDamage.text = damage.ToString();
        txtLevel.text = string.Format(MessaageManager.GetMessage(6), level);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
