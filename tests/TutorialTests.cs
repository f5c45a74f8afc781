using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The tutorial as a new player meets it: the first battle (step 10) from empty prefs, the sign-up
/// dialog at its end, and the menu's steps with their gifts.
/// </summary>
public class TutorialTests : BattleTest
{
    /// <summary>
    /// The tutorial's position and switch are static, as in a process that starts once; each test
    /// starts them, and leaves them, as a new process has them.
    /// </summary>
    public TutorialTests()
    {
        ResetTutorial();
    }

    public override void Dispose()
    {
        base.Dispose();
        ResetTutorial();
    }

    static void ResetTutorial()
    {
        foreach (string field in new[] { "stepNumber", "subStepNumber", "isEnabled", "instance" })
        {
            System.Reflection.FieldInfo f = typeof(TutorialManager).GetField(field, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            f.SetValue(null, field == "isEnabled" ? (object)true : field == "instance" ? null : (object)0);
        }
    }

    static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            StringWriter output = new StringWriter();
            Commands.Execute(command, output);
            Assert.True(output.ToString() == "", output + Commands.Look());
        }
    }

    static bool At(int step, int subStep)
    {
        return TutorialManager.StepNumber == step && TutorialManager.SubStepNumber == subStep;
    }

    /// <summary>
    /// From a first start with empty prefs through the first battle's lines, its aim at the shown
    /// target, its bullet and its shot, to the sign-up dialog.
    /// </summary>
    void ToTheSignUpDialog()
    {
        StartServer();
        GameHost.Start(url);
        FramesUntil(() => EngineHost.ActiveScene.StartsWith("battleSceneBack") && At(10, 1) && GameObject.Find("TutorialManager/btnFullBackPanel") != null);
        Assert.Equal("", PlayerPrefs.GetString("playerid"));
        int taps = 0;
        System.Action click = TutorialManager.instance.Click;
        TutorialManager.instance.Click = () => { taps++; click(); };
        Click("TutorialManager/btnFullBackPanel");
        Assert.True(At(10, 2));
        Assert.Equal(1, taps);
        // The second line ends by itself; the countdown then hands over to aiming.
        FramesUntil(() => At(10, 4) && GameObject.Find("DialogTutorialAiming(Clone)") != null);
        Assert.Equal(MessaageManager.GetMessage(2327), TextOf("TutorialManager/dlgMessage/txt"));
        Do("click DialogTutorialAiming(Clone)/CloseButton");
        FramesUntil(() => Battle.gameStatus == GameStatus.Target);
        Drag(Tank(false), 50, 65);
        Assert.True(At(10, 5));
        Assert.Equal(45f, Tank(false).Angle);
        Do("click btnTir0");
        Assert.True(At(10, 6));
        Do("click btnFire");
        FramesUntil(() => GameObject.Find("DialogSignUp(Clone)") != null);
        Assert.Equal(0f, Tank(true).health);
    }

    [Fact]
    public void AFirstRunGoesThroughTheTutorialBattleAndSignUpToTheMenu()
    {
        ToTheSignUpDialog();
        Do("click BtnAddAvatar", "click Avatar3", "type inputFieldName Commander", "click btnOK");
        FramesUntil(() => EngineHost.ActiveScene == "mainMenuScene" && At(20, 1));
        string id = PlayerPrefs.GetString("playerid");
        GameServer.Player player = ServerPlayer(id);
        Assert.Equal("Commander", player.Info.DisplayName);
        Assert.Equal(3, player.Info.Avatar);
        // Now a returning player: the menu's tutorial goes on at the server's step.
        Assert.Equal(20, player.Info.TutorialStep);
    }

    [Fact]
    public void SignUpRefusesNoAvatarAnEmptyNameAndAShortOne()
    {
        ToTheSignUpDialog();
        Do("click btnOK");
        Assert.Equal(MessaageManager.GetMessage(36), TextOf("MessaageManager/txtMessage"));
        Do("click BtnAddAvatar", "click Avatar2", "type inputFieldName    ", "click btnOK");
        Assert.Equal(MessaageManager.GetMessage(37), TextOf("MessaageManager/txtMessage"));
        Do("type inputFieldName  ab ", "click btnOK");
        Assert.Equal(MessaageManager.GetMessage(42), TextOf("MessaageManager/txtMessage"));
        Do("wait 1");
        Assert.NotNull(GameObject.Find("DialogSignUp(Clone)"));
        Assert.Equal("", PlayerPrefs.GetString("playerid"));
    }

    /// <summary>
    /// Signed in to Google (the saved gmail) with no player id: the account signed up with that
    /// gmail is offered, and OK starts again as that player.
    /// </summary>
    [Fact]
    public void ASignedInPlayerWithoutAnIdRestoresTheAccountOfTheGmail()
    {
        StartServer();
        GameServer.Player account = ServerPlayer("restored");
        account.Info.Gmail = "pilot@example.com";
        account.Info.DisplayName = "Ace";
        PlayerPrefs.SetString(PlayerPrefKeys.GoogleLoggedIn, " Pilot@Example.com");
        GameHost.Start(url);
        FramesUntil(() => GameObject.Find("DialogRestoreAccount(Clone)") != null);
        Assert.Equal(string.Format(MessaageManager.GetMessage(65), "Ace"), TextOf("DialogRestoreAccount(Clone)/txtComments"));
        Do("click OKButton");
        FramesUntil(() => EngineHost.ActiveScene == "mainMenuScene" && TextOf("MainMenu/txtDisplayName") == "Ace");
        Assert.Equal("restored", PlayerPrefs.GetString("playerid"));
    }

    /// <summary>
    /// A player whom the server has at a step of the menu's tutorial (20 after sign-up), in the
    /// menu at that step; the buildings' first levels take a few seconds here.
    /// </summary>
    GameServer.Player StartTheMenuTutorial(string id, int step, int subStep)
    {
        StartServer();
        GameServer.Player player = ServerPlayer(id);
        player.Info.TutorialStep = step;
        GameServer.Tables tables = server.World.tables;
        tables.CacheJson[PlayerPrefKeys.CacheLevels] = tables.CacheJson[PlayerPrefKeys.CacheLevels].Replace("\"PHUpdateTime\": 0.05,", "\"PHUpdateTime\": 0.0005,");
        PlayerPrefs.SetString("playerid", id);
        GameHost.Start(url);
        FramesUntil(() => EngineHost.ActiveScene == "mainMenuScene" && At(step, subStep));
        return player;
    }

    /// <summary>
    /// Upgrades the building the tutorial points at and, once it is built (at the step's sub-step
    /// that waits for it), claims it.
    /// </summary>
    static void BuildAndClaim(string building, int step, int built = 5)
    {
        Do("click MainMenu/" + building, "click btnResourceLevelup", "click DialogAcceptBuy(Clone)/OkButton");
        FramesUntil(() => At(step, built) && GameObject.Find("MainMenu/" + building + "/updateComplete") != null);
        Do("click MainMenu/" + building);
    }

    [Fact]
    public void TheMenuStepsUnlockTheirBuildingInTurnAndGiveTheirGifts()
    {
        GameServer.Player player = StartTheMenuTutorial("tutorial-steps", 20, 1);
        var metal = player.Info.Metal;
        var gem = player.Info.Gem;
        // Only the building the tutorial points at opens.
        Do("click MainMenu/TankShop");
        Assert.Equal(MessaageManager.GetMessage(34), TextOf("MessaageManager/txtMessage"));
        Assert.Null(GameObject.Find("DialogTankShop(Clone)"));

        BuildAndClaim("Storage", 20);
        Assert.Equal("200", TextOf("MainMenu/metalGift/text"));
        FramesUntil(() => player.Info.TutorialStep == 30);
        Assert.Equal(metal + 200, player.Info.Metal);

        FramesUntil(() => At(30, 1));
        BuildAndClaim("TankShop", 30);
        Assert.Equal("20", TextOf("MainMenu/gemGift/text"));
        FramesUntil(() => player.Info.TutorialStep == 40);
        Assert.Equal(gem + 20, player.Info.Gem);
        FramesUntil(() => At(40, 0));
    }

    [Fact]
    public void TheGarageStepBuysTheTankItPointsAt()
    {
        GameServer.Player player = StartTheMenuTutorial("tutorial-garage", 40, 0);
        // The garage's first second in real time, as ShopTests.Enter has it.
        Do("click MainMenu/TankShop", "click btnEnterTankShop", "wait 1.5");
        FramesUntil(() => At(40, 3));
        // The next tank is one to buy, so the finger moves on to the buy button.
        Do("press 600 300", "press 200 300", "release");
        Assert.True(At(40, 4));
        Do("click btnBuyUpgrade", "click DialogTankUpgrade(Clone)/OkButton", "click DialogAcceptBuy(Clone)/OkButton");
        Assert.True(At(40, 7));
        FramesUntil(() => player.Info.TutorialStep == 50);
        Assert.Contains(player.Tanks, x => x.TankId == 2);
        Do("click btnBack");
        FramesUntil(() => EngineHost.ActiveScene == "mainMenuScene" && At(50, 0));
    }

    /// <summary>
    /// The step-50 battle is the game's own, against its trainer: it teaches moving, then lasts as
    /// many turns as the deck has bullets, the last ending in the bomb on the trainer.
    /// </summary>
    [Fact]
    public void TheSecondBattleTeachesMovingAndItsLastTurnsBombWinsIt()
    {
        GameServer.Player player = StartTheMenuTutorial("tutorial-battle", 50, 0);
        double metal = player.Info.Metal;
        Do("click MainMenu/BattleButton");
        FramesUntil(() => EngineHost.ActiveScene == "weaponSelect" && At(50, 1) && GameObject.Find("SelectBullet/Loading") == null);
        Pick("Bar1", 0, 0);
        Pick("Bar1", 1, 3);
        Pick("Bar1", 2, 0);
        Assert.True(At(50, 3));
        // The trainer's aim and the bombs are random: a fixed seed makes the battle repeatable.
        EngineHost.Seed(1);
        Click("SelectBullet/btnStartBattle");
        FramesUntil(() => At(50, 7));
        Assert.Equal("100.0%", TextOf("BattleCanvas/HealthBar2/HealthText"));
        Assert.Equal(player.Info.DisplayName, TextOf("BattleCanvas/HealthBar1/PlayerNameText"));
        float x = Tank(false).transform.position.x;
        Do("press 1000 300", "wait 0.6", "release");
        Assert.True(At(50, 8) && Tank(false).transform.position.x > x);
        Do("press 200 300", "wait 0.6", "release", "click TutorialManager/btnTransparentPanel");
        Assert.True(At(50, 10));
        foreach (int slot in new[] { 0, 1, 2, 6 })
        {
            UntilPhase(GameStatus.Target);
            Do("click btnTir" + slot, "click btnFire");
            UntilPhase(GameStatus.Shot);
        }
        FramesUntil(() => Battle.gameStatus == GameStatus.ShowResult && GameObject.Find("Victory") != null);
        Assert.Equal(0f, Tank(true).health);
        Tap(() => EngineHost.ActiveScene == "mainMenuScene" && At(60, 0));
        Assert.Equal(60, player.Info.TutorialStep);
        Assert.Equal(metal + 300, player.Info.Metal);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheLaterMenuStepsBuildAndBuyInTurnToTheTutorialsChest()
    {
        GameServer.Player player = StartTheMenuTutorial("tutorial-end", 60, 1);
        BuildAndClaim("AmmoShop", 60);
        FramesUntil(() => At(70, 1));
        BuildAndClaim("OilCollector", 70);
        FramesUntil(() => At(70, 7));
        int oil = SharedInfo.resources.Oil;
        Do("click MainMenu/OilCollector");
        FramesUntil(() => player.Info.TutorialStep == 80 && At(80, 0) && TextOf("ResourceBar/barOil/text").StartsWith(oil + 200 + "/"));

        // The shop's first second in real time, as ShopTests.Enter has it.
        Do("click MainMenu/AmmoShop", "click btnEnterAmmoShop", "wait 1.5");
        FramesUntil(() => At(80, 4));
        // The finger's bullet: the first heavy one that is bought by the round.
        Click(Object.FindObjectsOfType<BuyBulletButton>().First(b => b.BulletId == SharedInfo.AmmoShopScrollToBulletId).GetComponent<Button>());
        int count = player.GetAmmo(SharedInfo.AmmoShopScrollToBulletId).Count;
        Do("click btn1x", "click DialogBuyAmmo(Clone)/CloseButton");
        Assert.True(At(80, 7));
        FramesUntil(() => player.Info.TutorialStep == 90 && player.GetAmmo(SharedInfo.AmmoShopScrollToBulletId).Count == count + 1);
        // Back in the menu, its first answers (the upgrades under way, then the player's details)
        // replace what it holds, so it builds once they have come, as a player would: the
        // server's new name shows with the second.
        player.Info.DisplayName = "Cadet";
        Do("click AmmoShop/btnBack");

        FramesUntil(() => EngineHost.ActiveScene == "mainMenuScene" && At(90, 0) && TextOf("MainMenu/txtDisplayName") == "Cadet");
        BuildAndClaim("MetalCollector", 90, 4);
        FramesUntil(() => player.Info.TutorialStep == 95 && GameObject.Find("shopChestDisplayer/ChestLocation/ChestRoyalPack(Clone)") != null);
        int metal = SharedInfo.resources.Metal;
        while (GameObject.Find("shopChestDisplayer/ChestLocation").transform.childCount > 0)
        {
            Do("press 10 10", "release", "wait 1");
        }
        Assert.Equal(metal + 500, SharedInfo.resources.Metal);
    }

    /// <summary>
    /// Step 95 unlocks the loadout's slots; the step it leads to, 96, shows in the next battle,
    /// whose third turn's shot explains the rage.
    /// </summary>
    [Fact]
    public void TheLoadoutUnlocksItsSlotsAndTheNextBattleExplainsTheRage()
    {
        EngineHost.Seed(1);
        GameServer.Player player = StartTheMenuTutorial("tutorial-rage", 95, 0);
        Do("click MainMenu/BattleButton");
        FramesUntil(() => At(95, 3));
        Assert.True(GameObject.Find("SelectBullet/Bar3").transform.GetChild(0).GetComponent<Button>().interactable);
        Do("click TutorialManager/btnTransparentPanel");
        FramesUntil(() => player.Info.TutorialStep == 96);
        Do("click SelectBullet/btnClose");
        FramesUntil(() => EngineHost.ActiveScene == "mainMenuScene" && TutorialManager.StepNumber == 96);

        Do("click MainMenu/BattleButton");
        FramesUntil(() => EngineHost.ActiveScene == "weaponSelect" && GameObject.Find("SelectBullet/Loading") == null);
        PickTheDeck();
        Click("SelectBullet/btnStartBattle");
        FramesUntil(() => EngineHost.ActiveScene.StartsWith("battleSceneBack") && Tank(false) != null);
        for (int turn = 1; turn <= 3; turn++)
        {
            UntilPhase(GameStatus.Target);
            Do("click btnFire");
            UntilPhase(GameStatus.Shot);
        }
        Assert.True(GameObject.Find("dlgBulletDescription").activeSelf);
        Do("click btnRage");
        Assert.Null(GameObject.Find("dlgBulletDescription"));
        Assert.Equal(97, TutorialManager.StepNumber);
        FramesUntil(() => player.Info.TutorialStep == 97);
    }
}
