/*
 * Shows a chest offered at half price: ammo ranges by quality, oil and metal ranges, a preview
 * model, and either the halved gem price or a bought marker. Start builds everything from
 * ChestData, so ChestData and buyed must be set before the first frame. Confirming a purchase
 * calls OkAction and closes the dialog, while OK on a chest already bought calls CancelAction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogBuyHalfPriceChest : Dialog
{
    public C_ChestPreview ChestData;

    public Button OkButton;
    public Text txtOil;
    public Text txtMetal;
    public Text txtAmmoType1;
    public Text txtAmmoType2;
    public Text txtAmmoType3;
    public Text txtPrice;
    public GameObject ForBuy;
    public GameObject txtBuyed;

    public Transform ChestLocation;
    public List<GameObject> prevChests;

    /// <summary>
    /// True once the chest is owned; Start then hides the price, and OkButton_Click only dismisses
    /// the dialog.
    /// </summary>
    public bool buyed = false;
    public int ChestIconOffset;
    private void Start()
    {
        bool hasPBest = false;
        bool hasPGood = false;
        int goodCount = 0;
        int bestCount = 0;

        // A positive probability count is shown as a range starting at 0, and otherwise the
        // absolute count is shown alone, so a probable best count of 2 shows "0-2".
        if (ChestData.ProbabilityBestAmmoCount > 0)
        {
            bestCount = ChestData.ProbabilityBestAmmoCount;
            hasPBest = true;
        }
        else
        {
            bestCount = ChestData.AbsolutelyBestAmmo;
        }

        if (ChestData.ProbabilityGoodAmmoCount > 0)
        {
            goodCount = ChestData.ProbabilityGoodAmmoCount;
            hasPGood = true;
        }
        else
        {
            goodCount = ChestData.AbsolutelyGoodAmmo;
        }

        string textValue = "";
        if (hasPBest)
        {
            textValue += "0-";
        }
        textValue += bestCount.ToString();
        txtAmmoType3.text = textValue;


        textValue = "";
        if (hasPGood)
        {
            textValue += "0-";
        }
        textValue += goodCount.ToString();
        txtAmmoType2.text = textValue;

        // Regular ammo is what remains after the good and best counts; a probable count might not
        // be awarded, so it widens only the maximum. AmmoCount 10 with a fixed good count of 3 and
        // a probable best count of 2 gives a minimum of 5 and a maximum of 7, shown as "5-7".
        int minAmmoCount = ChestData.AmmoCount - goodCount - bestCount;
        int maxAmmoCount = minAmmoCount;
        if (hasPGood)
        {
            maxAmmoCount += goodCount;
        }
        if (hasPBest)
        {
            maxAmmoCount += bestCount;
        }

        textValue = "";
        if (minAmmoCount == maxAmmoCount)
        {
            textValue = minAmmoCount.ToString();
        }
        else
        {
            textValue = minAmmoCount + "-" + maxAmmoCount;
        }
        txtAmmoType1.text = textValue;

        txtOil.text = ChestData.FromOil.ToString() + "-" + ChestData.ToOil.ToString();
        txtMetal.text = ChestData.FromMetal.ToString() + "-" + ChestData.ToMetal.ToString();

        // chestType starts at 1, so type 1 uses prevChests[0].
        GameObject go = Instantiate(prevChests[(int)ChestData.chestType - 1], ChestLocation);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = new Vector3(1, 1, 1);

        if (!buyed)
        {
            txtBuyed.SetActive(false);
            ForBuy.SetActive(true);

            // Integer division rounds the half price down, so GemRequire 25 costs 12.
            txtPrice.text = (ChestData.GemRequire / 2).ToString();
            if (SharedInfo.resources.Gem < ChestData.GemRequire / 2)
                txtPrice.color = Color.red;
            else
                txtPrice.color = Color.white;
        }
        else
        {
            txtBuyed.SetActive(true);
            ForBuy.SetActive(false);
        }

        OkButton.onClick.AddListener(OkButton_Click);

        Caption.text = MessaageManager.GetChestName((int)ChestData.chestType - 1) + MessaageManager.GetMessage(55);
    }

    void OkButton_Click()
    {
        if (buyed)
        {
            CancelAction.Invoke(this);
            Close();
        }
        else
        {
            // Gems are checked again at click time because the balance may have changed since
            // Start.
            if (SharedInfo.resources.Gem < ChestData.GemRequire / 2)
            {
                if (SFXManager.instance != null)
                    SFXManager.instance.Play("cancel", SFXType.UI);
                MessaageManager.instance.Show(5);
                DialogManager.instance.Show("DialogNotEnoughtResources", "", "");
            }
            else
            {
                DialogAcceptBuy dlg = parentDialogManager.Show("DialogAcceptBuy", "", MessaageManager.GetMessage(4),
                                 result =>
                                 {
                                     OkAction.Invoke(this);
                                     Close();
                                 }) as DialogAcceptBuy;
                dlg.resourceType = ResourceType.Gem;
                dlg.value = ChestData.GemRequire / 2;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
