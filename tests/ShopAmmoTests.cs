using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The ammo shop ("AmmoShopScene", AmmoShopController) as the host builds it, reached from the
/// menu's ammo shop, against the server's stand-in in-process.
/// </summary>
public class ShopAmmoTests : ShopTests
{
    void EnterTheAmmoShop(string id, System.Action inTheMenu = null)
    {
        player = StartInTheMenu(id, p =>
        {
            p.Info.AmmoShopLevel = 2;
            p.Info.Metal = 500;
            p.Info.Oil = 100;
            p.Info.Gem = 100;
            p.Info.Res_Stone = 2;
            p.Info.Res_Rope = 1;
        });
        // The shop's offers, which the menu fetched, are dropped: the ammo shop fetches them itself.
        // So is the tutorial's ammo that the shop scrolls to: the program keeps it for its whole
        // run, and the tutorial tests run in this process too.
        SharedInfo.cache.ShopDetails = null;
        SharedInfo.AmmoShopScrollToBulletId = -1;
        if (inTheMenu != null)
            inTheMenu();
        Enter("MainMenu/AmmoShop", "DialogAmmoShop(Clone)/btnEnterAmmoShop", "AmmoShopScene", "AmmoShop/txtChestsHeader");
        FramesUntil(() => GameObject.Find("AmmoShop/Loading") == null);
    }

    /// <summary>
    /// The name the host clicks an ammo's tile by: the tiles share one name, so its place among
    /// the shown ones.
    /// </summary>
    static string Tile(int ammoId)
    {
        BuyBulletButton[] shown = GameObject.Find("AmmoShop/scrollRect/scrollablePanel").GetComponentsInChildren<BuyBulletButton>();
        return "btnBuyAmmo(Clone)#" + (System.Array.FindIndex(shown, b => b.BulletId == ammoId) + 1);
    }

    [Fact]
    public void AmmoIsBoughtWithOilThenWithGemsAndTheServersCountShows()
    {
        EnterTheAmmoShop("ammo-buy");
        // Ammo 6 costs 40 oil or 3 gems a round; the third round finds the oil short.
        Do("click " + Tile(6), "click btn1x", "click btn1x", "click btn1x");
        Assert.Equal("3", TextOf("DialogAcceptBuy(Clone)/txtGemValue"));
        Do("click DialogAcceptBuy(Clone)/OkButton", "wait 0.3", "click DialogBuyAmmo(Clone)/CloseButton");

        FramesUntil(() => ServerAmmo(6) == 3 && Object.FindObjectsOfType<BuyBulletButton>().First(x => x.BulletId == 6).txtCount.text == "3");
        Assert.Equal(20, OnServer(p => (int)p.Info.Oil));
        Assert.Equal(97, OnServer(p => (int)p.Info.Gem));
        Assert.Equal(20, SharedInfo.resources.Oil);

        Do("click AmmoShop/btnBack");
        FramesUntil(() => EngineHost.ActiveScene == "mainMenuScene" && GameObject.Find("MainMenu/AmmoShop") != null);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AnAmmoIsUpgradedWhenItsMaterialsSufficeWhichTheMaterialsDialogShows()
    {
        EnterTheAmmoShop("ammo-upgrade");
        // Ammo 6 needs 2 batteries and a wick.
        Do("click " + Tile(6));
        Assert.False(GameObject.Find("DialogBuyAmmo(Clone)/btnUpgrade").GetComponent<Button>().interactable);
        Do("click DialogBuyAmmo(Clone)/CloseButton", "wait 0.2", "click AmmoShop/btnShowResources");
        Assert.Equal("0", TextOf("DialogUpdateResources(Clone)/txtBattery"));
        Assert.Equal("2", TextOf("DialogUpdateResources(Clone)/txtStone"));
        Do("click DialogUpdateResources(Clone)/CloseButton", "wait 0.2");

        // Ammo 0 needs 2 stones, a rope and 160 metal.
        Do("click " + Tile(0), "click btnUpgrade");
        FramesUntil(() => TextOf("DialogBuyAmmo(Clone)/txtAmmoLevel") == "Level 2");
        Assert.Equal("Level 2", TextOf("CardUpdater/panel/txtLevel"));
        Assert.True(OnServer(p => p.GetAmmo(0).Level == 2 && p.Info.Metal == 340 && p.Info.Res_Stone == 0 && p.Info.Res_Rope == 0));
        Assert.Equal(340, SharedInfo.resources.Metal);
        Assert.Equal(0, SharedInfo.resources.Res_Stone.Get());
        FramesUntil(() => GameObject.Find("CardUpdater/panel") == null);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ABoughtChestRevealsItsContentsOneByOne()
    {
        EnterTheAmmoShop("ammo-chest");
        FramesUntil(() => TextOf("ChestButton2/txtPrice") == "60");
        Do("click ChestButton2/btn2");
        Assert.Equal("60", TextOf("DialogShopChestPreview(Clone)/txtPrice"));
        Do("click DialogShopChestPreview(Clone)/OkButton", "click DialogAcceptBuy(Clone)/OkButton");
        FramesUntil(() => GameObject.Find("AmmoShop/shopChestDisplayer/ChestLocation/ChestLogisticsPack(Clone)") != null);
        Assert.Equal(40, OnServer(p => (int)p.Info.Gem));

        // The first tap opens the chest on its metal.
        Do("press 300 300", "release");
        string metal = GameObject.Find("ChestLocation/ChestItemMetal(Clone)/textMesh").GetComponent<TextMesh>().text;
        Assert.Equal(500 + int.Parse(metal), SharedInfo.resources.Metal);
        Assert.Equal(OnServer(p => (int)p.Info.Metal), SharedInfo.resources.Metal);
        Do("wait 0.5", "press 300 300", "release");
        Assert.Equal("Oil", TextOf("ChestLocation/ChestItemOil(Clone)/txtAmmoName"));
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// Seven special ammos take two rows of five, and the list reaches below the second.
    /// </summary>
    [Fact]
    public void TheListReachesBelowTheLastRowOfSpecialAmmo()
    {
        EnterTheAmmoShop("ammo-rows", () => SharedInfo.cache.AllBulletsInfo = SharedInfo.cache.AllBulletsInfo.Where(b => b.bltID < 60).ToArray());
        float lowest = AmmoShopController.instance.bulletButtons.Max(b => -b.rectTransform.anchoredPosition.y);
        Assert.True(lowest < GameObject.Find("AmmoShop/scrollRect/scrollablePanel").GetComponent<RectTransform>().sizeDelta.y);
    }

    /// <summary>
    /// A chest with nothing in it shows an empty summary on the first tap and goes on the second.
    /// </summary>
    [Fact]
    public void AnEmptyChestClosesOnTheSecondTap()
    {
        EnterTheAmmoShop("ammo-empty-chest");
        lock (server.World)
        {
            foreach (C_ChestContent c in server.World.tables.CacheChests.First(x => x.chestType == ChestType.LogisticsPack).contents)
                c.fromMetal = c.toMetal = c.fromOil = c.toOil = c.ammoCount = c.resCount = 0;
        }
        FramesUntil(() => TextOf("ChestButton2/txtPrice") == "60");
        Do("click ChestButton2/btn2", "click DialogShopChestPreview(Clone)/OkButton", "click DialogAcceptBuy(Clone)/OkButton");
        FramesUntil(() => GameObject.Find("ChestLocation/ChestLogisticsPack(Clone)") != null);
        Do("press 300 300", "release", "wait 0.5", "press 300 300", "release", "wait 0.5");
        Assert.Null(GameObject.Find("ChestLocation/ChestLogisticsPack(Clone)"));
        Assert.Empty(EngineHost.Exceptions);
    }
}
