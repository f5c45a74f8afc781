/*
 * Upgrade dialog for the tank shop building. Start fills the level, thumbnail, costs, timer and
 * collect-rate bar from SharedInfo.menuData.TankShop and decides which buttons appear. Update
 * recomputes every frame how many gems would finish the remaining time and caches that in
 * oldGemPerMinute, which btnBuyTime_Click then charges. Confirmed choices go back to the caller by
 * setting BuyTime, updateViaGem or BuildingUpdated, calling OkAction and closing, so the caller
 * carries out the purchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogTankShop : Dialog {
    public Text txtLevel;
    public Text txtEarnXP;
    public List<Sprite> Thumbs;
    public Button btnResourceLevelup;
    public Text txtMetal;
    public Image imgThumb;
    public bool updateViaGem;
    public Button btnEnterTankShop;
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

    float oldGemPerMinute = -1;
    private bool btnBuyTimeActive;

    private void btnBuyTime_Click()
    {
        // The price is the value Update last computed and showed, so the charge matches the label;
        // it is 0 once the timer has run out.
        BuyTimeGems = (int)oldGemPerMinute;
        if (BuyTimeGems > SharedInfo.resources.Gem)
        {
            if (SFXManager.instance != null)
                SFXManager.instance.Play("cancel", SFXType.UI);
            MessaageManager.instance.Show(5);
            DialogManager.instance.Show("DialogNotEnoughtResources", "", "", null);
        }
        else
        {
            // On acceptance this only sets BuyTime and reports through OkAction; no gems are
            // deducted here.
            DialogAcceptBuy dlg = (DialogAcceptBuy)DialogManager.instance.Show("DialogAcceptBuy", "", MessaageManager.GetMessage(4),
                new Action<Dialog>((res) =>
                {
                    BuyTime = true;
                    OkAction(this);
                    Close();
                }
                ));
            dlg.resourceType = ResourceType.Gem;
            dlg.value = (int)oldGemPerMinute;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Level 0 or below blocks entering the garage.
        if (SharedInfo.menuData.TankShop.Level <= 0)
        {
            btnEnterTankShop.interactable = false;
        }

        btnBuyTime.onClick.AddListener(btnBuyTime_Click);

        Caption.text = MessaageManager.GetMessage(503);

        txtLevel.text = string.Format(MessaageManager.GetMessage(6), SharedInfo.menuData.TankShop.Level);
        // A thumbnail is used only when the list has an entry at index Level; otherwise the sprite
        // set in the scene stays.
        if (Thumbs.Count > 0 && Thumbs.Count > SharedInfo.menuData.TankShop.Level)
        {
            imgThumb.sprite = Thumbs[SharedInfo.menuData.TankShop.Level];
        }
        imgThumb.rectTransform.localScale = new Vector3(1, 1, 1);
        btnResourceLevelup.interactable = true;
        if (SharedInfo.menuData.TankShop.isMaxLeve())
        {
            btnResourceLevelup.interactable = false;
            imgThumb.rectTransform.localScale = new Vector3(1, 1, 1);
            txtMetal.text = "";
            txtTimer.text = "";
        }
        else
        {
            txtMetal.text = SharedInfo.menuData.TankShop.LevelupMetalRequire().ToString();
            txtTimer.text = Utility.TimeSpanToText(SharedInfo.menuData.TankShop.GetUpdateTime());
            txtEarnXP.text = SharedInfo.menuData.TankShop.GetNextLevel().EarnXp.ToString();
        }
        
        // BuildingUpdated false means an upgrade is under way. The level-up button is then
        // disabled even if it was enabled above, and the buy-time button is shown instead.
        if (!SharedInfo.menuData.TankShop.BuildingUpdated)
        {
            btnResourceLevelup.interactable = false;
            btnBuyTime.gameObject.active = true;
        }
        else
        {
            btnBuyTime.gameObject.active = false;
        }

        btnResourceLevelup.onClick.AddListener(btnResourceLevelup_Click);

        btnEnterTankShop.onClick.AddListener(btnEnterTankShop_Click);

        Bar.Max = SharedInfo.menuData.TankShop.MaxCollectRate();
        Bar.Value = SharedInfo.menuData.TankShop.CollectRate();
        Bar.NextLevelValue = SharedInfo.menuData.TankShop.NextLevelCollectRate();

        // Another build in progress overrides everything above: it hides both action buttons and
        // shows the busy marker.
        if(otherBuildInProgress)
        {
            btnBuyTime.gameObject.active = false;
            btnResourceLevelup.gameObject.active = false;
            busyObject.active = true;
        }
        else
        {
            busyObject.active = false;
        }
    }

    private void btnEnterTankShop_Click()
    {
        if (!CheckButtonAccess.Instance.Check(AccessName.dialogTankShopEnterbtn))
        {
            MessaageManager.instance.Show(34);
            return;
        }
        SFXManager.instance.Play("pause", SFXType.UI);
        SceneManager.LoadScene("Garage");
    }

    /// <summary>
    /// Access is checked first, then cost. Metal and oil must both suffice for the normal path;
    /// otherwise the upgrade is offered for gems, and failing that the not-enough-resources dialog
    /// appears.
    /// </summary>
    private void btnResourceLevelup_Click()
    {
        if (!CheckButtonAccess.Instance.Check(AccessName.dialogTankShopOKbtn))
        {
            MessaageManager.instance.Show(34);
            return;
        }

        if (!SharedInfo.menuData.TankShop.isMaxLeve())
        {
            if (SharedInfo.resources.Metal >= SharedInfo.menuData.TankShop.LevelupMetalRequire() && 
                SharedInfo.resources.Oil >= SharedInfo.menuData.TankShop.LevelupOilRequire())
            {

                // The second callback undoes the tutorial sub-step increment made just below when
                // tutorial step 30 is active.
                DialogAcceptBuy dlg = (DialogAcceptBuy)DialogManager.instance.Show("DialogAcceptBuy", "", MessaageManager.GetMessage(4),
                    new Action<Dialog>((res) =>
                    {
                        SharedInfo.menuData.TankShop.BuildingUpdated = false;
                        updateViaGem = false;
                        OkAction(this);
                        Close();
                    }), (
                    new Action<Dialog>((res) =>
                    {
                        if (TutorialManager.StepNumber == 30)
                            TutorialManager.SubStepNumber--;
                    })));
                // The confirmation shows only the metal cost, though oil is also checked above.
                dlg.resourceType = ResourceType.Metal;
                dlg.value = SharedInfo.menuData.TankShop.LevelupMetalRequire();

                if (TutorialManager.StepNumber == 30)
                    TutorialManager.SubStepNumber++;
            }
            else
            {
                if (SharedInfo.resources.Gem >= SharedInfo.menuData.TankShop.LevelupGemRequire())
                {
                    DialogAcceptBuy dlg = (DialogAcceptBuy)DialogManager.instance.Show("DialogAcceptBuy", "", MessaageManager.GetMessage(2),
                        new Action<Dialog>((res) =>
                        {
                            SharedInfo.menuData.TankShop.BuildingUpdated = false;
                            // updateViaGem tells the caller that this upgrade is paid in gems
                            // rather than metal and oil.
                            updateViaGem = true;
                            OkAction(this);
                            Close();
                        }));
                    dlg.resourceType = ResourceType.Gem;
                    dlg.value = SharedInfo.menuData.TankShop.LevelupGemRequire();
                }
                else
                {
                    if (SFXManager.instance != null)
                        SFXManager.instance.Play("cancel", SFXType.UI);
                    MessaageManager.instance.Show(5);
                    DialogManager.instance.Show("DialogNotEnoughtResources", "", "", null);
                }
            }
        }
    }

    /// <summary>
    /// Gem price for the remaining time is ceil(minutes left × GemPerHour / 60). With 25 minutes
    /// left at 10 gems per hour, 25 × 10 / 60 ≈ 4.17, shown as 5; after the time has run out the
    /// price is 0.
    /// </summary>
    void Update()
    {
        float gempart = 0;
        if (updateTime - DateTime.Now > TimeSpan.Zero)
        {
            gempart = Mathf.Ceil((float)(updateTime - DateTime.Now).TotalMinutes * (GemPerHour / 60f));
            // btnBuyTimeActive remembers the last interactable state, so the button is changed
            // only when the timer crosses zero, not every frame.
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

        // oldGemPerMinute starts at -1, a value gempart never takes, so the label is written on
        // the first frame and afterwards only when the price changes.
        if (gempart != oldGemPerMinute)
        {
            oldGemPerMinute = gempart;
            txtBuyTimeGem.text = ((int)gempart).ToString();
        }

		// The metal cost turns red once current metal is below the upgrade cost.
		if (SharedInfo.menuData.TankShop.LevelupMetalRequire() > SharedInfo.resources.Metal)
		{
			txtMetal.color = Color.red;
		}
    }
}
