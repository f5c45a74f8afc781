/*
 * Covers the shop scene's purchases. Each test seeds a player with 500 metal, 300 oil, 100 gems
 * and ammo shop level 2, enters from the menu's shop button, and waits for the bundle list to fill
 * in. Store payments go through BazaarBilling and ads through Tapsell. The test sets both to
 * answer as paid or unpaid, and as watched to the end or cut short. A grant must show both in
 * SharedInfo.resources and on the server's record through OnServer.
 */
using CafeBazaar;
using TapsellSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The shop ("ShopScene", ShopSceneController) as the host builds it, reached from the menu's shop
/// button, against the server's stand-in in-process, with the billing and ad stand-ins.
/// </summary>
public class ShopSceneTests : ShopTests
{
    void EnterTheShop(string id)
    {
        player = StartInTheMenu(id, p =>
        {
            p.Info.AmmoShopLevel = 2;
            p.Info.Metal = 500;
            p.Info.Oil = 300;
            p.Info.Gem = 100;
        });
        // The dialog path is null because the shop button leads straight into ShopScene; the first
        // gem pack's count marks the scene as ready.
        Enter("MainMenu/ShopButton", null, "ShopScene", "Shop/scrollRect/content/gemPack1/txtCount");
        // Bundles are added after the scene loads, so the tests that click them need the first
        // clone to be present.
        FramesUntil(() => GameObject.Find("Shop/scrollRect/content/bundles/Bundle(Clone)") != null);
    }

    /// <summary>
    /// Reads a Button's interactable flag, used to see whether a deal or ad button is used up.
    /// </summary>
    static bool Interactable(string path)
    {
        return GameObject.Find(path).GetComponent<Button>().interactable;
    }

    [Fact]
    public void GemPacksAndBundlesThatTheStoreDoesNotReportPaidGrantNothing()
    {
        EnterTheShop("shop-unpaid");
        Do("click gemPack6", "click Bundle(Clone)#1", "click Bundle(Clone)#2", "wait 0.5");
        Assert.Equal(100, SharedInfo.resources.Gem.Get());
        Assert.Equal(500, SharedInfo.resources.Metal);
        Assert.True(OnServer(p => p.Info.Gem == 100 && p.Info.Metal == 500 && p.Info.Oil == 300 && p.Tanks.Count == 1));
        // No bundle items are laid out, and the resources match the seeded values on both sides.
        Assert.Null(GameObject.Find("Shop/bundleItemsLocation/BundleItem(Clone)"));

        Do("click Shop/btnBack");
        FramesUntil(() => EngineHost.ActiveScene == "mainMenuScene" && GameObject.Find("MainMenu/ShopButton") != null);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ABundleIsGrantedFromTheServersReplyToAPaidOrderAndShownItemByItem()
    {
        EnterTheShop("shop-paid");
        // From here on the store reports orders as paid with this token.
        BazaarBilling.AnswerPaid("test-token");
        // The arena bundle: 1000 metal, 500 oil, 50 gems, a tank at level 1 and a chest.
        Do("click Bundle(Clone)#1");
        // Gems rise from 100 to 150 and metal from 500 to 1500, matching the bundle's 50 gems and
        // 1000 metal; the server also holds a second tank.
        FramesUntil(() => SharedInfo.resources.Gem.Get() == 150);
        Assert.Equal(1500, SharedInfo.resources.Metal);
        Assert.True(OnServer(p => p.Info.Gem >= 150 && p.Tanks.Count == 2));
        Assert.Equal(4, GameObject.Find("Shop/bundleItemsLocation").transform.childCount);
        // After a second, the first laid-out item's text mesh shows the metal amount.
        Do("wait 1");
        Assert.Equal("1000", GameObject.Find("bundleItemsLocation/BundleItem(Clone)/textMesh").GetComponent<TextMesh>().text);
    }

    [Fact]
    public void AnOilPackIsBoughtWithGems()
    {
        EnterTheShop("shop-pack");
        // Oil pack 1 takes 10 gems (100 to 90) and adds 500 oil (300 to 800). The client's values
        // change at once, while the server's are awaited.
        Do("click oilPack1", "click DialogAcceptBuy(Clone)/OkButton");
        Assert.Equal(800, SharedInfo.resources.Oil);
        Assert.Equal(90, SharedInfo.resources.Gem.Get());
        FramesUntil(() => OnServer(p => p.Info.Oil == 800 && p.Info.Gem == 90));
    }

    [Fact]
    public void TheHalfPriceAmmoDealAndTheHalfPriceChestAreBought()
    {
        EnterTheShop("shop-deals");
        // The deal: 5 of ammo 7 for 100 oil.
        Do("click dealAmmo1", "click DialogHalfPriceAmmo(Clone)/btn5x");
        // Five of ammo 7 arrive on the server, and oil drops from 300 to 200, the deal's 100 oil.
        FramesUntil(() => ServerAmmo(7) == 5);
        Assert.Equal(200, OnServer(p => (int)p.Info.Oil));
        Do("wait 0.5", "click DialogHalfPriceAmmo(Clone)/CloseButton");
        Assert.Equal(200, SharedInfo.resources.Oil);
        // After the purchase, the deal's button no longer takes clicks.
        Assert.False(Interactable("Shop/scrollRect/content/dealAmmo1"));

        // The chest at half its 30 gems.
        Do("click chest1/btn1", "click DialogBuyHalfPriceChest(Clone)/OkButton", "click DialogAcceptBuy(Clone)/OkButton");
        FramesUntil(() => GameObject.Find("Shop/shopChestDisplayer/ChestLocation/ChestManoeuvrePack(Clone)") != null);
        // The server's gems are 100 minus 15, half of the chest's 30.
        Assert.Equal(85, OnServer(p => p.Info.Gem));
        // Whatever the chest held, the client's metal must match the server's afterwards.
        Assert.Equal(OnServer(p => (int)p.Info.Metal), SharedInfo.resources.Metal);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void VideoAmmoIsGrantedOnlyForAnAdWatchedToTheEnd()
    {
        EnterTheShop("shop-video");
        // With no ad set, the video button only shows the no-video message.
        Do("click videoAmmo1", "click DialogVideoAmmo(Clone)/btn5x");
        Assert.Equal("در حال حاظر ویدیو موجود نیست", TextOf("MessaageManager/txtMessage"));

        // An ad comes in, and is closed before its end.
        Tapsell.SetAd(new TapsellAdFinishedResult { completed = false, rewarded = false });
        // With an ad that is cut short, no ammo 9 reaches the server and the button stays usable.
        Do("click DialogVideoAmmo(Clone)/btn5x", "click DialogVideoAmmo(Clone)/btn5x", "wait 0.3");
        Assert.Equal(0, ServerAmmo(9));
        Assert.True(Interactable("DialogVideoAmmo(Clone)/btn5x"));

        Tapsell.SetAd(new TapsellAdFinishedResult { completed = true, rewarded = true });
        Do("click DialogVideoAmmo(Clone)/btn5x");
        // A finished, rewarded ad grants 3 of ammo 9 through the 5x button and then disables that
        // button.
        FramesUntil(() => ServerAmmo(9) == 3);
        Assert.False(Interactable("DialogVideoAmmo(Clone)/btn5x"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheVideoChestOpensOnlyForAnAdWatchedToTheEnd()
    {
        EnterTheShop("shop-video-chest");
        Do("click btnVideoChest", "click DialogVideoChest(Clone)/btnYes", "wait 0.3");
        Assert.Equal("در حال حاظر ویدیو موجود نیست", TextOf("MessaageManager/txtMessage"));
        // No chest displayer exists while no ad has been shown.
        Assert.Null(GameObject.Find("Shop/shopChestDisplayer"));

        Tapsell.SetAd(new TapsellAdFinishedResult { completed = true, rewarded = true });
        // Asking for a video again finds the ad.
        Do("click btnVideoChest", "click DialogVideoChest(Clone)/btnYes", "wait 0.3", "click btnVideoChest", "click DialogVideoChest(Clone)/btnYes");
        FramesUntil(() => GameObject.Find("Shop/shopChestDisplayer/ChestLocation/ChestManoeuvrePack(Clone)") != null);
        // The chest came from the ad, so the 100 gems are untouched.
        Assert.Equal(100, OnServer(p => p.Info.Gem));
        Assert.Empty(EngineHost.Exceptions);
    }
}
