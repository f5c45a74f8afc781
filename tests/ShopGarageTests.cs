/*
 * Exercises the garage through its own buttons. Each test seeds the server player through
 * StartInTheMenu and walks from the main menu's tank shop into the Garage scene. It then swipes
 * between tanks and clicks through the buy, upgrade and info dialogs. Results are checked twice:
 * first in the client's SharedInfo and texts, then on the server's record through OnServer. The
 * server check waits with FramesUntil, because the garage updates its display before the server
 * answers. The last test builds a single BuyTankButton by hand with SceneBuilder.Fill and drives
 * its look through SharedInfo.menuData.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The garage ("Garage", TankShopController) as the host builds it, reached from the menu's tank
/// shop, against the server's stand-in in-process.
/// </summary>
public class ShopGarageTests : ShopTests
{
    /// <summary>
    /// Every player here gets tank shop level 2. The tanks passed in are added next to tank 1,
    /// which the player already owns and which the upgrade test relies on.
    /// </summary>
    void EnterTheGarage(string id, int metal, int gem, params C_PlayerTank[] tanks)
    {
        player = StartInTheMenu(id, p =>
        {
            p.Info.TankShopLevel = 2;
            p.Info.Metal = metal;
            p.Info.Gem = gem;
            p.Tanks.AddRange(tanks);
        });
        // Enter clicks the menu's tank shop and then the dialog's enter button, and waits for the
        // Garage scene and its tank name label.
        Enter("MainMenu/TankShop", "DialogTankShop(Clone)/btnEnterTankShop", "Garage", "Garage/txtTankName");
    }

    void BuyOrUpgrade()
    {
        // The three clicks are the buy/upgrade button, the tank dialog's OK and the purchase
        // confirmation. The confirmation must appear, so this helper only fits a purchase the
        // player can pay for.
        Do("click Garage/btnBuyUpgrade", "click DialogTankUpgrade(Clone)/OkButton", "click DialogAcceptBuy(Clone)/OkButton");
    }

    [Fact]
    public void BrowsingToAnOwnedTankSelectsItAndTheMenuShowsItAfterLeaving()
    {
        EnterTheGarage("garage-browse", 500, 0, new C_PlayerTank { TankId = 2, Level = 3 });
        Assert.Equal("Tank 1", TextOf("Garage/txtTankName"));

        // Swipe(true) moves to the next tank. Landing on owned tank 2 selects it, and the server's
        // TankModel follows.
        Swipe(true);
        FramesUntil(() => OnServer(p => p.Info.TankModel) == 2);
        Assert.Equal("Tank 2", TextOf("Garage/txtTankName"));
        Assert.Equal("3", TextOf("Garage/txtTankLevel"));
        Assert.Equal("Upgrade", TextOf("Garage/btnBuyUpgrade/Text"));

        // A tank not owned is only shown, for sale.
        Swipe(true);
        Assert.Equal("Tank 3", TextOf("Garage/txtTankName"));
        Assert.Equal("Buy", TextOf("Garage/btnBuyUpgrade/Text"));
        // Moving on to unowned tank 3 left the server's selection at 2.
        Assert.Equal(2, OnServer(p => p.Info.TankModel));

        Do("click Garage/btnBack");
        // Leaving the garage returns to the menu, whose displayer now shows the selected tank 2.
        FramesUntil(() => EngineHost.ActiveScene == "mainMenuScene" && GameObject.Find("MainMenu/TankDisplayer/Tank2(Clone)") != null);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ATankIsBoughtWithMetalOrWithGemsWhenTheMetalIsShort()
    {
        // With 300 metal and 25 gems, tank 2 is paid in metal (300 to 100). The remaining 100
        // metal is below tank 3's 400, so tank 3 takes 20 of the 25 gems, leaving 5.
        EnterTheGarage("garage-buy", 300, 25);
        Swipe(true);
        BuyOrUpgrade();
        // The button turning to Upgrade shows the tank is now owned; 100 metal left means tank 2
        // cost 200.
        FramesUntil(() => TextOf("Garage/btnBuyUpgrade/Text") == "Upgrade" && SharedInfo.resources.Metal == 100);
        // The garage shows a purchase before the server's answer: the server's record is awaited.
        FramesUntil(() => OnServer(p => p.Tanks.Exists(t => t.TankId == 2) && p.Info.Metal == 100 && p.Info.Gem == 25));

        // Tank 3 costs 400 metal or 20 gems.
        Swipe(true);
        BuyOrUpgrade();
        FramesUntil(() => TextOf("Garage/btnBuyUpgrade/Text") == "Upgrade" && SharedInfo.resources.Gem == 5);
        FramesUntil(() => OnServer(p => p.Tanks.Exists(t => t.TankId == 3) && p.Info.Metal == 100 && p.Info.Gem == 5));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void WithoutEnoughMetalOrGemsTheBuyIsRefusedAndOffersTheGemShop()
    {
        // 100 metal is below tank 2's 200, and 5 gems do not cover it either.
        EnterTheGarage("garage-poor", 100, 5);
        Swipe(true);
        // Only two clicks: the refusal comes before the confirmation dialog, which must not
        // appear.
        Do("click Garage/btnBuyUpgrade", "click DialogTankUpgrade(Clone)/OkButton");
        Assert.Equal("Not enough resources.", TextOf("MessaageManager/txtMessage"));
        Assert.NotNull(GameObject.Find("DialogNotEnoughtResources(Clone)"));
        Assert.Null(GameObject.Find("DialogAcceptBuy(Clone)"));
        Assert.False(OnServer(p => p.Tanks.Exists(t => t.TankId == 2)));

        // Accepting the offer opens the shop scene scrolled to a normalized position of 0.66, and
        // no metal is spent.
        Do("click DialogNotEnoughtResources(Clone)/OkButton");
        FramesUntil(() => EngineHost.ActiveScene == "ShopScene" && GameObject.Find("Shop/scrollRect") != null);
        Assert.Equal(0.66f, GameObject.Find("Shop/scrollRect").GetComponent<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition);
        Assert.Equal(100, OnServer(p => (int)p.Info.Metal));
    }

    [Fact]
    public void AnOwnedTankIsUpgraded()
    {
        // Tank 1 is owned from the start; the upgrade raises it to level 2 for 400 of the 500
        // metal.
        EnterTheGarage("garage-upgrade", 500, 0);
        BuyOrUpgrade();
        FramesUntil(() => TextOf("Garage/txtTankLevel") == "2" && SharedInfo.resources.Metal == 100);
        FramesUntil(() => OnServer(p => p.Tanks.Find(t => t.TankId == 1).Level == 2 && p.Info.Metal == 100));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheTankAndCharacterDialogsAndTheSpecialAmmoShowTheTanksOwn()
    {
        EnterTheGarage("garage-info", 500, 0);
        Do("click Garage/btnDisplayTankInfo");
        Assert.Equal("Tank 1", TextOf("DialogTankInfo(Clone)/txtTankName"));
        Assert.Equal("Commander 1", TextOf("DialogTankInfo(Clone)/txtCharacterName"));
        // The short waits let each closing dialog go away before the next button is clicked.
        Do("click DialogTankInfo(Clone)/CloseButton", "wait 0.2", "click Garage/btnDisplayDriverInfo");
        Assert.Equal("Commander 1 drives Tank 1.", TextOf("DialogCharacterInfo(Clone)/txtTankComments"));
        Do("click DialogCharacterInfo(Clone)/CloseButton", "wait 0.2");

        // Tank 1's special ammo (48) comes with the tank: its card shows it, with no buy or upgrade.
        Do("click AmmoCard(Clone)");
        // The expected name comes from MessaageManager.GetBulletName, so the check follows that
        // lookup instead of a fixed text.
        Assert.Equal(MessaageManager.GetBulletName(48), TextOf("DialogBuyAmmo(Clone)/txtBulletName"));
        Assert.Null(GameObject.Find("DialogBuyAmmo(Clone)/btn1x"));
        Assert.Null(GameObject.Find("DialogBuyAmmo(Clone)/btnUpgrade"));
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// An owned tank at a level the catalogue no longer has is shown, with empty stat bars.
    /// </summary>
    [Fact]
    public void AnOwnedTankAtALevelTheCatalogueLacksIsShown()
    {
        EnterTheGarage("garage-gap", 500, 0, new C_PlayerTank { TankId = 2, Level = 6 });
        Swipe(true);
        FramesUntil(() => OnServer(p => p.Info.TankModel) == 2);
        // Half a second lets the bars settle before the damage bar is read.
        Do("wait 0.5");
        Assert.Equal("Tank 2", TextOf("Garage/txtTankName"));
        Assert.Equal(0f, GameObject.Find("Garage/BarTankDamage").GetComponent<TwoPartBarController>().Value);
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// A tank button shown locked above the tank shop's level looks as any other once the shop
    /// reaches that level.
    /// </summary>
    [Fact]
    public void ALockedTankButtonLooksNormalOnceTheShopReachesItsLevel()
    {
        // A fresh MenuData leaves the tank shop below LevelReq 2, so the first frame grays the
        // icon.
        SharedInfo.menuData = new MenuData();
        BuyTankButton button = new GameObject("BuyTankButton").AddComponent<BuyTankButton>();
        // SceneBuilder.Fill supplies the button's parts, such as Icon and btnIcon, before the
        // materials are set.
        SceneBuilder.Fill(button);
        button.NormalMaterial = new Material(Shader.Find("UI/Default"));
        button.GrayScaleMaterial = new Material(Shader.Find("UI/Grayscale"));
        button.LevelReq = 2;
        EngineHost.Frame();
        Assert.Same(button.GrayScaleMaterial, button.Icon.material);

        // Raising the shared level is enough; the button picks it up on its next frame without any
        // other call.
        SharedInfo.menuData.TankShop.Level = 2;
        EngineHost.Frame();
        Assert.Same(button.NormalMaterial, button.Icon.material);
        Assert.Equal(Color.white, button.btnIcon.image.color);
    }
}
