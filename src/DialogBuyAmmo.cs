/*
 * Shows one ammo type in the ammo shop and handles buying it and upgrading it. The view covers the
 * icon, the border and header for its bullet type, the summed damage scaled by a per-level
 * multiplier, the stock count, and the resources, metal and XP the next upgrade needs. Initial
 * reads BulletId, OilReq, GemReq and isSpecial, so they must be set before it runs; it also wires
 * the buy and upgrade buttons. A purchase takes oil or gems out of SharedInfo.resources at once
 * and then animates one icon per unit through the ADD coroutine. An upgrade repeats a server
 * request once a second through CheckAmmoUpdate until SignalRConnectionController calls
 * UpdateAmmoComplete, which copies the returned resource totals into SharedInfo.resources and,
 * when state is -1, rebuilds the view through ChangeAmmoLevel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UPersian.Utils;
using UnityEngine;
using UnityEngine.UI;

public class DialogBuyAmmo : Dialog
{
    /// <summary>
    /// Only one of these three groups is visible at a time: health icons for healing ammo, shield
    /// icons for shield ammo, and skull icons for everything else.
    /// </summary>
    public GameObject[] skullIcons;
    public GameObject[] healthIcons;
    public GameObject[] shieldIcons;
    public Sprite lightHeader;
    public Sprite mediumHeader;
    public Sprite heavyHeader;
    public Sprite specialHeader;
    public Image imgHeader;
    public GameObject xpIcon;
    public Sprite sprNewAmmo;
    public Button btn1x;

    /// <summary>
    /// Bullet id and its oil and gem price per unit; Initial reads them, so they must be assigned
    /// before it is called.
    /// </summary>
    public int BulletId = 0;
    public int OilReq = 0;
    public int GemReq = 0;
    public ListOfSprites bulletSprites;
    public Text txtCount;
    public Text txtPrice1x;
    public Text txtBulletName;
    public Text txtDamage;
    public Text txtDamage2;
    public Text txtComments;
    public Text txtXP;
    public Image imgIcon;
    public Image Border;
    public Sprite LightBorder;
    public Sprite MediumBorder;
    public Sprite HeavyBorder;
    public Sprite SpecialBorder;
    public GameObject BulletIconBuyPrefab;
    /// <summary>
    /// When true, Initial hides the single-buy button and the count, shows the infinite marker, and
    /// uses the special border and header whatever the bullet type is.
    /// </summary>
    public bool isSpecial = false;
    public GameObject imgInfinit;

    public Image ammoResIcon1;
    public Image ammoResIcon2;
    public ListOfSprites sprAmmoResources;
    public TwoColorBar ammoResBar1;
    public TwoColorBar ammoResBar2;
    public Button btnUpgrade;
    public Text txtUpgradeMetal;
    public Text txtAmmoLevel;

    /// <summary>
    /// Current ammo level, clamped to at least 1; the upgrade request and the requirement lookups
    /// use it until ChangeAmmoLevel replaces it.
    /// </summary>
    private int _ammoLevel = 0;
    /// <summary>
    /// Damage before the level multiplier, computed once in Initial; ChangeAmmoLevel reuses it and
    /// does not recompute it.
    /// </summary>
    private int baseDamage;
    /// <summary>
    /// Stock shown in txtCount; ADD raises it one step per spawned icon, so while the animation
    /// runs it trails the amount already paid.
    /// </summary>
    private int Count = 0;
    /// <summary>
    /// Units bought in this dialog with oil and with gems; each purchase raises them by one, and
    /// nothing here resets them.
    /// </summary>
    public int buyCountOil { get; set; }
    public int buyCountGem { get; set; }

    /// <summary>
    /// Builds the whole view from the cache, SharedInfo and the fields set beforehand; _count is
    /// the stock shown at the start.
    /// </summary>
    public void Initial(int ammoLevel,bool disableUpgradeBtn,int _count = 0)
    {
        bool isShield = C_AmmoInfo.IsShieldAmmo(BulletId);
        bool isHealth = C_AmmoInfo.IsHealthyAmmo(BulletId);
        foreach (var item in skullIcons)
        {
            item.SetActive(!isHealth && !isShield);
        }

        foreach (var item in healthIcons)
        {
            item.SetActive(isHealth);
        }

        foreach (var item in shieldIcons)
        {
            item.SetActive(isShield);
        }

        if (disableUpgradeBtn)
        {
            btnUpgrade.gameObject.SetActive(false);
        }

        // A level below 1 is treated as 1, so ammo at level 0 shows and looks up its requirements
        // as level 1.
        if (ammoLevel < 1)
        {
            ammoLevel = 1;
        }

        _ammoLevel = ammoLevel;
        txtAmmoLevel.text = string.Format(MessaageManager.GetMessage(6), ammoLevel);

        // Makes this dialog the receiver of upgrade results; a later dialog's Initial overwrites
        // the assignment.
        SignalRConnectionController.instance.updateAmmoComplete = UpdateAmmoComplete;

        if (isSpecial)
            btn1x.gameObject.SetActive(false);

        btn1x.onClick.AddListener(btn1x_Click);
        btnUpgrade.onClick.AddListener(btnUpgrade_Click);

        // Falls back to the new-ammo sprite when the id lies past the end of the sprite list or
        // its slot is empty; the length test runs first, so an id past the end is never used as an
        // index.
        if (BulletId >= bulletSprites.sprites.Count || bulletSprites.sprites[BulletId] == null)
            imgIcon.sprite = sprNewAmmo;
        else
            imgIcon.sprite = bulletSprites.sprites[BulletId];

        txtPrice1x.text = OilReq.ToString();
        // A red price means the current oil cannot pay for even one unit.
        if (OilReq > SharedInfo.resources.Oil)
            txtPrice1x.color = Color.red;


        // Adds every Damage entry of every cached bullet with this id, so entries 10, 15 and 5
        // give a base damage of 30.
        int damage = 0;
        foreach (GameBullet item in SharedInfo.cache.AllBulletsInfo)
        {
            if(item.bltID == BulletId)
            {
                foreach (int dmg in item.Damage)
                {
                    damage += dmg;
                }
            }
        }
        baseDamage = damage;
        txtDamage.text = UPersianUtils.FixPersianText(damage.ToString());
        txtDamage2.text = UPersianUtils.FixPersianText(damage.ToString());
        txtBulletName.text = MessaageManager.GetBulletName(BulletId);
        txtComments.text = MessaageManager.GetBulletDiscription(BulletId);

        // Takes the first cached bullet with this id; its type chooses the border and header
        // sprites, and its other settings are used through the rest of the method.
        GameBullet bInfo = new List<GameBullet>(SharedInfo.cache.AllBulletsInfo).Find(x => x.bltID == BulletId);
        Sprite sprB = null;
        // A type other than light, medium or heavy leaves sprB null and the header unchanged
        // unless the isSpecial block below supplies them.
        switch (bInfo.type)
        {
            case BulletType.Ligh:
                sprB = LightBorder;
                imgHeader.sprite = lightHeader;
                break;
            case BulletType.Medium:
                sprB = MediumBorder;
                imgHeader.sprite = mediumHeader;
                break;
            case BulletType.Heavy:
                sprB = HeavyBorder;
                imgHeader.sprite = heavyHeader;
                break;
            default:
                break;
        }
        // The isSpecial choice has to come after the switch because it overrides the type-based
        // sprites.
        if (isSpecial)
        {
            sprB = SpecialBorder;
            imgHeader.sprite = specialHeader;
        }

        Border.sprite = sprB;

        txtCount.text = _count.ToString();
        Count = _count;

        // Infinite or special ammo has no stock to count, so the buy button and the count are
        // hidden and the infinite marker is shown in their place.
        imgInfinit.SetActive(false);
        if (bInfo.IsInfinit || isSpecial)
        {
            btn1x.gameObject.SetActive(false);
            txtCount.gameObject.SetActive(false);
            imgInfinit.SetActive(true);
        }

        // When the ammo shop level is below the bullet's required level, the buy button stays
        // visible but cannot be pressed.
        if (bInfo.LevelRequire > SharedInfo.menuData.AmmoShop.Level)
            btn1x.interactable = false;


        //Update bottom
        string res1 = "";
        string res2 = "";
        int max1 = 0, max2 = 0;
        int value1 = 0, value2 = 0;
        bool hasRes1 = false;
        bool hasRes2 = false;

        // When no upgrade requirement comes back for this level, the else branch shows empty bars
        // (0 of 1), clears the XP and metal text and disables upgrading.
        AmmoUpdateRequire upReq = bInfo.GetUpdateRequires(ammoLevel);

        if (upReq != null)
        {
            txtXP.text = UPersianUtils.FixPersianText(upReq.XP.ToString());
            xpIcon.SetActive(true);
            // Each call fills the name, required amount and owned amount for resource slot 1 or 2
            // through its ref arguments and returns whether that slot is used; an unused slot
            // keeps max 0 and value 0.
            hasRes1 = bInfo.GetUpdateResource(upReq, 1, ref res1, ref max1, ref value1);
            hasRes2 = bInfo.GetUpdateResource(upReq, 2, ref res2, ref max2, ref value2);
            if (hasRes1)
            {
                ammoResBar1.Max = max1;
                ammoResBar1.Value = value1;
                // The id from GetAmmoResId is reduced by one to index the sprite list, so id 1
                // uses sprites[0].
                ammoResIcon1.sprite = sprAmmoResources.sprites[GameBullet.GetAmmoResId(res1) - 1];
            }

            if (hasRes2)
            {
                ammoResBar2.Max = max2;
                ammoResBar2.Value = value2;
                ammoResIcon2.sprite = sprAmmoResources.sprites[GameBullet.GetAmmoResId(res2) - 1];
            }

            // Upgrading needs every resource slot to be full: max1 5 with value1 3 disables the
            // button, while an unused slot (0 of 0) never blocks it. Metal plays no part in this
            // test; a shortage only turns the price red, and btnUpgrade_Click deals with it.
            if (max1 > value1 || max2 > value2)
                btnUpgrade.interactable = false;
            else
                btnUpgrade.interactable = true;

            txtUpgradeMetal.text = upReq.Metal.ToString();
            if (upReq.Metal > SharedInfo.resources.Metal)
                txtUpgradeMetal.color = Color.red;
            else
                txtUpgradeMetal.color = Color.white;

        }
        else
        {
            txtXP.text = "";
            xpIcon.SetActive(false);
            ammoResBar1.Value = 0;
            ammoResBar2.Value = 0;
            ammoResBar1.Max = 1;
            ammoResBar2.Max = 1;
            btnUpgrade.interactable = false;
            txtUpgradeMetal.text = "";
        }

        // Checked again after the requirement block because that block may have enabled the
        // button.
        if (bInfo.LevelRequire > SharedInfo.menuData.AmmoShop.Level)
            btnUpgrade.interactable = false;


        // Both multipliers start at 1, so without the level table the damage is shown unscaled and
        // no bonus is computed.
        float multiplyByValue = 1;
        float nextLevelMuliplyu = 1;
        UpdateAmmoValue ammoUpdateValue = null;
        UpdateAmmoValue ammoUpdateValueNxtLevel = null;

        if (SharedInfo.cache.updateAmmoValues != null)
        {
            // Fetches the multiplier rows for the current level and the next one; when there is no
            // next row, nextLevelMuliplyu stays at 1.
            ammoUpdateValue = SharedInfo.cache.updateAmmoValues.FirstOrDefault(x => x.Level == ammoLevel);
            ammoUpdateValueNxtLevel = SharedInfo.cache.updateAmmoValues.FirstOrDefault(x => x.Level == ammoLevel + 1);
            // type1, type2 and type3 are used for light, medium and heavy bullets; special bullets
            // take the column of their subType.
            switch (bInfo.type)
            {
                case BulletType.Ligh:
                    multiplyByValue = ammoUpdateValue.type1;
                    if (ammoUpdateValueNxtLevel != null)
                        nextLevelMuliplyu = ammoUpdateValueNxtLevel.type1;
                    break;
                case BulletType.Medium:
                    multiplyByValue = ammoUpdateValue.type2;
                    if (ammoUpdateValueNxtLevel != null)
                        nextLevelMuliplyu = ammoUpdateValueNxtLevel.type2;
                    break;
                case BulletType.Heavy:
                    multiplyByValue = ammoUpdateValue.type3;
                    if (ammoUpdateValueNxtLevel != null)
                        nextLevelMuliplyu = ammoUpdateValueNxtLevel.type3;
                    break;
                case BulletType.Special:
                    switch (bInfo.subType)
                    {
                        case BulletType.Ligh:
                            multiplyByValue = ammoUpdateValue.type1;
                            if (ammoUpdateValueNxtLevel != null)
                                nextLevelMuliplyu = ammoUpdateValueNxtLevel.type1;
                            break;
                        case BulletType.Medium:
                            multiplyByValue = ammoUpdateValue.type2;
                            if (ammoUpdateValueNxtLevel != null)
                                nextLevelMuliplyu = ammoUpdateValueNxtLevel.type2;
                            break;
                        case BulletType.Heavy:
                            multiplyByValue = ammoUpdateValue.type3;
                            if (ammoUpdateValueNxtLevel != null)
                                nextLevelMuliplyu = ammoUpdateValueNxtLevel.type3;
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

        // The green bonus appears only when a next level exists and both resource slots are used
        // and full. Each term is cut to an int before the subtraction, so base 30 with multipliers
        // 1.2 and 1.5 shows "36+9".
        if (ammoUpdateValueNxtLevel != null && hasRes1 && hasRes2 && (value1 >= max1 && value2 >= max2))
            txtDamage.text = string.Format("{0}+<color=#00ff00>{1}</color>", UPersianUtils.FixPersianText(((int)(baseDamage * multiplyByValue)).ToString()), UPersianUtils.FixPersianText(((int)(baseDamage * nextLevelMuliplyu) - (int)(baseDamage * multiplyByValue)).ToString()));
        else
            txtDamage.text = UPersianUtils.FixPersianText(((int)(baseDamage * multiplyByValue)).ToString());

        // txtDamage2 shows the current scaled damage without the bonus.
        txtDamage2.text = UPersianUtils.FixPersianText(((int)(baseDamage * multiplyByValue)).ToString());
    }

    /// <summary>
    /// Charges cnt units at once in oil or in gems, then animates the stock upward. A purchase made
    /// at that exact tutorial step and sub-step moves the sub-step on by one.
    /// </summary>
    void AddCount(int cnt,bool ByGem)
    {
        if (!ByGem)
            SharedInfo.resources.Oil -= OilReq * cnt;
        else
            SharedInfo.resources.Gem -= GemReq * cnt;

        // Checked again after the charge, so the price turns red as soon as the next unit can no
        // longer be paid for.
        if (OilReq > SharedInfo.resources.Oil)
            txtPrice1x.color = Color.red;

        if (TutorialManager.StepNumber == 80 && TutorialManager.SubStepNumber == 5)
            TutorialManager.SubStepNumber++;

        StartCoroutine(ADD(cnt));
    }

    /// <summary>
    /// Spawns one flying icon per unit under this dialog, 0.05 s apart, and raises Count after each
    /// wait; 3 units take about 0.15 s to show in full.
    /// </summary>
    IEnumerator ADD(int c)
    {
        for (int i = 0; i < c; i++)
        {
            GameObject go = Instantiate(BulletIconBuyPrefab, transform);
            go.GetComponent<BulletIconChanger>().Initial(imgIcon.sprite, Border.sprite);
            yield return new WaitForSeconds(0.05f);
            Count++;
            txtCount.text = Count.ToString();
        }
    }

    /// <summary>
    /// Oil is tried first and is charged with no confirmation. Only when oil falls short and gems
    /// are enough does a confirmation dialog open, and the gem charge runs in its callback. When
    /// neither is enough, the player gets the cancel sound, a message and the not-enough-resources
    /// dialog.
    /// </summary>
    void btn1x_Click()
    {
        if (OilReq <= SharedInfo.resources.Oil)
        {
            buyCountOil += 1;
            AddCount(1, false);
        }
        else if(GemReq <= SharedInfo.resources.Gem)
        {
            DialogAcceptBuy dlg = parentDialogManager.Show("DialogAcceptBuy", "", MessaageManager.GetMessage(3),
             result =>
             {
                 buyCountGem += 1;
                 AddCount(1, true);
             }) as DialogAcceptBuy;
            dlg.resourceType = ResourceType.Gem;
            dlg.value = GemReq;
        }
        else
        {
            if (SFXManager.instance != null)
                SFXManager.instance.Play("cancel", SFXType.UI);
            MessaageManager.instance.Show(5);
            DialogManager.instance.Show("DialogNotEnoughtResources", "", "");
        }
    }

    /// <summary>
    /// Fetches the current level's requirement again at click time. With enough metal, polling
    /// starts at once; otherwise the missing metal is priced in gems and polling starts only after
    /// the player accepts that cost.
    /// </summary>
    void btnUpgrade_Click()
    {
        AmmoUpdateRequire upReq = SharedInfo.cache.AllBulletsInfo.FirstOrDefault(x => x.bltID == BulletId).GetUpdateRequires(_ammoLevel);

        if (SharedInfo.resources.Metal >= upReq.Metal)
        {   //Update ammo with metal
            btnUpgrade.interactable = false;
            // Calls CheckAmmoUpdate now and then every second; the button stays disabled until
            // UpdateAmmoComplete cancels the repeat.
            InvokeRepeating("CheckAmmoUpdate", 0, 1.0f);
        }
        else
        {   //Update ammo with metal and gem
            // Only the missing metal is converted to gems: needing 500 with 300 owned prices the
            // remaining 200.
            int gemNeed = Resource.CalculateMetalToGem(upReq.Metal - SharedInfo.resources.Metal);
            if (SharedInfo.resources.Gem >= gemNeed)
            {
                DialogAcceptBuy dlg = DialogManager.instance.Show("DialogAcceptBuy", "", MessaageManager.GetMessage(2),
                result =>
                {
                    btnUpgrade.interactable = false;
                    InvokeRepeating("CheckAmmoUpdate", 0, 1.0f);
                }) as DialogAcceptBuy;
                dlg.resourceType = ResourceType.Gem;
                dlg.value = gemNeed;
            }
            else
            {
                if (SFXManager.instance != null)
                    SFXManager.instance.Play("cancel", SFXType.UI);
                MessaageManager.instance.Show(5);
                DialogManager.instance.Show("DialogNotEnoughtResources", "", "");
            }
        }
    }

    /// <summary>
    /// Applies the server's reply. Resource totals replace the client's values outright instead of
    /// being adjusted, so whatever the reply holds becomes the new balance.
    /// </summary>
    void UpdateAmmoComplete(AmmoUpdateResult res)
    {
        GameBullet bInfo = new List<GameBullet>(SharedInfo.cache.AllBulletsInfo).Find(x => x.bltID == BulletId);
        var upReq = bInfo.GetUpdateRequires(_ammoLevel);

        //Update resources
        SharedInfo.resources.Res_Amber = res.Res_Amber;
        SharedInfo.resources.Res_Battery = res.Res_Battery;
        SharedInfo.resources.Res_C4 = res.Res_C4;
        SharedInfo.resources.Res_ChemicalMaterials = res.Res_ChemicalMaterials;
        SharedInfo.resources.Res_Chip = res.Res_Chip;
        SharedInfo.resources.Res_Fire = res.Res_Fire;
        SharedInfo.resources.Res_Gas = res.Res_Gas;
        SharedInfo.resources.Res_GearWheel = res.Res_GearWheel;
        SharedInfo.resources.Res_GunPowder = res.Res_GunPowder;
        SharedInfo.resources.Res_Pellet = res.Res_Pellet;
        SharedInfo.resources.Res_Rope = res.Res_Rope;
        SharedInfo.resources.Res_Screw = res.Res_Screw;
        SharedInfo.resources.Res_SteelFoil = res.Res_SteelFoil;
        SharedInfo.resources.Res_Stone = res.Res_Stone;
        SharedInfo.resources.Res_Talisman = res.Res_Talisman;
        SharedInfo.resources.Res_Uranium = res.Res_Uranium;
        SharedInfo.resources.Res_Wick = res.Res_Wick;
        SharedInfo.resources.Res_Wire = res.Res_Wire;
        SharedInfo.resources.Res_Wood = res.Res_Wood;
        SharedInfo.resources.Metal = res.metal;
        SharedInfo.resources.Gem = res.gem;

        //Enable btn
        btnUpgrade.interactable = true;
        // Stops the once-a-second request loop that btnUpgrade_Click started; the button is
        // enabled again first, so another upgrade can be requested.
        CancelInvoke("CheckAmmoUpdate");

        // Upgrade ammo
        if (res.state == -1)
        {
            // Only state -1 changes the level. The card animation's callback flies XP icons and
            // collects res.xp, while ChangeAmmoLevel refreshes this dialog straight away without
            // waiting for the animation.
            CardUpdaterController.instance.Show(res.ammoId, res.level, () =>
            {
                ResourceFlyer.instance.Collect(GetComponent<RectTransform>(), CollectorPositions.XPRectTransform, ResourceType.Experience, 5, 0.1f, 0, "fuix_(23)");
                StartCoroutine(AmmoShopController.instance.CollectResources(ResourceType.Experience, res.xp, 1));
            });
            ChangeAmmoLevel(res.level);
        }

        // The level lock is applied after the re-enable above, so a locked bullet stays blocked
        // even after a reply.
        if (bInfo.LevelRequire > SharedInfo.menuData.AmmoShop.Level)
            btnUpgrade.interactable = false;


        // Keeps the level shown on the matching shop button in step with this dialog.
        foreach (BuyBulletButton item in AmmoShopController.instance.bulletButtons)
        {
            if (item.BulletId == res.ammoId)
            {
                item.ChangeAmmoLevel(res.level);
            }
        }
    }

    /// <summary>
    /// Sends the upgrade request for the current level; it repeats for as long as the
    /// InvokeRepeating call is active.
    /// </summary>
    void CheckAmmoUpdate()
    {
        SignalRConnectionController.instance.UpdateAmmo(BulletId, _ammoLevel);
    }

    /// <summary>
    /// Repeats Initial's requirement and damage steps for the new level, reusing the baseDamage
    /// computed in Initial.
    /// </summary>
    void ChangeAmmoLevel(int newAmmoLevel)
    {
        _ammoLevel = newAmmoLevel;
        txtAmmoLevel.text = string.Format(MessaageManager.GetMessage(6), newAmmoLevel);

        GameBullet bInfo = new List<GameBullet>(SharedInfo.cache.AllBulletsInfo).Find(x => x.bltID == BulletId);
       
        //Update bottom
        AmmoUpdateRequire upReq = bInfo.GetUpdateRequires(newAmmoLevel);
        string res1 = "";
        string res2 = "";
        int max1 = 0, max2 = 0;
        int value1 = 0, value2 = 0;
        bool hasRes1 = false;
        bool hasRes2 = false;
        if (upReq != null)
        {
            txtXP.text = UPersianUtils.FixPersianText(upReq.XP.ToString());
            xpIcon.SetActive(true);
            hasRes1 = bInfo.GetUpdateResource(upReq, 1, ref res1,ref max1,ref value1);
            hasRes2 = bInfo.GetUpdateResource(upReq, 2, ref res2, ref max2, ref value2);
            if (hasRes1)
            {
                ammoResBar1.Max = max1;
                ammoResBar1.Value = value1;
                ammoResIcon1.sprite = sprAmmoResources.sprites[GameBullet.GetAmmoResId(res1) - 1];
            }
            if (hasRes2)
            {
                ammoResBar2.Max = max2;
                ammoResBar2.Value = value2;
                ammoResIcon2.sprite = sprAmmoResources.sprites[GameBullet.GetAmmoResId(res2) - 1];
            }

            if (max1 > value1 || max2 > value2)
                btnUpgrade.interactable = false;
            else
                btnUpgrade.interactable = true;

            txtUpgradeMetal.text = upReq.Metal.ToString();
            if (upReq.Metal > SharedInfo.resources.Metal)
                txtUpgradeMetal.color = Color.red;
            else
                txtUpgradeMetal.color = Color.white;

        }
        else
        {
            txtXP.text = "";
            xpIcon.SetActive(false);
            ammoResBar1.Value = 0;
            ammoResBar2.Value = 0;
            ammoResBar1.Max = 1;
            ammoResBar2.Max = 1;
            btnUpgrade.interactable = false;
            txtUpgradeMetal.text = "";
        }

        if (bInfo.LevelRequire > SharedInfo.menuData.AmmoShop.Level)
            btnUpgrade.interactable = false;

        // Fetches the multiplier rows for the new level and the next one; the columns are chosen
        // by type and subType exactly as in Initial.
        UpdateAmmoValue ammoUpdateValue = SharedInfo.cache.updateAmmoValues.FirstOrDefault(x => x.Level == _ammoLevel);
        UpdateAmmoValue ammoUpdateValueNxtLevel = SharedInfo.cache.updateAmmoValues.FirstOrDefault(x => x.Level == _ammoLevel + 1);
        float multiplyByValue = 1;
        float nextLevelMuliplyu = 1;
        switch (bInfo.type)
        {
            case BulletType.Ligh:
                multiplyByValue = ammoUpdateValue.type1;
                if (ammoUpdateValueNxtLevel != null)
                    nextLevelMuliplyu = ammoUpdateValueNxtLevel.type1;
                break;
            case BulletType.Medium:
                multiplyByValue = ammoUpdateValue.type2;
                if (ammoUpdateValueNxtLevel != null)
                    nextLevelMuliplyu = ammoUpdateValueNxtLevel.type2;
                break;
            case BulletType.Heavy:
                multiplyByValue = ammoUpdateValue.type3;
                if (ammoUpdateValueNxtLevel != null)
                    nextLevelMuliplyu = ammoUpdateValueNxtLevel.type3;
                break;
            case BulletType.Special:
                switch (bInfo.subType)
                {
                    case BulletType.Ligh:
                        multiplyByValue = ammoUpdateValue.type1;
                        if (ammoUpdateValueNxtLevel != null)
                            nextLevelMuliplyu = ammoUpdateValueNxtLevel.type1;
                        break;
                    case BulletType.Medium:
                        multiplyByValue = ammoUpdateValue.type2;
                        if (ammoUpdateValueNxtLevel != null)
                            nextLevelMuliplyu = ammoUpdateValueNxtLevel.type2;
                        break;
                    case BulletType.Heavy:
                        multiplyByValue = ammoUpdateValue.type3;
                        if (ammoUpdateValueNxtLevel != null)
                            nextLevelMuliplyu = ammoUpdateValueNxtLevel.type3;
                        break;
                }
                break;
            default:
                break;
        }

        // Here the whole formatted string is passed through FixPersianText, whereas Initial
        // converts each number separately.
        if (ammoUpdateValueNxtLevel != null && hasRes1 && hasRes2 && (value1 >= max1 && value2 >= max2) )
            txtDamage.text = UPersianUtils.FixPersianText(string.Format("{0}+<color=#00ff00>{1}</color>", (int)(baseDamage * multiplyByValue), (int)(baseDamage * nextLevelMuliplyu) - (int)(baseDamage * multiplyByValue)));
        else
            txtDamage.text = UPersianUtils.FixPersianText(((int)(baseDamage * multiplyByValue)).ToString());

        txtDamage2.text = UPersianUtils.FixPersianText(((int)(baseDamage * multiplyByValue)).ToString());
    }
}
