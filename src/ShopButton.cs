/*
 * Generic shop price button, polled every frame. Update refreshes the price label when Price
 * changes and compares Price with the player's Gem, Metal or Oil balance to colour it red or
 * white. It also enables or disables the button from Count. Toman-priced entries are never marked
 * unaffordable and get a suffix on both price labels. A tap on an affordable entry hands Id to
 * Click, and Collect forwards a count to an optional CoinMotion on the same object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopButton : MonoBehaviour
{
    public Text txtPrice;
    public Text txtOriginalPrice;
    public Text txtCount;
    public int Price;
    public int OriginalPrice;
    public int Count;
    public int Id;
    public ResourceType resourceType;
    private Button btn1;
    public Action<int> Click;
    private CoinMotion coinMotion;
    private bool isRed;
    private bool lastIsRed;
    private int res;
    private int lastPrice = -1;
    /// <summary>
    /// The -2 start differs from any Count a caller is likely to set first, so the first Update
    /// always applies the count state.
    /// </summary>
    private int lastCount = -2;
    
    // Methods
    private void btn_Click()
    {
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
            this.Click.Invoke(this.Id);
        }
    }
    public void Collect(int count)
    {
        if (this.coinMotion != null)
        {
            this.coinMotion.Collect(count);
        }
    }
    private void Start()
    {
        this.btn1 = this.GetComponent<Button>();
        this.btn1.onClick.AddListener(new UnityEngine.Events.UnityAction(this.btn_Click));
        // GetComponent returns null when no CoinMotion is attached, and Collect checks for that.
        try
        {
            this.coinMotion = this.GetComponent<CoinMotion>();
        }
        catch
        {
        }
    }
    private void Update()
    {
        if (this.lastPrice != this.Price)
        {
            this.txtPrice.text = this.Price.ToString();
            this.lastPrice = this.Price;
        }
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
            // For Toman prices res is not read. Both labels are rewritten every frame with the
            // suffix, replacing the plain number written above.
            case ResourceType.Toman:
                this.txtPrice.text = this.Price.ToString() + " تومان";
                if (this.txtOriginalPrice != null)
                {
                    this.txtOriginalPrice.text = this.OriginalPrice.ToString() + " تومان";
                }
                break;
        }
        // Toman entries are exempt from the balance test, since res is not refreshed for them.
        if (this.Price > this.res && this.resourceType != ResourceType.Toman)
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
        if (this.Count != this.lastCount)
        {
            this.txtCount.text = this.Count.ToString();
            this.lastCount = this.Count;
            // A Count of 0 already disables the button and hides its price and count.
            if (this.Count > 0)
            {
                this.btn1.interactable = true;
                this.txtCount.enabled = true;
                this.txtPrice.enabled = true;
                return;
            }
            this.btn1.interactable = false;
            this.txtCount.enabled = false;
            this.txtPrice.enabled = false;
        }
    }
}
