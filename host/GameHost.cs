using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// The host's part of a start: its setting (the server's address), a builder for each scene the
/// code loads, and the frame loop.
/// </summary>
public static class GameHost
{
    /// <summary>
    /// The game server's address; the SignUp scene hands it to the SignalRConnection object.
    /// </summary>
    public static string ServerUrl = "";

    /// <summary>
    /// The game hub's address: the server's address with the hub's path ("/game") when it has no
    /// path of its own.
    /// </summary>
    public static string HubUrl
    {
        get
        {
            Uri uri = new Uri(ServerUrl);
            return uri.AbsolutePath == "/" ? ServerUrl.TrimEnd('/') + "/game" : ServerUrl;
        }
    }

    /// <summary>
    /// Registers the scene builders and loads the first scene.
    /// </summary>
    public static void Start(string serverUrl)
    {
        ServerUrl = serverUrl;
        EngineHost.RegisterScene("SignUp", SignUpScene.Build);
        EngineHost.RegisterScene("mainMenuScene", MainMenuScene.Build);
        EngineHost.RegisterScene("AboutScene", AboutSceneBuilder.Build);
        EngineHost.RegisterScene("Garage", GarageScene.Build);
        EngineHost.RegisterScene("AmmoShopScene", AmmoShopScene.Build);
        EngineHost.RegisterScene("ShopScene", ShopScene.Build);
        EngineHost.RegisterScene("weaponSelect", WeaponSelectScene.Build);
        EngineHost.RegisterScene("battleScene", BattleScene.Build);
        for (int i = 1; i <= BattleScene.BackgroundCount; i++)
            EngineHost.RegisterScene("battleSceneBack" + i, BattleScene.Build);
        EngineHost.LoadScene("SignUp");
    }

    /// <summary>
    /// Runs the frame loop for that many seconds, at the pace of the clock, so that the game's
    /// time and the server's replies keep step as on a device.
    /// </summary>
    public static void Run(float seconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        int frames = Mathf.CeilToInt(seconds / EngineHost.FrameTime);
        for (int i = 1; i <= frames; i++)
        {
            EngineHost.Frame();
            int due = (int)(i * EngineHost.FrameTime * 1000) - (int)clock.ElapsedMilliseconds;
            if (due > 0)
                Thread.Sleep(due);
        }
    }
}
