using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game's connection against the game server's stand-in, started in-process on a free
/// loopback port. Frames are driven by hand, with a short real wait between them for the network.
/// </summary>
public class ServerConnectionTests : GameTest
{
    public ServerConnectionTests()
    {
        StartServer();
    }

    /// <summary>
    /// The connection object as a scene makes it, with the hub's address set.
    /// </summary>
    SignalRConnectionController CreateConnection()
    {
        SignalRConnectionController connection = new GameObject("SignalRConnection").AddComponent<SignalRConnectionController>();
        connection.ServerUrl = url + GameServer.GameServerApp.HubPath;
        return connection;
    }

    /// <summary>
    /// The connection state's monitor on that connection, as the SignUp scene makes it.
    /// </summary>
    static CheckNetwordState CreateState(SignalRConnectionController connection)
    {
        GameObject netObject = new GameObject("CheckNetwordState");
        CheckNetwordState state = netObject.AddComponent<CheckNetwordState>();
        state.panel = new GameObject("panel");
        state.Connecting = new GameObject("Connecting");
        state.Reconneting = new GameObject("Reconneting");
        state.Disconnected = new GameObject("Disconnected");
        state.LowSpeed = new GameObject("LowSpeed");
        state.Disconnected2 = new GameObject("Disconnected2");
        state.ReconnectButton = new GameObject("ReconnectButton").AddComponent<Button>();
        state.SignalRConnection = connection;
        return state;
    }

    [Fact]
    public void CheckNetwordStatePingGetsItsPongAndShowsConnected()
    {
        SignalRConnectionController connection = CreateConnection();
        CheckNetwordState state = CreateState(connection);
        EngineHost.Frame();
        // A speed check started after the monitor shares its pongs.
        GameObject speedObject = new GameObject("SpeedCheck");
        speedObject.AddComponent<Button>();
        speedObject.AddComponent<CheckConnectionSpeed>().textBox = new GameObject("txtSpeed").AddComponent<Text>();
        EngineHost.Frame();

        // A pong sets lastPing to the round trip; the panel goes once connected with a low ping.
        FramesUntil(() => state.lastPing > 0 && state.lastPing < state.MaxPingLatency && !state.panel.activeSelf);

        Assert.True(connection.socket.IsConnected);
        Assert.False(state.Disconnected.activeSelf);
        Assert.False(state.LowSpeed.activeSelf);

        // The speed check's own pong stops its clock, and the monitor's pings go on.
        speedObject.GetComponent<Button>().onClick.Invoke();
        string shown = null;
        FramesUntil(() =>
        {
            string before = shown;
            shown = speedObject.GetComponent<CheckConnectionSpeed>().textBox.text;
            return shown != "" && shown == before;
        });
        EngineHost.Run(1f);
        Assert.Equal(shown, speedObject.GetComponent<CheckConnectionSpeed>().textBox.text);
        FramesUntil(() => Time.time > 8f);
        Assert.True(state.lastPing < state.MaxPingLatency);
        Assert.False(state.LowSpeed.activeSelf);
    }

    /// <summary>
    /// A pong held past the latency limit: the monitor re-sends its ping and shows the slow
    /// connection; the late pong of the first ping neither ends that nor starts a second chain.
    /// </summary>
    [Fact]
    public void CheckNetwordStateDropsALatePongOfAPingItHasSentAgain()
    {
        SignalRConnectionController connection = CreateConnection();
        CheckNetwordState state = CreateState(connection);
        FramesUntil(() => connection.socket != null && connection.socket.IsConnected);
        System.Action<int> monitor = connection.getPong;
        System.Collections.Generic.List<int> held = new System.Collections.Generic.List<int>();
        connection.getPong = held.Add;
        FramesUntil(() => held.Count == 2);
        Assert.True(state.LowSpeed.activeSelf);

        monitor(held[0]);
        Assert.True(state.lastPing > state.MaxPingLatency);
        monitor(held[1]);
        Assert.True(state.lastPing < state.MaxPingLatency);

        // One ping goes out a second later, not one for each pong.
        held.Clear();
        FramesUntil(() => held.Count > 0);
        float first = Time.time;
        FramesUntil(() => Time.time > first + 2f);
        Assert.Single(held);
    }

    [Fact]
    public void ReplyReachesItsCallbackOnTheMainThreadOnALaterFrame()
    {
        PlayerPrefs.SetString("playerid", "tester-1");
        SignalRConnectionController connection = CreateConnection();
        FramesUntil(() => connection.socket != null && connection.socket.IsConnected);

        int mainThread = Environment.CurrentManagedThreadId;
        C_PlayerInfo details = null;
        int replyThread = 0, replyFrame = 0;
        connection.getPlayerDetailsComplete = data =>
        {
            details = data;
            replyThread = Environment.CurrentManagedThreadId;
            replyFrame = Time.frameCount;
        };
        int requestFrame = Time.frameCount;
        Assert.True(connection.GetPlayerDetails());
        Thread.Sleep(200);
        Assert.Null(details);

        FramesUntil(() => details != null);
        Assert.Equal(mainThread, replyThread);
        Assert.True(replyFrame > requestFrame);
        Assert.Equal(20, details.TutorialStep);

        // The player's id went with the connection: sign-up answers with it.
        string signedUpId = null;
        connection.signUpComplete = (id, gmail) => signedUpId = id;
        Assert.True(connection.SignUp("", "Tester", 3, SharedInfo.settings.MajorVersion));
        FramesUntil(() => signedUpId != null);
        Assert.Equal("tester-1", signedUpId);
    }

    [Fact]
    public void RequestWhileDisconnectedReturnsFalse()
    {
        SignalRConnectionController connection = CreateConnection();
        int pongs = 0;
        connection.getPong = value => pongs++;
        Assert.False(connection.SendPing(0));

        FramesUntil(() => connection.socket != null && connection.socket.IsConnected);
        server.Dispose();
        server = null;
        FramesUntil(() => !connection.socket.IsConnected);

        Assert.False(connection.SendPing(0));
        Assert.False(connection.GetPlayerDetails());
        EngineHost.Run(0.5f);
        Assert.Equal(0, pongs);
    }
}
