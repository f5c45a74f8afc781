/*
 * Runs the ammo shop screen: it loads the player's tanks, the shop chests and the player's ammo
 * counts, and lays out one buy button per bullet in four sections (light, medium, heavy, special).
 * Start registers completion callbacks on the shared SignalR connection, then polls once a second
 * with InvokeRepeating; each completion callback cancels its own poll. The tank reply builds the
 * buttons and only then starts the ammo poll, whose reply fills the counts and may start an
 * animated scroll to one bullet. Chest purchases go through a preview dialog and come back through
 * orderChestComplete, which adds the rewards to SharedInfo.resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// Screen controller; Start stores the newest one in the static instance field and rebinds the
/// connection and tutorial callbacks to this object's methods.
/// </summary>
public class AmmoShopController : MonoBehaviour
{
    public Text txtChestsHeader;
    public Button btnShowResources;


    public ShopChestDisplayer shopChestDisplayer;
    public GraphicRaycaster canvasRaycaster;

    public TutorialCharacter forooshandehCharacter;
    /// <summary>
    /// Upper bound of the voice clip cycle; PlayForooshandehDialogs wraps the id back to 1 once it
    /// passes this value, so clips 1 through 5 play in turn.
    /// </summary>
    int maxAudioDialogId = 5;
    int audioDialogId;

    /// <summary>
    /// Every button CreateButtons creates, in creation order; the ammo, purchase, scroll and
    /// visibility handlers find buttons by BulletId here.
    /// </summary>
    public List<BuyBulletButton> bulletButtons;

    SignalRConnectionController connection;

    public GameObject btnBuyAmmoPrefab, scrollablePanel;
    public ScrollRect scrollRect;
    public RectTransform lghtBottom, lineMedium, medBottom, lineHeavy, hvyBottom, lineSpecial, spcBottom;
    public GameObject Loading;
    public Button btnBack;
    public ShopChestButton ChestButton1, ChestButton2, ChestButton3;

    public GameObject TapFinger;

    /// <summary>
    /// Set in Start, so it refers to the controller of the most recently loaded shop scene.
    /// </summary>
    public static AmmoShopController instance;

    public Text txtLevel;

    /// <summary>
    /// Set from the shop reply's RemainingTime_DOT in getShopComplete.
    /// </summary>
    private DateTime ExpireTime
    {
        get;
        set;
    }

    /// <summary>
    /// Smooth time handed to Mathf.SmoothDamp in DoScroll; a longer value gives a slower glide.
    /// requestPlayerAmmoComplete lowers it to 0.5 for a non-tutorial jump to a bullet.
    /// </summary>
    float scrollTotalTime = 1.7f;

    void Start()
    {
        // The header text is a server message template whose first placeholder is filled with the
        // player's arena.
        txtChestsHeader.text = string.Format(MessaageManager.GetMessage(225), SharedInfo.profileData.Arena);
        btnShowResources.onClick.AddListener(delegate
        {
            (DialogManager.instance.Show("DialogUpdateResources") as DialogUpdateResources).Initial();
        });

        // Buttons outside the visible window are deactivated on every scroll change; see
        // OnValueChaged.
        scrollRect.GetComponent<ScrollRect>().onValueChanged.AddListener(OnValueChaged);

        instance = this;

        // The tutorial callbacks are replaced, not added to, so only this screen reacts while it
        // is loaded.
        TutorialManager.instance.Click = TutorialManager_Click;
        TutorialManager.Change = TutorialManager_Change;

        connection = GameObject.Find("SignalRConnection").GetComponent<SignalRConnectionController>();

        // These assignments must come before the polls below start, or the first replies would
        // reach whatever handlers were bound earlier.
        connection.orderChestComplete = orderChestComplete;
        connection.requestPlayerAmmoComplete = requestPlayerAmmoComplete;
        connection.RequestPlayerTankComplete = RequestPlayerTankComplete;
        connection.BuyAmmoComplete = BuyAmmoComplete;

        btnBack.onClick.AddListener(Close);

        connection.getShopComplete = getShopComplete;

        // Cached shop data is reused while its RemainingTime_DOT is still in the future; a missing
        // or expired cache is refreshed by polling GetShop every second until getShopComplete
        // cancels the poll.
        if (SharedInfo.cache.ShopDetails == null || SharedInfo.cache.ShopDetails.RemainingTime_DOT <= DateTime.Now)
        {
            InvokeRepeating("GetShop", 0, 1);
        }
        else
        {
            getShopComplete(SharedInfo.cache.ShopDetails);
        }

        // Starts the load chain: tanks first, then buttons, then ammo counts (see
        // RequestPlayerTankComplete).
        InvokeRepeating("RequestPlayerTank", 0, 1);


        // Voice lines start only once the tutorial has passed step 90. Random.Range with int
        // arguments excludes the upper bound, so the first clip id is 1 to 4; the clips then play
        // every 45 seconds after a 2 second delay.
        if (TutorialManager.StepNumber > 90)
        {
            audioDialogId = UnityEngine.Random.Range(1, maxAudioDialogId);
            AudioDialogManager.instance.OnChange = Audio_ChangeStatus;
            AudioDialogManager.instance.OnLipsyncChanged = Audio_OnLipsyncChanged;

            audioDialogId = UnityEngine.Random.Range(1, maxAudioDialogId);
            InvokeRepeating("PlayForooshandehDialogs", 2, 45);
        }

        shopChestDisplayer.LastClick = shopChest_LastClick;
    }


    /// <summary>
    /// Works in the panel's anchored coordinates, where y is 0 at the top and grows negative
    /// downward. Example: panel height 2000, viewport 800, normalized y 0.5 gives top = -0.5*1200 =
    /// -600 and bottom = -1400; the 200 margin widens this to -400 and -1600. Buttons with y in
    /// (-1600, -400] stay active and the rest are hidden.
    /// </summary>
    private void OnValueChaged(Vector2 normalizedPosition)
    {
        float topScale = 200;

        float visiblePanelSize = scrollRect.GetComponent<RectTransform>().rect.height;
        // A normalized y of 1 is the top of the content, which gives topPosition 0; 0 is the
        // bottom, which gives minus the scrollable overflow.
        float topPosition = -(1 - normalizedPosition.y) * (scrollablePanel.GetComponent<RectTransform>().sizeDelta.y - visiblePanelSize);
        float bottomPosition = topPosition - visiblePanelSize;
        topPosition += topScale;
        bottomPosition = bottomPosition - topScale;

        foreach (var btn in bulletButtons)
        {
            // The upper bound is inclusive and the lower one exclusive, so a button sitting
            // exactly on the lower edge is hidden.
            btn.gameObject.active = btn.rectTransform.anchoredPosition.y <= topPosition && btn.rectTransform.anchoredPosition.y > bottomPosition;
        }
    }
    void OnScroll(PointerEventData scr)
    {

    }

    /// <summary>
    /// Handles the server's reply to a chest order. Metal and oil come from the detail's totals,
    /// and the per-resource list adds the rest to the matching SharedInfo counters.
    /// </summary>
    private void orderChestComplete(int orderStatus, C_ChestDetail chestDetail)
    {
        SharedInfo.resources.Metal += chestDetail.Metal;
        SharedInfo.resources.Oil += chestDetail.Oil;
        // Clicks on the screen are blocked while the chest opening plays; shopChest_LastClick
        // turns them back on.
        canvasRaycaster.enabled = false;
        // The chest id is shifted by 2 for the displayer, the same offset ChestButton_Click gives
        // the preview dialog through ChestIconOffset.
        shopChestDisplayer.Show(chestDetail.ChestId + 2, chestDetail, false);


        foreach (var item in chestDetail.ChestAmmoResource)
        {
            switch ((ResourceType)item.ResourceId)
            {
                // Metal and Oil entries add nothing here; those amounts were already applied from
                // chestDetail.Metal and chestDetail.Oil above.
                case ResourceType.Metal:
                    break;
                case ResourceType.Oil:
                    break;
                case ResourceType.Gas:
                    SharedInfo.resources.Res_GunPowder += item.Count;
                    break;
                case ResourceType.Wood:
                    SharedInfo.resources.Res_Wood += item.Count;
                    break;
                case ResourceType.Stone:
                    SharedInfo.resources.Res_Stone += item.Count;
                    break;
                case ResourceType.Pellet:
                    SharedInfo.resources.Res_Pellet += item.Count;
                    break;
                case ResourceType.Rope:
                    SharedInfo.resources.Res_Rope += item.Count;
                    break;
                case ResourceType.Screw:
                    SharedInfo.resources.Res_Screw += item.Count;
                    break;
                case ResourceType.Fire:
                    SharedInfo.resources.Res_Fire += item.Count;
                    break;
                case ResourceType.ChemicalMaterials:
                    SharedInfo.resources.Res_ChemicalMaterials += item.Count;
                    break;
                case ResourceType.Battery:
                    SharedInfo.resources.Res_Battery += item.Count;
                    break;
                case ResourceType.GearWheel:
                    SharedInfo.resources.Res_GearWheel += item.Count;
                    break;
                case ResourceType.Wick:
                    SharedInfo.resources.Res_Wick += item.Count;
                    break;
                case ResourceType.Wire:
                    SharedInfo.resources.Res_Wire += item.Count;
                    break;
                case ResourceType.Gang:
                    SharedInfo.resources.Res_Gas += item.Count;
                    break;
                case ResourceType.SteelFoil:
                    SharedInfo.resources.Res_SteelFoil += item.Count;
                    break;
                case ResourceType.Uranium:
                    SharedInfo.resources.Res_Uranium += item.Count;
                    break;
                case ResourceType.Chip:
                    SharedInfo.resources.Res_Chip += item.Count;
                    break;
                case ResourceType.Talisman:
                    SharedInfo.resources.Res_Talisman += item.Count;
                    break;
                case ResourceType.C4:
                    SharedInfo.resources.Res_C4 += item.Count;
                    break;
                case ResourceType.Amber:
                    SharedInfo.resources.Res_Amber += item.Count;
                    break;
                // Resource ids that match none of the listed types are ignored.
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Bound to shopChestDisplayer.LastClick in Start; it ends the input block set by
    /// orderChestComplete.
    /// </summary>
    void shopChest_LastClick()
    {
        canvasRaycaster.enabled = true;
    }

    /// <summary>
    /// Called by InvokeRepeating. The id wraps from 6 back to 1 before playing, so after the random
    /// start the clips go round 1..5.
    /// </summary>
    private void PlayForooshandehDialogs()
    {
        if (audioDialogId > maxAudioDialogId)
        {
            audioDialogId = 1;
        }
        AudioDialogManager.instance.Play("OldMan" + audioDialogId);

        audioDialogId++;
    }

    /// <summary>
    /// Lip-only animation follows AudioDialogManager's lipsync flag; a missing character is
    /// skipped.
    /// </summary>
    private void Audio_OnLipsyncChanged(bool state)
    {
        if (state)
        {
            if (forooshandehCharacter != null)
            {
                forooshandehCharacter.StartOnlyLips();
            }

        }
        else
        {
            if (forooshandehCharacter != null)
            {
                forooshandehCharacter.StopOnlyLips();
            }
        }
    }
    /// <summary>
    /// Full lipsync follows the audio playing state; a missing character is skipped.
    /// </summary>
    private void Audio_ChangeStatus(bool state)
    {
        if (state)
        {
            if (forooshandehCharacter != null)
            {
                forooshandehCharacter.StartLipsync();
            }
        }
        else
        {
            if (forooshandehCharacter != null)
            {
                forooshandehCharacter.StopLipsync();
            }
        }
    }






    /// <summary>
    /// Polled every second from Start. With no cached tanks it asks the server and the reply comes
    /// through RequestPlayerTankComplete; with cached tanks it calls that handler at once, which
    /// also cancels this poll.
    /// </summary>
    void RequestPlayerTank()
    {
        if (SharedInfo.playerInfo.PlayerTanks.Count == 0)
        {
            connection.RequestPlayerTank();
        }
        else
        {
            RequestPlayerTankComplete(SharedInfo.playerInfo.PlayerTanks.ToArray());
        }

    }
    /// <summary>
    /// Polled every second until requestPlayerAmmoComplete cancels it.
    /// </summary>
    void RequestPlayerAmmo()
    {
        connection.RequestPlayerAmmo();
    }
    /// <summary>
    /// Polled every second until getShopComplete cancels it.
    /// </summary>
    void GetShop()
    {
        connection.GetShop();
    }

    /// <summary>
    /// The poll is cancelled first, so a later tick cannot rebuild the buttons a second time; the
    /// replies to ticks sent before it are ignored. The buttons are created before the ammo poll
    /// starts, because requestPlayerAmmoComplete only updates buttons that already exist.
    /// </summary>
    private void RequestPlayerTankComplete(C_PlayerTank[] data)
    {
        CancelInvoke("RequestPlayerTank");
        if (loadStep == 1)
            return;

        SharedInfo.playerInfo.PlayerTanks = data.ToList();

        CreateButtons(SharedInfo.cache.AllBulletsInfo);
        InvokeRepeating("RequestPlayerAmmo", 0, 1);
        loadStep = 1;
    }

    /// <summary>
    /// Drives the shop part of tutorial step 80: substep 4 shows the tap finger, 5 hides it, and 7
    /// tells the server the step is finished.
    /// </summary>
    void TutorialManager_Change()
    {
        if (TutorialManager.StepNumber == 80 && TutorialManager.SubStepNumber == 4)
        {
            TapFinger.SetActive(true);
        }
        if (TutorialManager.StepNumber == 80 && TutorialManager.SubStepNumber == 5)
        {
            TapFinger.SetActive(false);
        }

        if (TutorialManager.StepNumber == 80 && TutorialManager.SubStepNumber == 7)
        {
            connection.NextTutorialStep(80);
        }
    }
    /// <summary>
    /// On a tutorial click at step 80, substep 4, the tap finger is shown again.
    /// </summary>
    void TutorialManager_Click()
    {
        if (TutorialManager.StepNumber == 80 && TutorialManager.SubStepNumber == 4)
        {
            TapFinger.SetActive(true);
        }
    }

    /// <summary>
    /// Each returned ammo record updates every button with the same BulletId; buttons with no
    /// matching record keep the values set when they were created. The Loading overlay is hidden
    /// once the counts arrive.
    /// </summary>
    private void requestPlayerAmmoComplete(C_PlayerAmmo[] data, int battleMetalRequire)
    {
        CancelInvoke("RequestPlayerAmmo");

        foreach (var item in bulletButtons)
        {
            for (int i = 0; i < data.Length; i++)
            {
                if (item.BulletId == data[i].AmmoId)
                {
                    item.Count = data[i].Count;
                    item.Initial(data[i]);
                }
            }
        }

        Loading.SetActive(false);

        // At tutorial step 80, substep 2, the list jumps to the top, the substep advances, and a
        // glide to the chosen bullet starts at the default 1.7 second smooth time.
        if (TutorialManager.StepNumber == 80 && TutorialManager.SubStepNumber == 2)
        {
            TutorialManager.SubStepNumber++;
            scrollRect.verticalNormalizedPosition = 1;
            foreach (var btn in bulletButtons)
            {
                if (btn.BulletId == SharedInfo.AmmoShopScrollToBulletId)
                {
                    // Turns the button's depth into a normalized scroll value. Example: button y
                    // -1000 in a 4000 high panel gives 1 - 1000/4000 = 0.75.
                    scrollTo = 1 - (-btn.GetComponent<RectTransform>().anchoredPosition.y / scrollablePanel.GetComponent<RectTransform>().sizeDelta.y);
                }
            }
            doScroll = true;
        }
        else if (SharedInfo.AmmoShopScrollToBulletId == -1)
        {
            scrollRect.verticalNormalizedPosition = 1; doScroll = false;

        }
        else
        {
            // Otherwise the list glides to the matching bullet. If no button has that id, doScroll
            // stays as it was and nothing moves.
            foreach (var btn in bulletButtons)
            {
                if (btn.BulletId == SharedInfo.AmmoShopScrollToBulletId)
                {
                    scrollTo = 1 - (-btn.GetComponent<RectTransform>().anchoredPosition.y / scrollablePanel.GetComponent<RectTransform>().sizeDelta.y);
                    scrollTotalTime = 0.5f;
                    doScroll = true;
                }
            }
        }
    }


    /// <summary>
    /// Leaves the shop for the main menu. The audio and sound managers are null-checked, so Close
    /// still works when they are absent.
    /// </summary>
    public void Close()
    {
        if (AudioDialogManager.instance != null)
        {
            AudioDialogManager.instance.Stop();
        }

        if (SFXManager.instance != null)
        {
            SFXManager.instance.Play("close", SFXType.UI);
        }

        SceneManager.LoadScene("mainMenuScene");
    }

    float scrollVel = 0f;
    /// <summary>
    /// Current animated scroll value; it starts at 1 (the top), matching the jump to the top before
    /// a tutorial glide.
    /// </summary>
    float percentComplete = 1f;
    bool doScroll = false;
    float scrollCurrentZ = 0f;
    /// <summary>
    /// Runs every frame from Update. SmoothDamp eases percentComplete toward scrollTo, carrying its
    /// speed in scrollVel between frames, and the glide stops once it is within 0.01 of the target.
    /// </summary>
    protected void DoScroll()
    {
        if (!doScroll)
        {
            return;
        }

        scrollCurrentZ += Time.deltaTime;
        percentComplete = Mathf.SmoothDamp(percentComplete, scrollTo, ref scrollVel, scrollTotalTime);

        scrollRect.verticalNormalizedPosition = (percentComplete);
        if (Math.Abs(percentComplete - scrollTo) <= 0.01f)
        {
            // completed our lerp
            doScroll = false;
        }
    }

    void Update()
    {
        DoScroll();

        // Escape or the Android back key closes the shop, but only when no dialog is open, so the
        // key does not close the shop behind a dialog.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!DialogManager.instance.HasDialog())
            {
                Close();
            }
        }
    }

    /// <summary>
    /// After a purchase, only the first button with the bought AmmoId takes the new count and
    /// redraws with Initial(null).
    /// </summary>
    void BuyAmmoComplete(int AmmoId, int count)
    {
        foreach (var item in bulletButtons)
        {
            if (item.BulletId == AmmoId)
            {
                item.Count = count;
                item.Initial(null);
                break;
            }
        }
    }

    /// <summary>
    /// Lays out four sections in order: light, medium, heavy, special. Bullets are sorted by
    /// LevelRequire and placed five per row, x = 40 + 148*(index%5) and y = sectionStart -
    /// 201.6*(index/5). Each section's background height and the next divider line depend on how
    /// many rows the section used, and the panel height comes from the last section.
    /// </summary>
    public void CreateButtons(GameBullet[] data)
    {
        // Only the list is cleared; button objects created earlier under the panel are not
        // destroyed here.
        bulletButtons.Clear();

        int cntr = 0;
        float startPosX = 40;
        float startPosY = -140;
        float deltaX = 148;
        float deltaY = 201.6f;

        bool wasSet = false;
        Vector2 scaler = new Vector2(0.84f, 0.84f);
        int onceLine = 5;

        List<GameBullet> BulletList = data.ToList().OrderBy(x => x.LevelRequire).ToList();

        foreach (var item in BulletList)
        {
            if (item.type == BulletType.Ligh)
            {
                GameObject go = Instantiate(btnBuyAmmoPrefab, scrollablePanel.transform, true);
                RectTransform rectTransform = go.GetComponent<RectTransform>();
                // Example: the seventh light bullet (cntr 6) sits at x = 40 + 148*1 = 188 and y =
                // -140 - 201.6*1 = -341.6.
                rectTransform.anchoredPosition = new Vector2(startPosX + deltaX * (cntr % onceLine), startPosY - deltaY * (cntr / onceLine));
                rectTransform.localScale = scaler;

                BuyBulletButton buyButton = go.GetComponent<BuyBulletButton>();
                buyButton.BulletId = item.bltID;
                buyButton.LevelRequire = item.LevelRequire;
                buyButton.CommingSoon = item.RemainingTime != 0;
                buyButton.UnitGemReq = item.GemRequire;
                buyButton.UnitOilReq = item.OilRequire;
                buyButton.signalRConnection = connection;
                buyButton.Initial(null);
                bulletButtons.Add(buyButton);

                cntr++;
            }
        }
        // After the decrement, cntr/onceLine + 1 is the row count: 7 buttons give 6/5 + 1 = 2 rows
        // and 5 give 1 row. An empty section still reserves one row.
        if (cntr > 0)
        {
            cntr--;
        }
        // With 2 light rows the next start is -140 - 403.2 - 68 = -611.2, then -631.2 after the
        // extra 20, and the medium divider goes 160 above it at -471.2.
        startPosY = startPosY - deltaY * (cntr / onceLine + 1) - 68;
        lghtBottom.sizeDelta = new Vector2(lghtBottom.sizeDelta.x, deltaY * (cntr / onceLine + 1) + 22);
        startPosY -= 20;


        lineMedium.anchoredPosition = new Vector2(0, startPosY + 160);
        cntr = 0;
        foreach (var item in BulletList)
        {
            if (item.type == BulletType.Medium)
            {
                GameObject go = Instantiate(btnBuyAmmoPrefab, scrollablePanel.transform, true);
                RectTransform rectTransform = go.GetComponent<RectTransform>();
                rectTransform.anchoredPosition = new Vector2(startPosX + deltaX * (cntr % onceLine), startPosY - deltaY * (cntr / onceLine));
                rectTransform.localScale = scaler;

                BuyBulletButton buyButton = go.GetComponent<BuyBulletButton>();
                buyButton.BulletId = item.bltID;
                buyButton.LevelRequire = item.LevelRequire;
                buyButton.CommingSoon = item.RemainingTime != 0;
                buyButton.UnitGemReq = item.GemRequire;
                buyButton.UnitOilReq = item.OilRequire;
                buyButton.signalRConnection = connection;
                buyButton.Initial(null);
                bulletButtons.Add(buyButton);

                cntr++;
            }
        }
        if (cntr > 0)
        {
            cntr--;
        }
        startPosY = startPosY - deltaY * (cntr / onceLine + 1) - 68;
        medBottom.sizeDelta = new Vector2(medBottom.sizeDelta.x, deltaY * (cntr / onceLine + 1) - 10 + 27);
        startPosY -= 20;


        lineHeavy.anchoredPosition = new Vector2(0, startPosY + 160);
        cntr = 0;

        // Collects, without duplicates, the special bullet ids of every tank the player owns;
        // tanks missing from the cached tank list are skipped. Special buttons whose id is not in
        // this list are disabled below.
        List<int> OwnedSpecialBullet = new List<int>();
        foreach (var item in SharedInfo.playerInfo.PlayerTanks)
        {
            C_TankInfo owenedBulletTank = SharedInfo.cache.AllTanks.FirstOrDefault(x => x.Id == item.TankId);

            if (owenedBulletTank != null)
            {
                foreach (var spb in owenedBulletTank.SpecialBullets)
                {
                    bool isDup = false;
                    for (int i = 0; i < OwnedSpecialBullet.Count; i++)
                    {
                        if (OwnedSpecialBullet[i] == spb)
                        {
                            isDup = true;
                        }
                    }
                    if (!isDup)
                    {
                        OwnedSpecialBullet.Add(spb);
                    }
                }
            }
        }
        foreach (var item in BulletList)
        {
            if (item.type == BulletType.Heavy)
            {
                GameObject go = Instantiate(btnBuyAmmoPrefab, scrollablePanel.transform, true);
                RectTransform rectTransform = go.GetComponent<RectTransform>();
                rectTransform.anchoredPosition = new Vector2(startPosX + deltaX * (cntr % onceLine), startPosY - deltaY * (cntr / onceLine));
                rectTransform.localScale = scaler;



                // The tap finger is placed 70 units to the right of the first heavy bullet that is
                // not infinite. During tutorial step 80 that bullet also becomes the scroll target
                // used by requestPlayerAmmoComplete.
                if (!wasSet)
                {
                    GameBullet currBullet;
                    currBullet = SharedInfo.cache.AllBulletsInfo.First(x => x.bltID == item.bltID);
                    if (!currBullet.IsInfinit)
                    {

                        TapFinger.transform.position = new Vector2(go.transform.position.x + 70, go.transform.position.y);
                        wasSet = true;
                        if (TutorialManager.StepNumber == 80)
                        {
                            SharedInfo.AmmoShopScrollToBulletId = currBullet.bltID;
                        }
                    }
                }


                BuyBulletButton buyButton = go.GetComponent<BuyBulletButton>();
                buyButton.BulletId = item.bltID;
                buyButton.LevelRequire = item.LevelRequire;
                buyButton.CommingSoon = item.RemainingTime != 0;
                buyButton.UnitGemReq = item.GemRequire;
                buyButton.UnitOilReq = item.OilRequire;
                buyButton.Initial(null);
                bulletButtons.Add(buyButton);
                buyButton.signalRConnection = connection;


                cntr++;
            }
        }
        if (cntr > 0)
        {
            cntr--;
        }
        startPosY = startPosY - deltaY * (cntr / onceLine + 1) - 68;
        hvyBottom.sizeDelta = new Vector2(hvyBottom.sizeDelta.x, deltaY * (cntr / onceLine + 1) - 10 + 27);
        startPosY -= 20;


        lineSpecial.anchoredPosition = new Vector2(0, startPosY + 160);
        cntr = 0;
        foreach (var item in BulletList)
        {
            if (item.type == BulletType.Special)
            {
                GameObject go = Instantiate(btnBuyAmmoPrefab, scrollablePanel.transform, true);
                RectTransform rectTransform = go.GetComponent<RectTransform>();
                rectTransform.anchoredPosition = new Vector2(startPosX + deltaX * (cntr % onceLine), startPosY - deltaY * (cntr / onceLine));
                rectTransform.localScale = scaler;

                // If no heavy bullet qualified, the finger goes to the first special bullet that
                // is not infinite instead, but the scroll target is not changed.
                if (!wasSet)
                {
                    if (!SharedInfo.cache.AllBulletsInfo.First(x => x.bltID == item.bltID).IsInfinit)
                    {
                        TapFinger.transform.position = new Vector2(go.transform.position.x + 70, go.transform.position.y);
                        wasSet = true;
                    }
                }


                BuyBulletButton buyButton = go.GetComponent<BuyBulletButton>();
                buyButton.BulletId = item.bltID;
                buyButton.LevelRequire = item.LevelRequire;
                buyButton.CommingSoon = item.RemainingTime != 0;
                buyButton.UnitGemReq = item.GemRequire;
                buyButton.UnitOilReq = item.OilRequire;
                buyButton.Initial(null);
                bulletButtons.Add(buyButton);
                bool exisst = false;
                for (int i = 0; i < OwnedSpecialBullet.Count; i++)
                {
                    if (OwnedSpecialBullet[i] == item.bltID)
                    {
                        exisst = true;
                    }
                }
                if (!exisst)
                {
                    buyButton.Disable();
                }
                buyButton.signalRConnection = connection;


                cntr++;
            }
        }
        if (cntr > 0)
        {
            cntr--;
        }
        // The panel height is the bottom of the special section, less 148, taken as a positive
        // number; the section bottoms above use the same row count formula.
        float scrollableHeight = Mathf.Abs(startPosY - deltaY * (cntr / onceLine + 1) - 68 + 148);
        startPosY = startPosY - deltaY * (cntr / onceLine + 1) - 68;
        spcBottom.sizeDelta = new Vector2(spcBottom.sizeDelta.x, deltaY * (cntr / onceLine + 1) - 10 + 27);


        RectTransform rect = scrollablePanel.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, scrollableHeight);

        // Moving the finger to the last sibling draws it above the buttons created after it.
        TapFinger.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Caches the shop reply, stops the GetShop poll, and wires each chest button that the reply
    /// includes; a null chest leaves its button as it was. Start also calls this directly with
    /// still valid cached data.
    /// </summary>
    private void getShopComplete(C_ShopDetail data)
    {
        SharedInfo.cache.ShopDetails = data;
        CancelInvoke("GetShop");
        if (data.chest1 != null)
        {
            ChestButton1.Price = data.chest1.GemRequire;
            chest1 = data.chest1;
            ChestButton1.Id = chest1.Id;
            ChestButton1.Click = ChestButton_Click;
            SharedInfo.cache.ShopChest1 = data.chest1;
        }
        if (data.chest2 != null)
        {
            ChestButton2.Price = data.chest2.GemRequire;
            chest2 = data.chest2;
            ChestButton2.Id = chest2.Id;
            ChestButton2.Click = ChestButton_Click;
            SharedInfo.cache.ShopChest2 = data.chest2;
        }
        if (data.chest3 != null)
        {
            ChestButton3.Price = data.chest3.GemRequire;
            chest3 = data.chest3;
            ChestButton3.Id = chest3.Id;
            ChestButton3.Click = ChestButton_Click;
            SharedInfo.cache.ShopChest3 = data.chest3;
        }

        ExpireTime = data.RemainingTime_DOT;
    }


    C_ChestPreview chest1;
    C_ChestPreview chest2;
    C_ChestPreview chest3;

    /// <summary>
    /// Chest id 0 is ignored, and ids 1 to 3 select the stored previews. The dialog's confirm
    /// callback places the order, and gems are subtracted locally only when OrderChest returns
    /// true; the chest contents arrive later through orderChestComplete.
    /// </summary>
    void ChestButton_Click(int ChestId)
    {
        if (ChestId == 0)
        {
            return;
        }
        C_ChestPreview chestData = null;
        switch (ChestId)
        {
            case 1:
                chestData = chest1;
                break;
            case 2:
                chestData = chest2;
                break;
            case 3:
                chestData = chest3;
                break;
            default:
                break;
        }

        DialogShopChestPreview dialog = DialogManager.instance.Show("DialogShopChestPreview", "", "", (res) =>
        {
            if (connection.OrderChest(chestData.Id))
            {
                SharedInfo.resources.Gem = SharedInfo.resources.Gem - chestData.GemRequire;
            }
        }) as DialogShopChestPreview;
        dialog.ChestData = chestData;
        dialog.ChestIconOffset = 2;
    }

    /// <summary>
    /// Normalized scroll target for DoScroll, set in requestPlayerAmmoComplete.
    /// </summary>
    float scrollTo = 0;
    /// <summary>
    /// Becomes 1 once the buttons are built; RequestPlayerTankComplete checks it so the buttons are
    /// built only once.
    /// </summary>
    int loadStep = 0;
    /// <summary>
    /// Coroutine: after the delay it sets the given total, replacing the old value rather than
    /// adding to it. Only metal, oil and experience are handled; other types change nothing.
    /// </summary>
    public IEnumerator CollectResources(ResourceType resType, int newValue, float delay)
    {
        yield return new WaitForSeconds(delay);
        switch (resType)
        {
            case ResourceType.Metal:
                SharedInfo.resources.Metal = newValue;
                break;
            case ResourceType.Oil:
                SharedInfo.resources.Oil = newValue;
                break;
            case ResourceType.Experience:
                SharedInfo.resources.XP = newValue;
                break;
            default:
                break;
        }
    }
}
