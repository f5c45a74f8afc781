/*
 * Shows the oil collector's upgrade panel and turns its two buttons into confirmed purchases.
 * Start fills in the level, thumbnail, rate and capacity bars and the upgrade costs from
 * SharedInfo.menuData.OilCollector, then decides which buttons are live. The level-up button
 * checks metal and oil and falls back to gems. The buy-time button charges the gem cost that
 * Update keeps recomputing from updateTime and GemPerHour. Each accepted purchase sets a flag on
 * this dialog, calls OkAction(this) and closes the dialog.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogOilShop : Dialog
{
    public Text txtLevel;
    public Text txtEarnXP;
    public List<Sprite> Thumbs;
    public Button btnResourceLevelup;
    public Text txtMetal;
    public Text txtTimer;
    public Image imgThumb;
    /// <summary>
    /// Set when a level-up is accepted, just before OkAction(this): false for the metal path, true
    /// for the gem path.
    /// </summary>
    public bool updateViaGem = false;


    public TwoPartBarController Bar;
    public TwoPartBarController BarCollectorStorage;



    /// <summary>
    /// The deadline Update counts down to; while it is still in the future, the buy-time button is
    /// interactable and priced.
    /// </summary>
    public DateTime updateTime;
    public float GemPerHour;

    public Button btnBuyTime;
    public Text txtBuyTimeGem;
    /// <summary>
    /// Set true only when the gem buy-time purchase is accepted, just before OkAction(this).
    /// </summary>
    public bool BuyTime;
    public int BuyTimeGems;

    /// <summary>
    /// Read once in Start; when true it hides both action buttons and shows busyObject, overriding
    /// the button setup done earlier in Start.
    /// </summary>
    public bool otherBuildInProgress = false;

    public GameObject busyObject;

    /// <summary>
    /// Holds the last total cost Update computed, not a per-minute rate. It starts at -1 so the
    /// first Update always rewrites the label, and btnBuyTime_Click charges this value.
    /// </summary>
    float oldGemPerMinute = -1;
    /// <summary>
    /// Mirrors btnBuyTime.interactable so Update changes the button only when the countdown crosses
    /// zero, not every frame.
    /// </summary>
    bool btnBuyTimeActive = false;
    private void btnBuyTime_Click()
    {
        // The price is the value Update last displayed, truncated to int, so the charge matches
        // the label the player saw.
        BuyTimeGems = (int)oldGemPerMinute;
        if (BuyTimeGems > SharedInfo.resources.Gem)
        {
            if (SFXManager.instance != null)
                SFXManager.instance.Play("cancel", SFXType.UI);
            MessaageManager.instance.Show(msg.Mahsusat_kafi_nist);
            DialogManager.instance.Show("DialogNotEnoughtResources");
            return;
        }

        DialogAcceptBuy dialog = DialogManager.instance.Show("DialogAcceptBuy", "", MessaageManager.GetMessage(msg.Khadamat_vegrefte_shavad_Aya_mayel_be_edame_hastide), (res) =>
        {
            BuyTime = true;
            OkAction(this);
            Close();
        }) as DialogAcceptBuy;
        dialog.resourceType = ResourceType.Gem;
        dialog.value = (int)oldGemPerMinute;
    }
    private void Start()
    {
        Caption.text = MessaageManager.GetMessage(msg.Shekar);
        txtLevel.text = string.Format(MessaageManager.GetMessage(msg.Sath___d), SharedInfo.menuData.OilCollector.Level);
        btnBuyTime.onClick.AddListener(btnBuyTime_Click);
        // Thumbs is indexed directly by level, so when the list is non-empty it needs an entry for
        // every level up to the current one.
        if (Thumbs.Count > 0)
            imgThumb.sprite = Thumbs[SharedInfo.menuData.OilCollector.Level];
        imgThumb.rectTransform.localScale = new Vector3(1, 1, 1);
        Bar.Max = SharedInfo.menuData.OilCollector.MaxCollectRate();
        Bar.Value = SharedInfo.menuData.OilCollector.CollectRate();


        BarCollectorStorage.Max = SharedInfo.menuData.OilCollector.MaxCollectorCapacity();
        BarCollectorStorage.Value = SharedInfo.menuData.OilCollector.CollectorCapacity();
        // At max level there is no next value, so the bars' next-level parts are zeroed and the
        // cost labels are blanked.
        if (SharedInfo.menuData.OilCollector.isMaxLeve())
        {
            Bar.NextLevelValue = 0;
            BarCollectorStorage.NextLevelValue = 0;
            imgThumb.rectTransform.localScale = new Vector3(1, 1, 1);
            btnResourceLevelup.interactable = false;
            txtMetal.text = "";
            txtTimer.text = "";
        }
        else
        {

            Bar.NextLevelValue = SharedInfo.menuData.OilCollector.NextLevelCollectRate();
            BarCollectorStorage.NextLevelValue = SharedInfo.menuData.OilCollector.NextLevelCollectorCapacity();

            btnResourceLevelup.interactable = true;
            txtMetal.text = SharedInfo.menuData.OilCollector.LevelupMetalRequire().ToString();
            txtTimer.text = Utility.TimeSpanToText(SharedInfo.menuData.OilCollector.GetUpdateTime());
            txtEarnXP.text = SharedInfo.menuData.OilCollector.GetNextLevel().EarnXp.ToString();
        }

        // BuildingUpdated false means an upgrade is still running. This check overrides the
        // interactable value set above, and only in this case is buy-time offered.
        if (!SharedInfo.menuData.OilCollector.BuildingUpdated)
        {
            btnResourceLevelup.interactable = false;
            btnBuyTime.gameObject.active = (true);
        }
        else
        {
            btnBuyTime.gameObject.active = (false);
        }

        btnResourceLevelup.onClick.AddListener(btnResourceLevelup_Click);

        if (otherBuildInProgress)
        {
            btnBuyTime.gameObject.active = (false);
            btnResourceLevelup.gameObject.active = false;
            busyObject.active = true;
        }
        else
        {
            busyObject.active = false;
        }
    }

    private void btnResourceLevelup_Click()
    {
        if (!SharedInfo.menuData.OilCollector.isMaxLeve())
        {
            // Both metal and oil must cover the cost, although the confirm dialog shows only the
            // metal price.
            if (SharedInfo.resources.Metal >= SharedInfo.menuData.OilCollector.LevelupMetalRequire()
                && SharedInfo.resources.Oil >= SharedInfo.menuData.OilCollector.LevelupOilRequire())
            {
                DialogAcceptBuy dialog = DialogManager.instance.Show("DialogAcceptBuy"
             , ""
             , MessaageManager.GetMessage(msg.Khadamat_vegrefte_shavad_Aya_mayel_be_edame_hastide)
             , (res) =>
             {
                 SharedInfo.menuData.OilCollector.BuildingUpdated = false;
                 updateViaGem = false;
                 OkAction(this);
                 Close();
             },
                 (res) =>
                 {
                     // This undoes the SubStepNumber increment made after the dialog is shown, so
                     // cancelling during tutorial step 70 leaves the sub-step where it was.
                     if (TutorialManager.StepNumber == 70)
                         TutorialManager.SubStepNumber--;
                 }) as DialogAcceptBuy;
                dialog.resourceType = ResourceType.Metal;
                dialog.value = SharedInfo.menuData.OilCollector.LevelupMetalRequire();

                if (TutorialManager.StepNumber == 70)
                    TutorialManager.SubStepNumber++;
            }
            else
            {
                // Gems are the fallback whenever either metal or oil falls short.
                if (SharedInfo.resources.Gem >= SharedInfo.menuData.OilCollector.LevelupGemRequire())
                {
                    DialogAcceptBuy dialog = DialogManager.instance.Show("DialogAcceptBuy"
             , ""
             , MessaageManager.GetMessage(msg.Ba_in_kar_emkan_tajil_e_pait_7_rooz_az_saat_kar_mishe_Aya_mayel_be_edame_hastide)
             , (res) =>
             {
                 SharedInfo.menuData.OilCollector.BuildingUpdated = false;
                 updateViaGem = true;
                 OkAction(this);
                 Close();
             },
                     (res) =>
                     {
                         if (TutorialManager.StepNumber == 70)
                             TutorialManager.SubStepNumber--;
                     }) as DialogAcceptBuy;
                    dialog.resourceType = ResourceType.Gem;
                    dialog.value = SharedInfo.menuData.OilCollector.LevelupGemRequire();
                    if (TutorialManager.StepNumber == 70)
                        TutorialManager.SubStepNumber++;
                }
                else
                {
                    if (SFXManager.instance != null)
                        SFXManager.instance.Play("cancel", SFXType.UI);
                    MessaageManager.instance.Show(msg.Mahsusat_kafi_nist);
                    DialogManager.instance.Show("DialogNotEnoughtResources");
                }

            }
        }

    }


    private void Update()
    {
        float buyTimeGems = 0;
        // Once updateTime has passed, buyTimeGems stays 0, so the label shows 0 and the buy-time
        // button is made non-interactable.
        if ((updateTime - DateTime.Now) > TimeSpan.Zero)
        {
            // Remaining minutes times gems per minute, rounded up: 45.5 minutes at GemPerHour 12
            // gives 45.5 * 0.2 = 9.1, shown as 10.
            buyTimeGems = Mathf.Ceil((float)(updateTime - DateTime.Now).TotalMinutes * (GemPerHour / 60f));
            if (!btnBuyTimeActive)
            {
                btnBuyTime.interactable = true;
                btnBuyTimeActive = true;
            }
        }
        else
        {
            if (btnBuyTimeActive)
            {
                btnBuyTime.interactable = false;
                btnBuyTimeActive = false;
            }
        }

        // Rewrites the label only when the cost changes between frames.
        if (buyTimeGems != oldGemPerMinute)
        {
            oldGemPerMinute = buyTimeGems;
            txtBuyTimeGem.text = ((int)buyTimeGems).ToString();
        }

        // Nothing in this class sets the colour back, so once metal is short the label stays red
        // while the dialog is open.
        if (SharedInfo.menuData.OilCollector.LevelupMetalRequire() > SharedInfo.resources.Metal)
            txtMetal.color = Color.red;

    }

}
