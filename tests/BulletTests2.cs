using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Bullets with a behaviour of their own, each fired from the battle screen's test-fire control in
/// the battle the host builds: crawlers, shells that pass through the terrain, beams,
/// distance-scaled shells, status effects, and the drone and minigun.
/// </summary>
public class BulletTests2 : BattleTest
{
    TankController me, bot;

    void Begin(string id)
    {
        StartTheBattle(id);
        UntilPhase(GameStatus.Target);
        me = Tank(false);
        bot = Tank(true);
    }

    /// <summary>
    /// Fires the bullet at that aim from the test-fire control (the aiming phase's clock set back
    /// to its start, so the bot waits), and runs until every shell is gone; onLanding runs once a
    /// crawler has landed.
    /// </summary>
    void Fire(int bulletId, float angle, float power, System.Action onLanding = null)
    {
        typeof(InputManager).GetField("newTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Battle, 15f);
        me.Angle = angle;
        me.Power = power;
        GameObject.Find("BattleCanvas/Test/txtTestBulletId").GetComponent<InputField>().text = bulletId.ToString();
        Click("BattleCanvas/Test/btnTestFire");
        if (onLanding != null)
        {
            FramesUntil(() => Object.FindObjectsOfType<Shellik>().Any(x => x.rg == null));
            onLanding();
        }
        FramesUntil(() => Shellik.BulletCount == 0);
    }

    static int[] Damage(int bulletId)
    {
        return SharedInfo.cache.GetBullet(bulletId).Damage;
    }

    float Lost(TankController tank)
    {
        float lost = tank.MaxHealth - tank.health;
        tank.health = tank.MaxHealth;
        return lost;
    }

    /// <summary>
    /// The aim along the straight line from the muzzle to the bot's hull (the muzzle turns with
    /// the barrel, so a few turns settle it).
    /// </summary>
    float AngleToBot(float height = 6)
    {
        for (int i = 0; i < 4; i++)
        {
            Vector2 d = bot.transform.position + new Vector3(0, height) - me.BulletStartPosition.transform.position;
            me.Angle = Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg;
        }
        return me.Angle;
    }

    [Fact]
    public void RollersLandShortCrawlIntoTheTankAndRollOffTheMapsEdge()
    {
        Begin("rollers");
        Vector2[] ground = TerrainManager.vertices;
        Fire(22, 50, PowerToHit(me, bot, 50) - 4);
        Assert.Equal(Damage(22)[0] + me.Damage.Get(), Lost(bot));
        int under = (int)(bot.transform.position.x / 10);
        Assert.True(TerrainManager.vertices[under].y < ground[under].y);

        // The back roller crawls back from where it lands, away from the bot.
        Fire(23, 50, PowerToHit(me, bot, 50) - 4);
        Assert.Equal(0, Lost(bot));

        // Landing near the right edge, a roller crawls past the last vertex and off the map.
        me.transform.position = new Vector3(1250, 0);
        me.SetAbsoluteOnGround();
        Fire(22, 60, 30);
        Assert.Equal(0, Lost(bot) + Lost(me));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ARollerThatCrawlsIntoTwoTanksAtOnceExplodesOnce()
    {
        Begin("rollers2");
        // The roller lands short and crawls on as the shooter's tank is set onto the bot.
        Fire(22, 50, PowerToHit(me, bot, 50) - 4, () => me.transform.position = bot.transform.position);
        Assert.Equal(Damage(22)[0] + me.Damage.Get(), Lost(bot));

        // From a tank driven onto the bot, the back roller lands beyond and crawls back into both.
        Fire(23, 60, 30);
        Assert.Equal(Damage(23)[0] + me.Damage.Get(), Lost(bot));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheHomingMissileWithNoEnemyToFindFliesOnAsAShell()
    {
        Begin("homing");
        // No enemy in the tanks the missile picks from: it falls on the bot as a plain shell.
        TerrainManager.tanks.Remove(bot);
        Fire(16, 50, PowerToHit(me, bot, 50));
        Assert.Equal(Damage(16)[0] + me.Damage.Get(), Lost(bot));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheSnakeDivesThroughTheGroundAndTheGhostsWeaveThroughItIntoTheTank()
    {
        Begin("snake");
        Fire(59, 50, PowerToHit(me, bot, 50));
        Assert.Equal(Damage(59)[0] + me.Damage.Get(), Lost(bot));
        Assert.Null(GameObject.Find("Body1"));

        // Six ghosts along the straight line (aimed low: the first blast's crater lowers the tank),
        // each its own damage and a sixth of the tank's bonus.
        Fire(60, AngleToBot(-8), 50);
        Assert.InRange(Lost(bot), Damage(60)[0] + me.Damage.Get() / 6, Damage(60).Take(6).Sum() + me.Damage.Get());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheBeamHitsTheTankAlongItsLineOrEarnsRageWhenItMisses()
    {
        Begin("beams");
        Fire(27, AngleToBot(), 50);
        Assert.Equal(Damage(27)[0] + me.Damage.Get(), Lost(bot));

        // A beam into the sky hits nothing and earns half its damage as rage.
        Shellik.newRageValue[me.ID] = 0;
        Fire(27, 80, 50);
        Assert.Equal((Damage(27)[0] + me.Damage.Get()) / 2, Shellik.newRageValue[me.ID]);

        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheFarShellGainsDamageWithTheDistanceFlownAndTheNearShellLosesIt()
    {
        Begin("distance");
        float power = PowerToHit(me, bot, 50);
        Vector2 from = me.transform.position;
        Fire(40, 50, power);
        float far = Lost(bot);
        Fire(41, 50, power);
        float near = Lost(bot);
        // Both carry the same bonus, scaled by the distance from the owner's tank over the map's
        // 1360: the far shell by it, the near shell by what is left of it.
        float share = Vector2.Distance(from, bot.transform.position) / 1360f;
        Assert.InRange(far - Damage(40)[0] - me.Damage.Get(), Damage(40)[1] * share - 5, Damage(40)[1] * share + 5);
        Assert.InRange(near - Damage(41)[0] - me.Damage.Get(), Damage(41)[1] * (1 - share) - 5, Damage(41)[1] * (1 - share) + 5);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LocksPoisonAndTheShieldLastTheirTurnsAndHealAndFuelAreTheShootersAtOnce()
    {
        Begin("status");
        int bonus = me.Damage.Get();
        float power = PowerToHit(me, bot, 50);
        Fire(33, 50, power);
        Assert.True(bot.LOCK_moveAndTargetObject.enable);
        Fire(34, 50, power);
        Assert.True(bot.PoisonObject.enable);
        Lost(bot);
        Fire(39, 50, power);
        Assert.True(me.ShieldObject.enable);
        me.health = 100;
        Fire(44, 50, power);
        Assert.Equal(100 + Damage(44)[0] + bonus, me.health);
        me.Oil = 0;
        Fire(35, 80, 10);
        Assert.Equal(me.MaxOil, me.Oil);

        // At the shot, the poison takes its toll; the next turn the bot is still locked and the
        // shield is gone.
        float x = bot.transform.position.x;
        UntilPhase(GameStatus.Shot);
        Assert.Equal(Damage(34)[1] + bonus / 4, Lost(bot));
        UntilPhase(GameStatus.Move);
        Assert.False(me.ShieldObject.enable);
        UntilPhase(GameStatus.Target);
        Assert.Equal(x, bot.transform.position.x);
        Assert.True(bot.LOCK_moveAndTargetObject.enable);
        UntilPhase(GameStatus.Shot);
        Assert.Equal(Damage(34)[1] + bonus / 4, Lost(bot));
        UntilPhase(GameStatus.Move);
        Assert.False(bot.LOCK_moveAndTargetObject.enable);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheDroneAndTheMinigunLandAndFireAtTheNearTankOnTheTurnsAfter()
    {
        Begin("drone");
        // A bot that outlasts every volley, so the battle goes on.
        bot.MaxHealth = bot.health = 100000;
        float power = PowerToHit(me, bot, 50);
        Fire(31, 50, power);
        Fire(32, 50, power);
        Assert.NotNull(GameObject.Find("dronePart(Clone)"));
        Assert.NotNull(GameObject.Find("MinigunPart(Clone)"));
        Assert.True(Lost(bot) > 0);

        // At the shot both turn to the bot and fire again, and the turn waits for their volleys.
        UntilPhase(GameStatus.Shot);
        FramesUntil(() => Shellik.BulletCount == 0 && bot.health < bot.MaxHealth);
        Assert.True(Lost(bot) > 0);
        UntilPhase(GameStatus.Move);
        Assert.Empty(EngineHost.Exceptions);
    }
}
