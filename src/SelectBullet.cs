/*
 * Runs the pre-battle deck screen. Awake lays out the arena thumbnails and tank stats, creates one
 * slot button for each light, medium, heavy and special deck position, hooks its handlers onto the
 * connection object and requests the player's ammo. The ammo reply rebuilds the shared
 * ClAllBulletes stock, restores the saved deck from PlayerPrefs and starts a chest-preview chain;
 * isLoading is cleared only when the special preview arrives, and it gates slot clicks, deck
 * saving and starting. Picking a bullet swaps it into a slot, refunding one unit of the old bullet
 * to stock and taking one unit of the new, then recomputes btnStartBattleEnabled. Starting saves
 * the deck, copies it into SharedInfo.bullets and polls FindEnemy every second until a join reply,
 * a join error, a cancelled search or a server-update notice stops it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UPersian.Utils;

/// <summary>
/// Awake dereferences the public fields without null checks, so each one used there must be
/// assigned in the scene; socket and the slot arrays are filled at run time.
/// </summary>
public class SelectBullet : MonoBehaviour
{
    /// <summary>
    /// True only when every light, medium and heavy slot holds a bullet; at tutorial step 50 only
    /// the light row counts. Start sets it to false, and it is recomputed after each pick and after
    /// the saved deck loads. CheckBtnStartBattleEnabled reads it.
    /// </summary>
    public bool btnStartBattleEnabled { get; set; }
    public Transform arenaHighlight;
    public Material grayScaleMaterial;
    /// <summary>
    /// Three thumbnails: the current arena plus its neighbours. All but the current one are greyed,
    /// and arenaHighlight is moved onto the current one.
    /// </summary>
    public Image[] arenaThumbs;
    /// <summary>
    /// Indexed by arena number minus one; Awake reads indices 0 to 4.
    /// </summary>
    public Sprite[] arenaSprites;
    public Button btnInfo1;
    public Button btnInfo2;
    public Button btnInfo3;
    public Button btnInfo4;
    public Transform iconInfo1;
    public Transform iconInfo2;
    public Transform iconInfo3;
    public Transform iconInfo4;

    /// <summary>
    /// Entry i stands for tank id i + 1, and only the selected entry is left active.
    /// </summary>
    public CanvasTankController[] tanks;

    public Text txtTankArmor;
    public Text txtTankDamage;
    public Text txtTankFuel;
    public Text txtTankEnginePower;

    /// <summary>
    /// Filled from the ammo reply and turned red when the player has less metal than the cost.
    /// </summary>
    public Text txtBattleMetalRequire;
    public Text txtTips;
    public Text txtGem;
    public ListOfSprites bulletIcons;
    public Button btnClose;
    public Button btnStartBattle;
    public DoorCanvaseController doorCanvas;
    public GameObject Loading;
    /// <summary>
    /// Found by name in Awake and stays null if that lookup fails; cancelling a search then resets
    /// the UI directly, and starting falls back to TestLoad.
    /// </summary>
    private SignalRConnectionController socket;
    /// <summary>
    /// Counter sent with every JoinBattle request. FindEnemy adds 2 per tick, so the value stays
    /// even and the byte wraps from 254 to 0. It is reset to 0 whenever a search ends.
    /// </summary>
    private byte callCount;
    /// <summary>
    /// True until the special chest preview reply arrives. While true, slot clicks, the start
    /// button and deck saving on close do nothing.
    /// </summary>
    private bool isLoading = true;
    /// <summary>
    /// Metal cost of a battle, taken from the ammo reply. The starting value of -1 lets any
    /// non-negative metal amount pass the check in btnStartBattle_Click.
    /// </summary>
    private int _battleMetalRequire = -1;
    /// <summary>
    /// Slot buttons of each row in left-to-right order. Array index i is deck position i; the click
    /// handlers receive i + 1.
    /// </summary>
    SelectBullet_Button[] lightBullets;
    SelectBullet_Button[] mediumBullets;
    SelectBullet_Button[] heavyBullets;
    SelectBullet_Button[] specialBullets;
    /// <summary>
    /// Bar1 to Bar4 hold the light, medium, heavy and special rows.
    /// </summary>
    public GameObject Bar1;
    public GameObject Bar2;
    public GameObject Bar3;
    public GameObject Bar4;
    public SelectBullet_Button prefabBtnSelect;
    /// <summary>
    /// The border shows the bullet's own type, chosen in btnSelectbullet_Click and LoadLastBullets.
    /// </summary>
    public Sprite LightBorder;
    public Sprite MediumBorder;
    public Sprite HeavyBorder;
    public Sprite SpecialBorder;
    public Button btnCancelJoinBattle;
    /// <summary>
    /// Deactivated in Awake when the battle is in train mode.
    /// </summary>
    public List<GameObject> disableObjectInTrainMode;

    /// <summary>
    /// Set by the two chest-preview replies.
    /// </summary>
    C_ChestPreview normalChestData;
    C_ChestPreview specialChestData;
    /// <summary>
    /// Makes joinBattleComplete send its start-battle analytics events only once per screen
    /// instance.
    /// </summary>
    private bool isAnalyticsSended;
    /// <summary>
    /// Holds the battle-background scene load started by LoadAsync.
    /// </summary>
    private AsyncOperation ao;
    public Sprite lockBulletSprite;

    /// <summary>
    /// Builds the whole screen before the first frame. The order is the arena row, the tank model
    /// and stats, the slot buttons of each row, the tutorial locks, and finally the socket handlers
    /// and the ammo request. The ammo reply fills the slots, so the slots must exist before that
    /// request is sent.
    /// </summary>
    private void Awake()
    {
        // At the last arena there is no next arena, so the current one moves to the rightmost
        // thumbnail.
        int arenaCount = 5;
        // First arena: sprites 0, 1 and 2, with the highlight on the left thumbnail and the two to
        // its right greyed.
        if (SharedInfo.profileData.Arena <= 1)
        {
            arenaThumbs[0].sprite = arenaSprites[0];
            arenaThumbs[1].sprite = arenaSprites[1];
            arenaThumbs[2].sprite = arenaSprites[2];
            arenaThumbs[1].material = grayScaleMaterial;
            arenaThumbs[1].color = Color.gray;
            arenaThumbs[2].material = grayScaleMaterial;
            arenaThumbs[2].color = Color.gray;
            arenaHighlight.position = arenaThumbs[0].transform.position;
        }
        else if (SharedInfo.profileData.Arena == arenaCount)
        {
            // Last arena, e.g. 5: sprites 2, 3 and 4, with the highlight on the right thumbnail
            // (sprite 4) and the two before it greyed.
            arenaThumbs[0].sprite = arenaSprites[SharedInfo.profileData.Arena - 3];
            arenaThumbs[1].sprite = arenaSprites[SharedInfo.profileData.Arena - 2];
            arenaThumbs[2].sprite = arenaSprites[SharedInfo.profileData.Arena - 1];
            arenaHighlight.position = arenaThumbs[2].transform.position;
            arenaThumbs[0].material = grayScaleMaterial;
            arenaThumbs[0].color = Color.gray;
            arenaThumbs[1].material = grayScaleMaterial;
            arenaThumbs[1].color = Color.gray;
        }
        else
        {
            // Middle arenas, e.g. 3: sprites 1, 2 and 3, with the highlight on the centre
            // thumbnail (sprite 2, arena 3) and both neighbours greyed.
            arenaThumbs[0].sprite = arenaSprites[SharedInfo.profileData.Arena - 2];
            arenaThumbs[1].sprite = arenaSprites[SharedInfo.profileData.Arena - 1];
            arenaThumbs[2].sprite = arenaSprites[SharedInfo.profileData.Arena];
            arenaThumbs[2].material = grayScaleMaterial;
            arenaThumbs[2].color = Color.gray;
            arenaThumbs[0].material = grayScaleMaterial;
            arenaThumbs[0].color = Color.gray;
            arenaHighlight.position = arenaThumbs[1].transform.position;
        }

        // Each info button opens a dialog anchored at its own icon, with a fixed message id.
        btnInfo1.onClick.AddListener(() =>
        {
            DialogManager.instance.Show("DialogBoxLeftDown", "", MessaageManager.GetMessage(125), pos:iconInfo1.position);
        });
        btnInfo2.onClick.AddListener(() =>
        {
            DialogManager.instance.Show("DialogBoxLeftDown", "", MessaageManager.GetMessage(126), pos:iconInfo2.position);            
        });
        btnInfo3.onClick.AddListener(() =>
        {
            DialogManager.instance.Show("DialogBoxLeftDown", "", MessaageManager.GetMessage(127), pos:iconInfo3.position);
        });
        btnInfo4.onClick.AddListener(() =>
        {
            DialogManager.instance.Show("DialogBoxLeftDown", "", MessaageManager.GetMessage(128), pos:iconInfo4.position);
        });

        // SelectedTankId is 1-based, hence the -1 when matching array positions.
        for (int i = 0; i < tanks.Length; i++)
        {
            tanks[i].gameObject.active = i == SharedInfo.profileData.SelectedTankId - 1;
            if (i == SharedInfo.profileData.SelectedTankId - 1)
            {
                // Halves the tank level, rounding up: levels 1 and 2 give 1, 3 and 4 give 2, and 5
                // gives 3.
                tanks[i].level = (SharedInfo.profileData.SelectedTankLevel + 1) / 2;
            }
        }

        // The entry must match both id and level. Without a match, the four labels keep their
        // scene text.
        var tankInfo = SharedInfo.cache.AllTanks.FirstOrDefault(x =>
            x.Id == SharedInfo.profileData.SelectedTankId && x.Level == SharedInfo.profileData.SelectedTankLevel);
        if (tankInfo != null)
        {
            txtTankArmor.text = tankInfo.MaxHealth.ToString();
            txtTankDamage.text = tankInfo.Damage.ToString();
            txtTankFuel.text = tankInfo.Fuel.ToString();
            txtTankEnginePower.text = tankInfo.Degree.ToString();
        }

        btnCancelJoinBattle.onClick.AddListener(btnCancelJoinBattle_Click);


        int lightCount = 0;
        int mediumCount = 0;
        int heavyCount = 0;
        int specialCount = 0;
        // Distance between slot centres in anchored units. Each row is centred by shifting it left
        // by halfOfList.
        float space = 130;
        // Recomputed before each row is laid out, so this first value is always overwritten.
        float halfOfList = space * (lightCount - 1) / 2;

        // The slot arrays are only allocated when the cache holds the selected tank at its level. The
        // loops and locks below index them.
        foreach (var item in SharedInfo.cache.AllTanks)
        {
            if (item.Id == SharedInfo.profileData.SelectedTankId && item.Level == SharedInfo.profileData.SelectedTankLevel)
            {
                // Row sizes come from the tank definition. The special row has one slot per
                // special bullet the tank carries.
                lightCount = item.LightDeckCount.Get();
                mediumCount = item.MediumDeckCount.Get();
                heavyCount = item.HeavyDeckCount.Get();
                specialCount = item.SpecialBullets.Length;


                lightBullets = new SelectBullet_Button[lightCount];
                mediumBullets = new SelectBullet_Button[mediumCount];
                heavyBullets = new SelectBullet_Button[heavyCount];
                specialBullets = new SelectBullet_Button[specialCount];
                halfOfList = space * (specialCount - 1) / 2;
                // Special slots are fixed by the tank. Each gets its bullet and icon here, and a
                // click only shows a message instead of opening the picker.
                for (int i = 0; i < specialCount; i++)
                {
                    var tmp = Instantiate(prefabBtnSelect, Bar4.transform);
                    tmp.GetComponent<RectTransform>().anchoredPosition = new Vector2(i * space - halfOfList, 0);
                    tmp.GetComponent<RectTransform>().transform.localScale = new Vector3(1, 1, 1);
                    specialBullets[i] = tmp;
                    tmp.changeBorder(SpecialBorder);
                    tmp.button.onClick.AddListener(SpecialBullet_Click);
                    int blt = item.SpecialBullets[i].Get();
                    // The bullet id doubles as the index into bulletIcons.sprites, here and
                    // wherever an icon is set.
                    tmp.ChangeIcon(bulletIcons.sprites[blt]);
                    tmp.bulletInfo = GetGameBullet(blt);
                }
            }
        }

        // Centring example with 3 light slots: halfOfList = 130 * 2 / 2 = 130, so the slots sit at
        // -130, 0 and 130.
        halfOfList = space * (lightCount-1) / 2;
        for (var i = 0; i < lightCount; i++)
        {
            var tmp = Instantiate(prefabBtnSelect, Bar1.transform);
            tmp.GetComponent<RectTransform>().anchoredPosition = new Vector2(i * (space) - halfOfList, 0);
            tmp.GetComponent<RectTransform>().transform.localScale = new Vector3(1, 1, 1);
            // No bullet is assigned here; the saved deck or the picker fills the slot later.
            lightBullets[i] = tmp;
            // CreateEventHandler receives the 0-based i and turns it into the 1-based index used
            // by the click handler.
            CreateEventHandler(lightBullets[i].button, i, BulletType.Ligh);
        }

        halfOfList = space * (mediumCount - 1) / 2;
        for (var i = 0; i < mediumCount; i++)
        {
            var tmp = Instantiate(prefabBtnSelect, Bar2.transform);
            tmp.GetComponent<RectTransform>().anchoredPosition = new Vector2(i * (space) - halfOfList, 0);
            tmp.GetComponent<RectTransform>().transform.localScale = new Vector3(1, 1, 1);

            mediumBullets[i] = tmp;
            CreateEventHandler(mediumBullets[i].button, i, BulletType.Medium);
            // Up to tutorial step 90, medium slots can't be clicked at all.
            if (TutorialManager.StepNumber <= 90)
            {
                mediumBullets[i].button.interactable = false;
            }
        }

        halfOfList =space * (heavyCount - 1) / 2;
        for (var i = 0; i < heavyCount; i++)
        {
            var tmp = Instantiate(prefabBtnSelect, Bar3.transform);
            tmp.GetComponent<RectTransform>().anchoredPosition = new Vector2(i * (space) - halfOfList, 0);
            tmp.GetComponent<RectTransform>().transform.localScale = new Vector3(1, 1, 1);
            heavyBullets[i] = tmp;
            CreateEventHandler(heavyBullets[i].button, i, BulletType.Heavy);
            if (TutorialManager.StepNumber <= 90)
            {
                heavyBullets[i].button.interactable = false;
            }
        }

        ClAllBulletes.InitBulletes();
        // Before step 95, medium and heavy slots are shown locked. At exactly 95 they start locked
        // and UnlockBullets reveals them. From step 96 on they are never locked here.
        if (TutorialManager.StepNumber < 95)
        {
            foreach (var bl in mediumBullets)
            {
                bl.Lock();
            }

            foreach (var bl in heavyBullets)
            {
                bl.Lock();
            }
        }

        if (TutorialManager.StepNumber == 95)
        {
            foreach (var bl in mediumBullets)
            {
                bl.Lock();
            }

            foreach (var bl in heavyBullets)
            {
                bl.Lock();
            }
            StartCoroutine(UnlockBullets());
        }

        // If SignalRConnection isn't found, the exception is caught and socket stays null.
        try
        {
            socket = GameObject.Find("SignalRConnection").GetComponent<SignalRConnectionController>();
            socket.joinBattleComplete = joinBattleComplete;
            socket.joinBattleError = joinBattleError;
            socket.WaitForServerUpdate = WaitForServerUpdate;
            socket.DoLogin = DoLogin;
            // The ammo handler is assigned before RequestPlayerAmmo is called, so the reply has
            // somewhere to go.
            socket.requestPlayerAmmoComplete = requestPlayerAmmoComplete;
            socket.RequestPlayerAmmo();
            socket.changeChestTypeComplete = changeChestTypeComplete;
            socket.requestChestPreviewComplete = requestChestPreviewComplete;
            socket.requestSpecialChestPreviewComplete = requestSpecialChestPreviewComplete;
            socket.leftSearchComplete = leftSearchComplete;
        }
        catch
        {
        }

        btnStartBattle.onClick.AddListener(btnStartBattle_Click);
        btnClose.onClick.AddListener(btnClose_Click);

        // Train mode hides every object in the list.
        if (SharedInfo.battleData.TrainMode)
        {
            foreach (var o in disableObjectInTrainMode)
            {
                o.active = false;
            }
        }
    }

    /// <summary>
    /// Special slots can't be changed on this screen; a click only shows message 213.
    /// </summary>
    private void SpecialBullet_Click()
    {
        MessaageManager.instance.Show(213);
    }

    /// <summary>
    /// Ends the search as if it had been cancelled. CancelInvoke with no argument also drops any
    /// pending PlaySFX, TestLoad or TutorialJoinBattleComplete call. The SignUp scene loads once
    /// the dialog is closed.
    /// </summary>
    private void WaitForServerUpdate()
    {
        leftSearchComplete(1);
        CancelInvoke();
        DialogManager.instance.Show("DialogServerUpdating", "", "", onClosed:
            (res) =>
            {
                Application.LoadLevel("SignUp");
            });
    }

    /// <summary>
    /// Tutorial reveal at step 95. After one second, each medium slot and then each heavy slot is
    /// unlocked with a sound, 0.15 s apart; with 2 + 1 slots the reveal ends about 1.45 s after it
    /// starts.
    /// </summary>
    private IEnumerator UnlockBullets()
    {
        yield return new WaitForSeconds(1f);
        foreach (var bl in mediumBullets)
        {
            SFXManager.instance.Play("ShotgunEquip", SFXType.UI);
            bl.UnLock();
            yield return new WaitForSeconds(0.15f);
        }

        foreach (var bl in heavyBullets)
        {
            SFXManager.instance.Play("ShotgunEquip", SFXType.UI);
            bl.UnLock();
            yield return new WaitForSeconds(0.15f);
        }
        // Start hid the tutorial overlay, and it returns only after the reveal. Substep 1 also
        // lifts the substep-0 block in btnAddBullet_Click.
        TutorialManager.instance.Enable();
        TutorialManager.SubStepNumber = 1;
        yield return null;
    }

    /// <summary>
    /// Runs after Awake. Clears the start flag, hides the tutorial overlay and routes the overlay's
    /// click to btnFullBackPanel_Click.
    /// </summary>
    void Start()
    {
        btnStartBattleEnabled = false;
        TutorialManager.instance.Disable();
        TutorialManager.instance.Click = btnFullBackPanel_Click;
    }

    /// <summary>
    /// Only at step 95, substep 4, does a tap on the overlay advance the tutorial on the server.
    /// </summary>
    private void btnFullBackPanel_Click()
    {
        if (TutorialManager.StepNumber == 95 && TutorialManager.SubStepNumber == 4)
        {
            socket.NextTutorialStep(95);
        }
    }

    /// <summary>
    /// Handles a finished search, whether it ended by server reply, by an offline cancel or by a
    /// server update. Only status 1 acts: polling stops, the start button is hidden, the resource
    /// bar and door reopen, and the button returns one second later. Other statuses are ignored.
    /// </summary>
    private void leftSearchComplete(int status)
    {
        if (status == 1)
        {
            // The next search starts counting from zero again.
            callCount = 0;
            CancelInvoke("FindEnemy");
            btnStartBattle.gameObject.active = false;
            ResourceBarController.instance.Show();
            doorCanvas.Open();
            StartCoroutine(EnableStartBattleButton());
        }
    }

    /// <summary>
    /// Shows the start button again one second after a search ends.
    /// </summary>
    IEnumerator EnableStartBattleButton()
    {
        yield return new WaitForSeconds(1f);
        btnStartBattle.gameObject.active = true;
    }

    /// <summary>
    /// The search can't be cancelled at tutorial step 50. Otherwise the server is asked to leave
    /// the search and its reply calls leftSearchComplete; without a socket, the UI resets at once.
    /// </summary>
    private void btnCancelJoinBattle_Click()
    {
        if (TutorialManager.StepNumber == 50)
        {
            return;
        }

        if (socket != null)
        {
            socket.LeftSearch();
        }
        else
        {
            leftSearchComplete(1);
        }
    }


    /// <summary>
    /// Wires one light, medium or heavy slot. A click opens the picker for 1-based slot index + 1
    /// of the row, and an added EventTrigger forwards pointer down and up. Passing index as a
    /// parameter gives each lambda its own copy, whereas capturing the loop variable would give
    /// every slot the same final value.
    /// </summary>
    private void CreateEventHandler(Button btn, int index, BulletType type)
    {
        btn.onClick.AddListener(() => { btnAddBullet_Click(index + 1, type); });

        EventTrigger trigger = btn.gameObject.AddComponent<EventTrigger>();
        EventTrigger.TriggerEvent triggerEvent = new EventTrigger.TriggerEvent();
        triggerEvent.AddListener((eventData) => { btnTir_OnPointerDown(btn.transform,index + 1, ((PointerEventData)eventData).position,type); });
        EventTrigger.Entry entry = new EventTrigger.Entry() { callback = triggerEvent, eventID = EventTriggerType.PointerDown };
        trigger.triggers.Add(entry);

        EventTrigger.TriggerEvent triggerEvent2 = new EventTrigger.TriggerEvent();
        triggerEvent2.AddListener((eventData) => { btnTir_OnPointerUp(); });
        EventTrigger.Entry entry2 = new EventTrigger.Entry() { callback = triggerEvent2, eventID = EventTriggerType.PointerUp };
        trigger.triggers.Add(entry2);
    }

    void btnTir_OnPointerDown(Transform trans, int index, Vector2 pointerPos, BulletType type)
    {
        if (isLoading)
        {
            return;
        }
    }

    void btnTir_OnPointerUp()
    {
    }

    /// <summary>
    /// First link of the preview chain: stores the normal preview, then requests the special one.
    /// </summary>
    private void requestChestPreviewComplete(C_ChestPreview data)
    {
        normalChestData = data;
        socket.RequestSpecialChestPerview();
    }

    /// <summary>
    /// Last link of the chain (ammo reply, then normal preview, then special preview). Hides the
    /// loading overlay and clears isLoading. The chain runs again each time the picker opens,
    /// because btnAddBullet_Click re-requests the previews.
    /// </summary>
    private void requestSpecialChestPreviewComplete(C_ChestPreview data)
    {
        specialChestData = data;
        Loading.active = false;
        isLoading = false;
    }

    private void changeChestTypeComplete(int status)
    {
    }

    private void btnNormalChest_Cick()
    {
    }

    private void btnSpecialChest_Click()
    {
    }

    /// <summary>
    /// The deck is saved before leaving for the main menu, so LoadLastBullets can restore it next
    /// time.
    /// </summary>
    private void btnClose_Click()
    {
        if (SFXManager.instance != null)
        {
            SFXManager.instance.Play("close", SFXType.UI);
        }
        // Until the ammo reply has restored the saved deck, the slots are empty: nothing to save.
        if (!isLoading)
        {
            SaveDeck();
        }

        Application.LoadLevel("mainMenuScene");
    }

    /// <summary>
    /// Opens the picker for 1-based slot index in the given row. Blocked while loading and at step
    /// 95, substep 0. At step 50, substep 1 moves to 2; closing the dialog moves it back, while a
    /// pick lets btnSelectbullet_Click decide the next substep.
    /// </summary>
    private void btnAddBullet_Click(int index, BulletType type)
    {
        if (isLoading)
        {
            return;
        }
        if (TutorialManager.StepNumber == 95 && TutorialManager.SubStepNumber == 0)
        {
            return;
        }

        if (TutorialManager.StepNumber == 50 && TutorialManager.SubStepNumber == 1)
        {
            TutorialManager.SubStepNumber++;
        }
        if (SFXManager.instance != null)
        {
            SFXManager.instance.Play("pause", SFXType.UI);
        }
        // The slot's current id, or -1 when the slot is null, becomes the dialog's preselected
        // bullet.
        int bulletid = -1;
        switch (type)
        {
            case BulletType.Ligh:
                if (lightBullets[index - 1] != null)
                {
                    bulletid = lightBullets[index - 1].bulletInfo.bltID.Get();
                }

                break;
            case BulletType.Medium:
                if (mediumBullets[index - 1] != null)
                {
                    bulletid = mediumBullets[index - 1].bulletInfo.bltID.Get();
                }

                break;
            case BulletType.Heavy:
                if (heavyBullets[index - 1] != null)
                {
                    bulletid = heavyBullets[index - 1].bulletInfo.bltID.Get();
                }

                break;
        }

        // onSelected converts the slot index back to 0-based for btnSelectbullet_Click.
        var obj = DialogManager.instance.Show("DialogSelectBullet", "", "", onSelected: (res) =>
        {
            var x = ((DialogSelectBullet)res).SelectedBulletId;
            btnSelectbullet_Click(x, type, index - 1);
        }, onClosed: (res) =>
        {
            if (TutorialManager.StepNumber == 50 && TutorialManager.SubStepNumber == 2)
            {
                TutorialManager.SubStepNumber--;
            }
        } );
        var dlg = obj as DialogSelectBullet;
        // Offers each stock bullet whose type is at or below the row's type in BulletType order.
        dlg.allBullets = ClAllBulletes.AllBulletes.FindAll(x => x.type <= type );
        dlg.lastSelectedBulletId = bulletid;
        socket.RequestChestPerview();
    }

    /// <summary>
    /// Puts bullet blid into slot bulletBoxIndex (0-based) of the given row and balances stock. The
    /// bullet leaving the slot gets one unit back, and the new one loses one. Example: swapping
    /// bullet 3 (Count 2) into a slot holding bullet 5 (Count 0) leaves 5 at 1 and 3 at 1.
    /// Afterwards btnStartBattleEnabled is recomputed.
    /// </summary>
    void btnSelectbullet_Click(int blid, BulletType bulletType, int bulletBoxIndex)
    {
        GameBullet tmp = ClAllBulletes.AllBulletes.Find(x => x.bltID == blid);

        // An unknown id or a Count of 0 leaves the slot unchanged.
        if (tmp == null || tmp.Count == 0)
        {
            return;
        }
        if (SFXManager.instance != null)
        {
            SFXManager.instance.Play("shotgunreload", SFXType.UI);
        }

        Sprite borderSprite = null;
        // The border follows the chosen bullet's own type, not the row, so a light bullet in a
        // heavy slot keeps the light border. It stays null if the id isn't cached.
        foreach (var t in SharedInfo.cache.AllBulletsInfo)
        {
            if (t.bltID == blid)
            {
                switch (t.type)
                {
                    case BulletType.Ligh:
                        borderSprite = LightBorder;
                        break;
                    case BulletType.Medium:
                        borderSprite = MediumBorder;
                        break;
                    case BulletType.Heavy:
                        borderSprite = HeavyBorder;
                        break;
                    case BulletType.Special:
                        borderSprite = SpecialBorder;
                        break;
                }
            }
        }

        switch (bulletType)
        {
            case BulletType.Ligh:
                // This null check governs only the try block; the lines after it always run. If no
                // stock entry matches the slot's old bullet, the increment throws and the catch
                // skips the refund.
                if (lightBullets[bulletBoxIndex] != null)
                    try
                    {
                        ClAllBulletes.AllBulletes
                            .Find(x => x.bltID == lightBullets[bulletBoxIndex].bulletInfo.bltID.Get()).Count++;
                    }
                    catch
                    {   
                    }
                lightBullets[bulletBoxIndex].ChangeIcon(bulletIcons.sprites[blid]);
                lightBullets[bulletBoxIndex].changeBorder(borderSprite);
                lightBullets[bulletBoxIndex].ShowBorder(true);

                // The level comes from the player's owned ammo and defaults to 1 when the bullet
                // isn't owned.
                var lightLevel = 1;
                var lightAmmo = SharedInfo.playerInfo.PlayerAmmoes.FirstOrDefault(x => x.AmmoId == blid);
                if (lightAmmo != null)
                {
                    lightLevel = lightAmmo.Level;
                }
                // The slot gets a fresh GameBullet from GetGameBullet, which holds only id and
                // type. The stock entry itself is decremented on the next line.
                lightBullets[bulletBoxIndex].bulletInfo = GetGameBullet(blid);
                lightBullets[bulletBoxIndex].SetLevel(lightLevel);
                ClAllBulletes.AllBulletes.Find(x => x.bltID == blid).Count--;
                break;
            case BulletType.Medium:
                // Same swap and refund as the light case, for the medium row.
                if (mediumBullets[bulletBoxIndex] != null)
                    try
                    {
                        ClAllBulletes.AllBulletes
                            .Find(x => x.bltID == mediumBullets[bulletBoxIndex].bulletInfo.bltID.Get()).Count++;
                    }
                    catch
                    {
                    }
                mediumBullets[bulletBoxIndex].ChangeIcon(bulletIcons.sprites[blid]);
                mediumBullets[bulletBoxIndex].changeBorder(borderSprite);
                mediumBullets[bulletBoxIndex].ShowBorder(true);
                var mediumLevel = 1;
                var mediumAmmo = SharedInfo.playerInfo.PlayerAmmoes.FirstOrDefault(x => x.AmmoId == blid);
                if (mediumAmmo != null)
                {
                    mediumLevel = mediumAmmo.Level;
                }
                mediumBullets[bulletBoxIndex].bulletInfo = GetGameBullet(blid);
                mediumBullets[bulletBoxIndex].SetLevel(mediumLevel);
                ClAllBulletes.AllBulletes.Find(x => x.bltID == blid).Count--;
                break;
            case BulletType.Heavy:
                // Same swap and refund as the light case, for the heavy row.
                if (heavyBullets[bulletBoxIndex] != null)
                    try
                    {
                        ClAllBulletes.AllBulletes
                            .Find(x => x.bltID == heavyBullets[bulletBoxIndex].bulletInfo.bltID.Get()).Count++;
                    }
                    catch
                    {
                    }
                heavyBullets[bulletBoxIndex].ChangeIcon(bulletIcons.sprites[blid]);
                heavyBullets[bulletBoxIndex].changeBorder(borderSprite);
                heavyBullets[bulletBoxIndex].ShowBorder(true);
                var heavyLevel = 1;
                var heavyAmmo = SharedInfo.playerInfo.PlayerAmmoes.FirstOrDefault(x => x.AmmoId == blid);
                if (heavyAmmo != null)
                {
                    heavyLevel = heavyAmmo.Level;
                }
                heavyBullets[bulletBoxIndex].bulletInfo = GetGameBullet(blid);
                heavyBullets[bulletBoxIndex].SetLevel(heavyLevel);
                ClAllBulletes.AllBulletes.Find(x => x.bltID == blid).Count--;
                break;
        }
        
        // At step 50 only the light row matters. The scan runs right to left, so the rightmost
        // empty light slot stops it: start stays off, the pointer moves there and substep 2 drops
        // to 1. A full light row raises substep 2 to 3 and enables start.
        if (TutorialManager.StepNumber == 50)
        {
            for (int i = lightBullets.Length - 1; i >= 0; i--)
            {
                if (lightBullets[i] == null || lightBullets[i].bulletInfo.bltID == -1)
                {
                    if (TutorialManager.StepNumber == 50 && TutorialManager.SubStepNumber == 2)
                    {
                        TutorialManager.SubStepNumber--;
                    }
                    btnStartBattleEnabled = false;
                    TutorialManager.instance.SetPointPosition(new Vector2(lightBullets[i].transform.position.x, 205f));
                    return;
                }
            }

            if (TutorialManager.StepNumber == 50 && TutorialManager.SubStepNumber == 2)
            {
                TutorialManager.SubStepNumber++;
            }           
            btnStartBattleEnabled = true;
            return;
        }
        
        // Outside step 50, every light, medium and heavy slot must hold a bullet; special slots
        // aren't checked.
        foreach (var t in lightBullets)
        {
            if (t == null || t.bulletInfo.bltID == -1)
            {
                btnStartBattleEnabled = false;
                return;
            }
        }
        foreach (var t in mediumBullets)
        {
            if (t == null || t.bulletInfo.bltID == -1)
            {
                btnStartBattleEnabled = false;
                return;
            }
        }
        foreach (var t in heavyBullets)
        {
            if (t == null || t.bulletInfo.bltID == -1)
            {
                btnStartBattleEnabled = false;
                return;
            }
        }
        btnStartBattleEnabled = true;
    }

    /// <summary>
    /// Copies only the id and type of the cached entry into a new object, so a slot's bulletInfo
    /// never aliases the cache. Returns null for an uncached id.
    /// </summary>
    GameBullet GetGameBullet(int bltId)
    {
        foreach (var gameBullet in SharedInfo.cache.AllBulletsInfo)
        {
            if (gameBullet.bltID == bltId)
            {
                return new GameBullet()
                {
                    bltID = gameBullet.bltID,
                    type = gameBullet.type
                };
            }
        }
        return null;
    }

    void Update()
    {
    }

    /// <summary>
    /// Stores each row as space-separated ids under its own PlayerPrefs key, writing -1 for a null
    /// slot, e.g. "4 7 -1". Trim drops the trailing space. LoadLastBullets reads each position back
    /// into the slot with the same index.
    /// </summary>
    private void SaveDeck()
    {
        string temp = "";
        foreach (var blt in lightBullets)
        {
            if (blt == null)
            {
                temp += "-1 ";
            }
            else
            {
                temp += blt.bulletInfo.bltID.Get().ToString() + " ";
            }
        }

        PlayerPrefs.SetString("lastLightbullets", temp.Trim());

        temp = "";
        foreach (var blt in mediumBullets)
        {
            if (blt == null)
            {
                temp += "-1 ";
            }
            else
            {
                temp += blt.bulletInfo.bltID.Get().ToString() + " ";
            }
        }

        PlayerPrefs.SetString("lastMediumbullets", temp.Trim());

        temp = "";
        foreach (var blt in heavyBullets)
        {
            if (blt == null)
            {
                temp += "-1 ";
            }
            else
            {
                temp += blt.bulletInfo.bltID.Get().ToString() + " ";
            }
        }

        PlayerPrefs.SetString("lastHeavybullets", temp.Trim());
    }

    /// <summary>
    /// Returns the flag. When the flag is false, it first highlights each empty slot (only in the
    /// light row at step 50) and shows message 58.
    /// </summary>
    bool CheckBtnStartBattleEnabled()
    {
        if (!btnStartBattleEnabled)
        {
            for (int i = 0; i < lightBullets.Length; i++)
            {
                if (lightBullets[i].bulletInfo.bltID == -1)
                {
                    lightBullets[i].Highlight();
                }
            }
            for (int i = 0; i < mediumBullets.Length; i++)
            {
                if (TutorialManager.StepNumber == 50)
                {
                    continue;
                }
                if (mediumBullets[i].bulletInfo.bltID == -1)
                {
                    mediumBullets[i].Highlight();
                }
            }
            for (int i = 0; i < heavyBullets.Length; i++)
            {
                if (TutorialManager.StepNumber == 50)
                {
                    continue;
                }
                if (heavyBullets[i].bulletInfo.bltID == -1)
                {
                    heavyBullets[i].Highlight();
                }
            }
            MessaageManager.instance.Show(58);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Steps in order: the loading gate, the full-deck check, the save, the metal check, copying
    /// the deck, the door animation, and then one of three paths (tutorial, offline or server
    /// search).
    /// </summary>
    private void btnStartBattle_Click()
    {
        if (isLoading)
        {
            return;
        }

        if (!CheckBtnStartBattleEnabled())
        {
            if (SFXManager.instance != null)
            {
                SFXManager.instance.Play("cancel", SFXType.UI);
            }
            return;
        }
        // Saved before the metal check, so the deck is kept even when the battle can't be paid
        // for.
        SaveDeck();

        if (SharedInfo.resources.Metal < _battleMetalRequire)
        {
            if (SFXManager.instance != null)
            {
                SFXManager.instance.Play("cancel", SFXType.UI);
            }
            DialogManager.instance.Show("DialogNotEnoughtResources");
            return;
        }

        // Flattens the deck with light slots first, then medium, then heavy. Example: 3 + 2 + 1
        // slots fill indices 0-2, 3-4 and 5. Special slots are left out.
        SharedInfo.bullets = new GameBullet[lightBullets.Length + mediumBullets.Length + heavyBullets.Length];
        int deckIndex = 0;
        foreach (var bl in lightBullets)
        {
            SharedInfo.bullets[deckIndex] = bl.bulletInfo;
            deckIndex++;
        }

        foreach (var bl in mediumBullets)
        {
            SharedInfo.bullets[deckIndex] = bl.bulletInfo;
            deckIndex++;
        }

        foreach (var bl in heavyBullets)
        {
            SharedInfo.bullets[deckIndex] = bl.bulletInfo;
            deckIndex++;
        }

        doorCanvas.gameObject.active = true;
        ChangeTipText();
        ResourceBarController.instance.Hide();
        if (SFXManager.instance != null)
        {
            SFXManager.instance.Play("MetalImpact", SFXType.UI);
        }

        // A second impact sound plays 0.7 s after the first.
        Invoke("PlaySFX", 0.7f);
        // Step 50 never contacts the server; after 3 s a scripted battle against an AI is built
        // locally.
        if (TutorialManager.StepNumber == 50)
        {
            Invoke("TutorialJoinBattleComplete", 3f);
            return;
        }
        if (socket == null)
        {
            Invoke("TestLoad", 1f);
            return;
        }
        // Polls every second after a 2 s delay until joinBattleComplete, joinBattleError,
        // leftSearchComplete or WaitForServerUpdate cancels it.
        InvokeRepeating("FindEnemy", 2f, 1);
    }

    /// <summary>
    /// Restores each saved row into the slots position by position. A saved bullet is placed only
    /// if it is still in stock, with a non-zero Count and Enabled, and it then takes one unit from
    /// stock. A position whose id isn't in stock is skipped, leaving that slot as it was.
    /// Afterwards the start flag and the tutorial pointer are recomputed.
    /// </summary>
    private void LoadLastBullets()
    {
        string txt = PlayerPrefs.GetString("lastLightbullets");
        if (txt.Trim() != "")
        {
            // A parse error, or a saved row longer than the current row, throws. The catch then
            // abandons the rest of that row, but earlier positions stay filled.
            try
            {
                string[] tmpList = txt.Split(' ');
                for (int i = 0; i < tmpList.Length; i++)
                {
                    int bid = int.Parse(tmpList[i]);
                    var gb = ClAllBulletes.AllBulletes.Find(x => x.bltID == bid);
                    if (gb == null)
                    {
                        continue;
                    }
                    Sprite borderSprite = null;

                    // The border follows the bullet's own type, as in btnSelectbullet_Click.
                    switch (gb.type)
                    {
                        case BulletType.Ligh:
                            borderSprite = LightBorder;
                            break;
                        case BulletType.Medium:
                            borderSprite = MediumBorder;
                            break;
                        case BulletType.Heavy:
                            borderSprite = HeavyBorder;
                            break;
                        case BulletType.Special:
                            borderSprite = SpecialBorder;
                            break;
                    }


                    if (gb != null && gb.Count != 0 && gb.Enabled)
                    {
                        lightBullets[i].ChangeIcon(bulletIcons.sprites[bid]);
                        lightBullets[i].changeBorder(borderSprite);
                        lightBullets[i].ShowBorder(true);
                        int level = 1;
                        C_PlayerAmmo ammo = SharedInfo.playerInfo.PlayerAmmoes.FirstOrDefault(x =>x.AmmoId == bid);
                        if (ammo != null)
                        {
                            level = ammo.Level;
                        }
                        // Unlike the picker, the slot here holds the stock GameBullet itself, so
                        // the decrement below changes the object the slot refers to.
                        lightBullets[i].bulletInfo = gb;
                        lightBullets[i].SetLevel(level);
                        gb.Count--;
                    }
                }
            }
            catch
            {
            }
        }

        txt = PlayerPrefs.GetString("lastMediumbullets");
        if (txt.Trim() != "")
        {
            try
            {
                string[] tmpList = txt.Split(' ');
                for (int i = 0; i < tmpList.Length; i++)
                {
                    int bid = int.Parse(tmpList[i]);
                    var gb = ClAllBulletes.AllBulletes.Find(x => x.bltID == bid);
                    if (gb == null)
                    {
                        continue;
                    }
                    Sprite borderSprite = null;

                    switch (gb.type)
                    {
                        case BulletType.Ligh:
                            borderSprite = LightBorder;
                            break;
                        case BulletType.Medium:
                            borderSprite = MediumBorder;
                            break;
                        case BulletType.Heavy:
                            borderSprite = HeavyBorder;
                            break;
                        case BulletType.Special:
                            borderSprite = SpecialBorder;
                            break;
                    }

                    if (gb != null && gb.Count != 0 && gb.Enabled)
                    {
                        // Same restore as the light row, for medium slots.
                        mediumBullets[i].ChangeIcon(bulletIcons.sprites[bid]);
                        mediumBullets[i].changeBorder(borderSprite);
                        mediumBullets[i].ShowBorder(true);
                        int level = 1;
                        C_PlayerAmmo ammo = SharedInfo.playerInfo.PlayerAmmoes.FirstOrDefault(x =>x.AmmoId == bid);
                        if (ammo != null)
                        {
                            level = ammo.Level;
                        }
                        mediumBullets[i].bulletInfo = gb;
                        mediumBullets[i].SetLevel(level);
                        gb.Count--;
                    }
                }
            }
            catch
            {

            }
        }

        txt = PlayerPrefs.GetString("lastHeavybullets");
        if (txt.Trim() != "")
        {
            try
            {
                string[] tmpList = txt.Split(' ');
                for (int i = 0; i < tmpList.Length; i++)
                {
                    int bid = int.Parse(tmpList[i]);
                    var gb = ClAllBulletes.AllBulletes.Find(x => x.bltID == bid);
                    if (gb == null)
                    {
                        continue;
                    }
                    Sprite borderSprite = null;

                    switch (gb.type)
                    {
                        case BulletType.Ligh:
                            borderSprite = LightBorder;
                            break;
                        case BulletType.Medium:
                            borderSprite = MediumBorder;
                            break;
                        case BulletType.Heavy:
                            borderSprite = HeavyBorder;
                            break;
                        case BulletType.Special:
                            borderSprite = SpecialBorder;
                            break;
                    }

                    if (gb != null && gb.Count != 0 && gb.Enabled)
                    {
                        // Same restore as the light row, for heavy slots.
                        heavyBullets[i].ChangeIcon(bulletIcons.sprites[bid]);
                        heavyBullets[i].changeBorder(borderSprite);
                        heavyBullets[i].ShowBorder(true);
                        int level = 1;
                        C_PlayerAmmo ammo = SharedInfo.playerInfo.PlayerAmmoes.FirstOrDefault(x =>x.AmmoId == bid);
                        if (ammo != null)
                        {
                            level = ammo.Level;
                        }
                        heavyBullets[i].bulletInfo = gb;
                        heavyBullets[i].SetLevel(level);
                        gb.Count--;
                    }
                }
            }
            catch
            {

            }
        }

        // Start is enabled only if no light, medium or heavy slot is still at id -1.
        bool isDeckFull = true;

        foreach (var t in lightBullets)
        {
            if (t.bulletInfo.bltID == -1)
            {
                btnStartBattleEnabled = false;
                isDeckFull = false;
            }
        }
        foreach (var t in mediumBullets)
        {
            if (t.bulletInfo.bltID == -1)
            {
                btnStartBattleEnabled = false;
                isDeckFull = false;
            }
        }
        foreach (var t in heavyBullets)
        {
            if (t.bulletInfo.bltID == -1)
            {
                btnStartBattleEnabled = false;
                isDeckFull = false;
            }
        }

        if (isDeckFull)
        {
            btnStartBattleEnabled = true;
        }

        // At step 50 the tutorial restarts at substep 1 and points at the rightmost empty light
        // slot. A full light row jumps straight to substep 3 and enables start, whatever the other
        // rows hold.
        if (TutorialManager.StepNumber == 50)
        {
            if (TutorialManager.StepNumber == 50)
            {
                TutorialManager.SubStepNumber = 1;
                Debug.Log(TutorialManager.SubStepNumber);
                for (int i = lightBullets.Length - 1; i >= 0; i--)
                {
                    if (lightBullets[i].bulletInfo.bltID == -1)
                    {
                        TutorialManager.instance.SetPointPosition(new Vector2(lightBullets[i].transform.position.x, 205f));
                        Debug.Log("Returned");
                        return;
                    }
                }

                btnStartBattleEnabled = true;
                TutorialManager.SubStepNumber = 3;
            }
        }
    }

    /// <summary>
    /// One polling tick sends the counter and the current light, medium and heavy ids. The counter
    /// is always even, so the tip text changes at 30, 60, 90 and so on, which is every 15 ticks; it
    /// also changes when the counter wraps to 0.
    /// </summary>
    private void FindEnemy()
    {
        if (socket != null)
        {
            callCount += 2;
            int[] lightIds = new int[lightBullets.Length];
            int[] mediumIds = new int[mediumBullets.Length];
            int[] heavyIds = new int[heavyBullets.Length];

            int j = 0;
            foreach (var blt in lightBullets)
            {
                lightIds[j] = blt.bulletInfo.bltID.Get();
                j++;
            }

            j = 0;
            foreach (var blt in mediumBullets)
            {
                mediumIds[j] = blt.bulletInfo.bltID.Get();
                j++;
            }

            j = 0;
            foreach (var blt in heavyBullets)
            {
                heavyIds[j] = blt.bulletInfo.bltID.Get();
                j++;
            }

            if (callCount % 15 == 0)
            {
                ChangeTipText();
            }
            socket.JoinBattle(callCount, lightIds, mediumIds, heavyIds);
        }
    }

    /// <summary>
    /// Integer Random.Range excludes its upper bound, so the message id is between 1020 and 1036.
    /// </summary>
    private void ChangeTipText()
    {
        txtTips.text = MessaageManager.GetMessage(UnityEngine.Random.Range(1020, 1037));
    }
    /// <summary>
    /// Offline path when there is no socket: loads battleScene directly.
    /// </summary>
    private void TestLoad()
    {
        Application.LoadLevel("battleScene");
    }

    private void PlaySFX()
    {
        if (SFXManager.instance != null)
        {
            SFXManager.instance.PlayInstance("MetalSlam", SFXType.UI);
        }
    }

    /// <summary>
    /// Leaves for SignUp and destroys the door canvas.
    /// </summary>
    private void DoLogin()
    {
        Application.LoadLevel("SignUp");
        Destroy(doorCanvas.gameObject);
    }

    /// <summary>
    /// Reply to RequestPlayerAmmo. Stores owned ammo and the metal cost, rebuilds the stock list,
    /// restores the saved deck, starts the preview chain that clears isLoading, and sets the
    /// special slots' levels.
    /// </summary>
    private void requestPlayerAmmoComplete(C_PlayerAmmo[] playerBulletes, int battleMetalRequire)
    {
        SharedInfo.playerInfo.PlayerAmmoes = playerBulletes.ToList();
        // Tutorial step 50 battles cost nothing.
        if (TutorialManager.StepNumber == 50)
        {
            battleMetalRequire = 0;
        }
        _battleMetalRequire = battleMetalRequire;
        txtBattleMetalRequire.text = UPersianUtils.FixPersianText(battleMetalRequire.ToString());
        if (battleMetalRequire > SharedInfo.resources.Metal)
        {
            txtBattleMetalRequire.color = Color.red;
        }
        if (TutorialManager.StepNumber == 50 && TutorialManager.SubStepNumber == 0)
        {
            TutorialManager.instance.Enable();
        }

        // Stock holds every cached bullet the ammo shop level unlocks, ordered by LevelRequire,
        // plus any owned bullet outside that set. Example: at shop level 2, bullets needing levels
        // 0 to 2 are offered, and an owned bullet needing level 4 is still added.
        ClAllBulletes.AllBulletes.Clear();
        List<GameBullet> offeredBullets = (from x in SharedInfo.cache.AllBulletsInfo
                                        where x.LevelRequire <= SharedInfo.menuData.AmmoShop.Level
                                        orderby x.LevelRequire
                                        select x)
                                   .ToList();

        foreach (var item in playerBulletes)
        {
            if (offeredBullets.FirstOrDefault(x => x.bltID == item.AmmoId) == null)
            {
                    offeredBullets.Add(new GameBullet()
                    {
                        bltID = item.AmmoId,
                        Count = item.Count
                    });

            }
        }
        foreach (var item in offeredBullets)
        {
            GameBullet stockBullet = new GameBullet()
            {
                bltID = item.bltID,
                IsInfinit = item.IsInfinit,
                Enabled = true
            };
            // The type always comes from the cache. First throws if an owned id has no cache
            // entry.
            stockBullet.type = SharedInfo.cache.AllBulletsInfo.First(x => x.bltID == item.bltID).type;

            var ownedAmmo = playerBulletes.FirstOrDefault(x => x.AmmoId == item.bltID);
            // Counts come from owned ammo; an offered bullet the player doesn't own gets no Count
            // set here.
            if (ownedAmmo != null)
            {
                stockBullet.Count = ownedAmmo.Count;
            }

            ClAllBulletes.AllBulletes.Add(stockBullet);
        }
        // Must follow the rebuild, because LoadLastBullets checks and decrements these stock
        // counts.
        LoadLastBullets();
        socket.RequestChestPerview();

        // Special slots got their bullets in Awake; only their level is set here, defaulting to 1.
        for (int i = 0; i < specialBullets.Length; ++i)
        {
            int bltId = specialBullets[i].bulletInfo.bltID.Get();
            int level = 1;
            var ammo = SharedInfo.playerInfo.PlayerAmmoes.FirstOrDefault(x => x.AmmoId == bltId);
            if (ammo != null)
            {
                level = ammo.Level;
            }
            specialBullets[i].SetLevel(level);
        }
    }

    /// <summary>
    /// Builds a two-player battle locally: the player on team 1 with the selected tank's stats, and
    /// a fixed AI opponent on team 2. It then loads background 1 with map 7.
    /// </summary>
    private void TutorialJoinBattleComplete()
    {
        C_PlayerState[] players = new C_PlayerState[2];
        C_TankInfo myTank = null;
        foreach (var item in SharedInfo.cache.AllTanks)
        {
            if (item.Id == SharedInfo.profileData.SelectedTankId && item.Level == SharedInfo.profileData.SelectedTankLevel)
            {
                myTank = item;
                break;
            }
        }
        players[0] = new C_PlayerState()
        {
            Team = 1,
            Damage = myTank.Damage,
            Avatar = SharedInfo.profileData.AvatarId,
            Degree = myTank.Degree,
            DisplayName = SharedInfo.playerInfo.Name,
            Fuel = myTank.Fuel,
            Health = myTank.MaxHealth,
            Id = SharedInfo.playerInfo.PlayerID,
            PTFuel = myTank.ETFuel,
            Speed = myTank.Speed,
            TankId = myTank.Id,
            TankLevel = myTank.Level,
            PositionIndex = 1,
            achivementMedals = new List<string>()
        };
        players[1] = new C_PlayerState()
        {
            Team = 2,
            Damage = 28,
            Avatar = 100,
            Degree = 50,
            DisplayName = MessaageManager.GetMessage(38),
            Fuel = 500,
            Health = 1000,
            Id = "AIEnemy",
            PTFuel = 30,
            Speed = 100,
            TankId = 50,
            TankLevel = 1,
            IsAI = true,
            Trophy = 50,
            PositionIndex = 1,
            achivementMedals = new List<string>()
        };

        var backId = 1;
        var mapId = 7;

        SharedInfo.battleData.players = players;
        var playersCount = players.Length;
        SharedInfo.battleData.playersCount = playersCount;
        SharedInfo.battleData.BackgroundId = backId;
        SharedInfo.battleData.MapId = mapId;
        SharedInfo.battleData.team = 1;

        StartCoroutine(LoadAsync(backId));
    }

    /// <summary>
    /// The server found a battle. Stores the AI ammo, sends the start analytics once, records
    /// players, background, map and the player's team, then loads the background scene.
    /// </summary>
    private void joinBattleComplete(string gmaeID, C_PlayerState[] players, int backgroundId, int mapId, List<C_PlayerAmmo> aiAmmo)
    {
        // The search has found its battle: no more join requests while the scene loads.
        CancelInvoke("FindEnemy");

        if (aiAmmo != null)
        {
            SharedInfo.battleData.AIAmmoList = aiAmmo;
        }
        else
        {
            // Without AI ammo, the list left over from any earlier battle is emptied.
            SharedInfo.battleData.AIAmmoList.Clear();
        }

        // hasAI is true if any player is an AI. The second event names the arena by backgroundId,
        // e.g. StartBattle:Arena3:AI.
        if (!isAnalyticsSended)
        {
            isAnalyticsSended = true;
            bool hasAI = false;
            foreach (C_PlayerState item in players)
            {
                if (item.IsAI)
                {
                    hasAI = true;
                }
            }
            if (hasAI)
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StartBattle:AI");
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StartBattle:Arena" + backgroundId + ":AI");
            }
            else
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StartBattle:RealPlayer");
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StartBattle:Arena" + backgroundId + ":RealPlayer");
            }
        }

        SharedInfo.battleData.players = players;
        var playersCount = players.Length;
        SharedInfo.battleData.playersCount = playersCount;
        SharedInfo.battleData.BackgroundId = backgroundId; 
        SharedInfo.battleData.MapId = mapId;

        foreach (C_PlayerState item in players)
        {
            // Ids are compared ignoring case and surrounding spaces; the matching player's team
            // becomes this client's team.
            if (item.Id.ToLower().Trim() == SharedInfo.playerInfo.PlayerID.ToLower().Trim())
            {
                SharedInfo.battleData.team = item.Team;
            }
        }
        StartCoroutine(LoadAsync(backgroundId));
    }

    /// <summary>
    /// Resets the screen in the same way as leftSearchComplete with status 1.
    /// </summary>
    void joinBattleError()
    {
        callCount = 0;
        CancelInvoke("FindEnemy");
        btnStartBattle.gameObject.active = false;
        ResourceBarController.instance.Show();
        doorCanvas.Open();
        StartCoroutine(EnableStartBattleButton());
    }

    /// <summary>
    /// Lowers the background loading priority and waits 0.1 s. It then loads scene
    /// "battleSceneBack" plus lvlId, e.g. battleSceneBack3, and checks every 0.1 s until the load
    /// is done.
    /// </summary>
    IEnumerator LoadAsync(int lvlId)
    {
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        yield return new WaitForSeconds(0.1f);
        ao = SceneManager.LoadSceneAsync("battleSceneBack" + lvlId.ToString());
        while (!ao.isDone)
        {
            yield return new WaitForSeconds(0.1f);
        }
    }
}
