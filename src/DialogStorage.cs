/*
 * Runs the storage building's upgrade dialog. Start fills the thumbnail, level text, oil and metal
 * capacity bars and upgrade cost from shared menu data, and decides which buttons are visible. The
 * upgrade button charges metal when metal and oil both suffice, and otherwise offers a gem price.
 * On confirmation it marks the building as not updated, records whether gems were used, and passes
 * the dialog to OkAction. Each frame, Update prices the remaining upgrade time in gems and caches
 * that price in oldGemPerMinute, which the buy-time button then charges.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogStorage : Dialog {
    public Text txtLevel;
    public Text txtEarnXP;
    public List<Sprite> Thumbs;
    public Button btnResourceLevelup;
    public Text txtMetal;
    public Text txtTimer;
    public Image imgThumb;
    public bool updateViaGem;
    public TwoPartBarController OilBar;
    public TwoPartBarController MetalBar;
    /// <summary>
    /// The moment the running upgrade ends; Update compares it with DateTime.Now to price the
    /// remaining time and to toggle the buy-time button.
    /// </summary>
    public DateTime updateTime;
    /// <summary>
    /// Gem cost per hour of remaining time; Update divides it by 60 to get a per-minute rate.
    /// </summary>
    public float GemPerHour;
    public Button btnBuyTime;
    public Text txtBuyTimeGem;
    /// <summary>
    /// Set true only when the player confirms buying time, just before OkAction receives this
    /// dialog.
    /// </summary>
    public bool BuyTime;
    public int BuyTimeGems;
    public bool otherBuildInProgress = false;
    public GameObject busyObject;

    void btnBuyTime_Click() {
        // The price is the value cached by the most recent Update, truncated to an int.
        BuyTimeGems = (int)oldGemPerMinute;
        if (BuyTimeGems > SharedInfo.resources.Gem) {
                if (SFXManager.instance != null) {
                    SFXManager.instance.Play("cancel", SFXType.UI);
                }
                MessaageManager.instance.Show(5);
                DialogManager.instance.Show("DialogNotEnoughtResources");
                return;
            }

            DialogAcceptBuy dialogAccept = DialogManager.instance.Show("DialogAcceptBuy", "", MessaageManager.GetMessage(4), (res) => {
                BuyTime = true;
                OkAction(this);
                Close();
            }) as DialogAcceptBuy;

            dialogAccept.resourceType = ResourceType.Gem;
            dialogAccept.value = (int)oldGemPerMinute;
    }

    void Start() {
        btnBuyTime.onClick.AddListener(btnBuyTime_Click);

        // Thumbs is indexed directly by storage level, so it needs an entry for each level; an
        // empty list leaves the sprite unchanged.
        if (Thumbs.Count > 0)
            imgThumb.sprite = Thumbs[SharedInfo.menuData.Storage.Level];

        Caption.text = MessaageManager.GetMessage(502);
        txtLevel.text = string.Format(MessaageManager.GetMessage(6), SharedInfo.menuData.Storage.Level);



        // The thumbnail starts with a near-zero z scale; only the max-level branch below sets it
        // back to 1.
        imgThumb.rectTransform.localScale = new Vector3(1f, 1f, .01f);

        OilBar.Max = SharedInfo.menuData.OilCollector.MaxCapacity();
        MetalBar.Max = SharedInfo.menuData.MetalCollector.MaxCapacity();

        OilBar.Value = SharedInfo.menuData.OilCollector.Capacity();
        MetalBar.Value = SharedInfo.menuData.MetalCollector.Capacity();

            // At max level there is no next capacity to preview, so the bars get zero next values,
            // the upgrade button is disabled and the cost and timer texts are cleared.
            if (SharedInfo.menuData.Storage.isMaxLeve()) {
                OilBar.NextLevelValue = 0;
                MetalBar.NextLevelValue = 0;

                imgThumb.rectTransform.localScale = new Vector3(1f, 1f, 1f);

                btnResourceLevelup.interactable = false;
                txtMetal.text = "";
                txtTimer.text = "";
            } else {
                OilBar.NextLevelValue = SharedInfo.menuData.OilCollector.NextLevelCapacity();
                MetalBar.NextLevelValue = SharedInfo.menuData.MetalCollector.NextLevelCapacity();

                btnResourceLevelup.interactable = true;
                txtMetal.text = SharedInfo.menuData.Storage.LevelupMetalRequire().ToString();
                txtTimer.text = Utility.TimeSpanToText(SharedInfo.menuData.Storage.GetUpdateTime());

                txtEarnXP.text = SharedInfo.menuData.Storage.GetNextLevel().EarnXp.ToString();

                // A zero metal cost replaces the number with message 35.
                if (SharedInfo.menuData.Storage.LevelupMetalRequire() == 0) {
                    txtMetal.text = MessaageManager.GetMessage(35);
                }
            }

            // Confirming an upgrade sets BuildingUpdated to false, so while it is false the
            // upgrade button is locked and buy-time is offered.
            if (!SharedInfo.menuData.Storage.BuildingUpdated) {
                btnResourceLevelup.interactable = false;
                btnBuyTime.gameObject.active = true;
            } else {
                btnBuyTime.gameObject.active = false;
            }

            btnResourceLevelup.onClick.AddListener(btnResourceLevelup_Click);

            // Applied last, so it overrides the visibility chosen above: both buttons are hidden
            // and the busy marker is shown.
            if (otherBuildInProgress) {
                btnBuyTime.gameObject.active = false;
                btnResourceLevelup.gameObject.active = false;
                busyObject.active = true;
            } else {
                busyObject.active = false;
            }
        
    }

    float oldGemPerMinute = -1;
    bool btnBuyTimeActive;

    void btnResourceLevelup_Click() {

        if (!CheckButtonAccess.Instance.Check(AccessName.dialogStorageOKbtn)) {
            MessaageManager.instance.Show(34);
            return;
        }

        if (!SharedInfo.menuData.Storage.isMaxLeve()) {
            if (SharedInfo.resources.Metal >= SharedInfo.menuData.Storage.LevelupMetalRequire()
                && SharedInfo.resources.Oil >= SharedInfo.menuData.Storage.LevelupOilRequire()) {

                DialogAcceptBuy dialogAccept = DialogManager.instance.Show("DialogAcceptBuy", "", MessaageManager.GetMessage(4), (res) => {
                    SharedInfo.menuData.Storage.BuildingUpdated = false;
                    updateViaGem = false;
                    OkAction(this);
                    Close();
                }, (res) => {
                    // The cancel callback undoes the tutorial sub-step increment made below, so a
                    // cancel at step 20 leaves the sub-step net unchanged.
                    if (TutorialManager.StepNumber == 20)
                        TutorialManager.SubStepNumber--;
                }) as DialogAcceptBuy;

                dialogAccept.resourceType = ResourceType.Metal;
                dialogAccept.value = SharedInfo.menuData.Storage.LevelupMetalRequire();

                if (TutorialManager.StepNumber == 20) {
                    TutorialManager.SubStepNumber++;
                }
            } else {
                // If metal or oil falls short, the upgrade falls back to a gem price, and
                // confirming it sets updateViaGem.
                if (SharedInfo.resources.Gem >= SharedInfo.menuData.Storage.LevelupGemRequire()) {
                    DialogAcceptBuy dialogAccept = DialogManager.instance.Show("DialogAcceptBuy", "", MessaageManager.GetMessage(2), (res) => {
                        SharedInfo.menuData.Storage.BuildingUpdated = false;
                        updateViaGem = true;
                        OkAction(this);
                        Close();
                    }) as DialogAcceptBuy;

                    dialogAccept.resourceType = ResourceType.Gem;
                    dialogAccept.value = SharedInfo.menuData.Storage.LevelupGemRequire();

                } else {
                    if (SFXManager.instance != null) {
                        SFXManager.instance.Play("cancel", SFXType.UI);
                    }
                    MessaageManager.instance.Show(5);
                    DialogManager.instance.Show("DialogNotEnoughtResources");
                }
            }

            
        }
    }

    // Update is called once per frame
    void Update() {
        float gemPerMinute = 0;

        // Example: with 30.5 minutes left and GemPerHour 10, the price is ceil(30.5 * 10 / 60) =
        // ceil(5.08) = 6 gems. Once the time has passed, the price stays 0.
        if (updateTime - DateTime.Now > TimeSpan.Zero) {
            gemPerMinute = Mathf.Ceil((float)((updateTime - DateTime.Now).TotalMinutes) * (GemPerHour / 60));

            // btnBuyTimeActive remembers the last state that was applied, so interactable is only
            // set when the state changes.
            if (!btnBuyTimeActive) {
                btnBuyTime.interactable = true;
                btnBuyTimeActive = true;
            }
        } else {
            if (btnBuyTimeActive) {
                btnBuyTime.interactable = false;
                btnBuyTimeActive = false;
            }
        }

        // The text is rewritten only when the price changes; the initial -1 forces a write on the
        // first frame.
        if (gemPerMinute != oldGemPerMinute) {
            oldGemPerMinute = gemPerMinute;
            txtBuyTimeGem.text = ((int)gemPerMinute).ToString();
        }

        // The metal cost turns red while the player holds less metal than the upgrade needs.
        if(SharedInfo.menuData.Storage.LevelupMetalRequire() > SharedInfo.resources.Metal) {
            txtMetal.color = Color.red;
        }
    }
}
