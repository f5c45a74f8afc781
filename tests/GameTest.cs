using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the tests that run the game share: empty PlayerPrefs in a file of their own, the game
/// server's stand-in in-process on a free loopback port, and frames driven until a screen shows.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string prefsPath = EngineHost.PrefsPath;
    readonly string tempPrefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
    protected readonly string url = "http://127.0.0.1:" + FreePort();
    protected GameServer.GameServerApp.Running server;

    protected GameTest()
    {
        EngineHost.PrefsPath = tempPrefs;
        EngineHost.Reset();
    }

    public virtual void Dispose()
    {
        EngineHost.Reset();
        EngineHost.PrefsPath = prefsPath;
        File.Delete(tempPrefs);
        if (server != null)
        {
            server.Dispose();
        }
    }

    protected static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    protected void StartServer()
    {
        server = GameServer.GameServerApp.Start(url);
    }

    /// <summary>
    /// The server's record of a player, made as on first sight of the id.
    /// </summary>
    protected GameServer.Player ServerPlayer(string id)
    {
        GameServer.GameWorld world = server.World;
        lock (world)
        {
            return world.Connect(id, null);
        }
    }

    /// <summary>
    /// Starts the server and the program as a returning player whose record the setup may change,
    /// and runs frames until the menu shows the player's trophies.
    /// </summary>
    protected GameServer.Player StartInTheMenu(string id, Action<GameServer.Player> setup = null)
    {
        StartServer();
        GameServer.Player player = ServerPlayer(id);
        player.Info.TutorialStep = 96;
        if (setup != null)
        {
            setup(player);
        }
        PlayerPrefs.SetString("playerid", id);
        GameHost.Start(url);
        string trophy = player.Info.Trophy.ToString();
        FramesUntil(() => EngineHost.ActiveScene == "mainMenuScene" && TextOf("MainMenu/txtTrophy") == trophy);
        return player;
    }

    /// <summary>
    /// Runs frames, with a short real wait before each for the network, until the condition holds
    /// (15 s at most).
    /// </summary>
    protected static void FramesUntil(Func<bool> condition)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(15), "timed out on this screen:\n" + Commands.Look());
            Thread.Sleep(2);
            EngineHost.Frame();
        }
    }

    protected static string TextOf(string path)
    {
        GameObject go = GameObject.Find(path);
        return go == null ? null : go.GetComponent<Text>().text;
    }
}
