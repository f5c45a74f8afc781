using UnityEngine;
using UnityEngine.UI;
using UPersian.Utils;

/// <summary>
/// One reward card of an opened chest or a daily gift: its icon, amount, name and kind. A shown
/// card stays at least showTime seconds before a tap may take it away.
/// </summary>
public class ChestItemController : MonoBehaviour
{
    public Image icon;
    public TextMesh textMesh;
    public Text txtAmmoName;
    public Text txtAmmoType;

    /// <summary>
    /// The frame of an ammo card, by the ammo's class.
    /// </summary>
    public Image border;
    public Sprite LightBorder;
    public Sprite MediumBorder;
    public Sprite HeavyBorder;
    public Sprite SpecialBorder;

    /// <summary>
    /// The icon's scale on an ammo resource card.
    /// </summary>
    public Vector3 resourceIconScale = Vector3.one;

    public float showTime = 0.5f;
    private float canHideTime;

    public bool CanHide
    {
        get { return Time.time >= canHideTime; }
    }

    public void Show()
    {
        gameObject.active = true;
        canHideTime = Time.time + showTime;
    }

    public void Hide()
    {
        Destroy(gameObject);
    }

    public void SetBorder(BulletType type)
    {
        switch (type)
        {
            case BulletType.Ligh:
                border.sprite = LightBorder;
                break;
            case BulletType.Medium:
                border.sprite = MediumBorder;
                break;
            case BulletType.Heavy:
                border.sprite = HeavyBorder;
                break;
            case BulletType.Special:
                border.sprite = SpecialBorder;
                break;
        }
    }

    public void SetIconScale()
    {
        icon.transform.localScale = resourceIconScale;
    }

    /// <summary>
    /// The card alone, without a chest: count of the ammo bulletId.
    /// </summary>
    public void ShowOnlyCard(Sprite sprite, int count, BulletType type, int bulletId)
    {
        icon.sprite = sprite;
        textMesh.text = UPersianUtils.FixPersianText(count.ToString());
        txtAmmoName.text = UPersianUtils.RtlFix(MessaageManager.GetBulletName(bulletId));
        txtAmmoType.text = UPersianUtils.RtlFix(MessaageManager.GetBulletTypeName(type));
        Show();
    }

    public void HideOnlyCard()
    {
        Hide();
    }
}
