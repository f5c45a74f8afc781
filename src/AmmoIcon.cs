/*
 * Holds two UI images; Initial sets one to the ammo sprite and the other to the border sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class AmmoIcon : MonoBehaviour
{
    public Image ammoImage;
    public Image borderImage;

    public void Initial(int ammoId, Sprite ammoSprite, Sprite borderSprite)
    {
        ammoImage.sprite = ammoSprite;
        borderImage.sprite = borderSprite;
    }
}
