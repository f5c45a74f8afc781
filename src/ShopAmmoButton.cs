/*
 * Drives one ammo entry in the shop by polling its public Price, Count and AmmoId fields each
 * physics step. FixedUpdate compares them with cached last values and rewrites only the labels,
 * icon and border that changed. It also rechecks the player's balance of the chosen resource every
 * step and marks the price red when it cannot be paid. A tap then either plays a cancel sound and
 * shows a message, or passes AmmoId to the Click callback. Start must run first, since it fetches
 * the Button that both clicks and the count branch use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopAmmoButton : MonoBehaviour
{
    public Text txtPrice;
    public Text txtName;
    public Text txtCount;
    public int Price;
    public int Count;
    public ResourceType resourceType;
    public ListOfSprites sprites;
    public int AmmoId;
    private Button btn1;
    public Action<int> Click;
    public Image Icon;
    public Image Border;
    public Sprite LightBorder;
    public Sprite MediumBorder;
    public Sprite HeavyBorder;
    public GameObject Tick;
    public GameObject OilIcon;
    public Material GrayScaleMaterial;
    public Image IconAnimated;
    private CanvasGroup canvasGroup;
    private Animator animator;
    /// <summary>
    /// isRed is the current affordability state read by btn_Click. lastIsRed is what the price
    /// colour last showed; it starts false, so only a first change to red needs a repaint.
    /// </summary>
    private bool isRed;
    private bool lastIsRed;
    private int res;
    /// <summary>
    /// No real value matches these sentinels, so the first FixedUpdate writes price, icon and
    /// count. lastCount is -2 so that a starting Count of -1, which takes the negative branch,
    /// still counts as a change.
    /// </summary>
    private int lastAmmoId = -1;
    private int lastPrice = -1;
    private int lastCount = -2;

    // Methods
    private void Start()
    {
        this.btn1 = this.GetComponent<Button>();
        this.btn1.onClick.AddListener(new UnityEngine.Events.UnityAction(this.btn_Click));
        this.animator = this.GetComponent<Animator>();
        this.canvasGroup = this.GetComponent<CanvasGroup>();
    }
    /// <summary>
    /// Turns the Animator back on, since Show and Hide switch it off, and restarts the entry
    /// animation.
    /// </summary>
    public void NewShow()
    {
        if (this.animator != null)
        {
            this.animator.enabled = true;
            this.animator.Play("ShopAmooButtonAnimation");
        }
    }
    /// <summary>
    /// Shows the button without animation by stopping the Animator and making the CanvasGroup fully
    /// opaque. Hide does the same with alpha 0 and also checks the CanvasGroup for null.
    /// </summary>
    public void Show()
    {
        if (this.animator != null)
        {
            this.animator.enabled = false;
        }
        this.canvasGroup.alpha = 1f;
    }
    public void Hide()
    {
        if (this.animator != null)
        {
            this.animator.enabled = false;
        }
        if (this.canvasGroup != null)
        {
            this.canvasGroup.alpha = 0f;
        }
    }
    private void btn_Click()
    {
        // The red state is checked first, so an unaffordable tap never reaches Click. It plays the
        // cancel sound only when an SFXManager exists, then shows message 5.
        if (this.isRed)
        {
            if (SFXManager.instance != null)
            {
                SFXManager.instance.Play("cancel", SFXType.UI);
            }
            MessaageManager.instance.Show(5);
            return;
        }
        if (this.Click != null)
        {
            this.Click.Invoke(this.AmmoId);
            // IconAnimated is switched on only when a Click handler is attached.
            this.IconAnimated.gameObject.active = true;
        }
    }
    private void FixedUpdate()
    {
        if (this.lastPrice != this.Price)
        {
            this.txtPrice.text = this.Price.ToString();
            this.lastPrice = this.Price;
        }
        // Only Gem, Metal and Oil refresh res. For any other resource type res keeps its previous
        // value, which starts at 0.
        switch (this.resourceType)
        {
            case ResourceType.Gem:
                this.res = SharedInfo.resources.Gem.Get();
                break;
            case ResourceType.Metal:
                this.res = SharedInfo.resources.Metal;
                break;
            case ResourceType.Oil:
                this.res = SharedInfo.resources.Oil;
                break;
        }
        // The comparison is strict: with Price 120, a balance of 100 turns the price red, while a
        // balance of exactly 120 keeps it white.
        if (this.Price > this.res)
        {
            this.isRed = true;
        }
        else
        {
            this.isRed = false;
        }
        if (this.lastIsRed != this.isRed)
        {
            if (this.isRed)
            {
                this.txtPrice.color = Color.red;
                this.isRed = true;
            }
            else
            {
                this.txtPrice.color = Color.white;
                this.isRed = false;
            }
            this.lastIsRed = this.isRed;
        }
        // Negative or out-of-range ids leave the icon as it is and lastAmmoId unchanged, so this
        // check repeats every step until AmmoId becomes valid.
        if (this.AmmoId >= 0 && this.AmmoId != this.lastAmmoId && this.AmmoId < this.sprites.sprites.Count)
        {
            this.Icon.sprite = this.sprites.sprites[this.AmmoId];
            this.IconAnimated.sprite = this.sprites.sprites[this.AmmoId];
            if (this.txtName != null)
            {
                this.txtName.text = MessaageManager.GetBulletName(this.AmmoId);
            }
            this.lastAmmoId = this.AmmoId;
            GameBullet bullet = new List<GameBullet>(SharedInfo.cache.AllBulletsInfo).Find(x => x.bltID == this.AmmoId);
            Sprite border = null;
            // Bullet types other than these three leave border null, which clears the Border
            // sprite.
            switch (bullet.type)
            {
                case BulletType.Ligh:
                    border = this.LightBorder;
                    break;
                case BulletType.Medium:
                    border = this.MediumBorder;
                    break;
                case BulletType.Heavy:
                    border = this.HeavyBorder;
                    break;
            }
            if (this.Border != null)
            {
                this.Border.sprite = border;
            }
        }
        if (this.Count != this.lastCount)
        {
            this.txtCount.text = this.Count.ToString();
            this.lastCount = this.Count;
            // A Count of zero or more shows the buyable state. A negative Count shows the tick,
            // hides the price, count and oil icon, greys the icon and disables the button.
            if (this.Count >= 0)
            {
                this.btn1.interactable = true;
                this.txtCount.enabled = true;
                this.txtPrice.enabled = true;
                this.Tick.active = false;
                this.OilIcon.active = true;
                this.Icon.material = null;
                this.Icon.color = Color.white;
                return;
            }
            this.btn1.interactable = false;
            this.txtCount.enabled = false;
            this.txtPrice.enabled = false;
            this.Tick.active = true;
            this.OilIcon.active = false;
            this.Icon.material = this.GrayScaleMaterial;
            this.Icon.color = Color.gray;
        }
    }
}
