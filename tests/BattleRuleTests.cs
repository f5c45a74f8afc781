using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the battle rests on, in a battle the host has built: blasts, craters, fuel and slopes,
/// the end of the battle and the stars.
/// </summary>
public class BattleRuleTests : BattleTest
{
    /// <summary>
    /// A blast of the battle's explosion prefab at a point.
    /// </summary>
    static void Blast(Vector2 at, int radius, int team, int damage)
    {
        GameObject prefab = Tank(false).BulletStartPosition.BulletPrefabs[5].GetComponent<Shellik>().explosionPrefab;
        CircleEfficient blast = Object.Instantiate(prefab, at, Quaternion.identity).GetComponent<CircleEfficient>();
        blast.team = (byte)team;
        blast.playerId = SharedInfo.playerInfo.PlayerID;
        blast.radius = radius;
        blast.damage = damage;
        blast.Rebuild();
        blast.CheckCollision();
    }

    [Fact]
    public void ABlastDamagesTheOtherTeamsTanksWithinItsRadiusAndNoneBeyond()
    {
        StartTheBattle("blasts");
        UntilPhase(GameStatus.Move);
        TankController me = Tank(false), bot = Tank(true);
        // Straight above the hull, whose top is 12 over the tank's foot.
        Vector2 top = bot.transform.position + bot.transform.up * 12;
        int rage = Shellik.newRageValue[me.ID];

        Blast(top + (Vector2)bot.transform.up * 38, 40, 1, 100);
        Assert.Equal(bot.MaxHealth - 100, bot.health);
        Assert.Equal(rage + 100, Shellik.newRageValue[me.ID]);

        Blast(top + (Vector2)bot.transform.up * 42, 40, 1, 100);
        Assert.Equal(bot.MaxHealth - 100, bot.health);
        // A miss earns half the blast's damage.
        Assert.Equal(rage + 150, Shellik.newRageValue[me.ID]);

        Blast(top, 40, 2, 100);
        Assert.Equal(bot.MaxHealth - 100, bot.health);
        bot.ShieldObject.Show();
        Blast(top, 40, 1, 100);
        Assert.Equal(bot.MaxHealth - 100, bot.health);
        bot.ShieldObject.Hide();
        // The rage shot's team (-1) spares none.
        Blast(top, 40, 255, 100);
        Assert.Equal(bot.MaxHealth - 200, bot.health);
        Assert.Equal(me.MaxHealth, me.health);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ACraterLowersTheTerrainWithinItsRadiusByItsDepthDownToTheFloor()
    {
        Vector2[] flat = Enumerable.Range(0, 137).Select(i => new Vector2(i * 10, i < 100 ? 200 : 30)).ToArray();
        Vector2[] crater = TerrainManager.Explode(flat, new Vector2(500, 200), 40, 40, 25, 20);
        Assert.Equal(180, crater[50].y);
        Assert.Equal(180, crater[53].y);
        Assert.Equal(200, crater[54].y);
        Assert.Equal(200, crater[46].y);
        Assert.Equal(flat[50].x, crater[50].x);
        // A blast higher up cuts no deeper than its circle, one in the air cuts nothing, and none
        // cuts below the floor.
        Assert.Equal(190, TerrainManager.Explode(flat, new Vector2(500, 230), 40, 40, 25, 20)[50].y);
        Assert.Equal(200, TerrainManager.Explode(flat, new Vector2(500, 300), 40, 40, 25, 20)[50].y);
        Assert.Equal(25, TerrainManager.Explode(flat, new Vector2(1100, 30), 40, 40, 25, 20)[110].y);

        // A shell of the bot's dropped on the player: the crater under it, the collider rebuilt,
        // the tank set down.
        StartTheBattle("crater");
        UntilPhase(GameStatus.Move);
        TankController me = Tank(false);
        float y = me.transform.position.y;
        Shellik shell = Object.Instantiate(Battle.BulletPrefabs[5], me.transform.position + new Vector3(0, 300), Quaternion.identity).GetComponent<Shellik>();
        shell.Shot(Vector2.zero, 2, 50, Tank(true).ID);
        FramesUntil(() => Shellik.BulletCount == 0);
        Assert.True(me.transform.position.y < y - 10);
        Assert.Equal(me.MaxHealth - 50, me.health);
        Vector2[] collider = GameObject.Find("Terrain").GetComponent<PolygonCollider2D>().points;
        Assert.Equal(TerrainManager.vertices[26], collider[26]);
    }

    [Fact]
    public void DrivingBurnsFuelAndStopsAtSteepSlopesAndEmptyTanks()
    {
        StartTheBattle("slopes");
        UntilPhase(GameStatus.Move);
        TankController me = Tank(false), bot = Tank(true);
        float x = me.transform.position.x;
        me.MoveRight();
        Assert.Equal(me.MaxOil - 60 * Time.deltaTime, me.Oil, 3);
        Assert.True(me.transform.position.x > x);

        me.Oil = 0;
        x = me.transform.position.x;
        me.MoveRight();
        Assert.Equal(x, me.transform.position.x);
        // The bot drives on no fuel.
        bot.Oil = 0;
        x = bot.transform.position.x;
        bot.MoveLeft();
        Assert.NotEqual(x, bot.transform.position.x);

        // A climb steeper than the tank can take ahead of it stops it; going back down is free.
        me.Oil = me.MaxOil;
        int ahead = (int)(me.transform.Find("CheckForward").position.x / 10);
        Vector2[] ground = (Vector2[])TerrainManager.vertices.Clone();
        ground[ahead + 1] = new Vector2(ground[ahead + 1].x, ground[ahead].y + 10 * (float)System.Math.Tan((me.MaxDegress + 5) * Mathf.Deg2Rad));
        TerrainManager.vertices = ground;
        x = me.transform.position.x;
        me.MoveRight();
        Assert.Equal(x, me.transform.position.x);
        me.MoveLeft();
        Assert.True(me.transform.position.x < x);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void StarsShowTheOpponentsLossesAndThePlayersTankDestroyedIsADefeat()
    {
        StartTheBattle("loser");
        TankController me = Tank(false), bot = Tank(true);
        UntilPhase(GameStatus.Target);
        Click("BattleCanvas/PowerAngle/btnFire");
        UntilPhase(GameStatus.Shot);
        FramesUntil(() => Shellik.BulletCount == 0);
        bot.health = bot.MaxHealth * 0.5f;
        me.health = me.MaxHealth * 0.2f;
        UntilPhase(GameStatus.Move);
        // Each side's bar shows the stars it won: one under 66%, two under 33%.
        FramesUntil(() => GameObject.Find("BattleCanvas/HealthBar2/Star2") != null);
        Assert.NotNull(GameObject.Find("BattleCanvas/HealthBar1/Star1"));
        Assert.Null(GameObject.Find("BattleCanvas/HealthBar1/Star2"));
        Assert.Null(GameObject.Find("BattleCanvas/HealthBar2/Star3"));

        UntilPhase(GameStatus.Target);
        me.health = 0;
        Click("BattleCanvas/PowerAngle/btnFire");
        FramesUntil(() => GameObject.Find("Defeat") != null);
        Assert.NotNull(GameObject.Find("BattleCanvas/HealthBar2/Star3"));
        Assert.NotNull(GameObject.Find("Defeat/defeatTitle"));
        Assert.Null(GameObject.Find("Defeat/drawTitle"));
        lock (server.World)
        {
            Assert.Equal(2, player.LastResult.WinnerTeam);
            Assert.Equal(0, player.Info.Trophy);
        }
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheLastTurnEndsTheBattleAndEqualHealthIsADraw()
    {
        StartTheBattle("drawer");
        UntilPhase(GameStatus.Target);
        // Twelve turns of play take too long for a test: the battle is set at its last.
        typeof(InputManager).GetField("turnNumber", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Battle, 12);
        Tank(false).health = Tank(false).MaxHealth * 0.5f;
        Tank(true).health = Tank(true).MaxHealth * 0.5f;
        // Neither fires: the player does not, and the bot's shot is locked.
        Tank(true).AddTankItem(LockType.Shot, 1, 0);
        UntilPhase(GameStatus.End);
        FramesUntil(() => GameObject.Find("Defeat") != null);
        Assert.NotNull(GameObject.Find("Defeat/drawTitle"));
        Assert.Equal("0", Text("Defeat/txtTrophy"));
        lock (server.World)
        {
            Assert.Equal(0, player.LastResult.WinnerTeam);
        }
    }

    [Fact]
    public void RageBeyondTheTopTierIsPreviewedAndKeptAndTheTurnGoesOn()
    {
        StartTheBattle("furious");
        // The server's tiers end at 400; a hit of 500 earns rage beyond them.
        SharedInfo.cache.rageLevels.Last().To = 400;
        UntilPhase(GameStatus.Target);
        TankController me = Tank(false), bot = Tank(true);
        Blast(bot.transform.position + bot.transform.up * 12, 40, 1, 500);
        Click("BattleCanvas/PowerAngle/btnFire");
        UntilPhase(GameStatus.Shot);
        EngineHost.Frame();
        Assert.Empty(EngineHost.Exceptions);
        UntilPhase(GameStatus.Move);
        Assert.True(me.rage.Get() >= 500);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ATankStartedBeforeTheMapWaitsForItAndOneWithoutHullPartsCanBeDestroyed()
    {
        StartTheBattle("early");
        UntilPhase(GameStatus.Starting);
        TankController prefab = Battle.AllTanksPrefab[0];
        // A tank drawn without the hull's part controller.
        prefab.transform.Find("Badane").name = "Hull";
        Vector2[] ground = TerrainManager.vertices;
        // The terrain's collider waits too.
        GameObject.Find("Terrain").GetComponent<PolygonTester>().enabled = false;
        TerrainManager.vertices = null;
        TankController tank = Object.Instantiate(prefab.gameObject, new Vector3(500, 0), Quaternion.identity).GetComponent<TankController>();
        tank.MaxHealth = 100;
        EngineHost.Frame();
        TerrainManager.vertices = ground;
        GameObject.Find("Terrain").GetComponent<PolygonTester>().enabled = true;
        EngineHost.Frame();
        Assert.Equal(ground[50].y, tank.transform.position.y, 1);
        tank.ShowIndicator();
        tank.health = 0;
        Assert.Equal(0, tank.healthPercent);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void OnTheFirstTurnTheBotFiresAShellOfTheDeckItAimedFrom()
    {
        StartTheBattle("aimer");
        UntilPhase(GameStatus.Move);
        TankAI ai = Tank(true).GetComponent<TankAI>();
        FieldInfo deckField = typeof(TankAI).GetField("tankDeck", BindingFlags.Instance | BindingFlags.NonPublic);
        // The deck that the first turn's draw makes from this seed.
        EngineHost.Seed(7);
        typeof(TankAI).GetMethod("GenerateTankDeck", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ai, null);
        int[] deck = ((System.Collections.Generic.List<int>)deckField.GetValue(ai)).OrderBy(x => x).ToArray();
        EngineHost.Seed(7);
        ai.Target(1, true, 0);
        System.Collections.Generic.List<int> left = (System.Collections.Generic.List<int>)deckField.GetValue(ai);
        FramesUntil(() => left.Count < deck.Length);
        Assert.Equal(deck, left.Append(Tank(true).AIBulletId.Get()).OrderBy(x => x));
    }

    [Fact]
    public void AResumePingWithNoGameOnTheServerSendsThePlayerToSignIn()
    {
        StartTheBattle("forgotten");
        UntilPhase(GameStatus.Target);
        bool signIn = false;
        EngineHost.RegisterScene("SignUp", () =>
        {
            signIn = true;
            SignUpScene.Build();
        });
        lock (server.World)
        {
            player.Battle = null;
        }
        Commands.Execute("pause", System.IO.TextWriter.Null);
        Commands.Execute("resume", System.IO.TextWriter.Null);
        FramesUntil(() => signIn);
    }
}
