/*
 * Shows one bullet card over a panel and closes it on the next tap or click. Show resets the click
 * state, plays the open animation and builds the card from a prefab chosen by the bullet's type.
 * While enabled, Update polls input, and the first new press runs Click. Click hides the card,
 * plays the fade-out and calls LastClick.
 */
using System;
using System.Linq;
using UnityEngine;

public class CardDisplayer : MonoBehaviour
{
    public Animator animator;
    public Transform CardLocation;
    public ChestItemController ChestItemBullet1;
    public ChestItemController ChestItemBullet2;
    public ChestItemController ChestItemBullet3;

    public ListOfSprites BulletSprites;

    private bool isMouseDown;

    void Start ()
    {


	}
    private bool IsEnabled;
    // Update is called once per frame
    void Update ()
    {

        if (!IsEnabled)
        {
            return;
        }

        CheckClick();

	}

    /// <summary>
    /// Acts on the press edge only, so holding does not repeat Click, and a release must be seen
    /// before the next press counts. Outside the editor, a touch counts as pressed until its phase
    /// is Ended.
    /// </summary>
    void CheckClick()
    {
        var isPressed = false;

        if (!Application.isEditor)
        {

            if (Input.touchCount > 0)
            {
                isPressed = Input.touches[0].phase != TouchPhase.Ended;
            }
        }
        else
        {
            isPressed = Input.GetMouseButton(0);
        }

        if (!isMouseDown && isPressed)
        {
            isMouseDown = true;
            Click();
        }
        if (isMouseDown && isPressed == false)
        {
            isMouseDown = false;
        }
    }
    private int ClickCount;

    public Action LastClick;

    public void Click()
    {
        // ClickCount is reset only by Show, so Click runs once per card.
        if (ClickCount == 0)
        {
            ClickCount++;
            item.HideOnlyCard();
            IsEnabled = false;
            Close();
            if (LastClick != null) LastClick();
        }
    }

    void Close()
    {
        IsEnabled = false;
        animator.Play("ShopChestDisplayerFadeOut");
    }
    ChestItemController item;
    public void Show(int bulletId, int count)
    {
        ClickCount = 0;
        gameObject.active = true;
        IsEnabled = true;
        animator.Play("ShopChestDisplayer");

        // First throws if no bullet has this id.
        var type = SharedInfo.cache.AllBulletsInfo.First(x => x.bltID == bulletId).type;
        switch (type)
        {
            case BulletType.Ligh:
                item = Instantiate(ChestItemBullet1, CardLocation);
                break;
            case BulletType.Medium:
                item = Instantiate(ChestItemBullet2, CardLocation);
                break;
            case BulletType.Heavy:
                item = Instantiate(ChestItemBullet3, CardLocation);
                break;
            // These have no card of their own and show on the heavy card.
            case BulletType.None:
            case BulletType.Special:
                item = Instantiate(ChestItemBullet3, CardLocation);
                break;

        }

        // The sprite list is indexed by the bullet id itself.
        item.ShowOnlyCard(BulletSprites.sprites[bulletId],  count, type,bulletId);

    }
}
