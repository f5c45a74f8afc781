using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "ShopScene": the shop (ShopSceneController) with its list of offers (gem packs for real money,
/// oil and metal packs for gems, the day's ammo deals, free ammo for a video, half-price chests, the
/// video chest and the bundles), the reveal of a bought bundle and of a chest, its dialogs, and the
/// helpers its scripts reach by name or by their static instance.
/// </summary>
public static class ShopScene
{
    public static void Build()
    {
        SceneBuilder.Begin();
        GarageScene.Helpers();
        ListOfSprites bulletSprites = GarageScene.BulletSprites();

        GameObject root = SceneBuilder.Root("Shop");
        ShopSceneController shop = SceneBuilder.Add<ShopSceneController>(root);
        shop.scrollRect = SceneBuilder.Add<ScrollRect>(SceneBuilder.Child(root, "scrollRect"));
        GameObject list = SceneBuilder.Child(shop.scrollRect.gameObject, "content");
        // The gem packs are a third of the way down the list.
        shop.gemScrollPosition = 0.66f;
        shop.gemPacks = Packs(list, "gemPack", 6);
        shop.oilPacks = Packs(list, "oilPack", 3);
        shop.metalPacks = Packs(list, "metalPack", 3);
        shop.dealAmmo = AmmoOffers(list, "dealAmmo", bulletSprites);
        shop.videoAmmo = AmmoOffers(list, "videoAmmo", bulletSprites);
        shop.chests = Enumerable.Range(1, 3).Select(i => AmmoShopScene.ChestButton(list, "chest" + i)).ToArray();
        shop.btnVideoChest = SceneBuilder.Button(list, "btnVideoChest");
        shop.bundlesLocation = SceneBuilder.Child(list, "bundles").transform;
        shop.bundlePrefab = BundlePrefab();
        shop.bundleItemPrefab = BundleItemPrefab();
        shop.chestDisplayer = AmmoShopScene.ChestDisplayer(root, bulletSprites);
        SceneBuilder.Fill(shop);
    }

    static ShopButton[] Packs(GameObject list, string name, int count)
    {
        ShopButton[] packs = new ShopButton[count];
        for (int i = 0; i < count; i++)
        {
            GameObject go = SceneBuilder.Button(list, name + (i + 1)).gameObject;
            packs[i] = SceneBuilder.Add<ShopButton>(go);
            SceneBuilder.Add<CoinMotion>(go);
            SceneBuilder.Fill(packs[i]);
        }
        return packs;
    }

    static ShopAmmoButton[] AmmoOffers(GameObject list, string name, ListOfSprites bulletSprites)
    {
        ShopAmmoButton[] offers = new ShopAmmoButton[3];
        for (int i = 0; i < offers.Length; i++)
        {
            GameObject go = SceneBuilder.Button(list, name + (i + 1)).gameObject;
            SceneBuilder.Add<CanvasGroup>(go);
            offers[i] = SceneBuilder.Add<ShopAmmoButton>(go);
            offers[i].sprites = bulletSprites;
            SceneBuilder.Fill(offers[i]);
            offers[i].IconAnimated.gameObject.SetActive(false);
        }
        return offers;
    }

    /// <summary>
    /// A bundle's card: its title, price, time left, and a row for each thing it holds.
    /// </summary>
    static ShopBundleButton BundlePrefab()
    {
        GameObject card = SceneBuilder.Prefab("Bundle");
        SceneBuilder.Add<Button>(card);
        ShopBundleButton bundle = SceneBuilder.Add<ShopBundleButton>(card);
        bundle.anim = SceneBuilder.Add<Animator>(card);
        bundle.rctChest = SceneBuilder.Add<Image>(SceneBuilder.Child(card, "rctChest")).GetComponent<RectTransform>();
        bundle.chestSprites = SceneBuilder.Sprites("Chest", System.Enum.GetValues(typeof(ChestType)).Length).ToArray();
        SceneBuilder.Fill(bundle);
        return bundle;
    }

    /// <summary>
    /// One thing of a bought bundle, shown in turn: its amount, or a tank (the menu's picture of
    /// each tank, by id).
    /// </summary>
    static BundleItem BundleItemPrefab()
    {
        GameObject go = SceneBuilder.Prefab("BundleItem");
        BundleItem item = SceneBuilder.Add<BundleItem>(go);
        item.animator = SceneBuilder.Add<Animator>(go);
        item.TankRandomObject = SceneBuilder.Child(go, "TankRandomObject", false);
        item.Tanks = MainMenuScene.MenuTankPrefabs().OrderBy(t => t.TankId).Select(t => t.gameObject).ToList();
        SceneBuilder.Fill(item);
        item.particle.SetActive(false);
        return item;
    }
}
