/*
 * Price display for a chest offer that has two Buttons, both wired in Start to report Id through
 * Click. FixedUpdate repaints the price when it changes and turns it red when Price exceeds the
 * balance of its resource type. The red state only colours the text and does not block the click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopChestButton : MonoBehaviour
{
    public Text txtPrice;
    public int Price;
    public int Id;
    public ResourceType resourceType;
    public Button btn1;
    public Button btn2;
    public Action<int> Click;
    private bool isRed;
    private bool lastIsRed;
    private int res;
    /// <summary>
    /// lastPrice starts at 0, so a Price of 0 never writes the label and the text keeps its prior
    /// content.
    /// </summary>
    private int lastPrice;
    
    // Methods
    private void btn_Click()
    {
        if (this.Click != null)
        {
            this.Click.Invoke(this.Id);
        }
    }
    private void FixedUpdate()
    {
        if (this.lastPrice != this.Price)
        {
            this.txtPrice.text = this.Price.ToString();
            this.lastPrice = this.Price;
        }
        // Resource types other than Gem, Metal and Oil keep res at its previous value, starting at
        // 0.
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
    }
    private void Start()
    {
        this.btn1.onClick.AddListener(new UnityEngine.Events.UnityAction(this.btn_Click));
        this.btn2.onClick.AddListener(new UnityEngine.Events.UnityAction(this.btn_Click));
    }
}
