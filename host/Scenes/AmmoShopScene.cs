using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "AmmoShopScene": the ammo shop (AmmoShopController) with its scrolling list of ammo tiles in
/// four sections, the three chests for sale and their opening show, the card shown when an ammo is
/// upgraded, its dialogs, and the helpers its scripts reach by name or by their static instance.
/// </summary>
public static class AmmoShopScene
{
    public static void Build()
    {
        SceneBuilder.Begin();
        GarageScene.Helpers();
        TutorialOverlay.Build();

        ListOfSprites bulletSprites = GarageScene.BulletSprites();
        CardUpdaterController card = SceneBuilder.Add<CardUpdaterController>(SceneBuilder.Root("CardUpdater"));
        card.bulletSprites = bulletSprites;
        card.panel = SceneBuilder.Child(card.gameObject, "panel", false);
        card.imgIcon = SceneBuilder.Add<Image>(SceneBuilder.Child(card.panel, "imgIcon"));
        card.txtLevel = SceneBuilder.Label(card.panel, "txtLevel", "").GetComponent<Text>();

        GameObject root = SceneBuilder.Root("AmmoShop");
        AmmoShopController shop = SceneBuilder.Add<AmmoShopController>(root);
        shop.scrollRect = SceneBuilder.Add<ScrollRect>(SceneBuilder.Child(root, "scrollRect"));
        // The list shows about a screen's height of tiles at a time.
        shop.scrollRect.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 1000);
        shop.scrollablePanel = SceneBuilder.Child(shop.scrollRect.gameObject, "scrollablePanel");
        shop.btnBuyAmmoPrefab = AmmoTilePrefab(bulletSprites);
        shop.canvasRaycaster = SceneBuilder.Add<GraphicRaycaster>(root);
        shop.shopChestDisplayer = ChestDisplayer(root, bulletSprites);
        // Each chest for sale is tapped on its picture or on its price (btn1, btn2).
        shop.ChestButton1 = ChestButton(root, "ChestButton1");
        shop.ChestButton2 = ChestButton(root, "ChestButton2");
        shop.ChestButton3 = ChestButton(root, "ChestButton3");
        SceneBuilder.Fill(shop);
        shop.TapFinger.SetActive(false);
    }

    public static ShopChestButton ChestButton(GameObject parent, string name)
    {
        ShopChestButton button = SceneBuilder.Add<ShopChestButton>(SceneBuilder.Child(parent, name));
        SceneBuilder.Fill(button);
        return button;
    }

    /// <summary>
    /// A tile of the list: the ammo's icon, count, level and oil price, with the lock and the
    /// "coming soon" mark it shows when they apply.
    /// </summary>
    static GameObject AmmoTilePrefab(ListOfSprites bulletSprites)
    {
        GameObject tile = SceneBuilder.Prefab("btnBuyAmmo");
        SceneBuilder.Add<Button>(tile);
        BuyBulletButton button = SceneBuilder.Add<BuyBulletButton>(tile);
        button.bulletSprites = bulletSprites;
        SceneBuilder.Fill(button);
        return tile;
    }

    /// <summary>
    /// The chest opening show, hidden until a chest is opened: a chest of each kind (its ChestId),
    /// and a reward card of each kind that it shows one by one, then all together.
    /// </summary>
    public static ShopChestDisplayer ChestDisplayer(GameObject parent, ListOfSprites bulletSprites)
    {
        GameObject go = SceneBuilder.Child(parent, "shopChestDisplayer");
        SceneBuilder.Add<Animator>(go);
        ShopChestDisplayer displayer = SceneBuilder.Add<ShopChestDisplayer>(go);
        displayer.Chests = new System.Collections.Generic.List<ChestController>();
        foreach (ChestType type in System.Enum.GetValues(typeof(ChestType)))
        {
            GameObject chest = SceneBuilder.Prefab("Chest" + type);
            ChestController controller = SceneBuilder.Add<ChestController>(chest);
            controller.ChestId = (int)type;
            controller.animator = SceneBuilder.Add<Animator>(chest);
            displayer.Chests.Add(controller);
        }
        foreach (FieldInfo f in typeof(ShopChestDisplayer).GetFields())
        {
            if (f.FieldType == typeof(ChestItemController))
                f.SetValue(displayer, SceneBuilder.Prefab(typeof(ChestItemController), f.Name));
        }
        displayer.BulletesSprites = bulletSprites;
        displayer.ResourceSprites = SceneBuilder.Add<ListOfSprites>(SceneBuilder.Child(go, "ResourceSprites"));
        displayer.ResourceSprites.sprites = SceneBuilder.Sprites("AmmoResource", SceneBuilder.AmmoResourceCount);
        SceneBuilder.Fill(displayer);
        go.SetActive(false);
        return displayer;
    }
}
