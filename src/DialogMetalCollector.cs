/*
 * Shows the metal collector's upgrade panel: bars for the current and next-level collect rate and
 * storage, the metal cost, upgrade time and XP reward, and a button that pays gems to finish an
 * upgrade already under way. Start fills the panel once from SharedInfo.menuData.MetalCollector
 * and wires both buttons. Update recomputes the gem price every frame from updateTime and
 * GemPerHour and caches it in oldGemPerMinute, which btnBuyTime_Click then charges. Accepting an
 * upgrade or a time purchase sets updateViaGem or BuyTime, calls OkAction with this dialog and
 * closes it, so the caller reads those flags to decide what to apply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogMetalCollector : Dialog
{
    public Text txtEarnXP;
    public Text txtLevel;
    public List<Sprite> Thumbs;
    public Button btnResourceLevelup;

    public Text txtMetal;
    public Text txtTimer;
	public Image imgThumb;
    public bool updateViaGem;
    public TwoPartBarController Bar;
    public TwoPartBarController BarCollectorStorage;

    /// <summary>
    /// End time of the running upgrade; Update prices the time left before it.
    /// </summary>
    public DateTime updateTime;
    public float GemPerHour;
    /// <summary>
    /// Cached gem price for skipping the remaining time. It starts at -1 so the first Update, whose
    /// price is always 0 or more, sees a change and writes the label.
    /// </summary>
    private float oldGemPerMinute = -1;
    public Button btnBuyTime;
    public Text txtBuyTimeGem;
    public bool BuyTime;
    public int BuyTimeGems;

    public bool otherBuildInProgress;
    public GameObject busyObject;

    void btnBuyTime_Click()
    {
        // Charges the price Update cached, so it matches the label the player sees; Mathf.Ceil has
        // already made it a whole number.
        BuyTimeGems = (int)oldGemPerMinute;
        if (BuyTimeGems > SharedInfo.resources.Gem)
        {
            //اخطار : جوهر کافی وجود ندارد
            if (SFXManager.instance != null)
                SFXManager.instance.Play("cancel", SFXType.UI);
            MessaageManager.instance.Show(5);
            DialogManager.instance.Show("DialogNotEnoughtResources");
            return;
        }

        // BuyTime is set only when the player accepts the confirmation, and the caller's OkAction
        // receives this dialog so it can read BuyTime.
        var dlg = DialogManager.instance.Show("DialogAcceptBuy", "", MessaageManager.GetMessage(4), (Dialog res) =>
        {
            BuyTime = true;
            OkAction(this);
            Close();
        })
        as DialogAcceptBuy;
        dlg.resourceType = ResourceType.Gem;
        dlg.value = (int)oldGemPerMinute;
    }

    /// <summary>
    /// Remembers the interactable state last given to btnBuyTime, so Update touches the button only
    /// when that state changes.
    /// </summary>
    private bool btnBuyTimeActive = false;

    // Use this for initialization
    void Start()
    {
        btnBuyTime.onClick.AddListener(btnBuyTime_Click);

        // Thumbs is indexed by collector level, so it needs one sprite per level counting from 0.
        if (Thumbs.Count > 0)
            imgThumb.sprite = Thumbs[SharedInfo.menuData.MetalCollector.Level];
        //تنظیمات متنی
        Caption.text = MessaageManager.GetMessage(500);
        txtLevel.text = string.Format(MessaageManager.GetMessage(6), SharedInfo.menuData.MetalCollector.Level);
        imgThumb.rectTransform.localScale = new Vector3(1, 1, 1);
        Bar.Max = SharedInfo.menuData.MetalCollector.MaxCollectRate();
        Bar.Value = SharedInfo.menuData.MetalCollector.CollectRate();

        BarCollectorStorage.Max = SharedInfo.menuData.MetalCollector.MaxCollectorCapacity();
        BarCollectorStorage.Value = SharedInfo.menuData.MetalCollector.CollectorCapacity();

        btnResourceLevelup.interactable = true;

        // At max level there is no next level, so the next-level bar marks are zeroed, the cost
        // and time texts are emptied and upgrading is disabled.
        if (SharedInfo.menuData.MetalCollector.isMaxLeve())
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
            Bar.NextLevelValue = SharedInfo.menuData.MetalCollector.NextLevelCollectRate();
            BarCollectorStorage.NextLevelValue = SharedInfo.menuData.MetalCollector.NextLevelCollectorCapacity();

            txtMetal.text = (SharedInfo.menuData.MetalCollector.LevelupMetalRequire()).ToString();
            txtTimer.text = Utility.TimeSpanToText(SharedInfo.menuData.MetalCollector.GetUpdateTime());
            txtEarnXP.text = SharedInfo.menuData.MetalCollector.GetNextLevel().EarnXp.ToString();
        }

        // BuildingUpdated false means an upgrade is under way, so upgrading is blocked and the
        // buy-time button is shown instead.
        if (SharedInfo.menuData.MetalCollector.BuildingUpdated == false)
        {
            btnResourceLevelup.interactable = false;
            btnBuyTime.gameObject.active = true;
        }
        else
        {
            btnBuyTime.gameObject.active = false;
        }
            

        btnResourceLevelup.onClick.AddListener(btnResourceLevelup_Click);

        // Runs last so it overrides the choices above: while another build is in progress both
        // action buttons are hidden and the busy indicator is shown.
        if (otherBuildInProgress)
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

    void btnResourceLevelup_Click()
    {
        // Payment is tried in order: metal and oil together first, then gems, and otherwise the
        // not-enough-resources dialog.
        if (!SharedInfo.menuData.MetalCollector.isMaxLeve())
        {
            if (SharedInfo.resources.Metal >= SharedInfo.menuData.MetalCollector.LevelupMetalRequire() &&
                SharedInfo.resources.Oil >= SharedInfo.menuData.MetalCollector.LevelupOilRequire())
            {
                //upgrade via metal
                //آپگرید
                var dlg = DialogManager.instance.Show("DialogAcceptBuy", "", MessaageManager.GetMessage(4), (Dialog res) =>
                {
                    // Tutorial step 90: accepting moves substep 2 to 3, and cancelling moves it
                    // back from 2 to 1 so the click can be repeated.
                    if (TutorialManager.StepNumber == 90 && TutorialManager.SubStepNumber == 2)
                        TutorialManager.SubStepNumber++;

                    // Marks the building as upgrading; updateViaGem false tells the caller the
                    // cost is paid in metal.
                    SharedInfo.menuData.MetalCollector.BuildingUpdated = false;
                    updateViaGem = false;
                    OkAction(this);
                    Close();
                },
                (Dialog res) =>
                {
                    if (TutorialManager.StepNumber == 90 && TutorialManager.SubStepNumber == 2)
                        TutorialManager.SubStepNumber--;
                })
                as DialogAcceptBuy;
                dlg.resourceType = ResourceType.Metal;
                dlg.value = SharedInfo.menuData.MetalCollector.LevelupMetalRequire();



            }
            else if (SharedInfo.resources.Gem >= SharedInfo.menuData.MetalCollector.LevelupGemRequire())
            {
                //upgrade via gem
                //آپگرید
                var dlg = DialogManager.instance.Show("DialogAcceptBuy", "", MessaageManager.GetMessage(2), (Dialog res) =>
                {
                    if (TutorialManager.StepNumber == 90 && TutorialManager.SubStepNumber == 2)
                        TutorialManager.SubStepNumber++;

                    SharedInfo.menuData.MetalCollector.BuildingUpdated = false;
                    // updateViaGem true tells the caller the cost is paid in gems.
                    updateViaGem = true;
                    OkAction(this);
                    Close();
                },
                (Dialog res) =>
                {
                    if (TutorialManager.StepNumber == 90 && TutorialManager.SubStepNumber == 2)
                        TutorialManager.SubStepNumber--;
                })
                as DialogAcceptBuy;
                dlg.resourceType = ResourceType.Gem;
                dlg.value = SharedInfo.menuData.MetalCollector.LevelupGemRequire();


            }
            else
            {
                //Not enought resources
                if (SFXManager.instance != null)
                    SFXManager.instance.Play("cancel", SFXType.UI);
                //اخطار : منابع کافی وجود ندارد
                MessaageManager.instance.Show(5);
                DialogManager.instance.Show("DialogNotEnoughtResources");
            }

            // Runs after whichever branch ran above, moving tutorial substep 1 to 2; the confirm
            // callbacks then act on substep 2.
            if (TutorialManager.StepNumber == 90 && TutorialManager.SubStepNumber == 1)
                TutorialManager.SubStepNumber++;
        }
    }

    void Update()
    {
        float buyTimeGems = 0;

        if (updateTime - DateTime.Now > TimeSpan.Zero)
        {
            // Example: 90 seconds left with GemPerHour 60 gives 1.5 minutes times 1 gem per
            // minute, which is 1.5 and rounds up to 2.
            buyTimeGems = Mathf.Ceil((float)(updateTime - DateTime.Now).TotalMinutes * (GemPerHour / 60f));

            if (btnBuyTimeActive == false)
            {
                btnBuyTime.interactable = true;
                btnBuyTimeActive = true;
            }
        }
        else
        {
            if (btnBuyTimeActive == true)
            {
                btnBuyTime.interactable = false;
                btnBuyTimeActive = false;
            }
        }

        // The label is rewritten only when the price changes, not every frame.
        if (buyTimeGems != oldGemPerMinute)
        {
            oldGemPerMinute = buyTimeGems;
            txtBuyTimeGem.text = ((int)buyTimeGems).ToString();
        }


        //رنگ متن منابع مورد نیاز که در صورت محدودیت است
        if (SharedInfo.menuData.MetalCollector.LevelupMetalRequire() > SharedInfo.resources.Metal)
            txtMetal.color = Color.red;

    }
}
