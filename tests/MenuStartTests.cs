/*
 * Drives the whole start-up through GameHost against an in-process game server. A test seeds the
 * server's player record and the saved player id in PlayerPrefs, starts the host, then steps
 * engine frames until the main menu scene shows the server's values. The second test never calls
 * StartServer, so the connection check runs against nothing and ends on the SignUp scene's
 * disconnected panel. Both tests read UI state through scene-object paths, using TextOf and
 * GameObject.Find.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The start of the program as the host runs it: the SignUp scene and the main menu built by the
/// host's own scene builders, against the game server's stand-in started in-process.
/// </summary>
public class MenuStartTests : GameTest
{
    [Fact]
    public void AReturningPlayerSeesTheirDataFromTheServerInTheMenu()
    {
        StartServer();
        // ServerPlayer returns the server-side record for this id; whatever is set on it before
        // GameHost.Start is what the client loads.
        GameServer.Player player = ServerPlayer("returning-player");
        player.Tanks.Add(new C_PlayerTank { TankId = 2, Level = 3 });
        C_PlayerInfo info = player.Info;
        info.TutorialStep = 96;
        info.DisplayName = "Tester";
        info.Metal = 777;
        info.Oil = 333;
        info.Gem = 42;
        info.Trophy = 120;
        info.StorageLevel = 3;
        info.TankShopLevel = 2;
        info.AmmoShopLevel = 4;
        info.MetalCollectorLevel = 2;
        info.OilCollectorLevel = 1;
        info.TankModel = 2;
        info.TankLevel = 3;
        info.Avatar = 5;
        // The saved id must match the server record's id, so the client logs in as this existing
        // player instead of signing up.
        PlayerPrefs.SetString("playerid", "returning-player");

        GameHost.Start(url);
        // The counters ease up to their values.
        FramesUntil(() => EngineHost.ActiveScene == "mainMenuScene" && TextOf("MainMenu/txtTrophy") == "120"
            && TextOf("ResourceBar/barGem/text") == "42" && TextOf("ResourceBar/barMetal/text").StartsWith("777/")
            && TextOf("ResourceBar/barOil/text").StartsWith("333/"));

        Assert.Equal("Tester", TextOf("MainMenu/txtDisplayName"));
        Assert.Equal("3", TextOf("MainMenu/Storage/txtLevel"));
        Assert.Equal("2", TextOf("MainMenu/TankShop/txtLevel"));
        Assert.Equal("4", TextOf("MainMenu/AmmoShop/txtLevel"));
        Assert.Equal("2", TextOf("MainMenu/MetalCollector/txtLevel"));
        Assert.Equal("1", TextOf("MainMenu/OilCollector/txtLevel"));
        // Avatar index 5 selects the sprite by name, so Avatar5 is expected.
        Assert.Equal("Avatar5", GameObject.Find("Avatar").GetComponent<Image>().sprite.name);
        // TankModel 2 puts a clone of the Tank2 prefab into the menu's displayer.
        Assert.NotNull(GameObject.Find("MainMenu/TankDisplayer/Tank2(Clone)"));
        // The tables came through their PlayerPrefs caches.
        Assert.Contains("<ArrayOfC_TankInfo", PlayerPrefs.GetString(PlayerPrefKeys.CacheTank));
        Assert.NotEmpty(SharedInfo.cache.biuldingLevels.Exp);
        // No exception may be logged by the engine during the whole start.
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void WithNoServerTheNetworkPanelShowsConnectingThenNotConnected()
    {
        // The id is set but StartServer is never called, so every request from the client fails.
        PlayerPrefs.SetString("playerid", "someone");
        GameHost.Start(url);
        EngineHost.Run(1);
        Assert.NotNull(GameObject.Find("CheckNetwordState/panel/Connecting"));
        Assert.Null(GameObject.Find("CheckNetwordState/panel/Disconnected"));

        // After seven more frames the attempt has given up; the client stays on SignUp and offers
        // a reconnect button.
        EngineHost.Run(7);
        Assert.Equal("SignUp", EngineHost.ActiveScene);
        Assert.Null(GameObject.Find("CheckNetwordState/panel/Connecting"));
        Assert.NotNull(GameObject.Find("CheckNetwordState/panel/Disconnected/ReconnectButton"));
    }
}
