using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Garage": the tank shop (TankShopController) with its strip of tank cards, the selected tank
/// and its stats, the tank's special ammo cards, its dialogs, and the helpers its scripts reach by
/// name or by their static instance.
/// </summary>
public static class GarageScene
{
    public static void Build()
    {
        SceneBuilder.Begin();
        Helpers();
        TutorialOverlay.Build();

        GameObject garage = SceneBuilder.Root("Garage");
        TankShopController shop = SceneBuilder.Add<TankShopController>(garage);
        shop.TankDisplayer = SceneBuilder.Add<TankChanger>(SceneBuilder.Child(garage, "TankDisplayer"));
        shop.TankDisplayer.AllTanks = MainMenuScene.MenuTankPrefabs();
        shop.TankDisplayer.LockObjectAnimator = SceneBuilder.Add<Animator>(SceneBuilder.Child(shop.TankDisplayer.gameObject, "Lock"));
        shop.snapScroll = SceneBuilder.Add<MySnapScrolling>(SceneBuilder.Child(garage, "snapScroll"));
        shop.snapScroll.content = SceneBuilder.Child(shop.snapScroll.gameObject, "content").GetComponent<RectTransform>();
        shop.snapScroll.tankButtonPrefab = TankCardPrefab();
        shop.bulletSprites = BulletSprites();
        shop.tankAmmoButtonPrefab = AmmoCardPrefab(shop.bulletSprites);
        // Shown by the level-up animation.
        shop.levelupObject = SceneBuilder.Child(garage, "levelupObject", false);
        SceneBuilder.Add<Animator>(shop.levelupObject);
        SceneBuilder.Fill(shop);
        // Buttons of the special ammo that the code neither wires nor shows; the ammo cards
        // (ammoesLocation) took their place.
        foreach (Button unused in new[] { shop.spcAmmoBtn1, shop.spcAmmoBtn2, shop.spcAmmoBtn3, shop.spcAmmoBtn4 })
            unused.gameObject.SetActive(false);
        // The character's button has no listener in the code; the scene wires it to the
        // controller's method, as a scene file's persistent listener does.
        Button driverInfo = SceneBuilder.Button(garage, "btnDisplayDriverInfo");
        MethodInfo showDriver = typeof(TankShopController).GetMethod("btnDisplayDriverInfo_Click", BindingFlags.Instance | BindingFlags.NonPublic);
        driverInfo.onClick.AddListener(() => showDriver.Invoke(shop, null));
    }

    /// <summary>
    /// What each shop scene has besides its own screen: the sound effects, the icons that fly to
    /// the counters, the counters' places, and the dialogs.
    /// </summary>
    public static void Helpers()
    {
        SceneBuilder.Add<SFXManager>(SceneBuilder.Root("SFX"));
        SceneBuilder.Fill(SceneBuilder.Add<CollectorPositions>(SceneBuilder.Root("CollectorPositions")));
        ResourceFlyer flyer = SceneBuilder.Add<ResourceFlyer>(SceneBuilder.Root("ResourceFlyer"));
        flyer.GemPrefab = SceneBuilder.Prefab("Gem");
        flyer.OilPrefab = SceneBuilder.Prefab("Oil");
        flyer.MetalPrefab = SceneBuilder.Prefab("Metal");
        flyer.CoinPrefab = SceneBuilder.Prefab("Coin");
        flyer.CupPrefab = SceneBuilder.Prefab("Cup");
        flyer.XPPrefab = SceneBuilder.Prefab("XP");
        SceneBuilder.FillDialogManager(SceneBuilder.Add<DialogManager>(SceneBuilder.Root("DialogManager")));
    }

    /// <summary>
    /// The scene's ammo icons, picked by ammo id (sprite "Ammo" + id).
    /// </summary>
    public static ListOfSprites BulletSprites()
    {
        ListOfSprites list = SceneBuilder.Add<ListOfSprites>(SceneBuilder.Root("BulletSprites"));
        list.sprites = SceneBuilder.BulletSprites();
        return list;
    }

    /// <summary>
    /// A card of the strip: the tank's name, its price or level requirement, and a drawing of each
    /// tank of the game, of which the card shows its own.
    /// </summary>
    static NewTankButton TankCardPrefab()
    {
        GameObject card = SceneBuilder.Prefab("TankCard");
        SceneBuilder.Add<Image>(card);
        NewTankButton button = SceneBuilder.Add<NewTankButton>(card);
        button.tanks = SceneBuilder.CanvasTanks(card);
        SceneBuilder.Fill(button);
        return button;
    }

    static TankAmmoButton AmmoCardPrefab(ListOfSprites bulletSprites)
    {
        GameObject card = SceneBuilder.Prefab("AmmoCard");
        TankAmmoButton button = SceneBuilder.Add<TankAmmoButton>(card);
        button.btn = SceneBuilder.Add<Button>(card);
        button.anim = SceneBuilder.Add<Animator>(card);
        button.rectTransform = card.GetComponent<RectTransform>();
        button.sprites = bulletSprites;
        SceneBuilder.Fill(button);
        return button;
    }
}
