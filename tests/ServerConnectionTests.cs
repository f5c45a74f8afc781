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

    [Fact]
    public void CheckNetwordStatePingGetsItsPongAndShowsConnected()
    {
        SignalRConnectionController connection = CreateConnection();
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

        // A pong sets lastPing to the round trip; the panel goes once connected with a low ping.
        FramesUntil(() => state.lastPing > 0 && state.lastPing < state.MaxPingLatency && !state.panel.activeSelf);

        Assert.True(connection.socket.IsConnected);
        Assert.False(state.Disconnected.activeSelf);
        Assert.False(state.LowSpeed.activeSelf);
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
