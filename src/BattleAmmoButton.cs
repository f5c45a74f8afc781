using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An ammo slot of the battle's bar (or the rage button): icon, border, damage and level, a
/// selection mark, a lock mark and a dark cover while firing is not allowed.
/// </summary>
public class BattleAmmoButton : MonoBehaviour
{
    public Button button;
    public Image icon;
    public Image border;
    public GameObject selectedMark;
    public GameObject lockMark;
    public GameObject darkCover;
    public Text txtDamage;
    public Text txtAmmoLevel;
    public Animator animator;

    public bool isDark;

    public void Select(bool selected)
    {
        selectedMark.SetActive(selected);
    }

    public void Lock()
    {
        lockMark.SetActive(true);
    }

    /// <summary>
    /// The slot can no longer be chosen (empty, or its shell was fired).
    /// </summary>
    public void Disable()
    {
        button.interactable = false;
    }

    /// <summary>
    /// Shows the bullet: its damage (the sum of its damages plus the tank's bonus) and the
    /// player's level of that ammo.
    /// </summary>
    public void SetIcon(Sprite sprite, int bulletId, int tankDamage)
    {
        icon.sprite = sprite;
        GameBullet bullet = SharedInfo.cache.GetBullet(bulletId);
        int damage = tankDamage;
        if (bullet != null)
            damage += bullet.Damage.Sum();
        txtDamage.text = damage.ToString();

        int level = 1;
        C_PlayerAmmo ammo = SharedInfo.playerInfo.PlayerAmmoes.FirstOrDefault(x => x.AmmoId == bulletId);
        if (ammo != null)
            level = ammo.Level;
        txtAmmoLevel.text = string.Format(MessaageManager.GetMessage(6), level);
    }

    public void SetBorder(Sprite sprite)
    {
        border.sprite = sprite;
    }

    public void DarkPanel(bool dark)
    {
        isDark = dark;
        darkCover.SetActive(dark);
    }

    /// <summary>
    /// The rage button reached a new rage level.
    /// </summary>
    public void LevelupRage()
    {
        animator.Play("LevelupRage");
    }
}
