/*
 * Shows one purchasable bundle described by bundleInfo, which must be set before Init and the
 * first Update. Init fills the texts and hides reward rows whose amount is zero. Update counts
 * down to the bundle's end time, and a tap reports Type followed by Id to Click as one string.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopBundleButton : MonoBehaviour
{
    public Animator anim;
    public Text txtTitle;
    public Text txtTank;
    public Text txtPrice;
    public Text txtGem;
    public Text txtMetal;
    public Text txtOil;
    public Text txtTimer;
    public Text txtValue;
    public C_ArenaBundle bundleInfo;
    public Action<string> Click;
    public RectTransform rctChest;
    public RectTransform rctGem;
    public RectTransform rctMetal;
    public RectTransform rctOil;
    public RectTransform rctTank;
    public Sprite[] chestSprites;
    private Button btn;
    
    // Methods
    private void btn_Click()
    {
        if (this.Click != null)
        {
            // Type and Id are joined with no separator, so Type "Arena" with Id "3" gives
            // "Arena3".
            this.Click.Invoke(this.bundleInfo.Type + this.bundleInfo.Id);
        }
    }
    public void Init()
    {
        if (this.bundleInfo.Type == "Arena")
        {
            // Id is parsed as an integer and shifted down by one, so Id "1" names arena index 0. A
            // non-numeric Id makes int.Parse throw.
            this.txtTitle.text = string.Format(MessaageManager.GetMessage(77), MessaageManager.GetArenaName(int.Parse(this.bundleInfo.Id) - 1));
        }
        else
        {
            this.txtTitle.text = this.bundleInfo.Title;
        }
        this.txtValue.text = string.Format(MessaageManager.GetMessage(69), this.bundleInfo.ValueRate);
        this.txtTank.text = string.Format(MessaageManager.GetMessage(6), this.bundleInfo.TankLevel);
        this.txtPrice.text = this.bundleInfo.Price + " تومان";
        this.txtMetal.text = this.bundleInfo.Metal.ToString();
        this.txtOil.text = this.bundleInfo.Oil.ToString();
        this.txtGem.text = this.bundleInfo.Gem.ToString();
        // Rows are only hidden here and never shown again, so an instance reused for a richer
        // bundle keeps them hidden.
        if (this.bundleInfo.TankLevel == 0)
        {
            this.rctTank.gameObject.active = false;
        }
        if (this.bundleInfo.Metal == 0)
        {
            this.rctMetal.gameObject.active = false;
        }
        if (this.bundleInfo.Oil == 0)
        {
            this.rctOil.gameObject.active = false;
        }
        // ChestId 0 means no chest. Any other value picks chestSprites[ChestId - 1], so ChestId 1
        // uses the first sprite.
        if (this.bundleInfo.ChestId == 0)
        {
            this.rctChest.gameObject.active = false;
            return;
        }
        this.rctChest.GetComponent<Image>().sprite = this.chestSprites[this.bundleInfo.ChestId - 1];
    }
    public Button button()
    {
        return this.btn;
    }
    public void Disable()
    {
        this.anim.Play("ShopBoundleDisable");
    }
    private void Update()
    {
        // Once the end time passes, the timer text stops updating and the button is made
        // non-interactable once.
        TimeSpan remaining = this.bundleInfo.RemainingTime - DateTime.Now;
        if (remaining > TimeSpan.Zero)
        {
            this.txtTimer.text = Utility.TimeSpanToText(remaining);
        }
        else if (this.btn.interactable)
        {
            this.GetComponent<Button>().interactable = false;
        }
    }
    private void Start()
    {
        this.btn = this.GetComponent<Button>();
        this.btn.onClick.AddListener(new UnityEngine.Events.UnityAction(this.btn_Click));
    }
}
