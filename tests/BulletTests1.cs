using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Shells fired from the battle screen's test-fire control at the bot, by the mechanism their
/// bullets share: where they explode, whom they damage and by how much, the craters; then rage and
/// the bombardment.
/// </summary>
public class BulletTests1 : BattleTest
{
    TankController me, bot;
    Vector2[] ground;

    /// <summary>
    /// A battle in its first aiming phase, its clock stopped so the test's shots have the time.
    /// </summary>
    void Begin(string id)
    {
        StartTheBattle(id);
        UntilPhase(GameStatus.Target);
        SetField("runTimer", false);
        me = Tank(false);
        bot = Tank(true);
        ground = TerrainManager.vertices.ToArray();
    }

    /// <summary>
    /// Fires the bullet from the test control at that aim; returns the shells it launched.
    /// </summary>
    List<Shellik> Fire(int bulletId, float angle, int power)
    {
        me.Angle = angle;
        me.Power = power;
        var before = Object.FindObjectsOfType<Shellik>().ToList();
        GameObject.Find("BattleCanvas/Test/txtTestBulletId").GetComponent<InputField>().text = bulletId.ToString();
        Click("BattleCanvas/Test/btnTestFire");
        return Object.FindObjectsOfType<Shellik>().Except(before).ToList();
    }

    static void Settle()
    {
        FramesUntil(() => Shellik.BulletCount == 0);
        EngineHost.Run(0.5f);
    }

    /// <summary>
    /// How much lower the terrain is at x than before the shot.
    /// </summary>
    float Dug(float x)
    {
        int i = (int)(x / 10);
        return ground[i].y - TerrainManager.vertices[i].y;
    }

    static void SetField(string name, object value)
    {
        typeof(InputManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Battle, value);
    }

    static float Heading(Shellik shell)
    {
        return Mathf.Atan2(shell.rg.velocity.y, shell.rg.velocity.x) * Mathf.Rad2Deg;
    }

    [Fact]
    public void APlainShellExplodesOnTheBotTakingItsDamageAndCuttingItsCrater()
    {
        Begin("plain");
        Shellik shell = Fire(5, 65, PowerToHit(me, bot, 65)).Single();
        int damage = shell.Damage;
        Settle();

        Assert.Equal(bot.MaxHealth - damage, bot.health);
        Assert.Equal(me.MaxHealth, me.health);
        float x = bot.transform.position.x;
        Assert.Equal(shell.takhrib, Dug(x), 1);
        Assert.Equal(0, Dug(x - 60));
        Assert.Equal(0, Dug(x + 60));

        // The Builder is a plain shell fired with its table's damages: it hurts with the first and
        // the tank's bonus.
        float health = bot.health;
        Shellik builder = Fire(19, 65, PowerToHit(me, bot, 65)).Single();
        Settle();
        Assert.Equal(health - builder.Damages[0] - builder.TankDamage, bot.health);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AVolleysShellsFlyApartAndEachTakesItsOwnDamage()
    {
        Begin("volley");
        List<Shellik> shells = Fire(3, 50, PowerToHit(me, bot, 50)).OrderBy(Heading).ToList();
        // Two frames into the flight, gravity has bent them a little.
        Assert.Equal(45, Heading(shells[0]), 1.5);
        Assert.Equal(50, Heading(shells[1]), 1.5);
        Assert.Equal(55, Heading(shells[2]), 1.5);
        Assert.All(shells, x => Assert.Equal(30, x.radius));
        int[] d = shells.Select(x => x.Damage).ToArray();
        Settle();

        // The middle shell, aimed at the bot, hits it; a side one may too.
        Assert.Contains(bot.MaxHealth - bot.health, new float[] { d[1], d[1] + d[0], d[1] + d[2], d.Sum() });
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ABouncerBouncesOffTheGroundAndExplodesOnItsLastHit()
    {
        Begin("bouncer");
        // The bot drives until the aiming phase begins, so where it stops depends on how soon the
        // server answers: it is put out of the bouncer's way.
        bot.transform.position = new Vector3(1250, 0);
        bot.SetAbsoluteOnGround();
        Shellik shell = Fire(0, 45, 40).Single();
        FramesUntil(() => shell._bounce == 1);
        float first = shell.transform.position.x;
        Assert.False(shell.explided);
        FramesUntil(() => shell.explided);
        float last = shell.transform.position.x;
        Assert.Equal(3, shell._bounce);
        Settle();

        Assert.Equal(0, Dug(first));
        Assert.Equal(shell.takhrib, Dug(last), 1);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ASniperShellMadeToBounceExplodesOnItsLastHit()
    {
        Begin("sniper");
        // The sniper shell given the bouncer's three hits and its bounce.
        GameObject prefab = Battle.BulletPrefabs[25];
        prefab.GetComponent<Shellik>().bounceCount = 3;
        prefab.GetComponent<CircleCollider2D>().sharedMaterial = new PhysicsMaterial2D { bounciness = 0.6f };
        Shellik shell = Fire(25, 0, 50).Single();
        FramesUntil(() => shell._bounce == 3);
        float last = shell.transform.position.x;
        Settle();

        Assert.Equal(shell.takhrib, Dug(last), 1);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ASinkholeBlastsFifteenTimesAlongTheGroundAndLeavesNoShell()
    {
        Begin("sinkhole");
        Shellik shell = Fire(9, 65, PowerToHit(me, bot, 65)).Single();
        FramesUntil(() => shell.explided);
        float x = shell.transform.position.x;
        int blast = shell.Damages[1] + shell.TankDamage / 15;
        Settle();

        Assert.Empty(Object.FindObjectsOfType<Shellik>());
        Assert.True(Dug(x - 100) > 0 && Dug(x + 100) > 0);
        Assert.Equal(0, Dug(x - 150));
        Assert.Equal(0, Dug(x + 150));
        Assert.True(bot.MaxHealth - bot.health > 2 * blast);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void FireworksBurstIntoThreePartsThatEachBurstIntoTenShells()
    {
        Begin("fireworks");
        Shellik shell = Fire(8, 65, PowerToHit(me, bot, 65)).Single();
        FramesUntil(() => Object.FindObjectsOfType<FireworksPart>().Length == 3);
        FramesUntil(() => Object.FindObjectsOfType<FireworksPart>().Length == 0);
        // Each part's ten shells take their own ten damages and a tenth of the part's third of the
        // tank's bonus.
        IEnumerable<int> damages = shell.Damages.Select(d => d + (int)(shell.TankDamage / 3 / 10f));
        Assert.Equal(damages.OrderBy(d => d), Object.FindObjectsOfType<Shellik>().Select(x => x.Damage).OrderBy(d => d));
        Settle();

        Assert.Equal(0, Shellik.BulletCount);
        Assert.True(bot.health < bot.MaxHealth);
        Assert.Equal(me.MaxHealth, me.health);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void HitsAndMissesEarnRageWhoseTierUnlocksTheRageShot()
    {
        Begin("rage");
        Shellik hit = Fire(5, 50, PowerToHit(me, bot, 50)).Single();
        Settle();
        Assert.Equal(hit.Damage, Shellik.newRageValue[me.ID]);
        // Off the map a shell earns half its damage.
        Shellik miss = Fire(5, 170, 100).Single();
        Settle();
        int earned = hit.Damage + miss.Damage / 2;
        Assert.Equal(earned, Shellik.newRageValue[me.ID]);
        Assert.Equal(0, me.rage.Get());

        // The next turn adds it to the bar: tier 2 (200 to 300) fires a shell of 200 at anyone.
        SetField("runTimer", true);
        UntilPhase(GameStatus.Move);
        Assert.Equal(earned, me.rage.Get());
        Assert.Equal("200", Text("BattleCanvas/Ammo/btnRage/txtDamage"));
        UntilPhase(GameStatus.Target);
        float health = bot.health;
        Click("BattleCanvas/Ammo/btnRage");
        me.Angle = 50;
        me.Power = PowerToHit(me, bot, 50);
        Click("BattleCanvas/PowerAngle/btnFire");
        FramesUntil(() => GameObject.Find("Bullet1000(Clone)") != null);
        Shellik rage = GameObject.Find("Bullet1000(Clone)").GetComponent<Shellik>();
        Assert.Equal(200, rage.Damage);
        Assert.Equal(-1, rage._team);
        Assert.Equal(0, me.rage.Get());
        Settle();
        Assert.Equal(health - 200, bot.health);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void BombsMarkedOnTheThirdTurnFallAtTheStartOfItsShot()
    {
        Begin("bombs");
        SetField("turnNumber", 2);
        SetField("runTimer", true);
        Click("BattleCanvas/PowerAngle/btnFire");
        UntilPhase(GameStatus.Move);
        Assert.Equal("03", Text("BattleCanvas/txtTurnNumber"));
        var bombs = (List<C_Bomb>)typeof(InputManager).GetField("bombList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Battle);
        Assert.InRange(bombs.Count, 4, 6);
        Assert.All(bombs, b => Assert.All(bombs.Where(o => o != b), o => Assert.True(Mathf.Abs(o.posX - b.posX) >= 60)));
        Assert.Equal(bombs.Count, EngineHost.SceneObjects.Count(o => o.name.StartsWith("BombLocation")));

        // One bomb is moved onto the bot where it stopped.
        UntilPhase(GameStatus.Target);
        bombs[0].posX = (int)bot.transform.position.x;
        List<C_Bomb> dropped = bombs.ToList();
        ground = TerrainManager.vertices.ToArray();
        float health = bot.health;
        Click("BattleCanvas/PowerAngle/btnFire");
        UntilPhase(GameStatus.Shot);
        Assert.Equal(0, EngineHost.SceneObjects.Count(o => o.name.StartsWith("BombLocation")));
        // The arena's damage by type (arena 1: 200, 325, 500), from 950 up, sparing no team.
        int[] damage = { 200, 325, 500 };
        List<Shellik> shells = Object.FindObjectsOfType<Shellik>().Where(x => x.name.StartsWith("Bomb")).ToList();
        Assert.Equal(dropped.Select(b => new Vector2(b.posX, 950)).OrderBy(v => v.x), shells.Select(x => (Vector2)x.transform.position).OrderBy(v => v.x));
        Assert.All(shells, x => Assert.Equal(3, x._team));
        Assert.Equal(dropped.Select(b => damage[b.type - 1]).OrderBy(d => d), shells.Select(x => x.Damage).OrderBy(d => d));
        Settle();

        Assert.True(health - bot.health >= damage[dropped[0].type - 1]);
        Assert.All(dropped, b => Assert.True(Dug(b.posX) > 0));
        Assert.Empty(EngineHost.Exceptions);
    }
}
