/*
 * Drives the tank shop screen: it loads the player's ammo and tanks through the SignalR connection
 * controller, shows each tank's level-1 entry in a snap-scrolling carousel, and shows the chosen
 * tank's stats as current and next-level bars. It also opens dialogs to buy or upgrade a tank and
 * to buy special ammo. Loading is a chain started in Awake: the ammo request repeats each second
 * until its callback arrives, which processes the cached tank table and asks for the player's
 * tanks; that reply builds the carousel and hides the Waiting overlay. Owned tanks, resources and
 * the selected tank are written to the static SharedInfo data. A tutorial sub-step counter under
 * step 40 is advanced or rewound as the player scrolls, opens, cancels and confirms the buy
 * dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UPersian.Utils;

/// <summary>
/// Expects its inspector references to be assigned; Awake uses levelupObject, touchController and
/// the three buttons without null checks.
/// </summary>
public class TankShopController : MonoBehaviour
{
    /// <summary>
    /// Found by name in Awake; it stays null if that lookup fails, because Awake swallows the
    /// exception.
    /// </summary>
    private SignalRConnectionController socket;

    public Transform ammoesLocation;
    public TankAmmoButton tankAmmoButtonPrefab;
    public TutorialCharacter tamirkarCharacter;

    public Button btnBack;

    public Text txtTankLevel;
    public Text txtDeckCount1;
    public Text txtDeckCount2;
    public Text txtDeckCount3;
    public Text txtDeckCount4;
    public Text txtTankName;
    public Text txtTankType;

    public TwoPartBarController BarTankHealth;
    public TwoPartBarController BarTankDamage;
    public TwoPartBarController BarTankFuel;
    public TwoPartBarController BarTankAngle;

    public TankChanger TankDisplayer;

    public GameObject Waiting;

    /// <summary>
    /// Bar maxima start at 10 and are only ever raised in RequestAvailableTankBuyComplete, so no
    /// stat scale is below 10; e.g. if the highest damage in the table is 7, the damage bar still
    /// spans 0 to 10.
    /// </summary>
    private float MaxTanksHealth = 10;
    private float MaxTanksDamage = 10;
    private float MaxTanksFuel = 10;

    private float MaxTankSpeed;

    public bgTouchController touchController;

    /// <summary>
    /// Both stay -1 until RequestPlayerTankComplete copies the profile's selected tank;
    /// selectedTankId drives ownership checks and dialogs, while displayedTankId is the tank
    /// BuyButton_Click buys.
    /// </summary>
    private int selectedTankId = -1;
    private int displayedTankId = -1;

    public Image[] imgBullets;
    public ListOfSprites bulletSprites;

    public GameObject levelupObject;
    private Animator levelupObjectAnimator;
    public TextMesh levelupObjectNumber;

    public Button btnDisplayTankInfo, btnBuyUpgrade;

    /// <summary>
    /// Every tank row at every level, taken from SharedInfo.cache.AllTanks; lookups pair Id with
    /// Level to find one row.
    /// </summary>
    private C_TankInfo[] allTanks;
    public MySnapScrolling snapScroll;

    /// <summary>
    /// Level-1 price rows of tanks the player does not own: filled from the table, then owned ids
    /// are removed in RequestPlayerTankComplete and a bought tank is removed in BuyButton_Click.
    /// </summary>
    private List<TankInfo> AvailableTanks = new List<TankInfo>();

    public Button spcAmmoBtn1, spcAmmoBtn2, spcAmmoBtn3, spcAmmoBtn4;

    private int audioDialogId;//Always starts from 1
    /// <summary>
    /// PlayTamirkaarDialogs plays clip numbers up to and including this value before wrapping back
    /// to 1.
    /// </summary>
    private int maxAudioDialogId = 10;
    /// <summary>
    /// Direction handed to TankDisplayer on the next DisplayTankInfo call; set by carousel changes
    /// and swipes.
    /// </summary>
    private bool AnimateToRight;
    /// <summary>
    /// Buttons currently shown for the displayed tank's special ammo, in the same order as its ids;
    /// ShowTankSPCAmmoes compares against this list to skip rebuilding.
    /// </summary>
    List<TankAmmoButton> lastSpecialAmmoButtons = new List<TankAmmoButton>();

    public ScrollRect tanksScrollRect;

    /// <summary>
    /// Plays the level-up animation after an upgrade, then flies XP particles. The particle count
    /// is the earned XP capped at 20, e.g. 35 XP flies 20 particles; the XP total itself is added
    /// separately by UpgradeButton_Click. Relies on levelupObjectAnimator, which Awake fills.
    /// </summary>
    private void LevelupAnimation(int earnXP, int newLevel)
    {
        levelupObject.SetActive(true);
        levelupObjectAnimator.Play("TankLevelup");
        if (levelupObjectNumber != null)
        {
            // The localized template is formatted with the new level and passed through UPersian's
            // RtlFix for right-to-left display in the TextMesh.
            levelupObjectNumber.text = UPersianUtils.RtlFix(string.Format(MessaageManager.GetMessage(140), newLevel));
        }
        if (earnXP > 20)
            earnXP = 20;
        // Particles start half a second after the animation is triggered.
        StartCoroutine(PlayXpAnimation(earnXP, 0.5f));
    }

    private IEnumerator PlayXpAnimation(int earnXP, float delay)
    {
        yield return new WaitForSeconds(delay);
        ResourceFlyer.instance.Collect(TankDisplayer.transform, CollectorPositions.XPRectTransform, ResourceType.Experience, earnXP, 0.1f, 0f, "fuix_(23)");
    }

    /// <summary>
    /// Wires callbacks and starts the loading chain. The socket callbacks are assigned before the
    /// repeating ammo request begins at time 0, so the reply to the first request already finds its
    /// handler.
    /// </summary>
    private void Awake()
    {
        // From step 90 on, the tutorial manager is switched off and the character dialogs start
        // instead.
        if (TutorialManager.StepNumber >= 90) //Tamirkar tutorial finished
        {
            TutorialManager.instance.gameObject.SetActive(false);
            TutorialManager.instance.Disable();

            // Audio status and lipsync flags drive the character's mouth animations through the
            // two handlers below.
            AudioDialogManager.instance.OnChange = Audio_ChangeStatus;
            AudioDialogManager.instance.OnLipsyncChanged = Audio_OnLipsyncChanged;
            // Random.Range with ints excludes the upper bound, so the first clip number is picked
            // from 1 to 9; later calls step upward and wrap.
            audioDialogId = UnityEngine.Random.Range(1, maxAudioDialogId);
            // First dialog after 2 seconds, then one every 45 seconds until btnBack_Click cancels
            // the repeat.
            InvokeRepeating("PlayTamirkaarDialogs", 2, 45);
        }

        levelupObjectAnimator = levelupObject.GetComponent<Animator>();

        // A left swipe goes to PrevTank and a right swipe to NextTank; a tap acts like the
        // buy/upgrade button but without its denial message.
        touchController.SlideLeft = PrevTank;
        touchController.SlideRight = NextTank;
        touchController.Click = touch_Click;

        // Any exception here, such as from a missing SignalRConnection object, is swallowed; the
        // callbacks and repeating request set after the failing line are then never set up.
        try
        {
            socket = GameObject.Find("SignalRConnection").GetComponent<SignalRConnectionController>();
            socket.requestPlayerAmmoComplete = RequestPlayerAmmoComplete;
            socket.RequestPlayerTankComplete = RequestPlayerTankComplete;
            socket.changePlayerTankComplete = ChangePlayerTankComplete;
            socket.BuyTankComplete = BuyTankComplete;
            // Repeats every second from now until RequestPlayerAmmoComplete cancels it, so the
            // request is retried until a reply arrives.
            InvokeRepeating("RequestPlayerAmmo", 0, 1);
        }
        catch { }

        btnBack.onClick.AddListener(btnBack_Click);
        btnBuyUpgrade.onClick.AddListener(btnBuyUpgrade_Click);
        btnDisplayTankInfo.onClick.AddListener(btnDisplayTankInfo_Click);
        // Under tutorial step 40, entering the shop sets sub-step 2; the handlers below move it
        // through 3 to 8.
        if (TutorialManager.StepNumber == 40)
        {
            TutorialManager.SubStepNumber = 2;
        }
    }

    private void RequestPlayerAmmo()
    {
        socket.RequestPlayerAmmo();
    }

    /// <summary>
    /// Stops the one-second retry, stores the player's ammo, then processes the tank table, which
    /// in turn requests the player's tanks. The table is read from SharedInfo.cache, not from this
    /// reply.
    /// </summary>
    private void RequestPlayerAmmoComplete(C_PlayerAmmo[] playerAmmos, int battleMetalRequire)
    {
        CancelInvoke("RequestPlayerAmmo");
        SharedInfo.playerInfo.PlayerAmmoes = playerAmmos.ToList();
        RequestAvailableTankBuyComplete(SharedInfo.cache.AllTanks);
    }

    /// <summary>
    /// Plays clips named Tamirkar plus a number; e.g. at 10 it plays Tamirkar10 and moves to 11,
    /// and the next call resets to 1 before playing.
    /// </summary>
    private void PlayTamirkaarDialogs()
    {
        if (audioDialogId > maxAudioDialogId)
        {
            audioDialogId = 1;
        }
        AudioDialogManager.instance.Play("Tamirkar" + audioDialogId.ToString());
        audioDialogId++;
    }

    /// <summary>
    /// Lip-only animation follows the dialog manager's lipsync flag; the character may be
    /// unassigned, hence the null checks.
    /// </summary>
    private void Audio_OnLipsyncChanged(bool state)
    {
        if (state)
        {
            if (tamirkarCharacter != null)
            {
                tamirkarCharacter.StartOnlyLips();
            }
        }
        else
        {
            if (tamirkarCharacter != null)
            {
                tamirkarCharacter.StopOnlyLips();
            }

        }
    }

    /// <summary>
    /// Full lipsync follows the dialog manager's play and stop status.
    /// </summary>
    private void Audio_ChangeStatus(bool state)
    {
        if (state)
        {
            if (tamirkarCharacter != null)
            {
                tamirkarCharacter.StartLipsync();
            }
        }
        else
        {
            if (tamirkarCharacter != null)
            {
                tamirkarCharacter.StopLipsync();
            }
        }
    }

    private void spc4_Click()
    {

    }

    private void spc3_Click()
    {

    }

    private void spc2_Click()
    {

    }

    /// <summary>
    /// Special ammo ids of the tank last shown with a known stat row; null until DisplayTankInfo
    /// finds one.
    /// </summary>
    SafeInt[] spcAmmos;
    /// <summary>
    /// Handler given to every special ammo button. Opens the buy-ammo dialog in special mode for
    /// that ammo, at the player's level for it, or level 1 if the player has none of it.
    /// </summary>
    private void spc1_Click(int ammoId)
    {
        if (spcAmmos == null)
            return;
        DialogBuyAmmo dlBuyAmmo = DialogManager.instance.Show("DialogBuyAmmo", "", "", null, null) as DialogBuyAmmo;
        dlBuyAmmo.BulletId = ammoId;
        dlBuyAmmo.isSpecial = true;
        int level = 1;
        C_PlayerAmmo pAmmo = SharedInfo.playerInfo.PlayerAmmoes.FirstOrDefault(x => x.AmmoId == ammoId);
        if(pAmmo != null)
        {
             level = pAmmo.Level;
        }
        dlBuyAmmo.Initial(level, true);
    }

    /// <summary>
    /// Shows the tank info dialog for the selected tank, passing level 0 when the player does not
    /// own it.
    /// </summary>
    private void btnDisplayTankInfo_Click()
    {
        int level = 0;
        foreach (C_PlayerTank playerTank in SharedInfo.playerInfo.PlayerTanks)
        {
            if (playerTank.TankId == selectedTankId)
            {
                level = playerTank.Level;
            }
        }
        DialogTankInfo DialTank = DialogManager.instance.Show("DialogtankInfo", "", "", null, null) as DialogTankInfo;
        DialTank.TankId = selectedTankId;
        DialTank.TankLevel = level;
    }

    private void btnDisplayDriverInfo_Click()
    {
        DialogCharacterInfo dlCharInfo = DialogManager.instance.Show("DialogCharacterInfo", "", "", null, null) as DialogCharacterInfo;
        dlCharInfo.TankId = selectedTankId;
    }

    /// <summary>
    /// Button form of the buy/upgrade action: unlike a background tap it tells the player when
    /// access is denied, then runs the same path through touch_Click.
    /// </summary>
    private void btnBuyUpgrade_Click()
    {
        if (!CheckButtonAccess.Instance.Check(AccessName.tankShopBuybtn))
        {
            MessaageManager.instance.Show(34);
            return;
        }
        touch_Click();
    }

    /// <summary>
    /// Decides between buying and upgrading the selected tank and opens the upgrade dialog. Does
    /// nothing while loading (Waiting shown) or while another dialog is open, so a tap behind a
    /// dialog cannot stack a second one.
    /// </summary>
    private void touch_Click()
    {
        if (!CheckButtonAccess.Instance.Check(AccessName.tankShopBuybtn))
        {
            return;
        }
        if (Waiting.activeInHierarchy)
            return;
        if (DialogManager.instance.HasDialog())
            return;

        //------------------------- if client doesn't has the tank we show it in gaming buy state!
        bool isNewTank = true;
        foreach (C_PlayerTank playerTank in SharedInfo.playerInfo.PlayerTanks)
        {
            if (playerTank.TankId == selectedTankId)
            {
                isNewTank = false;
                break;
            }
        }

        // For an unowned tank the level-1 row is the purchase; for an owned tank the next row is
        // the upgrade, e.g. owning level 2 looks up level 3.
        C_TankInfo nextLevelInfo = null;
        C_PlayerTank thisLevelInfo = null;

        if (isNewTank)
        {
            nextLevelInfo = allTanks.First(x => x.Id == selectedTankId && x.Level == 1);
        }
        else
        {
            thisLevelInfo = SharedInfo.playerInfo.PlayerTanks.Find(x => x.TankId == selectedTankId);
            // At the top level no row exists for level + 1, so First throws and nextLevelInfo
            // stays null; UpgradeButton_Click then flags the dialog as max level.
            try
            {
                nextLevelInfo = allTanks.First(x => x.Id == selectedTankId && x.Level == (thisLevelInfo.Level + 1));
            }
            catch { }
        }
        //--------------------------

        if (isNewTank)
        {
            //---------- buyTank ----------
            if (nextLevelInfo.LevelRequire > SharedInfo.menuData.TankShop.Level)
            {
                // Buying needs the tank shop level to reach the tank's level requirement;
                // otherwise a message is shown and no dialog opens.
                MessaageManager.instance.Show(146, Color.white);
                return;
            }
            // A purchase passes no current level; the dialog shows the level-1 stats.
            UpgradeButton_Click(null, nextLevelInfo, true);
        }
        else
        {
            //---------- upgradeTank ----------
            UpgradeButton_Click(thisLevelInfo, nextLevelInfo, false);
        }
    }

    /// <summary>
    /// Writes an absolute resource value after waiting delay seconds. The caller computes the value
    /// when the coroutine starts, and it replaces whatever the field holds when written; e.g. Gem
    /// 100 and a cost of 30 writes 70 one second later.
    /// </summary>
    private IEnumerator CollectResources(ResourceType resType, int newValue, float delay)
    {
        yield return new WaitForSeconds(delay);
        switch (resType)
        {
            case ResourceType.Metal:
                SharedInfo.resources.Metal = newValue;
                break;
            case ResourceType.Gem:
                SharedInfo.resources.Gem = newValue;
                break;
            case ResourceType.Oil:
                SharedInfo.resources.Oil = newValue;
                break;
            case ResourceType.Experience:
                SharedInfo.resources.XP = newValue;
                break;
        }
    }

    /// <summary>
    /// Opens the upgrade dialog either for buying (thisLevel null, nextLevel the level-1 row) or
    /// for upgrading (thisLevel the owned entry, nextLevel the next row, or null at top level). The
    /// OK callback sends the request and applies local changes only when the socket call returns
    /// true.
    /// </summary>
    private void UpgradeButton_Click(C_PlayerTank thisLevel, C_TankInfo nextLevel, bool buy)
    {
        // Payment falls back to gems when the dialog's metal price is zero or exceeds the player's
        // metal; e.g. a price of 500 with 300 metal pays in gems.
        System.Action<Dialog> btnOkClicked = new System.Action<Dialog>((Dialog res) =>
        {
            bool viaGem = false;
            DialogUpgradeTank dlg = (DialogUpgradeTank)res;
            if (dlg.MetalReq <= 0)
            {
                viaGem = true;
            }
            else if (dlg.MetalReq > SharedInfo.resources.Metal)
            {
                viaGem = true;
            }

            if (dlg.Buy)
            {
                // Local state is updated as soon as BuyTank returns true; the later
                // BuyTankComplete reply then asks the server to switch to the tank.
                if (socket.BuyTank(dlg.TankId, viaGem))
                {
                    if (viaGem)
                    {
                        StartCoroutine(CollectResources(ResourceType.Gem, SharedInfo.resources.Gem.Get() - dlg.GemReq, 1f));
                    }
                    else
                    {
                        StartCoroutine(CollectResources(ResourceType.Metal, SharedInfo.resources.Metal - dlg.MetalReq, 1f));
                    }

                    // Particles are a fifth of the XP, capped at 20: 60 XP flies 12 and 150 XP
                    // flies 20; the full EarnXP is still added to the XP total after one second.
                    int earnXP = nextLevel.EarnXP / 5;
                    if (earnXP > 20)
                        earnXP = 20;
                    ResourceFlyer.instance.Collect(TankDisplayer.transform, CollectorPositions.XPRectTransform, ResourceType.Experience, earnXP, 0.1f, 0f, "fuix_(23)");
                    StartCoroutine(CollectResources(ResourceType.Experience, SharedInfo.resources.XP.Get() + nextLevel.EarnXP, 1f));

                    // Mirrors the purchase locally: the tank becomes owned at level 1 and
                    // selected, and the carousel and stats refresh without waiting for a new
                    // player tank list.
                    TankDisplayer.Unlock();
                    SharedInfo.profileData.SelectedTankId = dlg.TankId;
                    SharedInfo.profileData.SelectedTankLevel = 1;

                    C_PlayerTank cpt = new C_PlayerTank();
                    cpt.TankId = dlg.TankId;
                    cpt.Level = 1;
                    SharedInfo.playerInfo.PlayerTanks.Add(cpt);

                    snapScroll.BuyTank(dlg.TankId);

                    DisplayTankInfo(dlg.TankId, 1);
                    // A successful buy at sub-step 6 moves it to 7 and tells the server to advance
                    // step 40.
                    if (TutorialManager.StepNumber == 40)
                    {
                        if (TutorialManager.SubStepNumber == 6)
                        {
                            TutorialManager.SubStepNumber++;
                            socket.NextTutorialStep(40);
                        }
                    }
                }
                else
                {
                    MessaageManager.instance.Show(1);
                }
            }
            else
            {
                // Requests the next level, e.g. from level 2 to 3, paying in metal or gems as
                // decided above.
                if (socket.RequestUpdateTank(dlg.TankId, dlg.TankLevel + 1, viaGem))
                {
                    if (viaGem)
                    {
                        StartCoroutine(CollectResources(ResourceType.Gem, SharedInfo.resources.Gem.Get() - dlg.GemReq, 1f));
                    }
                    else
                    {
                        StartCoroutine(CollectResources(ResourceType.Metal, SharedInfo.resources.Metal - dlg.MetalReq, 1f));
                    }

                    // The level-up animation caps its particles at 20 without the division by five
                    // used on the buy path.
                    LevelupAnimation(nextLevel.EarnXP, nextLevel.Level);
                    StartCoroutine(CollectResources(ResourceType.Experience, SharedInfo.resources.XP.Get() + nextLevel.EarnXP, 1f));
                    // The owned entry's level is raised locally, then the carousel, displayer and
                    // stats follow it.
                    foreach (C_PlayerTank playerTank in SharedInfo.playerInfo.PlayerTanks)
                    {
                        if (playerTank.TankId == dlg.TankId)
                        {
                            playerTank.Level++;
                            snapScroll.UpgradeTank(dlg.TankId, playerTank.Level);
                            TankDisplayer.level = playerTank.Level;
                            DisplayTankInfo(dlg.TankId, playerTank.Level);
                        }
                    }
                }
                else
                {
                    MessaageManager.instance.Show(1);
                }
            }

        });

        // Cancelling at sub-step 5 rewinds to 4, undoing the step taken when the buy dialog
        // opened.
        System.Action<Dialog> btnCancelClicked = new System.Action<Dialog>((Dialog res) =>
        {
            if (TutorialManager.StepNumber == 40)
            {
                if (TutorialManager.SubStepNumber == 5)
                    TutorialManager.SubStepNumber--;
            }
        });

        DialogUpgradeTank dlgUpgrade = DialogManager.instance.Show("DialogTankUpgrade", "", "", btnOkClicked, btnCancelClicked) as DialogUpgradeTank;

        // The dialog is keyed by the owned level when upgrading and by the level-1 row when
        // buying.
        if (!buy)
        {
            dlgUpgrade.TankId = thisLevel.TankId;
            dlgUpgrade.TankLevel = thisLevel.Level;
        }
        else
        {
            // Opening the buy dialog at sub-step 4 advances it to 5.
            if (TutorialManager.StepNumber == 40)
            {
                if (TutorialManager.SubStepNumber == 4)
                    TutorialManager.SubStepNumber++;
            }
            dlgUpgrade.TankId = nextLevel.Id;
            dlgUpgrade.TankLevel = nextLevel.Level;
        }

        dlgUpgrade.Buy = buy;

        // Only an upgrade with no next row is treated as max level.
        if (!buy && nextLevel == null)
        {
            dlgUpgrade.isMaxLevel = true;
        }

        dlgUpgrade.dialogManager = DialogManager.instance;

        //--------- progress bars
        dlgUpgrade.BarAttack.Max = MaxTanksDamage;
        // Dialog bars use the same shop-wide maxima as the main bars, so every tank is drawn on
        // one scale; move power uses a fixed 90, the same scale as the angle bar.
        dlgUpgrade.BarFuel.Max = MaxTanksFuel;
        dlgUpgrade.BarHealth.Max = MaxTanksHealth;
        dlgUpgrade.BarMovePower.Max = 90;

        // A purchase has no next level to preview, so next values are zero and current values come
        // from the level-1 row.
        if (buy)
        {
            //this is new tank
            dlgUpgrade.BarAttack.NextLevelValue = 0;
            dlgUpgrade.BarFuel.NextLevelValue = 0;
            dlgUpgrade.BarHealth.NextLevelValue = 0;
            dlgUpgrade.BarMovePower.NextLevelValue = 0;

            if (nextLevel != null)
            {
                dlgUpgrade.BarAttack.Value = nextLevel.Damage;
                dlgUpgrade.BarFuel.Value = nextLevel.Fuel;
                dlgUpgrade.BarHealth.Value = nextLevel.MaxHealth;
                dlgUpgrade.BarMovePower.Value = nextLevel.Degree.Value;
            }
            else
            {
                dlgUpgrade.BarAttack.Value = 0;
                dlgUpgrade.BarFuel.Value = 0;
                dlgUpgrade.BarHealth.Value = 0;
                dlgUpgrade.BarMovePower.Value = 0;
            }
        }
        else
        {
            // Current values come from the owned level's row, which First requires to exist in
            // allTanks; the next row, if any, gives the preview.
            C_TankInfo thisTank = allTanks.First(x => x.Id == thisLevel.TankId && x.Level == thisLevel.Level);

            //---------set progress bars
            dlgUpgrade.BarAttack.Value = thisTank.Damage;
            dlgUpgrade.BarFuel.Value = thisTank.Fuel;
            dlgUpgrade.BarHealth.Value = thisTank.MaxHealth;
            dlgUpgrade.BarMovePower.Value = thisTank.Degree.Value;

            if (nextLevel != null)
            {
                dlgUpgrade.BarAttack.NextLevelValue = nextLevel.Damage;
                dlgUpgrade.BarFuel.NextLevelValue = nextLevel.Fuel;
                dlgUpgrade.BarHealth.NextLevelValue = nextLevel.MaxHealth;
                dlgUpgrade.BarMovePower.NextLevelValue = nextLevel.Degree.Value;
            }
            else
            {
                dlgUpgrade.BarAttack.NextLevelValue = 0;
                dlgUpgrade.BarFuel.NextLevelValue = 0;
                dlgUpgrade.BarHealth.NextLevelValue = 0;
                dlgUpgrade.BarMovePower.NextLevelValue = 0;
            }
        }

        // Prices come from the row being bought or upgraded to; at max level they are left as the
        // dialog has them.
        if (nextLevel != null)
        {
            dlgUpgrade.MetalReq = nextLevel.MetalRequire;
            dlgUpgrade.GemReq = nextLevel.GemRequire;
        }




    }

    /// <summary>
    /// Buys the displayed tank through a confirm dialog, priced from its AvailableTanks row. It
    /// picks the resource to show and whether it is red: metal when a positive metal price is
    /// affordable; gems when metal falls short but gems suffice; red metal when neither suffices;
    /// gems when the metal price is zero and gems suffice; otherwise red gems. E.g. metal price 500
    /// with 300 metal and gem price 20 with 50 gems shows 20 gems, not red.
    /// </summary>
    private void BuyButton_Click()
    {
        int TankId = displayedTankId;
        TankInfo removableTank = AvailableTanks.Find(x => x.TankId == TankId);

        //-------------- check resource enough
        string message = "";
        ResourceType resType;
        int reqValue;
        bool isRedType = false;

        if (removableTank.MetalReq > 0 && removableTank.MetalReq <= SharedInfo.resources.Metal)
        {
            message = MessaageManager.GetMessage(4);
            resType = ResourceType.Metal;
            reqValue = removableTank.MetalReq;
            isRedType = false;
        }
        else if ((removableTank.MetalReq > 0 && removableTank.MetalReq > SharedInfo.resources.Metal) &&
            (removableTank.GemReq <= SharedInfo.resources.Gem)
        )
        {
            message = MessaageManager.GetMessage(2);
            resType = ResourceType.Gem;
            reqValue = removableTank.GemReq;
            isRedType = false;
        }
        else if ((removableTank.MetalReq > 0 && removableTank.MetalReq > SharedInfo.resources.Metal) &&
            (removableTank.GemReq > SharedInfo.resources.Gem)
        )
        {
            message = MessaageManager.GetMessage(4);
            resType = ResourceType.Metal;
            reqValue = removableTank.MetalReq;
            isRedType = true;
        }
        else if (removableTank.MetalReq == 0 && removableTank.GemReq <= SharedInfo.resources.Gem)
        {
            message = MessaageManager.GetMessage(4);
            resType = ResourceType.Gem;
            reqValue = removableTank.GemReq;
            isRedType = false;
        }
        else
        {
            message = MessaageManager.GetMessage(4);
            resType = ResourceType.Gem;
            reqValue = removableTank.GemReq;
            isRedType = true;
        }

        // The confirm callback re-tests the same conditions at click time and, unlike
        // UpgradeButton_Click, deducts resources and adds XP immediately; when nothing is
        // affordable it plays a cancel sound and opens the not-enough-resources dialog.
        var acceptBuyDl = DialogManager.instance.Show("DialogAcceptBuy", "", message, (Dialog res) =>
        {////----------------------------------- Buy Tank
            bool isSuccess = false;

            if (removableTank.MetalReq > 0 && removableTank.MetalReq <= SharedInfo.resources.Metal)
            {
                isSuccess = socket.BuyTank(TankId, false);
                if (isSuccess)
                {
                    SharedInfo.resources.Metal -= removableTank.MetalReq;
                    SharedInfo.resources.XP += removableTank.EarnXP;

                    int earnXP = removableTank.EarnXP / 5;
                    if (earnXP > 20)
                        earnXP = 20;
                    ResourceFlyer.instance.Collect(TankDisplayer.transform, CollectorPositions.XPRectTransform, ResourceType.Experience, earnXP, 0.1f, 0f, "fuix_(23)");
                }
                else
                {
                    MessaageManager.instance.Show(1);
                }
            }
            else if ((removableTank.MetalReq > 0 && removableTank.MetalReq > SharedInfo.resources.Metal) &&
                (removableTank.GemReq <= SharedInfo.resources.Gem)
            )
            {
                isSuccess = socket.BuyTank(TankId, true);
                if (isSuccess)
                {
                    SharedInfo.resources.Gem -= removableTank.GemReq;
                    SharedInfo.resources.XP += removableTank.EarnXP;

                    int earnXP = removableTank.EarnXP / 5;
                    if (earnXP > 20)
                        earnXP = 20;
                    ResourceFlyer.instance.Collect(TankDisplayer.transform, CollectorPositions.XPRectTransform, ResourceType.Experience, earnXP, 0.1f, 0f, "fuix_(23)");
                }
                else
                {
                    MessaageManager.instance.Show(1);
                }
            }
            else if (removableTank.MetalReq == 0 && removableTank.GemReq <= SharedInfo.resources.Gem)
            {
                isSuccess = socket.BuyTank(TankId, true);
                if (isSuccess)
                {
                    SharedInfo.resources.Gem -= removableTank.GemReq;
                    SharedInfo.resources.XP += removableTank.EarnXP;

                    int earnXP = removableTank.EarnXP / 5;
                    if (earnXP > 20)
                        earnXP = 20;
                    ResourceFlyer.instance.Collect(TankDisplayer.transform, CollectorPositions.XPRectTransform, ResourceType.Experience, earnXP, 0.1f, 0f, "fuix_(23)");
                }
                else
                {
                    MessaageManager.instance.Show(1);
                }
            }
            else
            {
                if (SFXManager.instance != null)
                {
                    SFXManager.instance.Play("cancel", SFXType.UI);
                }
                isSuccess = false;
                MessaageManager.instance.Show(5);
                DialogManager.instance.Show("DialogNotEnoughtResources", "", "", null, null);
            }


            // On success the tank leaves the purchasable list, joins the owned list at level 1 and
            // is unlocked on the displayer, and the carousel is rebuilt.
            if (isSuccess)
            {
                AvailableTanks.Remove(removableTank);
                C_PlayerTank newCpt = new C_PlayerTank();
                newCpt.TankId = TankId;
                newCpt.Level = 1;
                SharedInfo.playerInfo.PlayerTanks.Add(newCpt);
                TankDisplayer.Unlock();

                CreateSelectButtons();
            }
        }, null) as DialogAcceptBuy;

        // The dialog shows the resource, amount and colour chosen above.
        acceptBuyDl.resourceType = resType;
        acceptBuyDl.IsRed = isRedType;
        acceptBuyDl.value = reqValue;
    }

    /// <summary>
    /// Switches to a tank on the server and shows it at the owned level, defaulting to 1 when it is
    /// not owned.
    /// </summary>
    private void SelectTank_Click(int TankId)
    {
        socket.ChangePlayerTank(TankId);
        int level = 1;
        foreach (C_PlayerTank playerTank in SharedInfo.playerInfo.PlayerTanks)
        {
            if (playerTank.TankId == TankId)
            {
                level = playerTank.Level;
            }
        }
        selectedTankId = TankId;
        displayedTankId = TankId;
        DisplayTankInfo(TankId, level);
    }

    #region SignalR
    /// <summary>
    /// Stops the character dialogs and audio before the access check, so they stay stopped even if
    /// leaving is denied. Sub-step 7 moves to 8 on exit, then the main menu scene loads.
    /// </summary>
    private void btnBack_Click()
    {
        CancelInvoke("PlayTamirkaarDialogs");
        if (AudioDialogManager.instance != null)
        {
            AudioDialogManager.instance.Stop();
        }

        if (!CheckButtonAccess.Instance.Check(AccessName.tankShopExitBtn))
        {
            MessaageManager.instance.Show(34);
            return;
        }
        if (TutorialManager.StepNumber == 40)
        {
            if (TutorialManager.SubStepNumber == 7)
            {
                TutorialManager.SubStepNumber++;
            }
        }

        if (SFXManager.instance != null)
        {
            SFXManager.instance.Play("close", SFXType.UI);
        }
        SceneManager.LoadScene("mainMenuScene");
    }

    /// <summary>
    /// Server confirmation of a purchase: asks to make the bought tank the selected one; that reply
    /// arrives in ChangePlayerTankComplete.
    /// </summary>
    private void BuyTankComplete(int TankId)
    {
        socket.ChangePlayerTank(TankId);
    }

    /// <summary>
    /// Records the server's selected tank and level in the profile and redraws the stats.
    /// </summary>
    private void ChangePlayerTankComplete(C_PlayerTank data)
    {
        SharedInfo.profileData.SelectedTankId = data.TankId;
        SharedInfo.profileData.SelectedTankLevel = data.Level;

        DisplayTankInfo(data.TankId, data.Level);
    }

    /// <summary>
    /// Receives the full tank table. Every row at every level can raise the bar maxima, and each
    /// level-1 row becomes a purchasable entry; owned tanks are removed in the next step. Ends by
    /// asking the server for the player's tanks, continuing the loading chain.
    /// </summary>
    private void RequestAvailableTankBuyComplete(C_TankInfo[] data)
    {
        allTanks = data;
        AvailableTanks.Clear();

        foreach (C_TankInfo tank in data)
        {
            if (tank.Damage > MaxTanksDamage)
            {
                MaxTanksDamage = tank.Damage;
            }
            if (tank.MaxHealth > MaxTanksHealth)
            {
                MaxTanksHealth = tank.MaxHealth;
            }
            if (tank.Fuel > MaxTanksFuel)
            {
                MaxTanksFuel = tank.Fuel;
            }
            if (tank.Speed.Get() > MaxTankSpeed)
            {
                MaxTankSpeed = tank.Speed.Get();
            }
            if (tank.Level == 1)
            {
                AvailableTanks.Add(new TankInfo()
                {
                    TankId = tank.Id,
                    LevelReq = tank.LevelRequire,
                    MetalReq = tank.MetalRequire,
                    OilReq = tank.OilRequire,
                    GemReq = tank.GemRequire,
                    EarnXP = tank.EarnXP
                });
            }
        }

        // The angle bar uses a fixed 90, unlike the data-driven maxima.
        BarTankAngle.Max = 90;
        BarTankDamage.Max = MaxTanksDamage;
        BarTankFuel.Max = MaxTanksFuel;
        BarTankHealth.Max = MaxTanksHealth;

        socket.RequestPlayerTank();
    }

    /// <summary>
    /// Last link of the loading chain. Owned tanks are dropped from the purchasable list and the
    /// owned list is rebuilt from the reply, skipping TankId 0. A profile selection of 0 is
    /// replaced by the first table row at level 1. Then the stats show, Waiting hides so input is
    /// accepted, and the carousel scrolls to the selected tank.
    /// </summary>
    private void RequestPlayerTankComplete(C_PlayerTank[] data)
    {
        // Cleared rather than merged, so the server reply replaces any locally added entries.
        SharedInfo.playerInfo.PlayerTanks.Clear();

        //---------- fill available  
        foreach (C_PlayerTank item in data)
        {
            TankInfo removableTank = AvailableTanks.Find(x => x.TankId == item.TankId);
            if (removableTank != null)
            {
                AvailableTanks.Remove(removableTank);
            }
        }

        //---------- add to player playerTanks      
        foreach (C_PlayerTank playerTank in data)
        {
            if (playerTank.TankId != 0)
            {
                C_PlayerTank cpt = new C_PlayerTank();
                cpt.TankId = playerTank.TankId;
                cpt.Level = playerTank.Level;
                SharedInfo.playerInfo.PlayerTanks.Add(cpt);
            }
        }

        CreateSelectButtons();
        if (SharedInfo.profileData.SelectedTankId == 0)
        {
            SharedInfo.profileData.SelectedTankId = allTanks[0].Id;
            SharedInfo.profileData.SelectedTankLevel = 1;
        }

        selectedTankId = SharedInfo.profileData.SelectedTankId;
        displayedTankId = SharedInfo.profileData.SelectedTankId;
        DisplayTankInfo(SharedInfo.profileData.SelectedTankId, SharedInfo.profileData.SelectedTankLevel);
        Waiting.SetActive(false);

        snapScroll.DoScroll(snapScroll.GetTankIndex(SharedInfo.profileData.SelectedTankId));
    }
    #endregion

    #region GUI

    /// <summary>
    /// Runs the scroll step each frame and maps Escape to the back button when no dialog is open.
    /// </summary>
    private void Update()
    {
        DoScroll();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!DialogManager.instance.HasDialog())
            {
                btnBack_Click();
            }
        }
    }

    /// <summary>
    /// Rebuilds the special ammo buttons only when the ids differ from the current buttons in count
    /// or order; e.g. [3,5] then [3,5] returns early, while [5,3] hides the old buttons and creates
    /// two new ones. Each new button gets its id, position and the total count, plus spc1_Click as
    /// its handler.
    /// </summary>
    private void ShowTankSPCAmmoes(SafeInt[] spcAmmoes)
    {
        if (lastSpecialAmmoButtons.Count == spcAmmoes.Length)
        {
            bool areEquals = true;
            for (int i = 0; i < lastSpecialAmmoButtons.Count; i++)
            {
                if (lastSpecialAmmoButtons[i].GetId() != spcAmmoes[i].Get())
                {
                    areEquals = false;
                }
            }
            if (areEquals)
            {
                return;
            }
        }
        if (lastSpecialAmmoButtons.Count > 0)
        {
            foreach (TankAmmoButton ammo in lastSpecialAmmoButtons)
            {
                ammo.Hide();
            }
        }
        lastSpecialAmmoButtons.Clear();
        int index = 0;
        foreach (SafeInt ammo in spcAmmoes)
        {
            var instance = Instantiate(tankAmmoButtonPrefab, ammoesLocation);
            instance.Initial(ammo.Get(), index, spcAmmoes.Length, spc1_Click);
            lastSpecialAmmoButtons.Add(instance);
            index++;
        }
    }

    /// <summary>
    /// Shows a tank's name, type, deck counts, level and stat bars, with the next level as a
    /// preview. Level 0 means unowned and looks up level 1 for both, so current and preview equal
    /// the level-1 stats; owned level 3 looks up levels 3 and 4, and with no level 4 the preview is
    /// 0. showLock toggles the lock overlay.
    /// </summary>
    private void DisplayTankInfo(int _TankId, int _TankLevel, bool showLock = false)
    {
        int _prevTankLevel = _TankLevel;
        int _nextTankLevel = _TankLevel + 1;
        if (_TankLevel == 0)
        {
            _prevTankLevel = 1;
            _nextTankLevel = 1;
        }

        TankDisplayer.AnimateToRight = AnimateToRight;
        TankDisplayer.TankId = _TankId;
        TankDisplayer.level = _TankLevel;
        if (showLock)
        {
            TankDisplayer.ShowLock();
        }
        else
        {
            TankDisplayer.HideLock();
        }

        C_TankInfo tankInfo = null;
        C_TankInfo nextLevelTankInfo = null;
        if (allTanks != null)
        {
            foreach (C_TankInfo item in allTanks)
            {
                if (_TankId == item.Id && _prevTankLevel == item.Level)
                {
                    tankInfo = item;
                }
                if (_TankId == item.Id && _nextTankLevel == item.Level)
                {
                    nextLevelTankInfo = item;
                }
            }
        }

        // Name and type text are localized messages offset by the tank id and by the cache's tank
        // type.
        txtTankName.text = MessaageManager.GetMessage(2099 + _TankId);
        // Deck counts and level text change only when a row for the current level exists;
        // otherwise they keep their last values.
        if (tankInfo != null)
        {
            txtDeckCount1.text = tankInfo.LightDeckCount.ToString();
            txtDeckCount2.text = tankInfo.MediumDeckCount.ToString();
            txtDeckCount3.text = tankInfo.HeavyDeckCount.ToString();
            txtDeckCount4.text = tankInfo.SpecialBullets.Length.ToString();
            txtTankLevel.text = tankInfo.Level.ToString();
        }
        txtTankType.text = MessaageManager.GetMessage(489 + (int)SharedInfo.cache.GetTankType(_TankId));

        if (tankInfo != null)
        {
            BarTankAngle.Value = tankInfo.Degree.Get();
            BarTankDamage.Value = tankInfo.Damage;
            BarTankFuel.Value = tankInfo.Fuel;
            BarTankHealth.Value = tankInfo.MaxHealth;

            // Kept for spc1_Click, which ignores clicks until this is set.
            spcAmmos = tankInfo.SpecialBullets;
            ShowTankSPCAmmoes(spcAmmos);
        }
        else
        {
            BarTankAngle.Value = 0;
            BarTankDamage.Value = 0;
            BarTankFuel.Value = 0;
            BarTankHealth.Value = 0;
        }

        if (nextLevelTankInfo != null)
        {
            BarTankAngle.NextLevelValue = nextLevelTankInfo.Degree.Get();
            BarTankDamage.NextLevelValue = nextLevelTankInfo.Damage;
            BarTankFuel.NextLevelValue = nextLevelTankInfo.Fuel;
            BarTankHealth.NextLevelValue = nextLevelTankInfo.MaxHealth;
        }
        else
        {
            BarTankAngle.NextLevelValue = 0;
            BarTankDamage.NextLevelValue = 0;
            BarTankFuel.NextLevelValue = 0;
            BarTankHealth.NextLevelValue = 0;
        }

        // When only the next-level row exists, its stats are shown as the current values too.
        if (tankInfo == null && nextLevelTankInfo != null)
        {
            BarTankAngle.Value = nextLevelTankInfo.Degree.Get();
            BarTankDamage.Value = nextLevelTankInfo.Damage;
            BarTankFuel.Value = nextLevelTankInfo.Fuel;
            BarTankHealth.Value = nextLevelTankInfo.MaxHealth;
        }

        // Ownership here is judged by selectedTankId rather than the _TankId argument.
        bool isNewTank = true;
        foreach (C_PlayerTank playerTank in SharedInfo.playerInfo.PlayerTanks)
        {
            if (playerTank.TankId == selectedTankId)
            {
                isNewTank = false;
                break;
            }
        }
        // An unowned tank whose requirement the shop level does not yet meet is drawn dark; the
        // button text differs for owned and unowned tanks.
        TankDisplayer.DarkDraw = false;
        //---------------------------------- can buy tank
        if (isNewTank)
        {
            btnBuyUpgrade.GetComponentInChildren<Text>().text = MessaageManager.GetMessage(43);
            if (nextLevelTankInfo != null)
            {
                if (nextLevelTankInfo.LevelRequire > SharedInfo.menuData.TankShop.Level)
                {
                    TankDisplayer.DarkDraw = true;
                }
            }
        }
        else
        {
            btnBuyUpgrade.GetComponentInChildren<Text>().text = MessaageManager.GetMessage(44);
        }
    }

    /// <summary>
    /// Gives the carousel the level-1 rows, sorted by level requirement ascending, plus the owned
    /// list, and re-subscribes its change handler.
    /// </summary>
    private void CreateSelectButtons()
    {
        List<C_TankInfo> sortedTanks = SharedInfo.cache.AllTanks.Where(t => t.Level == 1).OrderBy(t => t.LevelRequire).ToList();
        snapScroll.Initialize(sortedTanks, SharedInfo.playerInfo.PlayerTanks);
        snapScroll.OnChange = snapScroll_OnChange;
        foreach (C_TankInfo tank in sortedTanks)
        {
            C_PlayerTank cpt = SharedInfo.playerInfo.PlayerTanks.Find(t => t.TankId == tank.Id);
        }
    }

    /// <summary>
    /// Carousel selection handler: selects the tank, asks the server to switch only when it is
    /// owned, and shows it at level 0 with the lock when it is not.
    /// </summary>
    private void snapScroll_OnChange(int tId, bool toRight)
    {
        SFXManager.instance.Play("build_pickup_05", SFXType.UI);
        selectedTankId = tId;
        AnimateToRight = toRight;
        displayedTankId = tId;
        bool isNewTank = true;
        foreach (C_PlayerTank playerTank in SharedInfo.playerInfo.PlayerTanks)
        {
            if (playerTank.TankId == tId)
            {
                isNewTank = false;
                // Browsing an unowned tank leaves the previous server-side selection unchanged.
                socket.ChangePlayerTank(tId);
                break;
            }
        }
        int level = 0;
        foreach (C_PlayerTank playerTank in SharedInfo.playerInfo.PlayerTanks)
        {
            if (playerTank.TankId == tId)
            {
                level = playerTank.Level;
                break;
            }
        }
        // During sub-steps 3 and 4 of step 40, the sub-step follows whether the shown tank should
        // be bought: unowned, with a level-1 row whose requirement the shop level meets. Such a
        // tank moves 3 to 4; any other moves 4 back to 3.
        if (TutorialManager.StepNumber == 40)
        {
            if (TutorialManager.SubStepNumber == 3 || TutorialManager.SubStepNumber == 4)
            {
                bool neededToBuyTank = true;
                if (level != 0)
                {
                    neededToBuyTank = false;
                }
                C_TankInfo nextLevelInfo = null;
                try
                {
                    nextLevelInfo = allTanks.First(x => x.Level == 1 && x.Id == tId);
                }
                catch { }
                if (nextLevelInfo != null)
                {
                    if (nextLevelInfo.LevelRequire > SharedInfo.menuData.TankShop.Level)
                    {
                        neededToBuyTank = false;
                    }
                }
                else
                {
                    neededToBuyTank = false;
                }
                if (TutorialManager.SubStepNumber == 3 && neededToBuyTank)
                {
                    TutorialManager.SubStepNumber = 4;
                }
                if (TutorialManager.SubStepNumber == 4 && !neededToBuyTank)
                {
                    TutorialManager.SubStepNumber = 3;
                }
            }
        }
        DisplayTankInfo(tId, level, isNewTank);
    }

    public float scrollSpeed = .000001f;

    private int selectedIndex = -1;

    /// <summary>
    /// Steps selectedIndex down with wraparound over allTanks; from the initial -1 the first call
    /// wraps to the last index. Ignored while loading or while a dialog is open.
    /// </summary>
    private void NextTank()
    {
        if (Waiting.activeInHierarchy)
            return;
        if (DialogManager.instance.HasDialog())
            return;
        selectedIndex--;
        if (selectedIndex < 0)
        {
            selectedIndex = allTanks.Length - 1;
        }
        AnimateToRight = true;
        doScroll = true;
    }

    /// <summary>
    /// Steps selectedIndex up, wrapping past the last index to 0; from the initial -1 the first
    /// call gives 0. Ignored while loading or while a dialog is open.
    /// </summary>
    private void PrevTank()
    {
        if (Waiting.activeInHierarchy)
            return;
        if (DialogManager.instance.HasDialog())
            return;

        selectedIndex++;
        if (selectedIndex > allTanks.Length - 1)
        {
            selectedIndex = 0;
        }
        AnimateToRight = false;
        doScroll = true;
    }


    bool doScroll = false;
    float scrollTo = 0;
    /// <summary>
    /// Called every frame from Update; returns at once unless a swipe has set doScroll.
    /// </summary>
    void DoScroll()
    {
        if (!doScroll)
            return;
    }
    #endregion
}
