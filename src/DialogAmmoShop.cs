/*
 * Shows the ammo shop building's level, collect rate and next-level cost, all taken from
 * SharedInfo.menuData.AmmoShop. It lets the player start an upgrade, pay gems to finish a running
 * one, or load the ammo shop scene. Start sets the labels and decides which buttons can be used,
 * once. Update then recomputes the gem price from updateTime every frame and keeps it in
 * oldGemPerMinute, which is the amount the buy-time click charges. Both purchase paths check
 * resources first and open a DialogAcceptBuy; on confirm they call OkAction with this dialog
 * before closing. Tutorial steps 60 and 80 move TutorialManager's sub-step as these buttons are
 * used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Ammo shop building dialog: upgrade the building, buy the running upgrade's time with gems, or
/// enter the ammo shop. Callers set updateTime, GemPerHour and otherBuildInProgress before Start.
/// After OkAction they read updateViaGem, BuyTime and BuyTimeGems to learn what was chosen.
/// </summary>
public class DialogAmmoShop : Dialog
{
    public Text txtLevel;
    public Text txtEarnXP;
    public List<Sprite> Thumbs;
    public Button btnResourceLevelup;
    public Text txtMetal;
    public Image imgThumb;
    public bool updateViaGem;
    public Button btnEnterAmmoShop;
    public TwoPartBarController Bar;

    public DateTime updateTime;
    public float GemPerHour;
    public Button btnBuyTime;
    public Text txtBuyTimeGem;
    public Text txtTimer;
    public bool BuyTime;
    public int BuyTimeGems;
    public bool otherBuildInProgress;
    public GameObject busyObject;

    /// <summary>
    /// Holds the total gem price last shown. It starts at -1, which no computed price can equal, so
    /// the first Update always writes the label.
    /// </summary>
    float oldGemPerMinute = -1;
    /// <summary>
    /// Remembers the buy-time button's last interactable state, so Update changes the button only
    /// when that state flips.
    /// </summary>
    bool btnBuyTimeActive;

    void Start()
    {
        btnBuyTime.onClick.AddListener(btnBuyTime_Click);
        btnResourceLevelup.onClick.AddListener(btnResourceLevelup_Click);
        btnEnterAmmoShop.onClick.AddListener(btnEnterAmmoShop_Click);

        Caption.text = MessaageManager.GetMessage(504);
        txtLevel.text = string.Format(MessaageManager.GetMessage(6), SharedInfo.menuData.AmmoShop.Level);
        // A level with no matching sprite in Thumbs keeps the image the prefab already has.
        if (Thumbs.Count > SharedInfo.menuData.AmmoShop.Level)
        {
            imgThumb.sprite = Thumbs[SharedInfo.menuData.AmmoShop.Level];
        }
        // Level 0 means the shop is not built yet, so it cannot be entered.
        btnEnterAmmoShop.interactable = SharedInfo.menuData.AmmoShop.Level > 0;
        btnResourceLevelup.interactable = true;
        // Max is the building's top collect rate and Value is the current rate; NextLevelValue,
        // set below, shows what the next level would reach.
        Bar.Max = SharedInfo.menuData.AmmoShop.MaxCollectRate();
        Bar.Value = SharedInfo.menuData.AmmoShop.CollectRate();
        if (SharedInfo.menuData.AmmoShop.isMaxLeve())
        {
            // At the top level nothing is left to buy, so the upgrade button stays off and the
            // cost and timer are blanked.
            btnResourceLevelup.interactable = false;
            Bar.NextLevelValue = 0;
            txtMetal.text = "";
            txtTimer.text = "";
        }
        else
        {
            Bar.NextLevelValue = SharedInfo.menuData.AmmoShop.NextLevelCollectRate();
            txtMetal.text = SharedInfo.menuData.AmmoShop.LevelupMetalRequire().ToString();
            txtTimer.text = Utility.TimeSpanToText(SharedInfo.menuData.AmmoShop.GetUpdateTime());
            txtEarnXP.text = SharedInfo.menuData.AmmoShop.GetNextLevel().EarnXp.ToString();
        }

        // While an upgrade runs, only the buy-time button is offered; a build elsewhere hides both.
        btnBuyTime.gameObject.active = !SharedInfo.menuData.AmmoShop.BuildingUpdated;
        if (!SharedInfo.menuData.AmmoShop.BuildingUpdated)
        {
            btnResourceLevelup.interactable = false;
        }
        busyObject.active = otherBuildInProgress;
        if (otherBuildInProgress)
        {
            btnBuyTime.gameObject.active = false;
            btnResourceLevelup.gameObject.active = false;
        }
    }

    void btnEnterAmmoShop_Click()
    {
        SFXManager.instance.Play("pause", SFXType.UI);
        // Tutorial step 80 goes on in the ammo shop at sub-step 2.
        if (TutorialManager.StepNumber == 80)
        {
            TutorialManager.SubStepNumber++;
        }
        SceneManager.LoadScene("AmmoShopScene");
    }

    void btnBuyTime_Click()
    {
        // The price charged is the one Update last showed.
        BuyTimeGems = (int)oldGemPerMinute;
        // When gems are short, nothing is charged and this dialog stays open behind the
        // not-enough-resources dialog.
        if (BuyTimeGems > SharedInfo.resources.Gem)
        {
            if (SFXManager.instance != null)
                SFXManager.instance.Play("cancel", SFXType.UI);
            MessaageManager.instance.Show(5);
            DialogManager.instance.Show("DialogNotEnoughtResources");
            return;
        }
        DialogAcceptBuy dlg = DialogManager.instance.Show("DialogAcceptBuy", "", MessaageManager.GetMessage(4), (res) =>
        {
            // The caller learns of the purchase only through OkAction, which runs before Close, so
            // BuyTime and BuyTimeGems can still be read from this dialog.
            BuyTime = true;
            OkAction(this);
            Close();
        }) as DialogAcceptBuy;
        // The confirmation shows the same BuyTimeGems amount that will be reported back.
        dlg.resourceType = ResourceType.Gem;
        dlg.value = BuyTimeGems;
    }

    void btnResourceLevelup_Click()
    {
        // Covers the case of a click arriving at the top level, where Start has already disabled
        // the button.
        if (SharedInfo.menuData.AmmoShop.isMaxLeve())
        {
            return;
        }
        // Metal is used when both metal and oil suffice, else gems, else the shop offer.
        bool viaGem;
        // Both resources must suffice. For example, with enough metal but too little oil, the
        // upgrade falls back to gems at LevelupGemRequire, as long as the player has that many
        // gems.
        if (SharedInfo.resources.Metal >= SharedInfo.menuData.AmmoShop.LevelupMetalRequire() &&
            SharedInfo.resources.Oil >= SharedInfo.menuData.AmmoShop.LevelupOilRequire())
        {
            viaGem = false;
        }
        else if (SharedInfo.resources.Gem >= SharedInfo.menuData.AmmoShop.LevelupGemRequire())
        {
            viaGem = true;
        }
        else
        {
            if (SFXManager.instance != null)
                SFXManager.instance.Play("cancel", SFXType.UI);
            MessaageManager.instance.Show(5);
            DialogManager.instance.Show("DialogNotEnoughtResources");
            return;
        }

        // Message 2 is used for a gem purchase and message 4 for a metal one. The first callback
        // runs on confirm and the second on cancel.
        DialogAcceptBuy dlg = DialogManager.instance.Show("DialogAcceptBuy", "", MessaageManager.GetMessage(viaGem ? 2 : 4), (res) =>
        {
            // BuildingUpdated false is the state in which Start offers buy-time instead of the
            // upgrade, so the building counts as mid-upgrade from this point on.
            SharedInfo.menuData.AmmoShop.BuildingUpdated = false;
            // Tells the caller, through OkAction, which currency the upgrade was paid with.
            updateViaGem = viaGem;
            OkAction(this);
            Close();
        }, (res) =>
        {
            // Tutorial step 60 raised the sub-step when the confirmation opened.
            if (TutorialManager.StepNumber == 60)
                TutorialManager.SubStepNumber--;
        }) as DialogAcceptBuy;
        // Only the metal cost is shown for a resource upgrade, although the check above also
        // needed the oil.
        dlg.resourceType = viaGem ? ResourceType.Gem : ResourceType.Metal;
        dlg.value = viaGem ? SharedInfo.menuData.AmmoShop.LevelupGemRequire() : SharedInfo.menuData.AmmoShop.LevelupMetalRequire();
        // The sub-step is raised only after the confirmation has opened. Cancelling undoes it and
        // confirming keeps it.
        if (TutorialManager.StepNumber == 60)
            TutorialManager.SubStepNumber++;
    }

    void Update()
    {
        float gempart = 0;
        // Any updateTime not later than DateTime.Now, including a value never set, means no time
        // is left, and the price falls to 0.
        if (updateTime - DateTime.Now > TimeSpan.Zero)
        {
            // Gems per started minute left, rounded up.
            gempart = Mathf.Ceil((float)(updateTime - DateTime.Now).TotalMinutes * (GemPerHour / 60f));
            if (!btnBuyTimeActive)
            {
                btnBuyTime.interactable = true;
                btnBuyTimeActive = true;
            }
        }
        else if (btnBuyTimeActive)
        {
            btnBuyTime.interactable = false;
            btnBuyTimeActive = false;
        }

        // Because the price is always a whole number, the label is rewritten only when the price
        // changes by a gem, not every frame.
        if (gempart != oldGemPerMinute)
        {
            oldGemPerMinute = gempart;
            txtBuyTimeGem.text = ((int)gempart).ToString();
        }

        // This method only ever sets the color to red; a later rise in metal does not change it
        // back.
        if (SharedInfo.menuData.AmmoShop.LevelupMetalRequire() > SharedInfo.resources.Metal)
        {
            txtMetal.color = Color.red;
        }
    }
}
