using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using UnityEngine;
using Xunit;

/// <summary>
/// An online battle between the game and a second player: the server's stand-in in-process pairs
/// them, and the second player is a plain SignalR client of the test's own that sends what a second
/// game client would.
/// </summary>
public class OnlineBattleTests : BattleTest
{
    HubConnection rival;
    readonly ConcurrentQueue<(string name, object[] args)> received = new ConcurrentQueue<(string, object[])>();

    public override void Dispose()
    {
        if (rival != null)
        {
            rival.DisposeAsync().AsTask().Wait();
        }
        base.Dispose();
    }

    /// <summary>
    /// The rival ("rival", past the tutorial, ammo shop at level 1) connects and joins, then the
    /// game's player starts a battle from the menu; the server pairs the two.
    /// </summary>
    void StartTheOnlineBattle()
    {
        StartTheBattle("host", () =>
        {
            lock (server.World)
            {
                GameServer.Player p = ServerPlayer("rival");
                p.Info.TutorialStep = 96;
                p.Info.AmmoShopLevel = 1;
            }
            rival = new HubConnectionBuilder()
                .WithUrl(url + "/game?playerid=rival")
                .AddJsonProtocol(o => SignalRConnectionController.SetJsonOptions(o.PayloadSerializerOptions))
                .Build();
            Listen("joinBattleComplete", typeof(string), typeof(C_PlayerState[]), typeof(int), typeof(int), typeof(object));
            Listen("startBattle");
            Listen("getTankPositionFromServer", typeof(string), typeof(float));
            Listen("getLastPosition", typeof(C_Position[]));
            Listen("getTankTargetFromServer", typeof(string), typeof(float));
            Listen("getLastTarget", typeof(C_Target[]));
            Listen("getLastHealth", typeof(C_PlayerHealth[]));
            Listen("requestNextTurnComplete", typeof(byte), typeof(float[]), typeof(object));
            Listen("GameMode", typeof(GameStatus));
            Listen("getGameResultComplete", typeof(C_GameResult));
            Listen("getSendBattleMSG", typeof(string), typeof(int));
            rival.StartAsync().Wait();
            Send("JoinBattle", (byte)2, new[] { 0, 3, 0 }, new[] { 1, 1 }, new[] { 2 });
        });
        Send("ReadyForBattle");
        UntilPhase(GameStatus.Starting);
        Arrived("startBattle");
    }

    void Listen(string name, params Type[] types)
    {
        rival.On(name, types, args =>
        {
            received.Enqueue((name, args));
            return Task.CompletedTask;
        });
    }

    void Send(string method, params object[] args)
    {
        rival.SendCoreAsync(method, args).Wait();
    }

    /// <summary>
    /// Runs frames until the rival has been sent that message, and returns its arguments.
    /// </summary>
    object[] Arrived(string name)
    {
        object[] args = null;
        FramesUntil(() => (args = received.LastOrDefault(x => x.name == name).args) != null);
        return args;
    }

    [Fact]
    public void TwoPlayersArePairedAndPlayTurnByTurnSeeingEachOthersMovesShotsAndTerrain()
    {
        StartTheOnlineBattle();
        C_PlayerState[] players = (C_PlayerState[])Arrived("joinBattleComplete")[1];
        Assert.Equal(new[] { "rival", "host" }, players.Select(x => x.Id));
        Assert.DoesNotContain(players, x => x.IsAI);
        TankController me = Tank(false), other = Tank(true);
        Assert.Equal("rival", other.ID);
        Assert.False(other.EnableAI);

        // Move: the rival's streamed x drives its tank on this screen; the game's own tank moves
        // and its end position goes to the rival.
        UntilPhase(GameStatus.Move);
        float start = other.transform.position.x, mine = me.transform.position.x;
        Send("SendTankPositionToServer", start - 40);
        FramesUntil(() => other.transform.position.x < start - 36);
        EngineHost.Touch(new Vector2(100, 300));
        EngineHost.Run(1);
        EngineHost.Release();
        Assert.InRange(other.transform.position.x, start - 44, start - 36);
        Assert.True(me.transform.position.x < mine - 20);
        Send("TimeUpMove", start - 40, other.transform.position.y, 0f);
        C_Position[] positions = (C_Position[])Arrived("getLastPosition")[0];
        UntilPhase(GameStatus.Target);
        Assert.Equal(me.transform.position.x, positions.Single(x => x.Id == "host").X);

        // Aim and fire: the rival's barrel turns on this screen; both shots fly on both.
        Send("SendTankTargetToServer", 50f);
        FramesUntil(() => Mathf.Abs(other.Angle - 50) < 0.5f);
        Assert.Equal("host", Arrived("getTankTargetFromServer")[0]);
        int rivalPower = PowerToHit(other, me, 50), power = PowerToHit(me, other, 130);
        Drag(me, 130, power);
        Click("BattleCanvas/Ammo/btnTir1");
        Click("BattleCanvas/PowerAngle/btnFire");
        Send("TargetDone", (float)rivalPower, 50f, true, 3, false);
        C_Target[] targets = (C_Target[])Arrived("getLastTarget")[0];
        Assert.Equal(power, targets.Single(x => x.Id == "host").Power);
        UntilPhase(GameStatus.Shot);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<Shellik>(), x => x._team == 1);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<Shellik>(), x => x._team == 2);
        FramesUntil(() => Shellik.BulletCount == 0 && other.health < other.MaxHealth && me.health < me.MaxHealth);

        // The healths, then the next turn with the terrain both send.
        Send("HealthDone", other.health, 5);
        C_PlayerHealth[] healths = (C_PlayerHealth[])Arrived("getLastHealth")[0];
        Assert.Equal(me.health, healths.Single(x => x.Id == "host").Health);
        Send("RequestNextTurn", TerrainManager.vertices, TerrainManager.mapWidth);
        object[] next = Arrived("requestNextTurnComplete");
        Assert.Equal((byte)2, next[0]);
        Assert.Equal(TerrainManager.vertices.Select(v => v.y), (float[])next[1]);
        UntilPhase(GameStatus.Move);
        Assert.Equal("02", Text("BattleCanvas/txtTurnNumber"));

        // The next turn, played out on time; the rival's tank is left with nothing, so the server
        // ends the battle and both get their result.
        Send("TimeUpMove", other.transform.position.x, other.transform.position.y, 0f);
        UntilPhase(GameStatus.Target);
        Send("TimeUpTarget", 10f, 50f, false, 0, false);
        UntilPhase(GameStatus.Shot);
        Send("HealthDone", 0f, 0);
        UntilPhase(GameStatus.End);
        Assert.Equal(GameStatus.End, Arrived("GameMode")[0]);
        Send("RequestGameResult");
        Assert.Equal(2, ((C_GameResult)Arrived("getGameResultComplete")[0]).WinnerTeam);
        FramesUntil(() => GameObject.Find("BattleReward(Clone)/back") != null);
        lock (server.World)
        {
            Assert.Equal(2, player.LastResult.WinnerTeam);
            Assert.Equal(30, player.Info.Trophy);
        }
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AChatMessageSentByOnePlayerShowsOnTheOthersScreen()
    {
        StartTheOnlineBattle();
        HealthBarController mine = UnityEngine.Object.FindObjectsOfType<HealthBarController>().Single(x => x.PlayerId == "host");
        HealthBarController theirs = UnityEngine.Object.FindObjectsOfType<HealthBarController>().Single(x => x.PlayerId == "rival");

        Click(mine.AvatarButton);
        Click(mine.chatDialogController.buttons[2]);
        Assert.Equal(new object[] { "host", 2 }, Arrived("getSendBattleMSG"));
        Assert.True(mine.messageController.messages[2].activeInHierarchy);

        Send("SendBattleMSG", 1);
        FramesUntil(() => theirs.messageController.messages[1].activeInHierarchy);
        Assert.False(theirs.messageController.messages[0].activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void WhenTheOtherPlayerLeavesThePlayerIsToldAndWins()
    {
        StartTheOnlineBattle();
        UntilPhase(GameStatus.Move);
        Send("LeftBattle", -1, -1);
        UntilPhase(GameStatus.End);
        FramesUntil(() => GameObject.Find("Victory") != null);
        Assert.Equal("+30", Text("Victory/txtTrophy"));
        lock (server.World)
        {
            Assert.Equal(2, player.LastResult.WinnerTeam);
            Assert.Null(ServerPlayer("rival").Battle);
        }
        Assert.Empty(EngineHost.Exceptions);
    }
}
