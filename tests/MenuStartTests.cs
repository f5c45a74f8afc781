using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The start of the program as the host runs it: the SignUp scene and the main menu built by the
/// host's own scene builders, against the game server's stand-in started in-process.
/// </summary>
public class MenuStartTests : IDisposable
{
    readonly string prefsPath = EngineHost.PrefsPath;
    readonly string tempPrefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
    readonly string url = "http://127.0.0.1:" + FreePort();
    IDisposable server;

    public MenuStartTests()
    {
        EngineHost.PrefsPath = tempPrefs;
        EngineHost.Reset();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        EngineHost.PrefsPath = prefsPath;
        File.Delete(tempPrefs);
        if (server != null)
        {
            server.Dispose();
        }
    }

    static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Runs frames, with a short real wait before each for the network, until the condition holds
    /// (15 s at most).
    /// </summary>
    static void FramesUntil(Func<bool> condition)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(15), "timed out on this screen:\n" + Commands.Look());
            Thread.Sleep(2);
            EngineHost.Frame();
        }
    }

    static string TextOf(string path)
    {
        GameObject go = GameObject.Find(path);
        return go == null ? null : go.GetComponent<Text>().text;
    }

    /// <summary>
    /// The server's record of a player, made as on first sight of the id.
    /// </summary>
    GameServer.Player ServerPlayer(string id)
    {
        object app = server.GetType().GetField("app", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
        IServiceProvider services = (IServiceProvider)app.GetType().GetProperty("Services").GetValue(app);
        GameServer.GameWorld world = (GameServer.GameWorld)services.GetService(typeof(GameServer.GameWorld));
        lock (world)
        {
            return world.Connect(id, null);
        }
    }

    [Fact]
    public void AReturningPlayerSeesTheirDataFromTheServerInTheMenu()
    {
        server = GameServer.GameServerApp.Start(url);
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
        Assert.Equal("Avatar5", GameObject.Find("Avatar").GetComponent<Image>().sprite.name);
        Assert.NotNull(GameObject.Find("MainMenu/TankDisplayer/Tank2(Clone)"));
        // The tables came through their PlayerPrefs caches.
        Assert.Contains("<ArrayOfC_TankInfo", PlayerPrefs.GetString(PlayerPrefKeys.CacheTank));
        Assert.NotEmpty(SharedInfo.cache.biuldingLevels.Exp);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void WithNoServerTheNetworkPanelShowsConnectingThenNotConnected()
    {
        PlayerPrefs.SetString("playerid", "someone");
        GameHost.Start(url);
        EngineHost.Run(1);
        Assert.NotNull(GameObject.Find("CheckNetwordState/panel/Connecting"));
        Assert.Null(GameObject.Find("CheckNetwordState/panel/Disconnected"));

        EngineHost.Run(7);
        Assert.Equal("SignUp", EngineHost.ActiveScene);
        Assert.Null(GameObject.Find("CheckNetwordState/panel/Connecting"));
        Assert.NotNull(GameObject.Find("CheckNetwordState/panel/Disconnected/ReconnectButton"));
    }
}
