using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu's buildings, collectors and tank, run from the menu as the host builds it against the
/// game server's stand-in: upgrades and their price, finishing them early, claiming them, and
/// collecting.
/// </summary>
public class MenuBuildingTests : MenuTests
{
    static GameServer.Player Rich(GameServer.Player p)
    {
        p.Info.Metal = 2000;
        p.Info.Oil = 800;
        p.Info.Gem = 300;
        p.Info.StorageLevel = p.Info.TankShopLevel = p.Info.AmmoShopLevel = p.Info.MetalCollectorLevel = p.Info.OilCollectorLevel = 1;
        return p;
    }

    [Fact]
    public void EachBuildingIsUpgradedFinishedEarlyWithGemsAndClaimed()
    {
        GameServer.Player player = StartInTheMenu("builder", p => Rich(p));
        string[] buildings = { "Storage", "TankShop", "MetalCollector", "OilCollector", "AmmoShop" };
        string[] dialogs = { "DialogStorage", "DialogTankShop", "DialogMetalCollector", "DialogOilCollector", "DialogAmmoShop" };
        for (int i = 0; i < buildings.Length; i++)
        {
            Do("click " + buildings[i]);
            Do("click btnResourceLevelup");
            Do("click DialogAcceptBuy(Clone)/OkButton");
            FramesUntil(() => Shows("MainMenu/" + buildings[i] + "/timer"));

            Do("click " + buildings[i]);
            // Six minutes left at 20 gems an hour.
            Assert.Equal("2", TextOf(dialogs[i] + "(Clone)/txtBuyTimeGem"));
            Do("click btnBuyTime");
            Do("click DialogAcceptBuy(Clone)/OkButton");
            FramesUntil(() => Shows("MainMenu/" + buildings[i] + "/updateComplete"));

            Do("click " + buildings[i]);
            UntilText("MainMenu/" + buildings[i] + "/txtLevel", "2");
        }
        // Each building's level 2 gives its own experience: 20 + 40 + 24 + 30 + 30.
        FramesUntil(() => TextOf("ResourceBar/barXP/text").StartsWith("144/"));
        // The menu shows the amounts before the server's answer: the server's are awaited.
        FramesUntil(() => player.Info.Exp == 144);
        Assert.Equal(300 - 5 * 2, player.Info.Gem);
        // Paid in metal and oil, each building's level 2 price.
        Assert.Equal(2000 - 300 - 300 - 240 - 240 - 300, player.Info.Metal);
        Assert.Equal(800 - 120 - 120 - 100 - 100 - 120, player.Info.Oil);
        UntilText("ResourceBar/barMetal/text", "620/4000");
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheCollectorsAreEmptiedIntoTheCounters()
    {
        GameServer.Player player = StartInTheMenu("collector", p =>
        {
            Rich(p);
            p.MetalCollectedAt = p.OilCollectedAt = DateTime.Now.AddHours(-2);
        });
        // Two hours at 60 an hour.
        FramesUntil(() => SpriteFill("MainMenu/MetalCollector/collectorBar") == 0.6f);
        Do("click MetalCollector");
        Do("click OilCollector");
        UntilText("ResourceBar/barMetal/text", "2120/2500");
        UntilText("ResourceBar/barOil/text", "920/2500");
        Assert.Equal(0, SpriteFill("MainMenu/MetalCollector/collectorBar"));
        Assert.Equal(0, SpriteFill("MainMenu/OilCollector/collectorBar"));
        FramesUntil(() => player.Info.Metal == 2120 && player.Info.Oil == 920);
    }

    [Fact]
    public void TheSelectedTankIsUpgradedWithMetalThenWithGems()
    {
        GameServer.Player player = StartInTheMenu("tanker", p =>
        {
            Rich(p);
            p.Info.Metal = 500;
        });
        FramesUntil(() => SharedInfo.resources.Metal == 500);
        Do("click TankDisplayer");
        Assert.Equal("400", TextOf("DialogTankUpgrade(Clone)/txtResourceValue"));
        Do("click DialogTankUpgrade(Clone)/OkButton");
        Assert.Equal("MetalIcon", SpriteOf("DialogAcceptBuy(Clone)/Icon").name);
        Do("click DialogAcceptBuy(Clone)/OkButton");
        UntilText("ResourceBar/barMetal/text", "100/2500");

        // Level 3 costs 600 metal, more than is left: its 30 gems are offered.
        Do("click TankDisplayer");
        Assert.Equal("Tank 1 Level 2", TextOf("DialogTankUpgrade(Clone)/txtTankName"));
        Do("click DialogTankUpgrade(Clone)/OkButton");
        Assert.Equal("30", TextOf("DialogAcceptBuy(Clone)/txtGemValue"));
        Do("click DialogAcceptBuy(Clone)/OkButton");
        UntilText("ResourceBar/barGem/text", "270");
        // Each level's experience: 40 and 60.
        UntilText("ResourceBar/barXP/text", "100/100");
        FramesUntil(() => player.Tanks.Find(x => x.TankId == 1).Level == 3);
        Assert.Equal(100, player.Info.Metal);
        Assert.Equal(270, player.Info.Gem);
    }

    /// <summary>
    /// Metal and oil pay when both suffice; gems pay when either falls short; with too few gems
    /// as well the not-enough-resources dialog opens, which leads to the shop.
    /// </summary>
    [Fact]
    public void AnUpgradeIsPaidWithMetalAndOilElseGemsElseRefused()
    {
        StartInTheMenu("payer", p => Rich(p));
        Do("click Storage");
        Do("click btnResourceLevelup");
        Assert.Equal("MetalIcon", SpriteOf("DialogAcceptBuy(Clone)/Icon").name);
        Assert.Equal("300", TextOf("DialogAcceptBuy(Clone)/txtOilValue"));
        Do("click DialogAcceptBuy(Clone)/CloseButton");

        SharedInfo.resources.Oil = 100;
        Do("click btnResourceLevelup");
        Assert.Equal("GemIcon", SpriteOf("DialogAcceptBuy(Clone)/Icon").name);
        Assert.Equal("16", TextOf("DialogAcceptBuy(Clone)/txtGemValue"));
        Do("click DialogAcceptBuy(Clone)/CloseButton");

        SharedInfo.resources.Gem = 15;
        Do("click btnResourceLevelup");
        Assert.False(Shows("DialogAcceptBuy(Clone)"));
        Assert.Equal("Not enough resources.", TextOf("MessaageManager/txtMessage"));
        Do("click DialogNotEnoughtResources(Clone)/OkButton");
        Assert.Equal("Gem", SharedInfo.ShopSceneScrollTo);
    }

    /// <summary>
    /// Finishing now costs the upgrade's gems an hour for the minutes left, each started minute
    /// counted: 90.5 minutes at 20 an hour is 30.17, so 31.
    /// </summary>
    [Fact]
    public void FinishingEarlyCostsTheGemsOfTheMinutesLeftRoundedUp()
    {
        GameServer.Player player = StartInTheMenu("hurry", p =>
        {
            Rich(p);
            p.Updates.Add(new C_DeferredUpdate { Name = "StorageLevel", UpLevel = 2, ExecuteUpdateDate = DateTime.Now.AddMinutes(90.5) });
        });
        FramesUntil(() => Shows("MainMenu/Storage/timer"));
        Do("click Storage");
        Assert.Equal("31", TextOf("DialogStorage(Clone)/txtBuyTimeGem"));
        Do("click btnBuyTime");
        Assert.Equal("31", TextOf("DialogAcceptBuy(Clone)/txtGemValue"));
        Do("click DialogAcceptBuy(Clone)/OkButton");
        UntilText("ResourceBar/barGem/text", "269");
        FramesUntil(() => Shows("MainMenu/Storage/updateComplete"));
        FramesUntil(() => player.Info.Gem == 269);
    }

    /// <summary>
    /// A collector tapped at a tenth full or less opens its upgrade instead; what it collects
    /// fills the storage up to its capacity and no further.
    /// </summary>
    [Fact]
    public void ACollectorFillsTheStorageOnlyUpToItsCapacity()
    {
        StartInTheMenu("capped", p =>
        {
            Rich(p);
            p.Info.Metal = 2450;
            p.OilCollectedAt = DateTime.Now.AddMinutes(-10);
            p.MetalCollectedAt = DateTime.Now.AddHours(-2);
        });
        FramesUntil(() => SharedInfo.resources.Metal == 2450 && SpriteFill("MainMenu/MetalCollector/collectorBar") == 0.6f);
        Do("click OilCollector");
        Assert.True(Shows("DialogOilCollector(Clone)"));
        Do("click DialogOilCollector(Clone)/CloseButton");

        Do("click MetalCollector");
        FramesUntil(() => SharedInfo.resources.Metal != 2450);
        Assert.Equal(2500, SharedInfo.resources.Metal);
        UntilText("ResourceBar/barMetal/text", "2500/2500");
    }

    /// <summary>
    /// A second Escape within a dialog's fade-out neither cancels it again nor closes the dialog
    /// under it; a dialog shown while another fades out (here by its cancel action) stays.
    /// </summary>
    [Fact]
    public void AClosingDialogTakesOnlyItselfAway()
    {
        StartInTheMenu("closer", p => Rich(p));
        Do("click Storage");
        int cancels = 0;
        DialogManager.instance.Show("DialogContactUs", "", "", null, (Action<Dialog>)(d => cancels++));
        EngineHost.KeyDown(KeyCode.Escape);
        EngineHost.Frame();
        EngineHost.KeyDown(KeyCode.Escape);
        EngineHost.Run(0.5f);
        Assert.Equal(1, cancels);
        Assert.False(Shows("DialogContactUs(Clone)"));
        Assert.True(Shows("DialogStorage(Clone)"));

        DialogManager.instance.Show("DialogContactUs", "", "", null, (Action<Dialog>)(d => DialogManager.instance.Show("DialogAbout")));
        Do("click BackPanel");
        Assert.False(Shows("DialogContactUs(Clone)"));
        Assert.True(Shows("DialogAbout(Clone)"));
    }

    /// <summary>
    /// A bar's text set in the inspector keeps its colour while the bar blinks below its maximum.
    /// </summary>
    [Fact]
    public void ABarsAssignedTextKeepsItsColour()
    {
        StorageBarController bar = new GameObject("bar").AddComponent<StorageBarController>();
        bar.text = new GameObject("text").AddComponent<UnityEngine.UI.Text>();
        bar.TextBlink = true;
        bar.SetValues(50);
        EngineHost.Frame();
        Assert.Equal("50/100", bar.text.text);
        Assert.Equal(Color.white, bar.text.color);
    }

    static float SpriteFill(string path)
    {
        return GameObject.Find(path).GetComponent<UnityEngine.UI.Image>().fillAmount;
    }
}
