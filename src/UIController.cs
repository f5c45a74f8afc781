/*
 * Runs the main menu scene of a tank game. Start wires the buttons and the five building click
 * handlers, then registers callbacks on the SignalR connection controller found in the scene. From
 * then on, server replies drive the menu: player details overwrite shared state in SharedInfo
 * (building levels, resources, tutorial step and resource bars), and deferred building upgrades
 * are kept in a list that a once-per-second timer checks to show completion badges. Building
 * clicks confirm a finished upgrade, collect a collector's stock or open an upgrade dialog whose
 * callbacks charge resources and queue the next upgrade. Resource totals change through a delayed
 * coroutine, so the bars move after the fly animations. Local notifications, two ad SDKs, a trophy
 * count-up and an update-notes dialog hang off the same flow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TapsellSDK;
using GameAnalyticsSDK;
using System.Globalization;

/// <summary>
/// Menu controller for one scene. Awake publishes it through the static instance, and most public
/// fields are scene references that must be set in the inspector. Nearly every handler reads and
/// writes the static SharedInfo state, TutorialManager.StepNumber and
/// TutorialManager.SubStepNumber, so the order of calls between handlers matters.
/// </summary>
public class UIController : MonoBehaviour
{
    /// <summary>
    /// The player's owned tanks. RequestPlayerTankComplete rebuilds this list, tankDisplayer_Click
    /// looks the displayed tank up in it, and a successful upgrade raises the matching entry's
    /// level.
    /// </summary>
    private List<MyTank> MyTanks = new List<MyTank>();
    /// <summary>
    /// Largest health, damage and fuel over all cached tanks, used as the stat bar maxima in the
    /// upgrade dialog. They start at 10 and only ever grow, so a value of 10 is the floor even when
    /// every tank is weaker.
    /// </summary>
    private float MaxTanksHealth = 10;
    private float MaxTanksDamage = 10;
    private float MaxTanksFuel = 10;
    public CardDisplayer cardDisplayer;
    /// <summary>
    /// Building upgrades that are waiting for their finish time, keyed by Name ("AmmoShop",
    /// "TankShop", "MetalColector", "OilColector", "StorageLevel"). A server reply replaces the
    /// whole list, an upgrade dialog appends to it, and a confirmed completion removes the entry.
    /// The switch in CheckProgressingUpdates and every Find call match these exact spellings.
    /// </summary>
    List<C_DeferredUpdate> inProgressUpdates = new List<C_DeferredUpdate>();
    public Button btnLeaderboard;
    public CoinMotion trophyCoinMotion;
    public ShopChestDisplayer chestDisplayer;
    /// <summary>
    /// Per-building indicator objects. getDeferredUBuildingComplete shows one when its building has
    /// no pending upgrade and a nonzero level, and hides it while an upgrade runs.
    /// getPlayerDetailsComplete hides it when the building level is 0.
    /// </summary>
    public GameObject UpdateRes_TankShop;
    public GameObject UpdateRes_MetalCollector;
    public GameObject UpdateRes_Storage;
    public GameObject UpdateRes_OilCollector;
    public GameObject UpdateRes_AmmoShop;
    public CoinMotion tankXPCoinMotion;
    public GameObject ribbonGameObject;
    public TutorialGiftController gemGift;
    public TutorialGiftController metalGift;

    /// <summary>
    /// Removes every object tagged "BattleBackground" that is still alive when the menu starts.
    /// </summary>
    void DestroyBattleBackGrounds()
    {
        GameObject[] backgrounds = GameObject.FindGameObjectsWithTag("BattleBackground");
        foreach (var item in backgrounds)
        {
            GameObject.Destroy(item);
        }
    }

    void Awake()
    {
        // Set in Awake so that other scripts can reach this controller from their own Start.
        instance = this;

        // Both gift popups stay hidden until GetTutorialGift shows one with an amount.
        gemGift.gameObject.active = false;
        metalGift.gameObject.active = false;
        // Next(1045, 1047) excludes the upper bound, so each draw is either 1045 or 1046. Each
        // reminder below draws its own message id from those two.
        System.Random rnd = new System.Random();
        int msgId = rnd.Next(1045, 1047);
        msgId = rnd.Next(1045, 1047);

        // Schedules reminder notifications with ids 8 and 10 to 15. The second argument is a delay
        // in seconds: 6 * 3600 = 21600 is six hours, and the later ones fall at 1, 2, 4, 6, 10 and
        // 30 days. For example, 30 * 24 * 3600 = 2592000.
        NotificationManager.instance.SetNotification(8, 6 * 3600, "", MessaageManager.GetMessage(msgId), Color.red, true, true);
        msgId = rnd.Next(1045, 1047);
        msgId = rnd.Next(1045, 1047);

        NotificationManager.instance.SetNotification(10, 24 * 3600, "", MessaageManager.GetMessage(msgId), Color.red, true, true);
        msgId = rnd.Next(1045, 1047);
        NotificationManager.instance.SetNotification(11, 2 * 24 * 3600, "", MessaageManager.GetMessage(msgId), Color.red, true, true);
        msgId = rnd.Next(1045, 1047);
        NotificationManager.instance.SetNotification(12, 4 * 24 * 3600, "", MessaageManager.GetMessage(msgId), Color.red, true, true);
        msgId = rnd.Next(1045, 1047);
        NotificationManager.instance.SetNotification(13, 6 * 24 * 3600, "", MessaageManager.GetMessage(msgId), Color.red, true, true);
        msgId = rnd.Next(1045, 1047);
        NotificationManager.instance.SetNotification(14, 10 * 24 * 3600, "", MessaageManager.GetMessage(msgId), Color.red, true, true);
        msgId = rnd.Next(1045, 1047);
        NotificationManager.instance.SetNotification(15, 30 * 24 * 3600, "", MessaageManager.GetMessage(msgId), Color.red, true, true);

        // Starts an ad request as early as possible, so an ad may already be cached when it is
        // wanted.
        RequestTapsellAd();
    }
    /// <summary>
    /// Loads five on/off settings into SharedInfo.settings. A missing key is first written as 1, so
    /// a first launch has everything on. Only a stored value of exactly 1 reads as on. Music, sound
    /// effects and dialog audio are then applied to AudioSettings as mute flags.
    /// </summary>
    void LoadDataFromPlayerPrefs()
    {
        // The PlayerPrefs key is the string form of the PlayerPrefKeys member.
        // SettingsButton_Click writes the same keys back.
        if (!PlayerPrefs.HasKey("" + PlayerPrefKeys.PlayMusic))
        {
            PlayerPrefs.SetInt("" + PlayerPrefKeys.PlayMusic, 1);
        }
        SharedInfo.settings.PlayMusic = PlayerPrefs.GetInt("" + PlayerPrefKeys.PlayMusic) == 1;

        if (!PlayerPrefs.HasKey("" + PlayerPrefKeys.PlaySFX))
        {
            PlayerPrefs.SetInt("" + PlayerPrefKeys.PlaySFX, 1);
        }
        SharedInfo.settings.PlaySFX = PlayerPrefs.GetInt("" + PlayerPrefKeys.PlaySFX) == 1;

        if (!PlayerPrefs.HasKey("" + PlayerPrefKeys.PlayDialog))
        {
            PlayerPrefs.SetInt("" + PlayerPrefKeys.PlayDialog, 1);
        }
        SharedInfo.settings.PlayDialogs = PlayerPrefs.GetInt("" + PlayerPrefKeys.PlayDialog) == 1;
        if (!PlayerPrefs.HasKey("" + PlayerPrefKeys.ActiveNotifications))
        {
            PlayerPrefs.SetInt("" + PlayerPrefKeys.ActiveNotifications, 1);
        }
        SharedInfo.settings.ActiveNotifications = PlayerPrefs.GetInt("" + PlayerPrefKeys.ActiveNotifications) == 1;

        if (!PlayerPrefs.HasKey("" + PlayerPrefKeys.ActiveVibration))
        {
            PlayerPrefs.SetInt("" + PlayerPrefKeys.ActiveVibration, 1);
        }
        SharedInfo.settings.ActiveVibration = PlayerPrefs.GetInt("" + PlayerPrefKeys.ActiveVibration) == 1;

        //اعمال کردن 
        AudioSettings.instance.SetMusicMute(!SharedInfo.settings.PlayMusic);
        // Mute is the inverse of each play flag: PlaySFX false mutes the sound effects.
        AudioSettings.instance.SetSFXMute(!SharedInfo.settings.PlaySFX);
        AudioSettings.instance.SetDialogMute(!SharedInfo.settings.PlayDialogs);
    }

    /// <summary>
    /// Time of the last RequestTapsellAd call.
    /// </summary>
    private DateTime adTime;
    /// <summary>
    /// Asks Tapsell for an ad only when none is cached in SharedInfo.tapsellAd.ad. The first
    /// callback stores the ad and clears the error. The second sets NotAvailable. The remaining
    /// three clear the ad and set Error. An exception thrown by the request call itself is only
    /// logged, so the cached state stays as it was.
    /// </summary>
    public void RequestTapsellAd()
    {
        adTime = DateTime.Now;
        if (SharedInfo.tapsellAd.ad == null)
        {
            bool cache = true;
            try
            {
                TapsellSDK.Tapsell.requestAd(GameSettings.TAPSELL_ZONE_Default, cache, result =>
                    {
                        SharedInfo.tapsellAd.ad = result;
                        SharedInfo.tapsellAd.AdError = TapsellAdvertisement.AdErrorType.None;
                    }, er =>
                    {
                        SharedInfo.tapsellAd.ad = null;
                        SharedInfo.tapsellAd.AdError = TapsellAdvertisement.AdErrorType.NotAvailable;
                    }, error =>
                    {

                        SharedInfo.tapsellAd.ad = null;
                        SharedInfo.tapsellAd.AdError = TapsellAdvertisement.AdErrorType.Error;

                    }, er =>
                    {
                        SharedInfo.tapsellAd.ad = null;
                        SharedInfo.tapsellAd.AdError = TapsellAdvertisement.AdErrorType.Error;
                    },
                    result =>
                    {
                        SharedInfo.tapsellAd.ad = null;
                        SharedInfo.tapsellAd.AdError = TapsellAdvertisement.AdErrorType.Error;
                    });
            }
            catch (Exception exp)
            {
                Debug.Log("Tapsell error");
            }
        }
    }

    /// <summary>
    /// Clears the cached ad. Because RequestTapsellAd requests only when ad is null, the next call
    /// fetches a fresh one.
    /// </summary>
    private void onExpire(TapsellAd obj)
    {
        SharedInfo.tapsellAd.ad = null;
        SharedInfo.tapsellAd.AdError = TapsellAdvertisement.AdErrorType.None;
    }

    /// <summary>
    /// Handed to the socket as its DoLogin callback. It leaves the menu for the "SignUp" scene.
    /// </summary>
    void DoLogin()
    {
        Application.LoadLevel("SignUp");
    }

    /// <summary>
    /// Scene setup. It initializes the resource bar, applies tutorial fixups and the saved
    /// settings, wires the UI, connects the socket callbacks and starts the polling timers.
    /// InitialMenuData then fills the menu from the PlayerPrefs values saved at the previous server
    /// reply, so the menu shows last-known data until fresh details arrive.
    /// </summary>
    void Start()
    {


        ResourceBarController.instance.Initialize(SharedInfo.resources.XP.Get());
        ResourceBarController.instance.Show();
        // The leaderboard button opens the arena dialog and sets ShowLeaderboardOnStart on it. The
        // flag is set after Show returns.
        btnLeaderboard.onClick.AddListener(() =>
        {
            Dialog d = DialogManager.instance.Show("DialogArena", "", "");
            (d as DialogArena).ShowLeaderboardOnStart = true;
        });

        DestroyBattleBackGrounds();
        // An ad state left at IsLoading when entering this scene is reset to None.
        if (SharedInfo.tapsellAd != null && SharedInfo.tapsellAd.AdError == TapsellAdvertisement.AdErrorType.IsLoading)
        {
            SharedInfo.tapsellAd.AdError = TapsellAdvertisement.AdErrorType.None;
        }


        // Routes tutorial overlay clicks to TutorialManager_Click, which ends the tutorial at step
        // 95.
        TutorialManager.instance.Click = TutorialManager_Click;
        LoadDataFromPlayerPrefs();
        LocalNotification.ClearNotifications();
        if (CheckNetwordState.instance != null)
        {
            CheckNetwordState.instance.isInSignInScene = false;
        }
        // Tutorial fixups when the menu starts. Step 50 with sub step 5 or more moves on to 60.
        // Step 80 below sub step 5 is restarted at 80, and step 80 at sub step 5 or more moves on
        // to 90. Any remaining step 50 gets its sub step reset to 0.
        if (TutorialManager.StepNumber == 50 && TutorialManager.SubStepNumber >= 5)
        {
            TutorialManager.instance.SetStep(60);
        }
        if (TutorialManager.StepNumber == 80 && TutorialManager.SubStepNumber < 5)
        {
            TutorialManager.instance.SetStep(80);
        }

        if (TutorialManager.StepNumber == 80 && TutorialManager.SubStepNumber >= 5)
        {
            TutorialManager.instance.SetStep(90);
        }
        if (TutorialManager.StepNumber == 50)
        {
            TutorialManager.SubStepNumber = 0;
        }
        LocalNotification.ClearNotifications();
        // "lastarena" is written by getPlayerDetailsComplete. GetInt returns 0 when the key is
        // missing, and 0 is treated as arena 1, which is sprite index 0.
        lastArena = PlayerPrefs.GetInt("lastarena");

        if (lastArena == 0)
        {
            lastArena = 1;
        }
        // Errors while picking the arena sprite, such as an index past the end of ArenaSprites,
        // are swallowed and the button keeps its current sprite.
        try
        {
            btnArena.image.sprite = ArenaSprites[lastArena - 1];
        }
        catch
        {

        }

        // The Animator component is destroyed 1.1 seconds after Start, leaving whatever it
        // animates in its state at that moment.
        Destroy(GetComponent<Animator>(), 1.1f);

        // The tank shown on the menu comes from the profile's selected tank.
        // getPlayerDetailsComplete overwrites it later with the server's values.
        TankDisplayer.PlayTankAudio = true;
        TankDisplayer.TankId = SharedInfo.profileData.SelectedTankId;
        TankDisplayer.level = SharedInfo.profileData.SelectedTankLevel;

        // Cancels a Disable scheduled by BattleButton_Click and re-enables Escape handling in
        // Update.
        CancelInvoke("Disable");
        inputEnabled = true;
        BattleButton.onClick.AddListener(BattleButton_Click);
        SettingsButton.onClick.AddListener(SettingsButton_Click);
        ShopButton.onClick.AddListener(ShopButton_Click);
        btnQuests.onClick.AddListener(btnQuests_Click);
        btnAbout.onClick.AddListener(btnAbout_Click);
        btnClan.onClick.AddListener(btnClan_Click);

        btnContactUs.onClick.AddListener(btnContactUs_Click);
        // Keeps a single music source by name. An existing "Music1" object is reused; otherwise
        // the prefab is instantiated and renamed "Music1" so that later scenes find it.
        GameObject musicGameObject = GameObject.Find("Music1");
        if (musicGameObject == null)
        {
            var gameObj = Instantiate<AudioSource>(Music1Prefab);
            gameObj.name = "Music1";
            Music = gameObj;
        }
        else
        {
            Music = musicGameObject.GetComponent<AudioSource>();
        }
        // If no "SignalRConnection" object exists, Find returns null and the resulting exception
        // is caught and logged. In that case no socket callbacks are wired and none of the polling
        // below starts.
        try
        {
            socket = GameObject.Find("SignalRConnection").GetComponent<SignalRConnectionController>();
            socket.openMainQuestComplete = openMainQuestComplete;
            socket.getPlayerDetailsComplete = getPlayerDetailsComplete;
            socket.DoLogin = DoLogin;
            socket.requestOilColectComplete = requestOilColectComplete;
            socket.requestMetalColectComplete = requestMetalColectComplete;
            socket.getPlayerQuestComplete = getPlayerQuestComplete;
            // Starts after 0.01 seconds and repeats every 120 seconds. Each tick starts a
            // 1.5-second poll of player details, which getPlayerDetailsComplete cancels.
            InvokeRepeating("CallDataFromServer", 0.01f, 120);
            socket.GetDeferredUBuilding();
            socket.getDeferredUBuildingComplete = getDeferredUBuildingComplete;
            socket.QuestAchive = QuestAchive;
            socket.openQuestComplete = openQuestComplete;
            socket.getShopComplete = getShopComplete;
            // The shop is fetched again when none is cached or its refresh time has passed.
            // GetShop repeats every second until getShopComplete cancels it. Otherwise the cached
            // shop is replayed through getShopComplete, which reschedules its notification.
            if (SharedInfo.cache.ShopDetails == null || SharedInfo.cache.ShopDetails.RemainingTime_DOT <= DateTime.Now)
            {
                InvokeRepeating("GetShop", 0f, 1);
            }
            else
            {
                getShopComplete(SharedInfo.cache.ShopDetails);
            }
            socket.RequestPlayerTank();
            socket.RequestPlayerTankComplete = RequestPlayerTankComplete;
        }
        catch (Exception exp)
        {
            Debug.Log(exp.Message);
        }

        // Reads the values that getPlayerDetailsComplete saved last time into the buildings and
        // resource bars.
        InitialMenuData();


        // Building taps go to the handlers below. Each one checks CheckButtonAccess before doing
        // anything.
        TankShop.OnClick = tankShop_OnClick;
        MetalCollector.OnClick = MetalCollector_OnCLick;
        Storage.OnClick = Storage_OnClick;
        OilCollector.OnClick = OilCollector_OnClick;
        AmmoShop.OnClick = AmmoShop_OnClick;

        btnProfile.onClick.AddListener(btnProfile_Click);
        btnArena.onClick.AddListener(btnArena_Click);
        btnTrain.onClick.AddListener(btnTrain_Click);

        TankDisplayer.OnClick = tankDisplayer_Click;
        // Checks the pending upgrades once per second, starting after one second.
        InvokeRepeating("CheckProgressingUpdates", 1, 1);
    }

    /// <summary>
    /// Sets gem, oil and metal to the server's totals directly, without the delayed animation.
    /// </summary>
    void openMainQuestComplete(int gem, int oil, int metal, int status)
    {
        SharedInfo.resources.Gem = gem;
        SharedInfo.resources.Metal = metal;
        SharedInfo.resources.Oil = oil;
    }
    void btnContactUs_Click()
    {
        DialogManager.instance.Show("DialogContactUs", "", "");
    }
    /// <summary>
    /// Only step 95 reacts to a tutorial click. Its sub step is reset and the tutorial is disabled
    /// one second later.
    /// </summary>
    void TutorialManager_Click()
    {
        if (TutorialManager.StepNumber == 95)
        {
            TutorialManager.SubStepNumber = 0;
            StartCoroutine(DisableTutorial());
        }
    }

    IEnumerator DisableTutorial()
    {
        yield return new WaitForSeconds(1);
        TutorialManager.instance.Disable();
        yield return null;
    }

    /// <summary>
    /// First raises MaxTanksDamage, MaxTanksHealth and MaxTanksFuel from every cached tank. For
    /// example, cached damages of 8 and 14 give a maximum of 14, and all damages below 10 leave it
    /// at 10. Then MyTanks is rebuilt from the server's tanks, skipping entries with TankId 0.
    /// </summary>
    void RequestPlayerTankComplete(C_PlayerTank[] data)
    {
        MyTanks.Clear();

        foreach (var x in SharedInfo.cache.AllTanks)
        {
            if (x.Damage > MaxTanksDamage)
            {
                MaxTanksDamage = x.Damage;
            }
            if (x.MaxHealth > MaxTanksHealth)
            {
                MaxTanksHealth = x.MaxHealth;
            }
            if (x.Fuel > MaxTanksFuel)
            {
                MaxTanksFuel = x.Fuel;
            }
        }
        foreach (var x in data)
        {
            if (x.TankId != 0)
            {
                MyTank t = new MyTank()
                {
                    TankId = x.TankId,
                    Level = x.Level,
                };
                MyTanks.Add(t);

            }
        }

    }
    /// <summary>
    /// Opens the tank upgrade dialog for the displayed tank. It does nothing while the tutorial is
    /// at step 90 or below, or before any owned tank has been received.
    /// </summary>
    void tankDisplayer_Click()
    {
        if (TutorialManager.StepNumber <= 90)
        {
            return;
        }

        if (MyTanks.Count <= 0)
        {
            return;
        }
        else
        {
            // isFullAdvTank is never set to true here, so d.Buy is false and only a missing next
            // level marks the dialog as max level.
            bool isFullAdvTank = false;

            C_TankInfo nextLevelInfo = null;
            MyTank thisLevel = null;
            thisLevel = MyTanks.Find(x => x.TankId == TankDisplayer.TankId);

            // First throws when no row has the next level. The exception is swallowed, leaving
            // nextLevelInfo null, which later means max level and zero next-level bar values.
            try
            {
                nextLevelInfo = SharedInfo.cache.AllTanks.First(x => x.Id == TankDisplayer.TankId && x.Level == thisLevel.Level + 1);
            }
            catch
            {

            }
            // The first callback runs when the upgrade is confirmed and the second when it is
            // cancelled. Its parameter is the dialog itself, cast back to read the tank and its
            // costs.
            DialogUpgradeTank d = DialogManager.instance.Show("DialogTankUpgrade", "", "",
                (res) =>
                {
                    // Gems pay when the level has no metal cost or the player lacks the metal. For
                    // example, MetalReq 500 with 300 metal gives viaGem true, and MetalReq 200
                    // with 300 metal pays in metal.
                    bool viaGem = false;
                    DialogUpgradeTank dialog = (DialogUpgradeTank)res;
                    if (dialog.MetalReq <= 0)
                    {
                        viaGem = true;
                    }
                    else if (dialog.MetalReq > SharedInfo.resources.Metal)
                    {
                        viaGem = true;
                    }

                    // RequestUpdateTank returns whether the server accepted the upgrade. On
                    // success the tank hint is hidden and the paying resource animates to its
                    // reduced total after one second.
                    if (socket.RequestUpdateTank(dialog.TankId, dialog.TankLevel + 1, viaGem))
                    {
                        tankNotification.active = false;
                        if (viaGem)
                        {
                            StartCoroutine(CollectResources(ResourceType.Gem, SharedInfo.resources.Gem.Get() - dialog.GemReq, 1));
                        }
                        else
                        {
                            StartCoroutine(CollectResources(ResourceType.Metal, SharedInfo.resources.Metal - dialog.MetalReq, 1));
                        }

                        // The number of XP icons that fly is EarnXP / 5, capped at 20. For
                        // example, EarnXP 40 gives 8 icons and EarnXP 150 gives 30, capped to 20.
                        // The XP total then rises by the full EarnXP.
                        int xpPower = nextLevelInfo.EarnXP / 5;
                        if (xpPower > 20)
                        {
                            xpPower = 20;
                        }
                        ResourceFlyer.instance.Collect(tankXPCoinMotion.transform, CollectorPositions.XPRectTransform, ResourceType.Experience, xpPower, 0.1f, 0, "fuix_(23)");
                        StartCoroutine(CollectResources(ResourceType.Experience, SharedInfo.resources.XP.Get() + nextLevelInfo.EarnXP, 1));

                        // Updates the local copy of the tank's level and the displayer, so the
                        // next click reads the next row of AllTanks.
                        foreach (var k in MyTanks)
                        {
                            if (k.TankId == dialog.TankId)
                            {
                                k.Level = k.Level + 1;
                                TankDisplayer.level = k.Level;
                            }
                        }
                    }
                    else
                    {
                        MessaageManager.instance.Show(1);
                    }
                },
                (res) =>
                {
                    // Cancelling at tutorial step 40, sub step 5, steps the sub step back by one.
                    if (TutorialManager.StepNumber == 40 && TutorialManager.SubStepNumber == 5)
                    {
                        TutorialManager.SubStepNumber--;
                    }
                }) as DialogUpgradeTank;

            d.TankId = thisLevel.TankId;
            d.TankLevel = thisLevel.Level;
            d.Buy = isFullAdvTank;
            if (!isFullAdvTank)
            {
                if (nextLevelInfo == null)
                {
                    d.isMaxLevel = true;
                }
            }
            d.dialogManager = DialogManager.instance;
            // Bar maxima are the scanned stat maxima. Move power uses a fixed maximum of 90,
            // compared against the tank's Degree value.
            d.BarAttack.Max = MaxTanksDamage;
            d.BarFuel.Max = MaxTanksFuel;
            d.BarHealth.Max = MaxTanksHealth;
            d.BarMovePower.Max = 90;

            // Current-level stats come from the AllTanks row that matches both id and level. First
            // throws if that row is missing.
            C_TankInfo thisLevelInfo = SharedInfo.cache.AllTanks.First(x => x.Id == thisLevel.TankId && x.Level == thisLevel.Level);
            d.BarAttack.Value = thisLevelInfo.Damage;
            d.BarFuel.Value = thisLevelInfo.Fuel;
            d.BarHealth.Value = thisLevelInfo.MaxHealth;
            d.BarMovePower.Value = thisLevelInfo.Degree.Value;


            if (nextLevelInfo != null)
            {
                d.BarAttack.NextLevelValue = nextLevelInfo.Damage;
                d.BarFuel.NextLevelValue = nextLevelInfo.Fuel;
                d.BarHealth.NextLevelValue = nextLevelInfo.MaxHealth;
                d.BarMovePower.NextLevelValue = nextLevelInfo.Degree.Value;
            }
            else
            {
                d.BarAttack.NextLevelValue = 0;
                d.BarFuel.NextLevelValue = 0;
                d.BarHealth.NextLevelValue = 0;
                d.BarMovePower.NextLevelValue = 0;
            }

            // Costs are set only when a next level exists; at max level the dialog keeps its
            // defaults.
            if (nextLevelInfo != null)
            {
                d.MetalReq = nextLevelInfo.MetalRequire;
                d.GemReq = nextLevelInfo.GemRequire;
            }
        }
    }

    /// <summary>
    /// Sets each resource to the given value after one second. CollectResources assigns totals, so
    /// the callers pass new totals, not amounts to add.
    /// </summary>
    void openQuestComplete(int gem, int oil, int metal)
    {
        StartCoroutine(CollectResources(ResourceType.Gem, gem, 1));
        StartCoroutine(CollectResources(ResourceType.Oil, oil, 1));
        StartCoroutine(CollectResources(ResourceType.Metal, metal, 1));

    }
    /// <summary>
    /// Skips the request while the tutorial is at step 90 or below. The repeating invoke keeps
    /// calling until a reply arrives.
    /// </summary>
    void GetShop()
    {
        if (TutorialManager.StepNumber <= 90)
        {
            return;
        }
        socket.GetShop();
    }

    /// <summary>
    /// Schedules notification 6 for when the shop refreshes, using the seconds from now until
    /// RemainingTime_DOT, caches the shop and stops the GetShop polling.
    /// </summary>
    void getShopComplete(C_ShopDetail data)
    {
        NotificationManager.instance.SetNotification(6, (int)(data.RemainingTime_DOT - DateTime.Now).TotalSeconds, MessaageManager.GetMessage(505), MessaageManager.GetMessage(1044), Color.red, true, true);
        SharedInfo.cache.ShopDetails = data;
        CancelInvoke("GetShop");
    }

    /// <summary>
    /// Records an analytics event, plays the cancel sound and shows message 68. No scene or dialog
    /// is opened.
    /// </summary>
    void btnTrain_Click()
    {
        GameAnalytics.NewDesignEvent("MenuScene:Click:Campain");
        if (SFXManager.instance != null)
        {
            SFXManager.instance.Play("cancel", SFXType.UI);
        }
        MessaageManager.instance.Show(68);
    }
    void btnClan_Click()
    {
        GameAnalytics.NewDesignEvent("MenuScene:Click:Clan");

        if (SFXManager.instance != null)
        {
            SFXManager.instance.Play("cancel", SFXType.UI);
        }


        MessaageManager.instance.Show(68);
    }
    /// <summary>
    /// Shared access-check pattern: if CheckButtonAccess denies the button, play the cancel sound
    /// when the SFX manager exists, show message 34 and stop. Past the check, SFXManager.instance
    /// is used without a null check.
    /// </summary>
    void btnAbout_Click()
    {

        if (!CheckButtonAccess.Instance.Check(AccessName.other))
        {
            if (SFXManager.instance != null)
            {
                SFXManager.instance.Play("cancel", SFXType.UI);
            }

            MessaageManager.instance.Show(34);
            return;
        }

        SFXManager.instance.Play("pause", SFXType.UI);
        // The about dialog receives the socket and this controller, so it can send requests and
        // call back.
        DialogAbout d = DialogManager.instance.Show("DialogAbout", "", "") as DialogAbout;
        d.socket = socket;
        d.uiContriller = this;
    }

    /// <summary>
    /// Runs when the server reports a quest achievement. It re-registers the quest callback and
    /// fetches the quest list again, which refreshes the badge through the Quests setter.
    /// </summary>
    void QuestAchive()
    {
        socket.getPlayerQuestComplete = new Action<C_Quest[]>(getPlayerQuestComplete);
        socket.GetPlayerQuest();
    }

    /// <summary>
    /// Once per second, collects the names of pending upgrades whose finish time has passed and
    /// shows the "update complete" badge on those buildings. The names are gathered first and acted
    /// on in a second loop. A finished entry stays in inProgressUpdates until its building is
    /// tapped, so the badge is shown again on every tick.
    /// </summary>
    void CheckProgressingUpdates()
    {
        List<string> completedList = new List<string>();
        // Any pending upgrade hides the ammo shop hint.
        if (inProgressUpdates != null && inProgressUpdates.Count > 0)
        {
            ammoShopNotification.active = false;
        }
        foreach (var item in inProgressUpdates)
        {
            if (item.ExecuteUpdateDate < DateTime.Now)
            {
                completedList.Add(item.Name);
            }
        }

        foreach (var name in completedList)
        {
            switch (name)
            {
                case "AmmoShop":
                    AmmoShop.HideTimer();
                    AmmoShop.ShowUpdateComplete();
                    // When the tutorial is waiting on this building (step 60 at sub step 4 or
                    // below), its sub step jumps to 5, which the AmmoShop_OnClick completion
                    // branch checks for. The other buildings do the same with their own step
                    // numbers; the metal collector moves to sub step 4.
                    if (TutorialManager.StepNumber == 60 && TutorialManager.SubStepNumber <= 4)
                    {
                        TutorialManager.SubStepNumber = 5;
                    }
                    break;
                case "TankShop":
                    TankShop.HideTimer();
                    TankShop.ShowUpdateComplete();
                    if (TutorialManager.StepNumber == 30 && TutorialManager.SubStepNumber <= 4)
                    {
                        TutorialManager.SubStepNumber = 5;
                    }
                    break;
                case "MetalColector":
                    MetalCollector.HideTimer();
                    MetalCollector.ShowUpdateComplete();
                    if (TutorialManager.StepNumber == 90 && TutorialManager.SubStepNumber <= 3)
                    {
                        TutorialManager.SubStepNumber = 4;
                    }

                    break;
                case "OilColector":
                    if (TutorialManager.StepNumber == 70 && TutorialManager.SubStepNumber <= 4)
                    {
                        TutorialManager.SubStepNumber = 5;
                    }
                    OilCollector.HideTimer();
                    OilCollector.ShowUpdateComplete();

                    break;
                case "StorageLevel":
                    Storage.HideTimer();
                    Storage.ShowUpdateComplete();
                    if (TutorialManager.StepNumber == 20 && TutorialManager.SubStepNumber <= 4)
                    {
                        TutorialManager.SubStepNumber = 5;
                    }
                    break;
                default:
                    break;
            }
        }
    }


    /// <summary>
    /// Inbox messages from the last player details reply. ShowMessagesNotification reads this list.
    /// </summary>
    public static List<C_Inbox> Inbox { get; set; }
    /// <summary>
    /// Syncs all five buildings with the pending-upgrade list, which also becomes
    /// inProgressUpdates. A building with no entry is marked updated, hides its timer and shows its
    /// indicator if built. A building with an entry hides its indicator, shows a countdown with the
    /// target level's gems-per-hour cost, and schedules notification 3 for the finish time. For
    /// example, a finish 90 minutes away gives 5400 seconds. All five buildings share id 3.
    /// </summary>
    void getDeferredUBuildingComplete(List<C_DeferredUpdate> updates)
    {
        inProgressUpdates = updates;
        var upd = updates.Find(x => x.Name == "AmmoShop");
        if (upd == null)
        {
            if (SharedInfo.menuData.AmmoShop.Level != 0)
            {
                UpdateRes_AmmoShop.active = true;
            }
            SharedInfo.menuData.AmmoShop.BuildingUpdated = true;
            AmmoShop.HideTimer();
        }
        else
        {
            UpdateRes_AmmoShop.active = false;
            SharedInfo.menuData.AmmoShop.BuildingUpdated = false;
            // The level row is the one for the upgrade's target level, UpLevel. Its TRGemRequire
            // is the gems-per-hour cost shown on the timer.
            C_Level res = SharedInfo.cache.biuldingLevels.AmmoShop.Find(x => x.LLevel == upd.UpLevel);
            AmmoShop.ShowTimer(upd.ExecuteUpdateDate, res.TRGemRequire);
            int remaniningSec = (int)(upd.ExecuteUpdateDate - DateTime.Now).TotalSeconds;
            NotificationManager.instance.SetNotification(3, remaniningSec, MessaageManager.GetMessage(504), MessaageManager.GetMessage(1041).Replace("{0}", MessaageManager.GetMessage(504)), Color.red, true, true);
        }

        upd = updates.Find(x => x.Name == "TankShop");
        if (upd == null)
        {
            if (SharedInfo.menuData.TankShop.Level != 0)
            {
                UpdateRes_TankShop.active = true;
            }
            SharedInfo.menuData.TankShop.BuildingUpdated = true;
            TankShop.HideTimer();
        }
        else
        {
            UpdateRes_TankShop.active = false;
            SharedInfo.menuData.TankShop.BuildingUpdated = false;
            C_Level res = SharedInfo.cache.biuldingLevels.TankShop.Find(x => x.LLevel == upd.UpLevel);
            TankShop.ShowTimer(upd.ExecuteUpdateDate, res.TRGemRequire);
            int remaniningSec = (int)(upd.ExecuteUpdateDate - DateTime.Now).TotalSeconds;
            NotificationManager.instance.SetNotification(3, remaniningSec, MessaageManager.GetMessage(503), MessaageManager.GetMessage(1041).Replace("{0}", MessaageManager.GetMessage(503)), Color.red, true, true);
        }

        upd = updates.Find(x => x.Name == "MetalColector");
        if (upd == null)
        {
            if (SharedInfo.menuData.MetalCollector.Level != 0)
            {
                UpdateRes_MetalCollector.active = true;
            }
            SharedInfo.menuData.MetalCollector.BuildingUpdated = true;
            MetalCollector.HideTimer();
        }
        else
        {
            UpdateRes_MetalCollector.active = false;
            SharedInfo.menuData.MetalCollector.BuildingUpdated = false;
            C_Level res = SharedInfo.cache.biuldingLevels.MetalColector.Find(x => x.LLevel == upd.UpLevel);
            MetalCollector.ShowTimer(upd.ExecuteUpdateDate, res.TRGemRequire);
            int remaniningSec = (int)(upd.ExecuteUpdateDate - DateTime.Now).TotalSeconds;
            NotificationManager.instance.SetNotification(3, remaniningSec, MessaageManager.GetMessage(500), MessaageManager.GetMessage(1041).Replace("{0}", MessaageManager.GetMessage(500)), Color.red, true, true);
        }


        upd = updates.Find(x => x.Name == "OilColector");
        if (upd == null)
        {
            if (SharedInfo.menuData.OilCollector.Level != 0)
            {
                UpdateRes_OilCollector.active = true;
            }
            SharedInfo.menuData.OilCollector.BuildingUpdated = true;
            OilCollector.HideTimer();
        }
        else
        {
            UpdateRes_OilCollector.active = false;
            SharedInfo.menuData.OilCollector.BuildingUpdated = false;
            C_Level res = SharedInfo.cache.biuldingLevels.OilColector.Find(x => x.LLevel == upd.UpLevel);
            OilCollector.ShowTimer(upd.ExecuteUpdateDate, res.TRGemRequire);
            int remaniningSec = (int)(upd.ExecuteUpdateDate - DateTime.Now).TotalSeconds;
            NotificationManager.instance.SetNotification(3, remaniningSec, MessaageManager.GetMessage(501), MessaageManager.GetMessage(1041).Replace("{0}", MessaageManager.GetMessage(501)), Color.red, true, true);
        }


        upd = updates.Find(x => x.Name == "StorageLevel");
        if (upd == null)
        {
            if (SharedInfo.menuData.Storage.Level != 0)
            {
                UpdateRes_Storage.active = true;
            }
            SharedInfo.menuData.Storage.BuildingUpdated = true;
            Storage.HideTimer();
        }
        else
        {
            UpdateRes_Storage.active = false;
            SharedInfo.menuData.Storage.BuildingUpdated = false;
            C_Level res = SharedInfo.cache.biuldingLevels.StorageLevel.Find(x => x.LLevel == upd.UpLevel);
            Storage.ShowTimer(upd.ExecuteUpdateDate, res.TRGemRequire);
            int remaniningSec = (int)(upd.ExecuteUpdateDate - DateTime.Now).TotalSeconds;
            NotificationManager.instance.SetNotification(3, remaniningSec, MessaageManager.GetMessage(502), MessaageManager.GetMessage(1041).Replace("{0}", MessaageManager.GetMessage(502)), Color.red, true, true);
        }
    }

    /// <summary>
    /// Setting either list recomputes the badge count. getQuestComplete writes the backing field
    /// and refreshes the badge explicitly instead.
    /// </summary>
    public List<C_AchivementRewardClaimed> Achivements
    {
        get
        {
            return _achivemetns;
        }
        set
        {
            _achivemetns = value;
            ShowAchivementNotifications();
        }
    }

    public List<C_Quest> Quests
    {
        get
        {
            return _quests;
        }
        set
        {
            _quests = value;
            ShowAchivementNotifications();
        }
    }
    /// <summary>
    /// The badge count is the number of quests, plus the unclaimed achievements, plus one when the
    /// daily gift is at step 1 to 3 and its reset time has passed. For example, 2 quests, 1
    /// unclaimed achievement and a ready daily gift give 4. A count of 0 hides the badge.
    /// </summary>
    public void ShowAchivementNotifications()
    {
        int number = 0;
        if (_quests == null || _quests.Count == 0)
        {
            number = 0;
        }
        else
        {
            number = _quests.Count;
        }

        if (_achivemetns != null && _achivemetns.Count > 0)
        {
            var l = _achivemetns.Where(
                  x =>
                       x.Claimed == false
                  );
            if (l != null)
            {
                number += l.ToList().Count;
            }
        }

        if (dailyGiftStep > 0 && dailyGiftStep < 4 && dailyGiftResetTime <= DateTime.Now)
        {
            ++number;
        }

        if (number > 0)
        {
            AchivementNotification.active = true;
            AchivementNotificationText.text = number.ToString();
        }
        else
        {
            AchivementNotification.active = false;
        }
    }
    /// <summary>
    /// When the daily gift becomes available. It is compared with DateTime.Now in
    /// ShowAchivementNotifications.
    /// </summary>
    public DateTime dailyGiftResetTime;

    /// <summary>
    /// Schedules notification 16 for the quest end time, stores the achievements and daily-gift
    /// state, and recomputes the badge.
    /// </summary>
    void getQuestComplete(C_GetQuestCompleteData qData, C_GetAchivementsData aData)
    {
        NotificationManager.instance.SetNotification(16, (int)(qData.endTime - DateTime.Now).TotalSeconds, MessaageManager.GetMessage(214), MessaageManager.GetMessage(1048), Color.red, true, true);
        _achivemetns = aData.claimedList;
        var dailyGift = qData.dailyGifts;
        dailyGiftResetTime = dailyGift.completeDateTime;
        dailyGiftStep = dailyGift.dailyGiftContentStep;
        ShowAchivementNotifications();
    }

    /// <summary>
    /// -1 until the server replies, which keeps the daily gift out of the badge count.
    /// </summary>
    public int dailyGiftStep = -1;
    /// <summary>
    /// Opens the quest dialog after the access check. The dialog gets the unclaimed achievement
    /// count and the card, chest and socket references it needs.
    /// </summary>
    void btnQuests_Click()
    {
        GameAnalytics.NewDesignEvent("MenuScene:Click:Quest");
        if (!CheckButtonAccess.Instance.Check(AccessName.other))
        {
            if (SFXManager.instance != null)
            {
                SFXManager.instance.Play("cancel", SFXType.UI);
            }

            MessaageManager.instance.Show(34);
            return;
        }
        DialogQuest d = DialogManager.instance.Show("DialogQuest", "", "", (res) => { }) as DialogQuest;
        if (_achivemetns != null && _achivemetns.Count > 0)
        {
            var l = _achivemetns.Where(
                  x =>
                       x.Claimed == false
                  );
            if (l != null)
            {
                d.completedAchivementsCount = l.ToList().Count;
            }
        }
        d.cardDisplayer = cardDisplayer;
        d.socket = socket;
        d.chestDisplayer = chestDisplayer;
    }
    /// <summary>
    /// The server sends the new metal total, which is applied after one second. The oil callback
    /// below works the same way.
    /// </summary>
    void requestMetalColectComplete(int data)
    {
        StartCoroutine(CollectResources(ResourceType.Metal, data, 1));
    }
    void requestOilColectComplete(int data)
    {
        StartCoroutine(CollectResources(ResourceType.Oil, data, 1));
    }
    void btnArena_Click()
    {
        if (!CheckButtonAccess.Instance.Check(AccessName.other))
        {
            if (SFXManager.instance != null)
            {
                SFXManager.instance.Play("cancel", SFXType.UI);
            }

            MessaageManager.instance.Show(34);
            return;
        }
        DialogManager.instance.Show("DialogArena", "", "");
    }
    void btnProfile_Click()
    {
        if (!CheckButtonAccess.Instance.Check(AccessName.other))
        {
            if (SFXManager.instance != null)
            {
                SFXManager.instance.Play("cancel", SFXType.UI);
            }

            MessaageManager.instance.Show(34);
            return;
        }
        DialogProfile d = DialogManager.instance.Show("DialogProfile", "", "") as DialogProfile;
        d.socket = socket;
    }
    /// <summary>
    /// Has two modes. If the completion badge is showing, it confirms the finished upgrade with the
    /// server and applies it locally. Otherwise it opens the tank shop dialog to start an upgrade
    /// or buy time. The oil, metal, storage and ammo handlers follow the same outline with their
    /// own names, tutorial steps and messages.
    /// </summary>
    void tankShop_OnClick()
    {

        if (!CheckButtonAccess.Instance.Check(AccessName.menuTankShop))
        {
            if (SFXManager.instance != null)
            {
                SFXManager.instance.Play("cancel", SFXType.UI);
            }

            MessaageManager.instance.Show(34);
            return;
        }

        if (TankShop.updateCompletedVisible)
        {
            // RequestUpdateComplete returns whether the server accepted. Nothing local changes
            // when it returns false.
            if (socket.RequestUpdateComplete("TankShop"))
            {
                UpdateRes_TankShop.active = true;
                // At tutorial step 30, sub step 5, completing the upgrade grants the step's gift,
                // advances the sub step and tells the server the step is done.
                if (TutorialManager.StepNumber == 30 && TutorialManager.SubStepNumber == 5)
                {
                    GetTutorialGift(30);
                    TutorialManager.SubStepNumber++;
                    socket.NextTutorialStep(30);
                }
                TankShop.HideUpdateComplete();
                // The entry is still readable after Remove, so its UpLevel becomes the building's
                // new level. The XP reward is the EarnXp of that level's row, applied after 1.5
                // seconds.
                var item = inProgressUpdates.Find(x => x.Name == "TankShop");
                inProgressUpdates.Remove(item);
                SharedInfo.menuData.TankShop.Level = item.UpLevel;
                UpdateBuildingData();
                SharedInfo.menuData.TankShop.BuildingUpdated = true;
                int exp = SharedInfo.resources.XP.Get() + SharedInfo.cache.biuldingLevels.TankShop.Find(x => x.LLevel == item.UpLevel).EarnXp;
                StartCoroutine(CollectResources(ResourceType.Experience, exp, 1.5f));
            }
        }
        else
        {
            DialogTankShop d = DialogManager.instance.Show("DialogTankShop", "", "", (res) =>
                {
                    // With BuyTime false this is a new upgrade. Up to step 90 the server is not
                    // asked: a local pending entry finishing PHUpdateTime hours from now is added,
                    // for example 0.5 hours gives 1800 seconds, and the UI is refreshed from the
                    // local list instead of the server. Costs are taken from the current level's
                    // level-up requirements, because the level itself only rises when the upgrade
                    // completes.
                    if (!((res as DialogTankShop).BuyTime))
                    {
                        bool viaGem = (res as DialogTankShop).updateViaGem;
                        if (TutorialManager.StepNumber > 90)
                        {
                            socket.RequestUpdateTankShop(viaGem, SharedInfo.menuData.TankShop.Level + 1);
                        }
                        var template = SharedInfo.cache.biuldingLevels.TankShop.Find(x => x.LLevel == SharedInfo.menuData.TankShop.Level + 1);
                        inProgressUpdates.Add(new C_DeferredUpdate() { Name = template.Name, ExecuteUpdateDate = DateTime.Now + new TimeSpan(0, 0, 0, (int)(template.PHUpdateTime * 60 * 60)), UpLevel = template.LLevel });
                        if (TutorialManager.StepNumber > 90)
                        {
                            socket.GetDeferredUBuilding();
                        }
                        else
                        {
                            getDeferredUBuildingComplete(inProgressUpdates);
                        }
                        TankShop.SetLevel(SharedInfo.menuData.TankShop.Level);
                        if (!viaGem)
                        {
                            SharedInfo.resources.Metal -= SharedInfo.menuData.TankShop.LevelupMetalRequire();
                            SharedInfo.resources.Oil -= SharedInfo.menuData.TankShop.LevelupOilRequire();
                        }
                        else
                        {
                            SharedInfo.resources.Gem -= SharedInfo.menuData.TankShop.LevelupGemRequire();
                        }
                        if (TutorialManager.StepNumber == 30)
                        {
                            TutorialManager.SubStepNumber++;
                        }
                    }
                    else
                    {
                        // Buying time asks the server. If it accepts, the dialog's gem price is
                        // deducted and the pending list is fetched again.
                        if (socket.RequestBuyUpdateTime("TankShop"))
                        {
                            SharedInfo.resources.Gem -= (res as DialogTankShop).BuyTimeGems;
                            socket.GetDeferredUBuilding();
                            UpdateBuildingData();
                        }
                    }
                }, (res) =>
                {
                    // Cancelling undoes the sub step increment made when the dialog opened at
                    // tutorial steps 30 and 40.
                    if (TutorialManager.StepNumber == 30 || TutorialManager.StepNumber == 40)
                    {
                        TutorialManager.SubStepNumber--;
                    }
                }) as DialogTankShop;
            // Tells the dialog whether some other building has an upgrade pending.
            d.otherBuildInProgress = inProgressUpdates.Find(x => x.Name != "TankShop") != null;
            var upd = inProgressUpdates.Find(x => x.Name == "TankShop");
            // When this building already has an upgrade pending, the dialog gets its finish time
            // and the gems-per-hour cost.
            if (upd != null)
            {
                var detail = SharedInfo.cache.biuldingLevels.TankShop.Find(x => x.LLevel == upd.UpLevel);
                d.updateTime = upd.ExecuteUpdateDate;
                d.GemPerHour = detail.TRGemRequire;
            }
            if (TutorialManager.StepNumber == 30 || TutorialManager.StepNumber == 40)
            {
                TutorialManager.SubStepNumber++;
            }
        }
    }

    /// <summary>
    /// Grants the tutorial gift for a step by animating each positive resource to its current total
    /// plus the gift after one second. Only gem and metal have popups. With collect set, the
    /// collector also plays its collect animation, filled to gift divided by capacity and capped at
    /// 1. For example, 300 oil into a capacity of 200 gives 1.5, shown as 1.
    /// </summary>
    void GetTutorialGift(int stepId, bool collect = false)
    {
        TutorialGift gift = SharedInfo.GetTutorialGift(stepId);
        if (gift.Gem > 0)
        {
            gemGift.Show(gift.Gem);
            StartCoroutine(CollectResources(ResourceType.Gem, SharedInfo.resources.Gem.Get() + gift.Gem, 1));
        }
        if (gift.Metal > 0)
        {
            metalGift.Show(gift.Metal);
            StartCoroutine(CollectResources(ResourceType.Metal, SharedInfo.resources.Metal + gift.Metal, 1));
            if (collect)
            {
                float fillAmount = (float)gift.Metal / SharedInfo.menuData.MetalCollector.CollectorCapacity();
                if (fillAmount > 1)
                {
                    fillAmount = 1;
                }
                MetalCollector.Collect(fillAmount, ResourceType.Metal);
            }
        }
        if (gift.Oil > 0)
        {
            StartCoroutine(CollectResources(ResourceType.Oil, SharedInfo.resources.Oil + gift.Oil, 1));
            if (collect)
            {
                float fillAmount = (float)gift.Oil / SharedInfo.menuData.OilCollector.CollectorCapacity();
                if (fillAmount > 1)
                {
                    fillAmount = 1;
                }
                OilCollector.Collect(fillAmount, ResourceType.Oil);
            }
        }
    }

    /// <summary>
    /// After the access check this either confirms a finished upgrade, collects stored metal, or
    /// opens the upgrade dialog.
    /// </summary>
    void MetalCollector_OnCLick()
    {

        if (!CheckButtonAccess.Instance.Check(AccessName.menuMetal))
        {
            if (SFXManager.instance != null)
            {
                SFXManager.instance.Play("cancel", SFXType.UI);
            }

            MessaageManager.instance.Show(34);
            return;
        }


        if (MetalCollector.updateCompletedVisible)
        {
            if (socket.RequestUpdateComplete("MetalColector"))
            {
                UpdateRes_MetalCollector.active = true;
                MetalCollector.HideUpdateComplete();
                var item = inProgressUpdates.Find(x => x.Name == "MetalColector");
                inProgressUpdates.Remove(item);
                SharedInfo.menuData.MetalCollector.Level = item.UpLevel;
                UpdateBuildingData();
                SharedInfo.menuData.MetalCollector.BuildingUpdated = true;
                // At tutorial step 90, sub step 4, completing the metal collector ends the
                // tutorial's last building step. The server is told, and the final tutorial screen
                // appears three seconds later.
                if (TutorialManager.StepNumber == 90 && TutorialManager.SubStepNumber == 4)
                {
                    socket.NextTutorialStep(90);
                    TutorialManager.SubStepNumber++;
                    Invoke("ShowLastTutorialStep", 3);
                }
                int exp = SharedInfo.resources.XP.Get() + SharedInfo.cache.biuldingLevels.MetalColector.Find(x => x.LLevel == item.UpLevel).EarnXp;
                StartCoroutine(CollectResources(ResourceType.Experience, exp, 1.5f));
            }
        }
        else
        {
            // Collection needs more than 10% fill. For example, 25 of 200 is 0.125 and collects,
            // while 15 of 200 is 0.075 and opens the dialog instead.
            float fillAmount = (float)SharedInfo.menuData.MetalCollector.CollectorValue / SharedInfo.menuData.MetalCollector.CollectorCapacity();
            if (fillAmount > 0.1f)
            {
                socket.RequestMetalColect();
                // The new metal total is capped at the metal bar maximum. For example, 900 held
                // plus 300 collected with a maximum of 1000 gives 1000. The current total is
                // clamped as well, so it never shows above the bar.
                StartCoroutine(CollectResources(ResourceType.Metal, Mathf.Min(SharedInfo.resources.Metal + SharedInfo.menuData.MetalCollector.CollectorValue, ResourceBarController.instance.barMetal.Max), 1));

                if (SharedInfo.resources.Metal > ResourceBarController.instance.barMetal.Max)
                {
                    SharedInfo.resources.Metal = ResourceBarController.instance.barMetal.Max;
                }

                if (fillAmount > 1)
                {
                    fillAmount = 1;
                }
                MetalCollector.Collect(fillAmount, ResourceType.Metal);
                SharedInfo.menuData.MetalCollector.CollectorValue = 0;
                MetalCollector.SetCollector(0, SharedInfo.menuData.MetalCollector.CollectorCapacity());
                SFXManager.instance.Play("MetalCollect", SFXType.GamePlay);
                // Notification 1 fires once the collector would be full, plus two hours. The value
                // was just reset to 0, so with capacity 200 and a rate of 50 per hour the delay is
                // 4 hours, 14400 seconds, plus 7200, giving 21600.
                float collectorValue = SharedInfo.menuData.MetalCollector.CollectorValue;
                float collectorCapacity = SharedInfo.menuData.MetalCollector.CollectorCapacity();
                float collectRate = SharedInfo.menuData.MetalCollector.CollectRate();
                int sec = (int)(((collectorCapacity - collectorValue) / collectRate) * 60 * 60) + 2 * 60 * 60;

                NotificationManager.instance.SetNotification(1, sec, MessaageManager.GetMessage(500), MessaageManager.GetMessage(1040).Replace("{0}", MessaageManager.GetMessage(500)), Color.red, true, true);
            }
            else
            {
                DialogMetalCollector d = DialogManager.instance.Show("DialogMetalCollector", "", "",
                (res) =>
                {
                    if (!((res as DialogMetalCollector).BuyTime))
                    {
                        bool viaGem = (res as DialogMetalCollector).updateViaGem;
                        if (TutorialManager.StepNumber > 90)
                        {
                            socket.RequestUpdateMetalColector(viaGem, SharedInfo.menuData.MetalCollector.Level + 1);
                        }
                        var template = SharedInfo.cache.biuldingLevels.MetalColector.Find(x => x.LLevel == SharedInfo.menuData.MetalCollector.Level + 1);
                        inProgressUpdates.Add(new C_DeferredUpdate() { Name = template.Name, ExecuteUpdateDate = DateTime.Now + new TimeSpan(0, 0, 0, (int)(template.PHUpdateTime * 60 * 60)), UpLevel = template.LLevel });
                        if (TutorialManager.StepNumber > 90)
                        {
                            socket.GetDeferredUBuilding();
                        }
                        else
                        {
                            getDeferredUBuildingComplete(inProgressUpdates);
                        }
                        MetalCollector.SetLevel(SharedInfo.menuData.MetalCollector.Level);
                        if (!viaGem)
                        {
                            SharedInfo.resources.Metal -= SharedInfo.menuData.MetalCollector.LevelupMetalRequire();
                            SharedInfo.resources.Oil -= SharedInfo.menuData.MetalCollector.LevelupOilRequire();
                        }
                        else
                        {
                            SharedInfo.resources.Gem -= SharedInfo.menuData.MetalCollector.LevelupGemRequire();
                        }
                    }
                    else
                    {
                        if (socket.RequestBuyUpdateTime("MetalColector"))
                        {
                            SharedInfo.resources.Gem -= (res as DialogMetalCollector).BuyTimeGems;
                            socket.GetDeferredUBuilding();
                            UpdateBuildingData();
                        }
                    }
                }, (res) =>
                {
                    // Cancelling only steps back from sub step 1 to 0, which matches the increment
                    // made when the dialog opens at sub step 0.
                    if (TutorialManager.StepNumber == 90 && TutorialManager.SubStepNumber == 1)
                    {
                        TutorialManager.SubStepNumber--;
                    }
                }) as DialogMetalCollector;
                d.otherBuildInProgress = inProgressUpdates.Find(x => x.Name != "MetalColector") != null;
                var upd = inProgressUpdates.Find(x => x.Name == "MetalColector");
                if (upd != null)
                {
                    var detail = SharedInfo.cache.biuldingLevels.MetalColector.Find(x => x.LLevel == upd.UpLevel);
                    d.updateTime = upd.ExecuteUpdateDate;
                    d.GemPerHour = detail.TRGemRequire;
                }
                if (TutorialManager.StepNumber == 90 && TutorialManager.SubStepNumber == 0)
                {
                    TutorialManager.SubStepNumber++;
                }
            }
        }
    }

    /// <summary>
    /// Final tutorial screen. It swaps the tutorial text for the trophy count, advances the sub
    /// step, plays applause and shows the reward chest seven seconds later. Closing the chest
    /// grants the step-90 gift.
    /// </summary>
    void ShowLastTutorialStep()
    {
        txtTrophy.gameObject.active = true;
        txtTutorial.gameObject.active = false;
        imgCup.active = true;
        TutorialManager.SubStepNumber += 1;
        SFXManager.instance.PlayInstance("Applause", SFXType.UI);
        Invoke("ShowTutorialCompleteChest", 7);
        chestDisplayer.LastClick = ChestDisplayer_Close;
        ribbonGameObject.active = true;
    }

    /// <summary>
    /// Adds the step-90 gift directly to the totals. First throws when no gift has StepId 90.
    /// </summary>
    void ChestDisplayer_Close()
    {
        var data = SharedInfo.TutorialGifts.First(x => x.StepId == 90);

        SharedInfo.resources.Gem += data.Gem;
        SharedInfo.resources.Metal += data.Metal;
        SharedInfo.resources.Oil += data.Oil;
    }

    /// <summary>
    /// Builds chest 5 from the step-90 gift, including its ammo lists, and shows it.
    /// </summary>
    void ShowTutorialCompleteChest()
    {
        C_ChestDetail chestData = new C_ChestDetail();
        var data = SharedInfo.TutorialGifts.First(x => x.StepId == 90);
        chestData.ChestId = 5;
        chestData.Metal = data.Metal;
        chestData.Oil = data.Oil;
        chestData.Gem = data.Gem;
        chestData.ChestAmmo = data.Ammo.ToArray();
        chestData.ChestAmmoResource = data.AmmoResources.ToArray();
        chestDisplayer.Show(5, chestData, false);
    }
    /// <summary>
    /// Same confirm, collect-free, or dialog flow as the tank shop, for the storage building. The
    /// tutorial step for it is 20.
    /// </summary>
    void Storage_OnClick()
    {
        if (!CheckButtonAccess.Instance.Check(AccessName.menuStorage))
        {
            if (SFXManager.instance != null)
            {
                SFXManager.instance.Play("cancel", SFXType.UI);
            }

            MessaageManager.instance.Show(34);
            return;
        }


        if (Storage.updateCompletedVisible)
        {
            if (socket.RequestUpdateComplete("StorageLevel"))
            {
                UpdateRes_Storage.active = true;
                if (TutorialManager.StepNumber == 20 && TutorialManager.SubStepNumber == 5)
                {
                    GetTutorialGift(20);
                    socket.NextTutorialStep(20);
                    TutorialManager.SubStepNumber++;
                }
                Storage.HideUpdateComplete();
                var item = inProgressUpdates.Find(x => x.Name == "StorageLevel");
                inProgressUpdates.Remove(item);
                SharedInfo.menuData.Storage.Level = item.UpLevel;
                UpdateBuildingData();
                SharedInfo.menuData.Storage.BuildingUpdated = true;
                // After storage grows, the metal and oil bar maxima are read again from the
                // collectors' Capacity() values.
                ResourceBarController.instance.barMetal.Max = SharedInfo.menuData.MetalCollector.Capacity();
                ResourceBarController.instance.barOil.Max = SharedInfo.menuData.OilCollector.Capacity();
                int exp = SharedInfo.resources.XP.Get() + SharedInfo.cache.biuldingLevels.StorageLevel.Find(x => x.LLevel == item.UpLevel).EarnXp;
                StartCoroutine(CollectResources(ResourceType.Experience, exp, 1.5f));
            }
        }
        else
        {
            DialogStorage d = DialogManager.instance.Show("DialogStorage", "", "", (res) =>
                {

                    if (!((res as DialogStorage).BuyTime))
                    {
                        bool viaGem = (res as DialogStorage).updateViaGem;
                        // The row for the next level gives the entry's name and duration. The
                        // server is asked only after the tutorial passes step 90.
                        var template = SharedInfo.cache.biuldingLevels.StorageLevel.Find(x => x.LLevel == SharedInfo.menuData.Storage.Level + 1);
                        if (TutorialManager.StepNumber > 90)
                        {
                            socket.RequestUpdateStorage(viaGem, SharedInfo.menuData.Storage.Level + 1);
                        }
                        inProgressUpdates.Add(new C_DeferredUpdate() { Name = template.Name, ExecuteUpdateDate = DateTime.Now + new TimeSpan(0, 0, 0, (int)(template.PHUpdateTime * 60 * 60)), UpLevel = template.LLevel });
                        if (TutorialManager.StepNumber > 90)
                        {
                            socket.GetDeferredUBuilding();
                        }
                        else
                        {
                            getDeferredUBuildingComplete(inProgressUpdates);
                        }
                        Storage.SetLevel(SharedInfo.menuData.Storage.Level);
                        if (!viaGem)
                        {
                            SharedInfo.resources.Metal -= SharedInfo.menuData.Storage.LevelupMetalRequire();
                            SharedInfo.resources.Oil -= SharedInfo.menuData.Storage.LevelupOilRequire();
                        }
                        else
                        {
                            SharedInfo.resources.Gem -= SharedInfo.menuData.Storage.LevelupGemRequire();
                        }
                        if (TutorialManager.StepNumber == 20)
                        {
                            TutorialManager.SubStepNumber++;
                        }
                    }
                    else
                    {
                        if (socket.RequestBuyUpdateTime("StorageLevel"))
                        {
                            SharedInfo.resources.Gem -= (res as DialogStorage).BuyTimeGems;
                            socket.GetDeferredUBuilding();
                            UpdateBuildingData();
                        }
                    }
                }, (res) =>
                {
                    if (TutorialManager.StepNumber == 20)
                    {
                        TutorialManager.SubStepNumber--;
                    }
                }) as DialogStorage;

            d.otherBuildInProgress = inProgressUpdates.Find(x => x.Name != "StorageLevel") != null;
            var upd = inProgressUpdates.Find(x => x.Name == "StorageLevel");
            if (upd != null)
            {
                var detail = SharedInfo.cache.biuldingLevels.StorageLevel.Find(x => x.LLevel == upd.UpLevel);
                d.updateTime = upd.ExecuteUpdateDate;
                d.GemPerHour = detail.TRGemRequire;
            }
            if (TutorialManager.StepNumber == 20)
            {
                TutorialManager.SubStepNumber++;
            }
        }
    }
    /// <summary>
    /// Called through Invoke one second after the oil tutorial gift.
    /// </summary>
    void GotoStep80()
    {
        TutorialManager.instance.SetStep(80);
    }
    void OilCollector_OnClick()
    {
        if (!CheckButtonAccess.Instance.Check(AccessName.menuOil))
        {
            if (SFXManager.instance != null)
            {
                SFXManager.instance.Play("cancel", SFXType.UI);
            }

            MessaageManager.instance.Show(34);
            return;
        }
        // Tutorial step 70, sub step 7: tapping grants the step's gift with the collect animation,
        // shows the collector as empty (0 of 100) and moves to step 80 after one second. The
        // normal flow is skipped.
        if (TutorialManager.StepNumber == 70 && TutorialManager.SubStepNumber == 7)
        {
            TutorialManager.SubStepNumber++;
            GetTutorialGift(70, true);
            OilCollector.SetCollector(0, 100);

            Invoke("GotoStep80", 1);
            return;
        }
        else
        {
            if (OilCollector.updateCompletedVisible)
            {
                if (socket.RequestUpdateComplete("OilColector"))
                {
                    UpdateRes_OilCollector.active = true;

                    // Completing the upgrade at tutorial step 70, sub step 5, moves to sub step 6
                    // and shows the collector as full (100 of 100).
                    if (TutorialManager.StepNumber == 70 && TutorialManager.SubStepNumber == 5)
                    {
                        TutorialManager.StepNumber = 70;
                        TutorialManager.SubStepNumber = 6;
                        OilCollector.SetCollector(100, 100);
                        socket.NextTutorialStep(70);
                    }
                    OilCollector.HideUpdateComplete();
                    var item = inProgressUpdates.Find(x => x.Name == "OilColector");
                    inProgressUpdates.Remove(item);
                    SharedInfo.menuData.OilCollector.Level = item.UpLevel;
                    UpdateBuildingData();
                    SharedInfo.menuData.OilCollector.BuildingUpdated = true;
                    int exp = SharedInfo.resources.XP.Get() + SharedInfo.cache.biuldingLevels.OilColector.Find(x => x.LLevel == item.UpLevel).EarnXp;
                    StartCoroutine(CollectResources(ResourceType.Experience, exp, 1.5f));
                }
            }
            else
            {
                // Oil collects at more than 5% fill. For example, 12 of 200 is 0.06 and collects.
                // The new total is capped at the oil bar maximum, as with metal. The stored value
                // is reset before the animation, and no refill notification is scheduled here.
                float fillAmount = (float)SharedInfo.menuData.OilCollector.CollectorValue / SharedInfo.menuData.OilCollector.CollectorCapacity();
                if (fillAmount > 0.05f)
                {
                    socket.RequestOilColect();
                    StartCoroutine(CollectResources(ResourceType.Oil, Mathf.Min(SharedInfo.resources.Oil + SharedInfo.menuData.OilCollector.CollectorValue, ResourceBarController.instance.barOil.Max), 1));
                    if (SharedInfo.resources.Oil > ResourceBarController.instance.barOil.Max)
                    {
                        SharedInfo.resources.Oil = ResourceBarController.instance.barOil.Max;
                    }

                    if (fillAmount > 1)
                    {
                        fillAmount = 1;
                    }
                    SharedInfo.menuData.OilCollector.CollectorValue = 0;
                    OilCollector.Collect(fillAmount, ResourceType.Oil);
                    OilCollector.SetCollector(0, SharedInfo.menuData.OilCollector.CollectorCapacity());
                    SFXManager.instance.Play("OilBuble", SFXType.GamePlay);
                }
                else
                {
                    DialogOilShop d = DialogManager.instance.Show("DialogOilCollector", "", "",
                    (res) =>
                    {
                        if (!((res as DialogOilShop).BuyTime))
                        {
                            bool viaGem = (res as DialogOilShop).updateViaGem;
                            var template = SharedInfo.cache.biuldingLevels.OilColector.Find(x => x.LLevel == SharedInfo.menuData.OilCollector.Level + 1);
                            if (TutorialManager.StepNumber > 90)
                            {
                                socket.RequestUpdateOilColector(viaGem, SharedInfo.menuData.OilCollector.Level + 1);
                            }
                            inProgressUpdates.Add(new C_DeferredUpdate() { Name = template.Name, ExecuteUpdateDate = DateTime.Now + new TimeSpan(0, 0, 0, (int)(template.PHUpdateTime * 60 * 60)), UpLevel = template.LLevel });
                            if (TutorialManager.StepNumber > 90)
                            {
                                socket.GetDeferredUBuilding();
                            }
                            else
                            {
                                getDeferredUBuildingComplete(inProgressUpdates);
                            }
                            OilCollector.SetLevel(SharedInfo.menuData.OilCollector.Level);
                            if (!viaGem)
                            {
                                SharedInfo.resources.Metal -= SharedInfo.menuData.OilCollector.LevelupMetalRequire();
                                SharedInfo.resources.Oil -= SharedInfo.menuData.OilCollector.LevelupOilRequire();
                            }
                            else
                            {
                                SharedInfo.resources.Gem -= SharedInfo.menuData.OilCollector.LevelupGemRequire();
                            }
                            if (TutorialManager.StepNumber == 70)
                            {
                                TutorialManager.SubStepNumber++;
                            }
                        }
                        else
                        {
                            if (socket.RequestBuyUpdateTime("OilColector"))
                            {
                                SharedInfo.resources.Gem -= (res as DialogOilShop).BuyTimeGems;
                                socket.GetDeferredUBuilding();
                                UpdateBuildingData();
                            }
                        }
                    }, (res) =>
                    {
                        if (TutorialManager.StepNumber == 70)
                        {
                            TutorialManager.SubStepNumber--;
                        }
                    }) as DialogOilShop;
                    d.otherBuildInProgress = inProgressUpdates.Find(x => x.Name != "OilColector") != null;
                    var upd = inProgressUpdates.Find(x => x.Name == "OilColector");
                    if (upd != null)
                    {
                        var detail = SharedInfo.cache.biuldingLevels.OilColector.Find(x => x.LLevel == upd.UpLevel);
                        d.updateTime = upd.ExecuteUpdateDate;
                        d.GemPerHour = detail.TRGemRequire;
                    }
                    if (TutorialManager.StepNumber == 70)
                    {
                        TutorialManager.SubStepNumber++;
                    }
                }
            }
        }


    }
    /// <summary>
    /// Same flow as the other buildings, for the ammo shop. Completing it at tutorial step 60, sub
    /// step 5, tells the server and jumps the tutorial to step 70.
    /// </summary>
    void AmmoShop_OnClick()
    {
        if (!CheckButtonAccess.Instance.Check(AccessName.menuAmmoShop))
        {
            if (SFXManager.instance != null)
            {
                SFXManager.instance.Play("cancel", SFXType.UI);
            }

            MessaageManager.instance.Show(34);
            return;
        }
        if (AmmoShop.updateCompletedVisible)
        {
            if (socket.RequestUpdateComplete("AmmoShop"))
            {
                UpdateRes_AmmoShop.active = true;
                if (TutorialManager.StepNumber == 60 && TutorialManager.SubStepNumber == 5)
                {
                    socket.NextTutorialStep(60);
                    TutorialManager.instance.SetStep(70);
                }
                AmmoShop.HideUpdateComplete();
                var item = inProgressUpdates.Find(x => x.Name == "AmmoShop");
                inProgressUpdates.Remove(item);
                SharedInfo.menuData.AmmoShop.Level = item.UpLevel;
                UpdateBuildingData();
                SharedInfo.menuData.AmmoShop.BuildingUpdated = true;
                int exp = SharedInfo.resources.XP.Get() + SharedInfo.cache.biuldingLevels.AmmoShop.Find(x => x.LLevel == item.UpLevel).EarnXp;
                StartCoroutine(CollectResources(ResourceType.Experience, exp, 1.5f));
            }
        }
        else
        {
            DialogAmmoShop d = DialogManager.instance.Show("DialogAmmoShop", "", "", (res) =>
                {

                    if (!((res as DialogAmmoShop).BuyTime))
                    {
                        bool viaGem = (res as DialogAmmoShop).updateViaGem;
                        if (TutorialManager.StepNumber > 90)
                        {
                            socket.RequestUpdateAmmoShop(viaGem, SharedInfo.menuData.AmmoShop.Level + 1);
                        }
                        var template = SharedInfo.cache.biuldingLevels.AmmoShop.Find(x => x.LLevel == SharedInfo.menuData.AmmoShop.Level + 1);
                        inProgressUpdates.Add(new C_DeferredUpdate() { Name = template.Name, ExecuteUpdateDate = DateTime.Now + new TimeSpan(0, 0, 0, (int)(template.PHUpdateTime * 60 * 60)), UpLevel = template.LLevel });
                        if (TutorialManager.StepNumber > 90)
                        {
                            socket.GetDeferredUBuilding();
                        }
                        else
                        {
                            getDeferredUBuildingComplete(inProgressUpdates);
                        }
                        AmmoShop.SetLevel(SharedInfo.menuData.AmmoShop.Level);
                        if (!viaGem)
                        {
                            SharedInfo.resources.Metal -= SharedInfo.menuData.AmmoShop.LevelupMetalRequire();
                            SharedInfo.resources.Oil -= SharedInfo.menuData.AmmoShop.LevelupOilRequire();
                        }
                        else
                        {
                            SharedInfo.resources.Gem -= SharedInfo.menuData.AmmoShop.LevelupGemRequire();
                        }
                        if (TutorialManager.StepNumber == 60)
                        {
                            TutorialManager.SubStepNumber++;
                        }
                    }
                    else
                    {
                        if (socket.RequestBuyUpdateTime("AmmoShop"))
                        {
                            SharedInfo.resources.Gem -= (res as DialogAmmoShop).BuyTimeGems;
                            socket.GetDeferredUBuilding();
                            UpdateBuildingData();
                        }
                    }
                }, (res) =>
                {
                    // The dialog's sub step increment and its undo on cancel apply at tutorial
                    // steps 60 and 80.
                    if (TutorialManager.StepNumber == 60 || TutorialManager.StepNumber == 80)
                    {
                        TutorialManager.SubStepNumber--;
                    }
                }) as DialogAmmoShop;
            d.otherBuildInProgress = inProgressUpdates.Find(x => x.Name != "AmmoShop") != null;
            var upd = inProgressUpdates.Find(x => x.Name == "AmmoShop");
            if (upd != null)
            {
                var detail = SharedInfo.cache.biuldingLevels.AmmoShop.Find(x => x.LLevel == upd.UpLevel);
                d.updateTime = upd.ExecuteUpdateDate;
                d.GemPerHour = detail.TRGemRequire;
            }
            if (TutorialManager.StepNumber == 60 || TutorialManager.StepNumber == 80)
            {
                TutorialManager.SubStepNumber++;
            }
        }
    }

    /// <summary>
    /// Waits delay seconds, then assigns newValue as the resource's total. Coin is ignored. Callers
    /// compute the total when they start the coroutine, so any change to that resource during the
    /// delay is overwritten. For example, with 100 metal and 50 collected, 150 is assigned one
    /// second later.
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
            case ResourceType.Coin:
                break;
            case ResourceType.Experience:
                SharedInfo.resources.XP = newValue;
                break;
            case ResourceType.Gem:
                SharedInfo.resources.Gem = newValue;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Pushes all five stored building levels to their visuals. It is called after any level
    /// change.
    /// </summary>
    void UpdateBuildingData()
    {
        Storage.SetLevel(SharedInfo.menuData.Storage.Level);
        TankShop.SetLevel(SharedInfo.menuData.TankShop.Level);
        MetalCollector.SetLevel(SharedInfo.menuData.MetalCollector.Level);
        OilCollector.SetLevel(SharedInfo.menuData.OilCollector.Level);
        AmmoShop.SetLevel(SharedInfo.menuData.AmmoShop.Level);
    }

    /// <summary>
    /// After the access check, this leaves for the "weaponSelect" scene outside train mode and
    /// deactivates this object 0.2 seconds later. Start cancels that Disable if the menu starts
    /// again first.
    /// </summary>
    void BattleButton_Click()
    {
        if (!CheckButtonAccess.Instance.Check(AccessName.menuBattleBtn))
        {
            if (SFXManager.instance != null)
            {
                SFXManager.instance.Play("cancel", SFXType.UI);
            }

            MessaageManager.instance.Show(34);
            return;
        }
        SharedInfo.battleData.TrainMode = false;
        SFXManager.instance.Play("pause", SFXType.UI);
        Application.LoadLevel("weaponSelect");
        Invoke("Disable", 0.2f);
    }

    void Disable()
    {
        gameObject.active = false;
    }

    void SettingsButton_Click()
    {
        SFXManager.instance.Play("pause", SFXType.UI);
        // Both the confirm and the cancel callback save the current settings as 1 or 0, so changes
        // made in the dialog persist either way.
        DialogManager.instance.Show("DialogSettings", "تنظیمات", "", (res) =>
        {
            PlayerPrefs.SetInt("" + PlayerPrefKeys.PlayMusic, SharedInfo.settings.PlayMusic == true ? 1 : 0);
            PlayerPrefs.SetInt("" + PlayerPrefKeys.PlaySFX, SharedInfo.settings.PlaySFX == true ? 1 : 0);
            PlayerPrefs.SetInt("" + PlayerPrefKeys.PlayDialog, SharedInfo.settings.PlayDialogs == true ? 1 : 0);
            PlayerPrefs.SetInt("" + PlayerPrefKeys.ActiveNotifications, SharedInfo.settings.ActiveNotifications == true ? 1 : 0);
            PlayerPrefs.SetInt("" + PlayerPrefKeys.ActiveVibration, SharedInfo.settings.ActiveVibration == true ? 1 : 0);

        }, (res) =>
        {
            PlayerPrefs.SetInt("" + PlayerPrefKeys.PlayMusic, SharedInfo.settings.PlayMusic == true ? 1 : 0);
            PlayerPrefs.SetInt("" + PlayerPrefKeys.PlaySFX, SharedInfo.settings.PlaySFX == true ? 1 : 0);
            PlayerPrefs.SetInt("" + PlayerPrefKeys.PlayDialog, SharedInfo.settings.PlayDialogs == true ? 1 : 0);
            PlayerPrefs.SetInt("" + PlayerPrefKeys.ActiveNotifications, SharedInfo.settings.ActiveNotifications == true ? 1 : 0);
            PlayerPrefs.SetInt("" + PlayerPrefKeys.ActiveVibration, SharedInfo.settings.ActiveVibration == true ? 1 : 0);

        });
    }
    /// <summary>
    /// After the access check, clears the shop scroll target and loads the shop scene.
    /// </summary>
    void ShopButton_Click()
    {
        GameAnalytics.NewDesignEvent("MenuScene:Click:Shop");

        if (!CheckButtonAccess.Instance.Check(AccessName.other))
        {
            if (SFXManager.instance != null)
            {
                SFXManager.instance.Play("cancel", SFXType.UI);
            }

            MessaageManager.instance.Show(34);
            return;
        }

        SFXManager.instance.Play("pause", SFXType.UI);
        SharedInfo.ShopSceneScrollTo = "";
        Application.LoadLevel("ShopScene");
    }

    /// <summary>
    /// Each 120-second tick starts a poll every 1.5 seconds that runs until
    /// getPlayerDetailsComplete cancels it.
    /// </summary>
    void CallDataFromServer()
    {
        InvokeRepeating("CallGetPlayerDetails", 0.0f, 1.5f);
    }
    /// <summary>
    /// Each poll also reloads the player id from PlayerPrefs into SharedInfo.
    /// </summary>
    void CallGetPlayerDetails()
    {
        socket.GetPlayerDetails();
        SharedInfo.playerInfo.PlayerID = PlayerPrefs.GetString("playerid");
    }

    public static UIController instance;
    private SignalRConnectionController socket;

    /// <summary>
    /// Arena read from PlayerPrefs in Start. getPlayerDetailsComplete compares the server's arena
    /// against it to decide whether bundles must be fetched again.
    /// </summary>
    private int lastArena;
    /// <summary>
    /// Escape handling in Update is active only while this is true.
    /// </summary>
    private bool inputEnabled = true;
    public UnityEngine.UI.Button btnProfile, btnArena, BattleButton, SettingsButton, ShopButton, btnQuests, btnAbout, btnClan,
        btnTrain, btnContactUs;

    private List<C_AchivementRewardClaimed> _achivemetns;
    private List<C_Quest> _quests;
    public AudioSource Music1Prefab;
    private AudioSource Music;

    public UnityEngine.UI.Text txtDisplayName;
    public LevelUpController TankShop, MetalCollector, Storage, OilCollector, AmmoShop;
    public GameObject StartBattleCanvas;
    public TankChanger TankDisplayer;
    public Text txtTrophy, txtTutorial;
    public GameObject imgCup;
    public UpdateTime timerTankShop, timerMetalCollector, timerStorage, timerOilCollector, timerAmmoShop;
    private C_PlayerInfo playerInfo;
    /// <summary>
    /// gold and oil start from the saved or received totals and grow each frame at the collectors'
    /// rates once player info has arrived.
    /// </summary>
    private double gold;
    private double oil;
    /// <summary>
    /// Makes ShowUpdatesWindow act once per controller, however many player detail replies arrive.
    /// </summary>
    private bool _updatesWindowHasDisplayed;
    private bool Tapligh_testMode = false;
    private string Tapligh_TOKEN = "YOUR_TAPLIGH_TOKEN";
    private string Tapligh_UNIT_CODE = "YOUR_TAPLIGH_UNIT_CODE";
    private string Tapligh__token = "";

    /// <summary>
    /// Restores the building levels, XP bar range, storage maxima, display name and totals from the
    /// PlayerPrefs keys written by getPlayerDetailsComplete. On a first launch GetInt returns 0, so
    /// the bars start at 0 until the server replies.
    /// </summary>
    void InitialMenuData()
    {
        Storage.SetLevel(SharedInfo.menuData.Storage.Level);
        TankShop.SetLevel(SharedInfo.menuData.TankShop.Level);
        MetalCollector.SetLevel(SharedInfo.menuData.MetalCollector.Level);
        OilCollector.SetLevel(SharedInfo.menuData.OilCollector.Level);
        AmmoShop.SetLevel(SharedInfo.menuData.AmmoShop.Level);
        ResourceBarController.instance.barXP.Min = PlayerPrefs.GetInt("MenuExpMin");
        ResourceBarController.instance.barXP.Max = PlayerPrefs.GetInt("MenuExpMax");
        ResourceBarController.instance.barXP.SetValues(SharedInfo.resources.XP.Get());

        ResourceBarController.instance.barMetal.Max = PlayerPrefs.GetInt("MenuGoldStorageMax");
        ResourceBarController.instance.barOil.Max = PlayerPrefs.GetInt("MenuOilStorageMax");
        ResourceBarController.instance.barOil.SetValues(SharedInfo.resources.Oil);
        ResourceBarController.instance.barMetal.SetValues(SharedInfo.resources.Metal);
        txtDisplayName.text = PlayerPrefs.GetString("MenuDisplayName");
        gold = PlayerPrefs.GetInt("MenuGold");
        oil = PlayerPrefs.GetInt("MenuOil");

    }

    /// <summary>
    /// Applies a player-details reply. It stops the polling, copies the resources, forces fixed
    /// building levels during the tutorial, syncs the tutorial step, writes levels, collectors,
    /// profile and XP into SharedInfo, saves values for the next InitialMenuData, then handles the
    /// trophy, arena and hints. An exception inside the try block skips the rest of that block, but
    /// the inbox, updates window and quest request after it still run.
    /// </summary>
    void getPlayerDetailsComplete(C_PlayerInfo data)
    {
        CancelInvoke("CallGetPlayerDetails");

        // Server conversion rates from gems to metal and oil, kept as static values on Resource.
        Resource.MetalPerGem = data.MetalPerGem;
        Resource.OilPerGem = data.OilPerGem;

        SharedInfo.resources.Res_GunPowder = data.Res_GunPowder;
        SharedInfo.resources.Res_SteelFoil = data.Res_SteelFoil;
        SharedInfo.resources.Res_Wood = data.Res_Wood;
        SharedInfo.resources.Res_Stone = data.Res_Stone;
        SharedInfo.resources.Res_ChemicalMaterials = data.Res_ChemicalMaterials;
        SharedInfo.resources.Res_Battery = data.Res_Battery;
        SharedInfo.resources.Res_GearWheel = data.Res_GearWheel;
        SharedInfo.resources.Res_Uranium = data.Res_Uranium;
        SharedInfo.resources.Res_Chip = data.Res_Chip;
        SharedInfo.resources.Res_Talisman = data.Res_Talisman;
        SharedInfo.resources.Res_Pellet = data.Res_Pellet;
        SharedInfo.resources.Res_Rope = data.Res_Rope;
        SharedInfo.resources.Res_Screw = data.Res_Screw;
        SharedInfo.resources.Res_Fire = data.Res_Fire;
        SharedInfo.resources.Res_Wick = data.Res_Wick;
        SharedInfo.resources.Res_Gas = data.Res_Gas;
        SharedInfo.resources.Res_Wire = data.Res_Wire;
        SharedInfo.resources.Res_C4 = data.Res_C4;
        SharedInfo.resources.Res_Amber = data.Res_Amber;
        SharedInfo.resources.Coin = data.coin;

        // During tutorial steps 20 to 90 the server's levels and totals are replaced by fixed
        // values for that step. For example, step 40 gives storage 1, tank shop 1, the other
        // buildings 0 and Exp 20. Any other step keeps the server's values.
        switch (data.TutorialStep)
        {
            case 20:
                data.StorageLevel = 0;
                data.TankShopLevel = 0;
                data.AmmoShopLevel = 0;
                data.OilCollectorLevel = 0;
                data.MetalCollectorLevel = 0;
                data.CollectedMetal = 0;
                data.CollectedOil = 0;
                data.Exp = 0;
                data.Level = 1;
                break;
            case 30:
                data.StorageLevel = 1;
                data.TankShopLevel = 0;
                data.AmmoShopLevel = 0;
                data.OilCollectorLevel = 0;
                data.MetalCollectorLevel = 0;
                data.CollectedMetal = 0;
                data.CollectedOil = 0;
                data.Exp = 10;
                data.Level = 1;
                break;
            case 40:
                data.StorageLevel = 1;
                data.TankShopLevel = 1;
                data.AmmoShopLevel = 0;
                data.OilCollectorLevel = 0;
                data.MetalCollectorLevel = 0;
                data.CollectedMetal = 0;
                data.CollectedOil = 0;
                data.Exp = 20;
                data.Level = 1;
                break;
            case 50:
                data.StorageLevel = 1;
                data.TankShopLevel = 1;
                data.AmmoShopLevel = 0;
                data.OilCollectorLevel = 0;
                data.MetalCollectorLevel = 0;
                data.CollectedMetal = 0;
                data.CollectedOil = 0;
                data.Exp = 220;
                data.Level = 1;
                break;
            case 60:
                data.StorageLevel = 1;
                data.TankShopLevel = 1;
                data.AmmoShopLevel = 0;
                data.OilCollectorLevel = 0;
                data.MetalCollectorLevel = 0;
                data.CollectedMetal = 0;
                data.CollectedOil = 0;
                data.Exp = 220;
                data.Level = 1;
                break;
            case 70:
                data.StorageLevel = 1;
                data.TankShopLevel = 1;
                data.AmmoShopLevel = 1;
                data.OilCollectorLevel = 0;
                data.MetalCollectorLevel = 0;
                data.CollectedMetal = 0;
                data.CollectedOil = 0;
                data.Exp = 230;
                data.Level = 1;
                break;
            case 80:
                data.StorageLevel = 1;
                data.TankShopLevel = 1;
                data.AmmoShopLevel = 1;
                data.OilCollectorLevel = 1;
                data.MetalCollectorLevel = 0;
                data.CollectedMetal = 0;
                data.CollectedOil = 0;
                data.Exp = 240;
                data.Level = 1;
                break;
            case 90:
                data.StorageLevel = 1;
                data.TankShopLevel = 1;
                data.AmmoShopLevel = 1;
                data.OilCollectorLevel = 1;
                data.MetalCollectorLevel = 0;
                data.CollectedMetal = 0;
                data.CollectedOil = 0;
                data.Exp = 240;
                data.Level = 1;
                break;
        }
        // A building at level 0 has its indicator hidden.
        if (data.TankShopLevel == 0)
        {
            UpdateRes_TankShop.active = false;
        }
        if (data.MetalCollectorLevel == 0)
        {
            UpdateRes_MetalCollector.active = false;
        }
        if (data.StorageLevel == 0)
        {
            UpdateRes_Storage.active = false;
        }
        if (data.OilCollectorLevel == 0)
        {
            UpdateRes_OilCollector.active = false;
        }
        if (data.AmmoShopLevel == 0)
        {
            UpdateRes_AmmoShop.active = false;
        }
        // Reports the tutorial step to GameAnalytics as a progression start.
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "tutorial", data.TutorialStep);

        try
        {
            // The tutorial is moved to the server's step when they differ. Step 30 starts at sub
            // step 1 and every other step at 0. Step 95 ends the tutorial.
            if (TutorialManager.StepNumber != data.TutorialStep)
            {
                int subtutorial = 0;
                if (data.TutorialStep == 30)
                {
                    subtutorial = 1;
                }
                TutorialManager.instance.SetStep(data.TutorialStep, subtutorial);
            }

            if (TutorialManager.StepNumber == 95)
            {
                TutorialManager.SubStepNumber = 0;
                TutorialManager.instance.Disable();
            }

            SharedInfo.selectWeapons.SpecialChest = data.SelectedChestType == 1;
            SharedInfo.menuData.AmmoShop.Level = data.AmmoShopLevel;
            SharedInfo.menuData.TankShop.Level = data.TankShopLevel;
            SharedInfo.menuData.Storage.Level = data.StorageLevel;
            SharedInfo.menuData.MetalCollector.Level = data.MetalCollectorLevel;
            SharedInfo.menuData.OilCollector.Level = data.OilCollectorLevel;
            SharedInfo.menuData.Trophy = data.Trophy;
            SharedInfo.resources.TotalMetal = (int)data.Metal;
            SharedInfo.resources.TotalOil = (int)data.Oil;
            SharedInfo.resources.Gem = data.Gem;
            SharedInfo.menuData.OilCollector.CollectorValue = data.CollectedOil;
            SharedInfo.menuData.MetalCollector.CollectorValue = data.CollectedMetal;
            // Both collectors count their fill from now.
            SharedInfo.menuData.OilCollector.lastCollectedTime = DateTime.Now;
            SharedInfo.menuData.MetalCollector.lastCollectedTime = DateTime.Now;
            SharedInfo.profileData.SelectedTankId = data.TankModel;
            SharedInfo.profileData.SelectedTankLevel = data.TankLevel;
            SharedInfo.profileData.AvatarId = data.Avatar;
            TankDisplayer.TankId = data.TankModel;
            TankDisplayer.level = data.TankLevel;

            // Saved for InitialMenuData on the next start.
            PlayerPrefs.SetInt("MenuExp", data.Exp);

            PlayerPrefs.SetInt("MenuGold", (int)data.Metal);
            PlayerPrefs.SetInt("MenuOil", (int)data.Oil);
            PlayerPrefs.SetString("MenuDisplayName", data.DisplayName);
            SharedInfo.playerInfo.Name = data.DisplayName;
            Storage.SetLevel(SharedInfo.menuData.Storage.Level);
            TankShop.SetLevel(SharedInfo.menuData.TankShop.Level);
            MetalCollector.SetLevel(SharedInfo.menuData.MetalCollector.Level);
            OilCollector.SetLevel(SharedInfo.menuData.OilCollector.Level);
            AmmoShop.SetLevel(SharedInfo.menuData.AmmoShop.Level);
            // Collector fill is shown as the collected amount out of each collector's capacity.
            OilCollector.SetCollector(data.CollectedOil, SharedInfo.menuData.OilCollector.CollectorCapacity());
            MetalCollector.SetCollector(data.CollectedMetal, SharedInfo.menuData.MetalCollector.CollectorCapacity());
            // The experience level row sets the XP bar range. If no row matches data.Level, Find
            // returns null and the next line throws, which skips the rest of the try block.
            var exp = SharedInfo.cache.biuldingLevels.Exp.Find(x => x.LLevel == data.Level);
            SharedInfo.profileData.XPLevel = exp.LLevel;
            ResourceBarController.instance.barXP.Min = exp.LMinValue;
            ResourceBarController.instance.barXP.Max = exp.LMaxValue;
            SharedInfo.resources.XP = data.Exp;

            ResourceBarController.instance.barMetal.Max = SharedInfo.menuData.MetalCollector.Capacity();
            ResourceBarController.instance.barOil.Max = SharedInfo.menuData.OilCollector.Capacity();

            txtDisplayName.text = data.DisplayName;

            // Before step 95 the tutorial text replaces the trophy display. Afterwards the trophy
            // is shown, and a changed count is animated from LastTrophy to the new value.
            if (TutorialManager.StepNumber < 95)
            {
                txtTutorial.gameObject.active = true;
                txtTrophy.gameObject.active = false;
                imgCup.active = false;
            }
            else
            {
                txtTutorial.gameObject.active = false;
                txtTrophy.gameObject.active = true;
                imgCup.active = true;
                if (SharedInfo.menuData.LastTrophy != SharedInfo.menuData.Trophy)
                {
                    int startTrophy = SharedInfo.menuData.LastTrophy;
                    int newTrophy = data.Trophy;
                    StartCoroutine(ShowNewTrophy(startTrophy, newTrophy));

                    // The rating dialog appears only if the player has never rated, the trophy
                    // count went up, and the total wins are exactly 1, 10 or 50.
                    if (!PlayerPrefs.HasKey(PlayerPrefKeys.HaveRateBefore))
                    {
                        if (SharedInfo.menuData.LastTrophy < SharedInfo.menuData.Trophy)
                        {
                            int totalWinCount = data.WinsCount;
                            if (totalWinCount == 1 || totalWinCount == 10 || totalWinCount == 50)
                            {
                                DialogManager.instance.Show("DialogRateCafeBazaar", "", "", res =>
                                {
                                    try
                                    {
                                        // Accepting launches an Android intent that opens the
                                        // store page for the configured package name.
                                        // HaveRateBefore is saved only when the launch throws no
                                        // exception.
                                        AndroidJavaObject objIntent = new AndroidJavaObject("android.content.Intent");
                                        AndroidJavaClass objClass = new AndroidJavaClass("android.net.Uri");
                                        objIntent.Call<AndroidJavaObject>("setAction", objIntent.GetStatic<string>("ACTION_EDIT"));
                                        objIntent.Call<AndroidJavaObject>("setData", objClass.CallStatic<AndroidJavaObject>("parse", "bazaar://details?id=" + SharedInfo.settings.CafeBazaarPackageName));
                                        objIntent.Call<AndroidJavaObject>("setPackage", "com.farsitel.bazaar");

                                        AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                                        AndroidJavaObject objCurrentActivity = jo.GetStatic<AndroidJavaObject>("currentActivity");
                                        objCurrentActivity.Call("startActivity", objIntent);

                                        PlayerPrefs.SetInt(PlayerPrefKeys.HaveRateBefore, 1);
                                    }

                                    catch
                                    {

                                    }
                                }, null);
                            }
                        }
                    }


                    // Records the new trophy count as both current and last, so the count-up does
                    // not repeat on the next reply.
                    SharedInfo.menuData.LastTrophy = SharedInfo.menuData.Trophy = data.Trophy;
                }
                else
                {
                    txtTrophy.text = "" + data.Trophy;
                }


            }

            gold = data.Metal;
            oil = data.Oil;
            playerInfo = data;

            PlayerPrefs.SetInt("MenuExpMin", ResourceBarController.instance.barXP.Min);
            PlayerPrefs.SetInt("MenuExpMax", ResourceBarController.instance.barXP.Max);
            PlayerPrefs.SetInt("MenuGoldStorageMax", ResourceBarController.instance.barMetal.Max);
            PlayerPrefs.SetInt("MenuOilStorageMax", ResourceBarController.instance.barOil.Max);
            float collectorValue = SharedInfo.menuData.MetalCollector.CollectorValue;
            float collectorCapacity = SharedInfo.menuData.MetalCollector.CollectorCapacity();
            float collectRate = SharedInfo.menuData.MetalCollector.CollectRate();
            // Same notification formula as after a metal collect, but starting from the current
            // fill: seconds to fill the remaining capacity, plus two hours.
            int sec = (int)(((collectorCapacity - collectorValue) / collectRate) * 60 * 60) + 2 * 60 * 60;

            NotificationManager.instance.SetNotification(1, sec, MessaageManager.GetMessage(500), MessaageManager.GetMessage(1040).Replace("{0}", MessaageManager.GetMessage(500)), Color.red, true, true);

            // Arena 0 is treated as 1 and saved as "lastarena" for the next Start.
            int arena = data.Arena;
            if (arena == 0)
            {
                arena = 1;
            }

            SharedInfo.profileData.Arena = arena;
            PlayerPrefs.SetInt("lastarena", arena);

            if (arena != lastArena || SharedInfo.cache.ArenaBundles.Count + SharedInfo.cache.SpecialBundles.Count == 0)
            {
                // Bundles are requested every second until getBundlesComplete cancels the loop.
                // When the arena is unchanged and bundles are cached, they are used for the badge instead.
                InvokeRepeating("RequestBundle", 0, 1);
                // Arena n uses sprite index n - 1.
                btnArena.image.sprite = ArenaSprites[arena - 1];
                // "maxarena" holds the highest arena reached, with a floor of 1. A higher arena
                // updates it, flags NewArena on the profile and opens the arena dialog.
                int maxArena = PlayerPrefs.GetInt("maxarena");

                if (maxArena < 1)
                {
                    maxArena = 1;
                }
                if (arena > maxArena)
                {
                    PlayerPrefs.SetInt("maxarena", arena);
                    SharedInfo.profileData.NewArena = true;
                    DialogManager.instance.Show("DialogArena", "", "");
                }
            }
            else
            {
                ShowBundleNotifictions();
            }

            // After the tutorial, a hint is shown. If every building is exactly level 1 and the
            // player has the metal for ammo shop level 2, the ammo shop hint appears. Otherwise,
            // if the tank is level 1, every building is at least level 1 and there is enough metal
            // for tank level 2, the tank hint appears. Because of the else, the tank hint is never
            // checked while all buildings are exactly level 1.
            if (data.TutorialStep > 90 && data.AmmoShopLevel == 1 && data.TankShopLevel == 1 && data.MetalCollectorLevel == 1 && data.StorageLevel == 1 && data.OilCollectorLevel == 1)
            {
                C_Level ammoShopLevel2 = SharedInfo.cache.biuldingLevels.AmmoShop.Find(x => x.LLevel == 2);
                if (ammoShopLevel2.MetalRequire <= data.Metal)
                {
                    ammoShopNotification.active = true;
                }
            }
            else if (data.TankLevel == 1 && data.TutorialStep > 90 && data.AmmoShopLevel >= 1 && data.TankShopLevel >= 1 && data.MetalCollectorLevel >= 1 && data.StorageLevel >= 1 && data.OilCollectorLevel >= 1)
            {
                C_TankInfo tankLevel2 = SharedInfo.cache.AllTanks.First(x => x.Level == 2 && x.Id == data.TankModel);
                if (data.Metal >= tankLevel2.MetalRequire)
                {
                    tankNotification.active = true;
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }

        // The inbox is stored before the badge check, and the email is stored trimmed and
        // lower-cased.
        Inbox = data.Inbox;
        SharedInfo.playerInfo.Gmail = data.Gmail.Trim().ToLower();
        if (data.TutorialStep > 90)
        {
            ShowMessagesNotification();
        }

        // Only the first reply per controller can show the version notes.
        ShowUpdatesWindow(data.TutorialStep);

        // Quests are requested only when none have arrived yet.
        if (_quests == null)
        {
            socket.GetPlayerQuest();
        }
    }

  

    /// <summary>
    /// Shows the message badge when the inbox has any message newer than the last-seen time. The
    /// stored time is normalized to zero-padded "yyyy-MM-dd HH:mm:ss,fff" before parsing: month 3
    /// becomes 03 and millisecond 45 becomes 045. The stored string must have a date part, a space,
    /// and a time part with a comma before the milliseconds, or the parsing throws. The badge text
    /// is the total inbox count, not the number of new messages.
    /// </summary>
    public void ShowMessagesNotification()
    {
        if (Inbox == null || Inbox.Count == 0)
        {
            MessagesNotification.active = false;
        }
        else
        {
            string AnciantDate = "2017-12-31 13:1:1";
            DateTime dt = DateTime.Parse(AnciantDate);
            // With no stored last-seen time, the badge is switched on first, but the filter below
            // still runs against the built-in cutoff and decides the final state.
            if (!PlayerPrefs.HasKey(PlayerPrefKeys.LastMessageSeenDate))
            {
                MessagesNotification.active = true;
                MessagesNotificationText.text = Inbox.Count.ToString();
            }
            else
            {
                AnciantDate = PlayerPrefs.GetString(PlayerPrefKeys.LastMessageSeenDate);
                string date = AnciantDate.Split(' ')[0];
                string time = AnciantDate.Split(' ')[1];
                AnciantDate = date.Split('-')[0] + "-" + int.Parse(date.Split('-')[1]).ToString("00") + "-" + int.Parse(date.Split('-')[2]).ToString("00") + " ";
                AnciantDate += int.Parse(time.Split(':')[0]).ToString("00") + ":" + int.Parse(time.Split(':')[1]).ToString("00") + ":" + int.Parse(time.Split(':')[2].Split(',')[0]).ToString("00") + "," + int.Parse(time.Split(':')[2].Split(',')[1]).ToString("000");

                dt = DateTime.ParseExact(AnciantDate, "yyyy-MM-dd HH:mm:ss,fff", CultureInfo.InvariantCulture);
            }
            var l = Inbox.Where(
                  x =>

                       x.EventDate > dt
                  ).ToList();
            if (l.Count > 0)
            {
                MessagesNotification.active = true;
                MessagesNotificationText.text = Inbox.Count.ToString();
            }
            else
            {
                MessagesNotification.active = false;
            }
        }
    }


    /// <summary>
    /// Stores the quests through the setter, which refreshes the badge. After the tutorial it also
    /// fetches the quest data with achievements and the daily gift, which arrives in
    /// getQuestComplete.
    /// </summary>
    void getPlayerQuestComplete(C_Quest[] obj)
    {
        Quests = obj.ToList();
        if (TutorialManager.StepNumber >= 95)
        {
            socket.getQuestsComplete = new Action<C_GetQuestCompleteData, C_GetAchivementsData>(getQuestComplete);
            socket.GetQuests();
        }
    }

    /// <summary>
    /// Counts the trophy display from the old value to the new one. An increase turns it green with
    /// coins and a sound after a one-second wait; a decrease turns it red after half a second. The
    /// count then takes 30 steps of 0.025 seconds, and the final value and original colour are set
    /// exactly at the end.
    /// </summary>
    IEnumerator ShowNewTrophy(int lastTrophy, int newTrophy)
    {
        Color normalColor = txtTrophy.color;
        txtTrophy.text = lastTrophy.ToString();
        Color newColor = Color.red;
        if (lastTrophy < newTrophy)
        {
            newColor = Color.green;
            trophyCoinMotion.Collect(0.2f, 5);
            SFXManager.instance.PlayInstance("fuix_(32)", SFXType.UI);
            yield return new WaitForSeconds(1);
        }
        else if (lastTrophy > newTrophy)
        {
            newColor = Color.red;
            yield return new WaitForSeconds(0.5f);
        }
        txtTrophy.color = newColor;

        txtTrophy.GetComponent<Animator>().Play("txtTrophy");
        // The step is the difference divided by 30, and truncation shows whole numbers. For
        // example, 100 to 130 adds 1 per step and plays the tick sound at i = 0, 5, 10, 15, 20 and
        // 25, six times in all. 100 to 107 adds about 0.233 per step.
        float addValue = (newTrophy - lastTrophy) / 30f;
        float lastTrophyValue = lastTrophy;
        for (int i = 0; i < 30; i++)
        {
            lastTrophyValue += addValue;
            txtTrophy.text = ((int)lastTrophyValue).ToString();
            yield return new WaitForSeconds(0.025f);
            if (addValue > 0)
            {
                if (i % 5 == 0)
                {
                    SFXManager.instance.PlayInstance("fuix_(23)", SFXType.UI);
                }
            }
        }

        txtTrophy.GetComponent<Animator>().Play("txtTrophyIdle");
        txtTrophy.text = newTrophy.ToString();
        txtTrophy.color = normalColor;
        yield return null;



    }

    /// <summary>
    /// Called every second until a reply arrives. The completion callback is registered again on
    /// each call.
    /// </summary>
    void RequestBundle()
    {
        socket.getBundlesComplete = new Action<C_ArenaBundle[], C_ArenaBundle[]>(getBundlesComplete);
        socket.GetBundles();
    }
    /// <summary>
    /// Stops the bundle polling, caches both arrays as new lists and updates the bundle badge.
    /// </summary>
    void getBundlesComplete(C_ArenaBundle[] arenaBundles, C_ArenaBundle[] specialBundles)
    {
        CancelInvoke("RequestBundle");
        List<C_ArenaBundle> _arenaBundles = new List<C_ArenaBundle>();
        List<C_ArenaBundle> _specialBundles = new List<C_ArenaBundle>();


        foreach (var item in arenaBundles)
        {
            _arenaBundles.Add(item);
        }

        foreach (var item in specialBundles)
        {
            _specialBundles.Add(item);
        }

        SharedInfo.cache.ArenaBundles = _arenaBundles;
        SharedInfo.cache.SpecialBundles = _specialBundles;
        ShowBundleNotifictions();
    }


    /// <summary>
    /// The badge shows the combined arena and special bundle count, formatted into message 22. An
    /// empty cache hides it.
    /// </summary>
    void ShowBundleNotifictions()
    {
        if (SharedInfo.cache.ArenaBundles.Count + SharedInfo.cache.SpecialBundles.Count > 0)
        {
            BundleNotification.active = true;
            BundleNotificationText.text = string.Format(MessaageManager.GetMessage(22), (SharedInfo.cache.SpecialBundles.Count + SharedInfo.cache.ArenaBundles.Count).ToString());
        }
        else
        {
            BundleNotification.active = false;
        }
    }


    public GameObject BundleNotification, AchivementNotification, MessagesNotification, ammoShopNotification, tankNotification;
    public Text BundleNotificationText, AchivementNotificationText, MessagesNotificationText;
    public Sprite[] ArenaSprites;

    /// <summary>
    /// Escape opens a quit confirmation only when no dialog is open and input is enabled. Once
    /// player info has arrived, gold and oil grow by the hourly rate divided by 3600, times the
    /// frame time. For example, 360 per hour adds 0.1 per second.
    /// </summary>
    void Update()
    {
        if (inputEnabled && Input.GetKeyDown(KeyCode.Escape))
        {
            if (!DialogManager.instance.HasDialog())
            {
                DialogManager.instance.Show("DialogYesNo", "خروج", "آیا مایل به خروج هستید؟", (res) => { Application.Quit(); });
            }
        }

        if (playerInfo != null)
        {
            gold += SharedInfo.menuData.MetalCollector.CollectRate() / 3600f * Time.deltaTime;
            oil += SharedInfo.menuData.OilCollector.CollectRate() / 3600f * Time.deltaTime;
        }
    }


    /// <summary>
    /// Runs once per controller. The version code is major * 1000 + minor from Application.version:
    /// "1.13" gives 1013 and "1.11.2" gives 1011. The version string needs at least two numeric
    /// parts. During the tutorial the version is only recorded. Afterwards a newer version, or no
    /// stored version, triggers the notes dialog, but only for the codes in showIt.
    /// </summary>
    void ShowUpdatesWindow(int tutorialStep)
    {
        if (_updatesWindowHasDisplayed)
        {
            return;
        }
        _updatesWindowHasDisplayed = true;

        string[] versionParts = Application.version.Split('.');
        int version = (int.Parse(versionParts[0]) * 1000) + int.Parse(versionParts[1]);

        if (tutorialStep < 95)
        {
            PlayerPrefs.SetInt(PlayerPrefKeys.LastVersionCode, version);
        }
        else
        {
            bool show = false;
            if (PlayerPrefs.HasKey(PlayerPrefKeys.LastVersionCode))
            {
                int lastSeenVersion = PlayerPrefs.GetInt(PlayerPrefKeys.LastVersionCode);

                PlayerPrefs.SetInt(PlayerPrefKeys.LastVersionCode, version);
                if (lastSeenVersion < version)
                {
                    show = true;
                }
            }
            else
            {
                PlayerPrefs.SetInt(PlayerPrefKeys.LastVersionCode, version);
                show = true;
            }

            int[] showIt = { 1011, 1013 };

            if (show)
            {
                bool isNotesVersion = false;
                foreach (var x in showIt)
                {
                    if (x == version)
                    {
                        isNotesVersion = true;
                    }
                }
                if (isNotesVersion)
                {
                    ribbonGameObject.active = true;
                    // The dialog name is built from the version, such as
                    // "DialogUpdateFeatures1013". Back-panel clicks stay disabled until the dialog
                    // is confirmed or closed.
                    DialogManager.instance.Show("DialogUpdateFeatures" + version, "", "", (res) =>
                    {
                        DialogManager.instance.disableBackPanelClick = false;

                    }, (res) =>
                    {
                        DialogManager.instance.disableBackPanelClick = false;
                    });

                    SFXManager.instance.PlayInstance("Applause", SFXType.UI);
                    DialogManager.instance.disableBackPanelClick = true;
                    AudioDialogManager.instance.playIndtance("Update");
                }
            }
        }
    }

    /// <summary>
    /// Initializes Tapligh with the token, registers the result, ready and load-error listeners,
    /// turns test mode off and starts loading the ad unit.
    /// </summary>
    public void LoadAd()
    {
        TaplighInterface.Instance.InitializeTapligh(Tapligh_TOKEN);
        TaplighInterface.Instance.OnAdListener = Tapligh_OnAdResult;
        TaplighInterface.Instance.SetTestEnable(false);
        TaplighInterface.Instance.OnLoadReadyListener = Tapligh_OnAdReady;
        TaplighInterface.Instance.OnLoadErrorListener = Tapligh_OnLoadError;
        TaplighInterface.Instance.LoadAd(Tapligh_UNIT_CODE);
        return;
    }

    /// <summary>
    /// Shows an ad for the same unit code used by LoadAd.
    /// </summary>
    public void ShowAd()
    {
        TaplighInterface.Instance.ShowAd(Tapligh_UNIT_CODE);
    }

    /// <summary>
    /// Maps each ad result to readable text and logs it. An unlisted result logs only the prefix.
    /// </summary>
    void Tapligh_OnAdResult(AdResult result, string token)
    {
        String msg = "Ad Result : ";
        switch (result)
        {
            case AdResult.BAD_TOKEN_USED: msg += "Bad Token Used"; break;
            case AdResult.INTERNAL_ERROR: msg += "Internal Error"; break;
            case AdResult.NO_AD_READY: msg += "No Ad Ready"; break;
            case AdResult.NO_INTERNET_ACSSES: msg += "No Internet Access"; break;
            case AdResult.AD_VIEWED_COMPLETELY: msg += "Ad View Completelty"; break;
            case AdResult.AD_CLICKED: msg += "Ad Clicked"; break;
            case AdResult.AD_IMAGE_CLOSED: msg += "Ad Image Closed"; break;
            case AdResult.AD_VIDEO_CLOSED_AFTER_FULL_VIEW: msg += "Ad Closed After Full View"; break;
            case AdResult.AD_VIDEO_CLOSED_ON_VIEW: msg += "Ad Video Closed On View"; break;
        }
        Debug.Log(msg);
    }

    /// <summary>
    /// Keeps the token from the most recent ad that became ready.
    /// </summary>
    void Tapligh_OnAdReady(string token)
    {
        Tapligh__token = token;
    }

    /// <summary>
    /// Maps each load error to readable text.
    /// </summary>
    void Tapligh_OnLoadError(LoadErrorStatus error)
    {
        String msg = ("On Load Error : ");
        switch (error)
        {
            case LoadErrorStatus.NO_INTERNET_ACCSSES: msg += "No Internet Access"; break;
            case LoadErrorStatus.BAD_TOKEN_USED: msg += "Bad Token Used"; break;
            case LoadErrorStatus.AD_UNIT_DISABLED: msg += "Ad Unit Disabled"; break;
            case LoadErrorStatus.AD_UNIT_NOT_FOUND: msg += "Ad Unit Not Found"; break;
            case LoadErrorStatus.INTERNAL_ERROR: msg += "Internal Error"; break;
            case LoadErrorStatus.NO_AD_READY: msg += "No Ad Ready"; break;
        }
    }

    /// <summary>
    /// Splits the string at its first ';' and skips any run of ';' that follows. For example,
    /// "a;;b" gives ["a", "b"]. The input must contain a ';', because IndexOf returns -1 otherwise
    /// and Substring(0, -1) throws.
    /// </summary>
    List<String> Tapligh_GetResultArguments(String result)
    {
        List<String> msgs = new List<String>();
        int index = result.IndexOf(';');
        msgs.Add(result.Substring(0, index));
        Debug.Log("First Message : " + msgs[0]);
        for (; index < result.Length; index++)
            if (result[index] != ';')
                break;
        msgs.Add(result.Substring(index));
        Debug.Log("First Message : " + msgs[1]);
        return msgs;
    }

    /// <summary>
    /// Every token result falls through to a case with no action.
    /// </summary>
    void Tapligh_OnVerifyListener(TokenResult tokenResult)
    {
        switch (tokenResult)
        {
            case TokenResult.TOKEN_NOT_FOUND:
                break;
            case TokenResult.TOKEN_EXPIRED:
                break;
            case TokenResult.NOT_USED:
                break;
            case TokenResult.SUCCESS:
                break;
            case TokenResult.INTERNAL_ERROR:
                break;
        }
    }
}
