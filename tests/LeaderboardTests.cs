using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// RenterixBacktory's calls against the leaderboard service's stand-in, started in-process on a
/// free loopback port and reached through the LEADERBOARD_URL setting.
/// </summary>
public class LeaderboardTests : IDisposable
{
    class Runner : MonoBehaviour { }

    readonly string prefsPath = EngineHost.PrefsPath;
    readonly string tempPrefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
    IDisposable service;

    public LeaderboardTests()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        string url = "http://127.0.0.1:" + port;
        service = Leaderboard.LeaderboardApp.Start(url);
        Environment.SetEnvironmentVariable("LEADERBOARD_URL", url);
        EngineHost.PrefsPath = tempPrefs;
        EngineHost.Reset();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        EngineHost.PrefsPath = prefsPath;
        File.Delete(tempPrefs);
        Environment.SetEnvironmentVariable("LEADERBOARD_URL", null);
        service.Dispose();
    }

    /// <summary>Runs frames, waiting a little real time before each, until the condition holds (10 s at most).</summary>
    static void FramesUntil(Func<bool> condition)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "timed out");
            Thread.Sleep(2);
            EngineHost.Frame();
        }
    }

    [Fact]
    public void LoginThenMyRankThenTopListReachTheCallbacks()
    {
        Runner runner = new GameObject("Leaderboard").AddComponent<Runner>();
        RenterixBacktory backtory = RenterixBacktory.Instance;
        List<string> errors = new List<string>();
        bool loggedIn = false;
        int rank = 0;
        List<C_LeaderBoard> top = null;

        runner.StartCoroutine(backtory.Login("", "", () => loggedIn = true, errors.Add));
        FramesUntil(() => loggedIn || errors.Count > 0);
        runner.StartCoroutine(backtory.GetMuRank("TopTrophy", r => rank = r, errors.Add));
        FramesUntil(() => rank != 0 || errors.Count > 0);
        runner.StartCoroutine(backtory.GetLeaderboard("TopTrophy", 2, list => top = list, errors.Add));
        FramesUntil(() => top != null || errors.Count > 0);

        Assert.Empty(errors);
        Assert.True(backtory.IsLoggedIn());
        Assert.Equal(3, rank);
        Assert.Equal(2, top.Count);
        Assert.Equal("Nima", top[0].DisplayName);
        Assert.Equal("user12", top[0].DisplayId);
        Assert.Equal(new[] { 2975, 402, 25 }, top[0].scores);
        Assert.Equal("Iron Wolves", top[1].ClanName);
        Assert.Equal("u1", top[1].userId);
    }
}
