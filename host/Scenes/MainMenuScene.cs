using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "mainMenuScene": the menu (UIController and the buildings, tank, avatar, badges and resource
/// bars it drives), its dialogs, the tutorial overlay and the helpers the menu's scripts reach by
/// name or by their static instance.
/// </summary>
public static class MainMenuScene
{
    public static void Build()
    {
        SceneBuilder.Begin();
        // Scripts wake in the order they are added: those the menu reaches in its Awake and Start
        // come first.
        SceneBuilder.Add<SFXManager>(SceneBuilder.Root("SFX"));

        ResourceBarController bars = SceneBuilder.Add<ResourceBarController>(SceneBuilder.Root("ResourceBar"));
        SceneBuilder.Fill(bars);
        ResourceDisplayer gems = SceneBuilder.Add<ResourceDisplayer>(SceneBuilder.Child(bars.gameObject, "barGem"));
        gems.resourceType = ResourceType.Gem;
        SceneBuilder.Fill(gems);

        CollectorPositions positions = SceneBuilder.Add<CollectorPositions>(SceneBuilder.Root("CollectorPositions"));
        SceneBuilder.Fill(positions);

        ResourceFlyer flyer = SceneBuilder.Add<ResourceFlyer>(SceneBuilder.Root("ResourceFlyer"));
        flyer.GemPrefab = SceneBuilder.Prefab("Gem");
        flyer.OilPrefab = SceneBuilder.Prefab("Oil");
        flyer.MetalPrefab = SceneBuilder.Prefab("Metal");
        flyer.CoinPrefab = SceneBuilder.Prefab("Coin");
        flyer.CupPrefab = SceneBuilder.Prefab("Cup");
        flyer.XPPrefab = SceneBuilder.Prefab("XP");

        TutorialOverlay.Build();

        GameObject avatarObject = SceneBuilder.Root("Avatar");
        SceneBuilder.Add<UnityEngine.UI.Image>(avatarObject);
        MainMenuAvatarController avatar = SceneBuilder.Add<MainMenuAvatarController>(avatarObject);
        SceneBuilder.Fill(avatar);
        avatar.AllAvatars.sprites = SceneBuilder.Sprites("Avatar", AvatarCount);

        GameObject menuObject = SceneBuilder.Root("MainMenu");
        UIController menu = SceneBuilder.Add<UIController>(menuObject);
        // The buildings are tapped where they stand.
        menu.TankShop = Building(menuObject, "TankShop");
        menu.MetalCollector = Building(menuObject, "MetalCollector");
        menu.Storage = Building(menuObject, "Storage");
        menu.OilCollector = Building(menuObject, "OilCollector");
        menu.AmmoShop = Building(menuObject, "AmmoShop");
        menu.timerTankShop = menu.TankShop.timer;
        menu.timerMetalCollector = menu.MetalCollector.timer;
        menu.timerStorage = menu.Storage.timer;
        menu.timerOilCollector = menu.OilCollector.timer;
        menu.timerAmmoShop = menu.AmmoShop.timer;
        // The badges: each a hidden marker with its count, shown when there is something to show.
        menu.BundleNotificationText = Badge(menuObject, "BundleNotification", out menu.BundleNotification);
        menu.AchivementNotificationText = Badge(menuObject, "AchivementNotification", out menu.AchivementNotification);
        menu.MessagesNotificationText = Badge(menuObject, "MessagesNotification", out menu.MessagesNotification);
        menu.Music1Prefab = SceneBuilder.Add<AudioSource>(SceneBuilder.Prefab("Music1"));
        menu.ArenaSprites = SceneBuilder.Sprites("Arena", SharedInfo.cache.arenas.Count).ToArray();
        // The chest a quest chest or the tutorial's end opens, and the card of a daily gift.
        ListOfSprites bulletSprites = SceneBuilder.Add<ListOfSprites>(SceneBuilder.Child(menuObject, "BulletSprites", false));
        bulletSprites.sprites = SceneBuilder.BulletSprites();
        menu.chestDisplayer = AmmoShopScene.ChestDisplayer(menuObject, bulletSprites);
        menu.cardDisplayer = CardDisplayer(menuObject, bulletSprites);
        SceneBuilder.Fill(menu);
        // The trophy count plays its own animation when it changes.
        SceneBuilder.Add<Animator>(menu.txtTrophy.gameObject);
        menu.gemGift.resourceType = ResourceType.Gem;
        menu.metalGift.resourceType = ResourceType.Metal;
        menu.TankDisplayer.AllTanks = MenuTankPrefabs();
        // Shown by the code when there is something to show.
        foreach (GameObject hidden in new[] { menu.ammoShopNotification, menu.tankNotification, menu.ribbonGameObject, menu.StartBattleCanvas,
            menu.cardDisplayer.gameObject })
        {
            hidden.SetActive(false);
        }

        // The dialogs come last: they show on top of the menu.
        DialogManager dialogs = SceneBuilder.Add<DialogManager>(SceneBuilder.Root("DialogManager"));
        SceneBuilder.FillDialogManager(dialogs);
        CompleteMenuDialogs(dialogs.dialogs);
    }

    /// <summary>
    /// The avatar art: one picture for each avatar of the game.
    /// </summary>
    const int AvatarCount = 12;

    static CardDisplayer CardDisplayer(GameObject parent, ListOfSprites bulletSprites)
    {
        CardDisplayer card = SceneBuilder.Add<CardDisplayer>(SceneBuilder.Child(parent, "cardDisplayer"));
        card.ChestItemBullet1 = (ChestItemController)SceneBuilder.Prefab(typeof(ChestItemController), "ChestItemBullet1");
        card.ChestItemBullet2 = (ChestItemController)SceneBuilder.Prefab(typeof(ChestItemController), "ChestItemBullet2");
        card.ChestItemBullet3 = (ChestItemController)SceneBuilder.Prefab(typeof(ChestItemController), "ChestItemBullet3");
        card.BulletSprites = bulletSprites;
        SceneBuilder.Fill(card);
        return card;
    }

    /// <summary>
    /// The menu's own dialogs, as their prefabs are laid out: the parts the code finds by type or
    /// makes copies of, and the tabs and panels it shows and hides.
    /// </summary>
    static void CompleteMenuDialogs(List<Dialog> dialogs)
    {
        foreach (Dialog dialog in dialogs)
        {
            if (dialog is DialogQuest quest)
                CompleteQuests(quest);
            else if (dialog is DialogArena arena)
                CompleteArena(arena);
            else if (dialog is DialogProfile profile)
                CompleteProfile(profile);
            else if (dialog is DialogBuyAvatar buyAvatar)
            {
                buyAvatar.BuyAvatarButtonPrefab.SetActive(false);
                buyAvatar.BuyAvatarButtonPrefab = AvatarButtonPrefab("BuyAvatarButton", typeof(ButAvatarButton));
            }
            else if (dialog is DialogSettings settings)
            {
                // Closing is the close button's (both ways save the settings).
                settings.OKButton.gameObject.SetActive(false);
                settings.CancelButton.gameObject.SetActive(false);
            }
            else if (dialog is DialogUpdateFeatures features)
            {
                // The release notes close with their OK, once it is enabled.
                features.CloseButton.gameObject.SetActive(false);
                features.CloseButton = features.btnOK;
            }
        }
    }

    /// <summary>
    /// The daily quests tab (two quest slots that show themselves when filled, the three gifts)
    /// and the hidden achievements tab with its rows; the chest and card shows are the menu's.
    /// </summary>
    static void CompleteQuests(DialogQuest quest)
    {
        foreach (QuestButton slot in new[] { quest.dQuest1, quest.dQuest2 })
        {
            SceneBuilder.Add<Animator>(slot.gameObject);
            slot.transform.SetParent(quest.panelDailyQuests.transform, false);
            slot.gameObject.SetActive(false);
        }
        quest.dQuest3.gameObject.SetActive(false);
        DailyGiftButton[] gifts = { quest.btnDailyGift1, quest.btnDailyGift2, quest.btnDailyGift3 };
        for (int i = 0; i < gifts.Length; i++)
        {
            DailyGiftButton gift = gifts[i];
            gift.Step = i + 1;
            // The gift is its own button.
            gift.btn.gameObject.SetActive(false);
            gift.btn = gift.GetComponent<Button>();
            gift.bulletSprites.sprites = SceneBuilder.BulletSprites();
            gift.bulletSprites.gameObject.SetActive(false);
            gift.transform.SetParent(quest.panelDailyQuests.transform, false);
        }
        quest.dailyGiftsPanelAnimator.transform.SetParent(quest.panelDailyQuests.transform, false);
        quest.achivementsPanel.transform.SetParent(quest.panelAchivements.transform, false);
        quest.achivementsPanel.rowPrefab.SetActive(false);
        quest.achivementsPanel.rowPrefab = SceneBuilder.Prefab("AchivementRow");
        SceneBuilder.Add<Text>(quest.achivementsPanel.rowPrefab);
        SceneBuilder.Button(quest.achivementsPanel.rowPrefab, "btnClaim").GetComponentInChildren<Text>().text = "Claim";
        quest.AchivementNotificationText.transform.SetParent(quest.AchivementNotification.transform, false);
        quest.panelAchivements.SetActive(false);
        quest.chestDisplayer.gameObject.SetActive(false);
        quest.cardDisplayer.gameObject.SetActive(false);
    }

    /// <summary>
    /// The arenas tab: a page for each arena of the game's table, scrolled by the snap; the
    /// leaderboard tab starts hidden, its rows made from a row of four texts.
    /// </summary>
    static void CompleteArena(DialogArena arena)
    {
        GameObject pages = arena.arenaScroll.gameObject;
        SceneBuilder.Add<ScrollRect>(pages);
        arena.TabArenas.Add(pages);
        GameObject board = SceneBuilder.Child(arena.gameObject, "Leaderboard", false);
        arena.TabLeaderBoard.Add(board);
        LeaderboardController leaderboard = SceneBuilder.Add<LeaderboardController>(board);
        leaderboard.rowPrefab = SceneBuilder.Prefab("LeaderboardRow");
        SceneBuilder.Add<Image>(leaderboard.rowPrefab);
        foreach (string text in new[] { "txtRank", "txtName", "txtClan", "txtTrophy" })
            SceneBuilder.Label(leaderboard.rowPrefab, text, "");
        SceneBuilder.Fill(leaderboard);
        leaderboard.btnResetGifts.GetComponentInChildren<Text>(true).text = "Season gifts";
        foreach (C_Arena table in SharedInfo.cache.arenas)
        {
            ArenaController page = SceneBuilder.Add<ArenaController>(SceneBuilder.Child(pages, "Arena" + table.Id));
            page.ArenaId = table.Id;
            SceneBuilder.Fill(page);
            page.imgArena.sprite = new Sprite { name = "Arena" + table.Id };
            arena.arenaControllers.Add(page);
        }
    }

    /// <summary>
    /// The avatar picker's button, and a medal for each kind of achievement that gives one, its
    /// grades from the lowest up (as the game's achievements table lists them).
    /// </summary>
    static void CompleteProfile(DialogProfile profile)
    {
        profile.SelectAvatarButtonPrefab.SetActive(false);
        profile.SelectAvatarButtonPrefab = AvatarButtonPrefab("SelectAvatarButton", typeof(SelectAvatarButton));
        List<C_MainQuestDetails> achievements = PlayerPrefs.HasKey(PlayerPrefKeys.CacheMainQuests)
            ? PlayerPrefs.GetString(PlayerPrefKeys.CacheMainQuests).Deserialize<List<C_MainQuestDetails>>() : new List<C_MainQuestDetails>();
        List<ProfileMedalController> medals = new List<ProfileMedalController>();
        foreach (IGrouping<string, C_MainQuestDetails> kind in achievements.Where(x => x.HasMedal).OrderBy(x => x.Order).GroupBy(x => x.Type))
        {
            ProfileMedalController medal = SceneBuilder.Add<ProfileMedalController>(SceneBuilder.Child(profile.gameObject, "medal" + kind.Key));
            medal.subAchivementsId = kind.Select(x => x.Id).ToList();
            medal.gradeSprites = kind.Select(x => new Sprite { name = "Medal" + x.Id }).ToArray();
            SceneBuilder.Fill(medal);
            medals.Add(medal);
        }
        profile.achivementMedals = medals.ToArray();
    }

    /// <summary>
    /// An avatar button of an avatar list, showing its avatar's picture.
    /// </summary>
    static GameObject AvatarButtonPrefab(string name, System.Type type)
    {
        GameObject prefab = SceneBuilder.Prefab(name);
        SceneBuilder.Add<Button>(prefab);
        Component button = SceneBuilder.Add(prefab, type);
        SceneBuilder.Fill(button);
        ListOfSprites avatars = button is SelectAvatarButton select ? select.avatars : ((ButAvatarButton)button).avatars;
        avatars.sprites = SceneBuilder.Sprites("Avatar", AvatarCount);
        avatars.gameObject.SetActive(false);
        return prefab;
    }

    static LevelUpController Building(GameObject menu, string name)
    {
        GameObject go = SceneBuilder.Child(menu, name);
        LevelUpController building = SceneBuilder.Add<LevelUpController>(go);
        building.button = SceneBuilder.Add<UnityEngine.UI.Button>(go);
        SceneBuilder.Fill(building);
        building.timer.gameObject.SetActive(false);
        building.updateComplete.SetActive(false);
        return building;
    }

    static UnityEngine.UI.Text Badge(GameObject menu, string name, out GameObject badge)
    {
        badge = SceneBuilder.Child(menu, name, false);
        return SceneBuilder.Label(badge, "Text", "").GetComponent<UnityEngine.UI.Text>();
    }

    /// <summary>
    /// A menu picture of each tank in the game's table, as TankChanger shows them.
    /// </summary>
    public static List<InMenuTankController> MenuTankPrefabs()
    {
        List<InMenuTankController> tanks = new List<InMenuTankController>();
        foreach (int id in SharedInfo.cache.AllTanks.Select(x => x.Id).Distinct())
        {
            GameObject prefab = SceneBuilder.Prefab("Tank" + id);
            SceneBuilder.Add<Animator>(prefab);
            SceneBuilder.Add<AudioSource>(prefab);
            InMenuTankController tank = SceneBuilder.Add<InMenuTankController>(prefab);
            tank.LockObject = SceneBuilder.Prefab("Lock");
            SceneBuilder.Fill(tank);
            tank.TankId = id;
            tanks.Add(tank);
        }
        return tanks;
    }
}
