using System.Collections.Generic;
using System.Linq;
using UnityEngine;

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

        GalveNix flyer = SceneBuilder.Add<GalveNix>(SceneBuilder.Root("GalveNix"));
        flyer.GemPrefab = SceneBuilder.Prefab("Gem");
        flyer.OilPrefab = SceneBuilder.Prefab("Oil");
        flyer.MetalPrefab = SceneBuilder.Prefab("Metal");
        flyer.CoinPrefab = SceneBuilder.Prefab("Coin");
        flyer.CupPrefab = SceneBuilder.Prefab("Cup");
        flyer.XPPrefab = SceneBuilder.Prefab("XP");

        DialogManager dialogs = SceneBuilder.Add<DialogManager>(SceneBuilder.Root("DialogManager"));
        SceneBuilder.FillDialogManager(dialogs);

        TutorialManager tutorial = SceneBuilder.Add<TutorialManager>(SceneBuilder.Root("TutorialManager"));
        SceneBuilder.Fill(tutorial);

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
        SceneBuilder.Fill(menu);
        // The trophy count plays its own animation when it changes.
        SceneBuilder.Add<Animator>(menu.txtTrophy.gameObject);
        menu.gemGift.resourceType = ResourceType.Gem;
        menu.metalGift.resourceType = ResourceType.Metal;
        menu.TankDisplayer.AllTanks = MenuTankPrefabs();
        // Shown by the code when there is something to show.
        foreach (GameObject hidden in new[] { menu.ammoShopNotification, menu.tankNotification, menu.ribbonGameObject, menu.StartBattleCanvas,
            menu.cardDisplayer.gameObject, menu.chestDisplayer.gameObject })
        {
            hidden.SetActive(false);
        }
    }

    /// <summary>
    /// The avatar art: one picture for each avatar of the game.
    /// </summary>
    const int AvatarCount = 12;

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
