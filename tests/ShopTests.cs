using System;
using System.IO;
using CafeBazaar;
using TapsellSDK;
using UnityEngine;
using Xunit;

/// <summary>
/// What the tests of the garage, the ammo shop and the shop share: the host's typed commands, the
/// way in from the menu, and the server's record read under its lock. The ad and billing stand-ins
/// go back to "no ad" and "not paid" after each test.
/// </summary>
public abstract class ShopTests : GameTest
{
    protected GameServer.Player player;

    /// <summary>
    /// Runs the commands as typed in the host; each must find what it clicks.
    /// </summary>
    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            StringWriter output = new StringWriter();
            Commands.Execute(command, output);
            Assert.True(output.ToString() == "", command + ": " + output + Commands.Look());
        }
    }

    /// <summary>
    /// From the menu: taps the building, then its dialog's enter button (or only the menu's button
    /// when enter is null), until the scene has loaded and shows the text at path. The scene's
    /// first second runs in real time: the garage asks the server every second until an answer
    /// comes and builds its list from each answer, so only one must come.
    /// </summary>
    protected void Enter(string menuButton, string enter, string scene, string shownPath)
    {
        Do("click " + menuButton);
        if (enter != null)
            Do("click " + enter);
        Do("wait 1.5");
        FramesUntil(() => EngineHost.ActiveScene == scene && !string.IsNullOrEmpty(TextOf(shownPath)));
    }

    /// <summary>
    /// A swipe across the screen from right to left (or left to right).
    /// </summary>
    protected static void Swipe(bool toTheLeft)
    {
        Do(toTheLeft ? "press 600 300" : "press 200 300", toTheLeft ? "press 200 300" : "press 600 300", "release");
    }

    protected T OnServer<T>(Func<GameServer.Player, T> read)
    {
        lock (server.World)
        {
            return read(player);
        }
    }

    protected int ServerAmmo(int ammoId)
    {
        return OnServer(p => p.GetAmmo(ammoId) == null ? 0 : p.GetAmmo(ammoId).Count);
    }

    public override void Dispose()
    {
        Tapsell.SetAd(null);
        BazaarBilling.AnswerPaid(null);
        SharedInfo.tapsellAd = new TapsellAdvertisement();
        base.Dispose();
    }
}
