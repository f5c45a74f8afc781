using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the battle tests share: a returning player (past the tutorial, ammo shop at level 1) who
/// chooses a loadout on "weaponSelect" and is paired with the bot, and handles on the battle that
/// the host then builds.
/// </summary>
public abstract class BattleTest : GameTest
{
    protected GameServer.Player player;

    /// <summary>
    /// From the menu's battle button: two light bullets 0 and 3 and a light 0, two medium 1, a
    /// heavy 2; then start (after what the test does first), until the battle scene shows both tanks.
    /// </summary>
    protected void StartTheBattle(string id, System.Action beforeStart = null)
    {
        // The bot's choices are random: a fixed seed makes each battle repeatable.
        EngineHost.Seed(1);
        player = StartInTheMenu(id, p =>
        {
            p.Info.AmmoShopLevel = 1;
            server.World.tables.Maps = new[] { 7 };
        });
        Click("MainMenu/BattleButton");
        FramesUntil(() => EngineHost.ActiveScene == "weaponSelect" && GameObject.Find("SelectBullet/Loading") == null);
        PickTheDeck();
        beforeStart?.Invoke();
        Click("SelectBullet/btnStartBattle");
        FramesUntil(() => EngineHost.ActiveScene.StartsWith("battleSceneBack") && Tank(false) != null && Tank(true) != null);
    }

    /// <summary>
    /// Fills every slot of the loadout: bullets 0, 3 and 0 light, 1 and 1 medium, 2 heavy.
    /// </summary>
    protected static void PickTheDeck()
    {
        Pick("Bar1", 0, 0);
        Pick("Bar1", 1, 3);
        Pick("Bar1", 2, 0);
        Pick("Bar2", 0, 1);
        Pick("Bar2", 1, 1);
        Pick("Bar3", 0, 2);
    }

    /// <summary>
    /// Opens the picker for a slot of a bar and picks that bullet.
    /// </summary>
    protected static void Pick(string bar, int slot, int bulletId)
    {
        Click(GameObject.Find("SelectBullet/" + bar).transform.GetChild(slot).GetComponent<Button>());
        FramesUntil(() => Object.FindObjectsOfType<SelectBulletButton>().Any(x => x.bulletId == bulletId));
        Click(Object.FindObjectsOfType<SelectBulletButton>().First(x => x.bulletId == bulletId).GetComponent<Button>());
        FramesUntil(() => Object.FindObjectsOfType<DialogSelectBullet>().Length == 0);
    }

    protected static void Click(string path)
    {
        Click(GameObject.Find(path).GetComponent<Button>());
    }

    /// <summary>
    /// A click, delivered in a frame as the event system delivers it.
    /// </summary>
    protected static void Click(Button button)
    {
        button.StartCoroutine(NextFrame(button.onClick.Invoke));
        EngineHost.Frame();
        EngineHost.Frame();
    }

    static IEnumerator NextFrame(System.Action action)
    {
        yield return null;
        action();
    }

    protected static InputManager Battle
    {
        get { return Object.FindObjectsOfType<InputManager>().FirstOrDefault(); }
    }

    /// <summary>
    /// The player's tank, or the bot's.
    /// </summary>
    protected static TankController Tank(bool bot)
    {
        return Object.FindObjectsOfType<TankController>().FirstOrDefault(x => x.IsBot == bot);
    }

    protected static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<Text>().text;
    }

    /// <summary>
    /// The power at which a shell fired at that angle comes down on the other tank, found by
    /// flying it as the physics does: steps of 0.02 s, 5 units a second per power point, gravity
    /// 182.5 (the shells' 18.6 times 9.81).
    /// </summary>
    protected static int PowerToHit(TankController from, TankController to, float angle)
    {
        from.Angle = angle;
        Vector2 muzzle = from.BulletStartPosition.transform.position;
        Vector2 target = to.transform.position + new Vector3(0, 6);
        int best = 10;
        float bestMiss = float.MaxValue;
        for (int power = 10; power <= 100; power++)
        {
            Vector2 p = muzzle, v = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)) * 5 * power;
            while (Mathf.Abs(p.x - muzzle.x) < Mathf.Abs(target.x - muzzle.x) && p.y > -100)
            {
                v += new Vector2(0, -18.6f * 9.81f * 0.02f);
                p += v * 0.02f;
            }
            if (Mathf.Abs(p.y - target.y) < bestMiss)
            {
                bestMiss = Mathf.Abs(p.y - target.y);
                best = power;
            }
        }
        return best;
    }

    /// <summary>
    /// The aiming joystick: a touch (its base set where the current aim would put the finger),
    /// dragged to that angle and power, and released.
    /// </summary>
    protected static void Drag(TankController tank, float angle, int power)
    {
        Vector2 finger = new Vector2(640, 360);
        Vector3 world = Camera.main.ScreenToWorldPoint(finger);
        Vector3 joystickBase = world - Direction(tank.Angle) * (tank.Power / 100 * 256);
        Vector3 to = joystickBase + Direction(angle) * ((power + 0.5f) / 100 * 256);
        EngineHost.Touch(finger);
        EngineHost.Frame();
        EngineHost.Touch(Camera.main.WorldToScreenPoint(to));
        EngineHost.Frame();
        EngineHost.Release();
        EngineHost.Frame();
    }

    static Vector3 Direction(float angle)
    {
        return new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
    }

    /// <summary>
    /// A tap on the screen, then frames until what it leads to.
    /// </summary>
    protected static void Tap(System.Func<bool> then)
    {
        EngineHost.Touch(new Vector2(640, 360));
        EngineHost.Frame();
        EngineHost.Release();
        EngineHost.Frame();
        FramesUntil(then);
    }

    /// <summary>
    /// Runs frames until the battle is in that phase.
    /// </summary>
    protected static void UntilPhase(GameStatus phase)
    {
        FramesUntil(() => Battle.gameStatus == phase);
    }
}
