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
        Click("TutorialManager/btnFullBackPanel");
        Assert.True(At(10, 2));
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
    /// A player who signed up starts the menu's tutorial at step 20; the buildings' first levels
    /// take a few seconds here.
    /// </summary>
    GameServer.Player StartTheMenuTutorial(string id)
    {
        StartServer();
        GameServer.Player player = ServerPlayer(id);
        GameServer.Tables tables = server.World.tables;
        tables.CacheJson[PlayerPrefKeys.CacheLevels] = tables.CacheJson[PlayerPrefKeys.CacheLevels].Replace("\"PHUpdateTime\": 0.05,", "\"PHUpdateTime\": 0.0005,");
        PlayerPrefs.SetString("playerid", id);
        GameHost.Start(url);
        FramesUntil(() => EngineHost.ActiveScene == "mainMenuScene" && At(20, 1));
        return player;
    }

    /// <summary>
    /// Upgrades the building the tutorial points at and, once it is built, claims it.
    /// </summary>
    static void BuildAndClaim(string building, int step)
    {
        Do("click MainMenu/" + building, "click btnResourceLevelup", "click DialogAcceptBuy(Clone)/OkButton");
        FramesUntil(() => At(step, 5) && GameObject.Find("MainMenu/" + building + "/updateComplete") != null);
        Do("click MainMenu/" + building);
    }

    [Fact]
    public void TheMenuStepsUnlockTheirBuildingInTurnAndGiveTheirGifts()
    {
        GameServer.Player player = StartTheMenuTutorial("tutorial-steps");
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
}
