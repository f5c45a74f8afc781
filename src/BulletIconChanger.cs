using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bullet card that flies off a buy dialog for each round bought: Initial gives it the
/// dialog's bullet icon and border.
/// </summary>
public class BulletIconChanger : MonoBehaviour
{
    public Image imgIcon;
    public Image imgBorder;

    public void Initial(Sprite icon, Sprite border)
    {
        imgIcon.sprite = icon;
        imgBorder.sprite = border;
    }
}
