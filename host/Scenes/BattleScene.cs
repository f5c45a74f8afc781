using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// "battleScene" and "battleSceneBack&lt;N&gt;" (one per arena background, all built alike): the
/// camera carrying InputManager, the terrain, the walls, the touch surface, the background and the
/// music, the battle's HUD, the result panels, and the prefabs the battle instantiates (tanks,
/// shells by bullet id, explosions, bombs).
/// </summary>
public static class BattleScene
{
    /// <summary>
    /// The arenas' backgrounds: the server sends the arena as the background id, and the tutorial
    /// battles use 1 and 4.
    /// </summary>
    public const int BackgroundCount = 4;

    /// <summary>
    /// Units a second squared on a shell: Physics2D's gravity times the shells' gravity scale. The
    /// bot's aim predictor (TankAI.GravityScale 0.073 a fixed step of 0.02 s) assumes it.
    /// </summary>
    const float ShellGravityScale = 18.6f;
    const float ShellRadius = 4f;

    /// <summary>
    /// The shells with a class of their own, by the prefab index Shooter instantiates; every other
    /// index holds a plain Shellik. The digger (prefab 3) is taken to drill like the driller.
    /// </summary>
    static readonly Dictionary<int, Type> shellClasses = new Dictionary<int, Type>
    {
        { 3, typeof(bltDriller) }, { 7, typeof(bltAirStrike) }, { 8, typeof(bltFireworks) }, { 9, typeof(bltSinkhole) },
        { 10, typeof(bltAreaStrike) }, { 11, typeof(bltDriller) }, { 12, typeof(bltArrow) }, { 13, typeof(bltBouncplode) },
        { 14, typeof(bltBreaker) }, { 15, typeof(bltPalm) }, { 16, typeof(bltRadyab) }, { 17, typeof(bltCactus) },
        { 18, typeof(bltRainbow) }, { 21, typeof(bltFlower) }, { 22, typeof(bltRoller) }, { 23, typeof(bltBackRoller) },
        { 25, typeof(bltDirectSniper) }, { 27, typeof(bltLaser2) }, { 29, typeof(bltDeadWeaght) }, { 30, typeof(bltFireworks) },
        { 31, typeof(bltDrone) }, { 32, typeof(bltDrone) }, { 33, typeof(bltLockMoveTarget) }, { 34, typeof(bltPoison) },
        { 37, typeof(bltResetTarget) }, { 38, typeof(bltShotLock) }, { 40, typeof(bltFar) }, { 41, typeof(bltNear) },
        { 42, typeof(bltBigPunch) }, { 43, typeof(bltTeleport) }, { 48, typeof(bltPacMan) }, { 49, typeof(bltLaser) },
        { 50, typeof(bltNuke) }, { 51, typeof(blt5Bounce) }, { 53, typeof(bltLava) }, { 58, typeof(BltTunel) },
        { 59, typeof(bltSnake) }, { 60, typeof(bltGhost) }, { 61, typeof(BltBoomerang) },
    };

    /// <summary>
    /// Prefab indexes Shooter reads; the rest of the list (up to the rage shot, 1000) stays empty.
    /// </summary>
    static readonly int[] shellIndexes = Enumerable.Range(0, 62).Except(new[] { 1, 39, 44, 45, 46, 47, 56, 57 })
        .Concat(new[] { 64, 1000 }).ToArray();

    /// <summary>
    /// Shells that hit terrain or tanks more than once before they explode, and how much of their
    /// speed a bounce keeps.
    /// </summary>
    static readonly Dictionary<int, int> bounceCounts = new Dictionary<int, int> { { 0, 3 }, { 13, 3 }, { 51, 5 } };
    const float Bounciness = 0.6f;

    /// <summary>
    /// The prefabs fired many at a time: stream, 3- and 5-shot, shotgun, colt, rifle.
    /// </summary>
    static readonly int[] volleys = { 2, 4, 24, 26, 28 };

    public static void Build()
    {
        SceneBuilder.Begin();
        int shellLayer = LayerMask.NameToLayer("Bullet");
        int touchLayer = LayerMask.NameToLayer("UI");
        Physics2D.IgnoreLayerCollision(shellLayer, shellLayer);
        Physics2D.IgnoreLayerCollision(shellLayer, touchLayer);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("PlayerLayer"), touchLayer);

        // Those the battle reaches by their static instance come first.
        SceneBuilder.Add<SFXManager>(SceneBuilder.Root("SFX"));
        DialogManager dialogs = SceneBuilder.Add<DialogManager>(SceneBuilder.Root("DialogManager"));
        SceneBuilder.FillDialogManager(dialogs);
        TutorialOverlay.SignUpDialog(dialogs);
        TutorialOverlay.Build();
        CameraShock shock = SceneBuilder.Add<CameraShock>(SceneBuilder.Root("CameraShock"));
        SceneBuilder.Fill(shock);

        GameObject back = SceneBuilder.Root("BattleBack");
        SceneBuilder.Add<Animator>(back);
        SceneBuilder.Add<battleBackground>(back);
        GameObject music = SceneBuilder.Root("Music");
        SceneBuilder.Add<AudioSource>(music);
        SceneBuilder.Fill(SceneBuilder.Add<BattleMusicController>(music));

        GameObject terrain = SceneBuilder.Root("Terrain");
        terrain.tag = "Terrain";
        terrain.layer = LayerMask.NameToLayer("TerrainLayer");
        SceneBuilder.Add<PolygonCollider2D>(terrain);
        SceneBuilder.Add<PolygonTester>(terrain);

        // The touch surface lies nearest the camera, so a touch finds it first.
        GameObject touch = SceneBuilder.Root("screenCollisionChecker");
        touch.layer = touchLayer;
        touch.transform.position = new Vector3(0, 0, -100);
        SceneBuilder.Add<BoxCollider2D>(touch).isTrigger = true;
        BattleTouchController touchController = SceneBuilder.Add<BattleTouchController>(touch);

        GameObject camera = SceneBuilder.Root("Main Camera");
        camera.tag = "MainCamera";
        SceneBuilder.Add<Camera>(camera);
        SceneBuilder.Add<Animator>(camera);
        SceneBuilder.Add<CameraEffects>(camera);
        SceneBuilder.Add<PerfectPixelCamera>(camera);

        GameObject hud = SceneBuilder.Root("BattleCanvas");
        SceneBuilder.Add<Canvas>(hud);
        SceneBuilder.Add<Animator>(hud);
        BattleCanvasController canvas = SceneBuilder.Add<BattleCanvasController>(hud);
        // MoveHealper sets its instance in Start, then hides itself.
        MoveHealper moveHelper = SceneBuilder.Add<MoveHealper>(SceneBuilder.Child(hud, "MoveHelper"));
        SceneBuilder.Add<Animator>(moveHelper.gameObject);
        SceneBuilder.Fill(moveHelper);

        InputManager im = SceneBuilder.Add<InputManager>(camera);
        im.touchController = touchController;
        im.cameraShock = shock;
        im.topCanvas = hud;
        im.dialogManager = dialogs;
        im.wall1 = Wall("Wall1");
        im.wall2 = Wall("Wall2");
        BuildHud(im, hud, canvas);
        BuildResults(im);
        BuildPrefabs(im);
        im.testAmmoLevel = 1;
        SceneBuilder.Fill(im);
        TutorialOverlay.AimTarget(im.HadafTarget);
        im.bloodCameraEffect.enabled = false;
        im.objOpponentAnswer.SetActive(false);
        SceneBuilder.Add<Animator>(im.dlgBulletDescription);
        im.dlgBulletDescription.SetActive(false);
    }

    static Transform Wall(string name)
    {
        GameObject wall = SceneBuilder.Root(name);
        wall.transform.position = new Vector3(0, 1000, 0);
        SceneBuilder.Add<BoxCollider2D>(wall).size = new Vector2(20, 3000);
        WallCollisionChecker checker = SceneBuilder.Add<WallCollisionChecker>(wall);
        checker.anim = SceneBuilder.Add<Animator>(wall);
        checker.audio = SceneBuilder.Add<AudioSource>(wall);
        return wall.transform;
    }

    static Text Label(GameObject parent, string name, string text = "", bool active = true)
    {
        return SceneBuilder.Label(parent, name, text, active).GetComponent<Text>();
    }

    static Button Button(GameObject parent, string name, string caption)
    {
        Button button = SceneBuilder.Button(parent, name);
        button.GetComponentInChildren<Text>(true).text = caption;
        return button;
    }

    static void BuildHud(InputManager im, GameObject hud, BattleCanvasController canvas)
    {
        im.healthBarController1 = HealthBar(hud, "HealthBar1");
        im.healthBarController2 = HealthBar(hud, "HealthBar2");

        GameObject timer = SceneBuilder.Child(hud, "Timer");
        im.timerImage = SceneBuilder.Add<Image>(timer);
        im.txtTimer = Label(timer, "txtTimer");
        im.txtTurnNumber = Label(hud, "txtTurnNumber");
        im.objOpponentAnswer = SceneBuilder.Label(hud, "objOpponentAnswer", "Waiting for the opponent", false);

        GameObject modes = SceneBuilder.Child(hud, "GameMode");
        GameModeDisplayer displayer = SceneBuilder.Add<GameModeDisplayer>(modes);
        displayer.txtModeMove = SceneBuilder.Label(modes, "txtModeMove", "Move");
        displayer.txtModeTarget = SceneBuilder.Label(modes, "txtModeTarget", "Aim and fire");
        displayer.objStart = SceneBuilder.Label(modes, "objStart", "Start");
        displayer.objMove = SceneBuilder.Label(modes, "objMove", "Move");
        displayer.objTarget = SceneBuilder.Label(modes, "objTarget", "Target");
        displayer.objLastChance = SceneBuilder.Label(modes, "objLastChance", "Last chance");
        SceneBuilder.Fill(displayer);
        im.gameModeDisplayer = displayer;

        GameObject fuel = SceneBuilder.Child(hud, "FuelBar");
        im.fuelBarAnimator = SceneBuilder.Add<Animator>(fuel);
        // A bar of the fuel left: the battle sets its maximum and value.
        im.FuelBar = SceneBuilder.Add<HealthBarController>(fuel);
        im.FuelBar.ShowPercentage = false;
        im.FuelBar.HealthBarImage = SceneBuilder.Add<Image>(fuel);
        im.FuelBar.HealthText = Label(fuel, "txtFuel");
        im.fuelWarning = SceneBuilder.Label(hud, "fuelWarning", "No fuel", false);

        GameObject aim = SceneBuilder.Child(hud, "PowerAngle");
        im.powerAngleAnimator = SceneBuilder.Add<Animator>(aim);
        im.txtAngle = Label(aim, "txtAngle");
        im.txtPower = Label(aim, "txtPower");
        im.btnAngle1 = Button(aim, "btnAngle1", "angle -");
        im.btnAngle2 = Button(aim, "btnAngle2", "angle +");
        im.btnPower1 = Button(aim, "btnPower1", "power -");
        im.btnPower2 = Button(aim, "btnPower2", "power +");
        im.btnFire = Button(aim, "btnFire", "Fire");

        GameObject ammo = SceneBuilder.Child(hud, "Ammo");
        im.btnTirs = Enumerable.Range(0, 12).Select(i => AmmoButton(ammo, "btnTir" + i)).ToArray();
        im.btnRage = AmmoButton(ammo, "btnRage");
        im.rageBar = SceneBuilder.Add<StorageBarController>(SceneBuilder.Child(ammo, "rageBar"));
        SceneBuilder.Fill(im.rageBar);
        im.rageBar.Value = 0;
        im.txtRageLevel = Label(ammo, "txtRageLevel");
        im.AllBulletButtonSprites = SceneBuilder.Add<ListOfSprites>(ammo);
        im.AllBulletButtonSprites.sprites = SceneBuilder.BulletSprites();
        im.bulletInfoPanel = SceneBuilder.Add<BulletInfoPanel>(SceneBuilder.Child(hud, "BulletInfoPanel", false));
        SceneBuilder.Fill(im.bulletInfoPanel);

        im.joystick = SceneBuilder.Child(hud, "Joystick");
        SceneBuilder.Add<Animator>(im.joystick);
        im.joystickHandle = SceneBuilder.Child(im.joystick, "JoystickHandle");
        im.BeepSound = SceneBuilder.Add<AudioSource>(timer);

        GameObject test = SceneBuilder.Child(hud, "Test");
        im.txtTestBulletId = SceneBuilder.Add<InputField>(SceneBuilder.Child(test, "txtTestBulletId"));
        im.drpTesGameMode = SceneBuilder.Add<Dropdown>(SceneBuilder.Child(test, "drpTesGameMode"));
        im.btnTestFire = Button(test, "btnTestFire", "Test fire");
        im.btnTestVictory = Button(test, "btnTestVictory", "Test victory");
        im.btnTestDefeat = Button(test, "btnTestDefeat", "Test defeat");

        StartBattleCanvas1vs1 start = SceneBuilder.Add<StartBattleCanvas1vs1>(SceneBuilder.Child(hud, "StartBattle1vs1", false));
        SceneBuilder.Fill(start);
        start.avatars.sprites = SceneBuilder.Sprites("Avatar", AvatarCount);
        im.startBattleCon1vs1 = start;

        // At the end of the battle the controls go; the health bars stay for the stars.
        canvas.panels = new List<GameObject> { timer, modes, fuel, aim, ammo, test, im.joystick };
    }

    // The step-50 tutorial's bot has avatar 100 (SelectBullet.TutorialJoinBattleComplete).
    const int AvatarCount = 100;
    const int ChatCount = 4;

    static HealthBarController HealthBar(GameObject hud, string name)
    {
        GameObject go = SceneBuilder.Child(hud, name);
        HealthBarController bar = SceneBuilder.Add<HealthBarController>(go);
        bar.Avatars = SceneBuilder.Add<ListOfSprites>(go);
        bar.Avatars.sprites = SceneBuilder.Sprites("Avatar", AvatarCount);
        bar.AvatarButton = SceneBuilder.Button(go, "AvatarButton");
        SceneBuilder.Add<EventTrigger>(bar.AvatarButton.gameObject);
        bar.Star1 = Star(go, "Star1");
        bar.Star2 = Star(go, "Star2");
        bar.Star3 = Star(go, "Star3");
        bar.chatDialogController = SceneBuilder.Add<ChatDialogController>(SceneBuilder.Child(go, "ChatDialog", false));
        bar.battleProfileController = SceneBuilder.Add<BattleProfileController>(SceneBuilder.Child(go, "Profile", false));
        bar.messageController = SceneBuilder.Add<InBattleMessageController>(SceneBuilder.Child(go, "Message", false));
        SceneBuilder.Fill(bar.chatDialogController);
        SceneBuilder.Fill(bar.battleProfileController);
        SceneBuilder.Fill(bar.messageController);
        // The chat: a button for each message in the dialog, and its bubble beside the bar.
        for (int i = 0; i < ChatCount; i++)
        {
            bar.chatDialogController.buttons.Add(SceneBuilder.Button(bar.chatDialogController.gameObject, "Chat" + i));
            bar.messageController.messages.Add(SceneBuilder.Label(bar.messageController.gameObject, "Msg" + i, "message " + i, false));
        }
        SceneBuilder.Fill(bar);
        return bar;
    }

    static GameObject Star(GameObject bar, string name)
    {
        GameObject star = SceneBuilder.Child(bar, name, false);
        SceneBuilder.Add<Animator>(star);
        return star;
    }

    static BattleAmmoButton AmmoButton(GameObject parent, string name)
    {
        Button button = SceneBuilder.Button(parent, name);
        SceneBuilder.Add<EventTrigger>(button.gameObject);
        BattleAmmoButton ammo = SceneBuilder.Add<BattleAmmoButton>(button.gameObject);
        ammo.button = button;
        ammo.icon = SceneBuilder.Add<Image>(SceneBuilder.Child(button.gameObject, "icon"));
        ammo.selectedMark = SceneBuilder.Label(button.gameObject, "selected", "selected", false);
        ammo.lockMark = SceneBuilder.Label(button.gameObject, "locked", "locked", false);
        ammo.darkCover = SceneBuilder.Child(button.gameObject, "dark", false);
        ammo.animator = SceneBuilder.Add<Animator>(button.gameObject);
        SceneBuilder.Fill(ammo);
        return ammo;
    }

    /// <summary>
    /// The victory and defeat panels stand in the world; the battle places them over the map.
    /// </summary>
    static void BuildResults(InputManager im)
    {
        GameObject win = SceneBuilder.Root("Victory");
        im.WinGameObject = SceneBuilder.Add<WinnerController>(win);
        SceneBuilder.Label(win, "title", "Victory");
        im.WinGameObject.medals = Medals(win);
        SceneBuilder.Fill(im.WinGameObject);
        win.SetActive(false);

        GameObject defeat = SceneBuilder.Root("Defeat");
        im.DefeatGameObject = SceneBuilder.Add<DefeatController>(defeat);
        im.DefeatGameObject.defeatTitle = SceneBuilder.Label(defeat, "defeatTitle", "Defeat");
        im.DefeatGameObject.drawTitle = SceneBuilder.Label(defeat, "drawTitle", "Draw");
        im.DefeatGameObject.medals = Medals(defeat);
        SceneBuilder.Fill(im.DefeatGameObject);
        defeat.SetActive(false);

        GameObject reward = SceneBuilder.Prefab("BattleReward");
        BattleReward card = SceneBuilder.Add<BattleReward>(reward);
        card.back = SceneBuilder.Child(reward, "back");
        card.front = SceneBuilder.Child(reward, "front", false);
        card.txtReward = SceneBuilder.Add<TextMesh>(card.front);
        im.battleRewardPrefab = reward;
    }

    static GameObject[] Medals(GameObject panel)
    {
        return Enumerable.Range(1, 3).Select(i => SceneBuilder.Label(panel, "medal" + i, "cup", false)).ToArray();
    }

    static void BuildPrefabs(InputManager im)
    {
        GameObject explosion = SceneBuilder.Prefab("Explosion");
        SceneBuilder.Add<SpriteRenderer>(explosion);
        SceneBuilder.Add<CircleEfficient>(explosion);
        // Nothing draws the blasts' particles here, and nothing destroys them: they stay hidden.
        GameObject particle = SceneBuilder.Prefab("Particle");
        SceneBuilder.Add<ParticleSystem>(particle);
        particle.SetActive(false);

        im.DamageNumberDisplayerPrefab = SceneBuilder.Add<DamageNumberDisplayer>(SceneBuilder.Prefab("DamageNumber"));
        SceneBuilder.Add<TextMesh>(im.DamageNumberDisplayerPrefab.gameObject);

        im.BulletPrefabs = new List<GameObject>(new GameObject[1001]);
        foreach (int index in shellIndexes)
        {
            Type type = shellClasses.TryGetValue(index, out Type t) ? t : typeof(Shellik);
            im.BulletPrefabs[index] = Shell("Bullet" + index, type, index, explosion, particle).gameObject;
        }
        im.bombPrefabs = Enumerable.Range(1, 3).Select(i => Shell("Bomb" + i, typeof(Shellik), -i, explosion, particle).gameObject).ToList();
        im.bombLocationPrefabs = Enumerable.Range(1, 3).Select(i => SceneBuilder.Prefab("BombLocation" + i)).ToList();
        im.EffectorHealth = SceneBuilder.Prefab("EffectorHealth");
        im.EffectorFuel = SceneBuilder.Prefab("EffectorFuel");
        im.EffectorTarget = SceneBuilder.Prefab("EffectorTarget");
        im.EffectorResetTarget = SceneBuilder.Prefab("EffectorResetTarget");

        // Every tank the cache knows, and those the battle names (the tutorial's own bot).
        IEnumerable<int> tankIds = SharedInfo.cache.AllTanks.Select(x => x.Id)
            .Concat(SharedInfo.battleData.players.Select(x => x.TankId <= 0 ? 1 : x.TankId));
        im.AllTanksPrefab = tankIds.Distinct().Select(id => TankPrefab(id, im)).ToList();
    }

    /// <summary>
    /// A shell: a body that falls as the bot's predictor expects, a small circle on the shells'
    /// layer, its class, its blast (radius and crater depth) and its explosion.
    /// </summary>
    static Shellik Shell(string name, Type type, int index, GameObject explosion, GameObject particle)
    {
        GameObject go = SceneBuilder.Prefab(name);
        go.layer = LayerMask.NameToLayer("Bullet");
        SceneBuilder.Add<SpriteRenderer>(go);
        SceneBuilder.Add<AudioSource>(go);
        Rigidbody2D body = SceneBuilder.Add<Rigidbody2D>(go);
        body.gravityScale = ShellGravityScale;
        CircleCollider2D circle = SceneBuilder.Add<CircleCollider2D>(go);
        circle.radius = ShellRadius;
        if (type == typeof(bltLaser2))
            SceneBuilder.Add<LineRenderer>(go);
        Shellik shell = (Shellik)SceneBuilder.Add(go, type);
        shell.explosionPrefab = explosion;
        shell.particle = particle;
        shell.explosionParticlePrefab = particle;
        // The shells of a volley are small, bombs (negative index) and the heavy shells big.
        shell.radius = index < 0 ? 40 + 10 * -index : volleys.Contains(index) ? 30 : index == 20 || index == 50 ? 80 : 40;
        shell.takhrib = volleys.Contains(index) ? 10 : shell.radius / 2;
        if (bounceCounts.TryGetValue(index, out int bounces))
        {
            shell.bounceCount = bounces;
            circle.sharedMaterial = new PhysicsMaterial2D { bounciness = Bounciness };
        }
        shell.rg = body;
        // Fireworks 30 bursts in two parts; the cactus's capsule is off until just after launch;
        // the homing missile lights its trail when it starts to circle.
        if (index == 30)
            ((bltFireworks)shell)._3Fireworks = false;
        if (type == typeof(bltCactus))
            SceneBuilder.Add<CapsuleCollider2D>(go).enabled = false;
        if (type == typeof(bltRadyab))
            shell.Particles = new[] { SceneBuilder.Add<ParticleSystem>(SceneBuilder.Child(go, "Trail", false)) };
        // A roller crawls half its blast radius above the ground, low enough to run into a hull.
        if (shell is bltRoller || shell is bltBackRoller)
        {
            shell.radius = 30;
            circle.radius = 8;
        }
        // The snake and the ghosts pass through the terrain by triggers: the snake dives in and out
        // three times with its body trailing; the ghosts weave by their transforms, free of gravity.
        if (shell is bltSnake snake)
        {
            circle.isTrigger = true;
            shell.bounceCount = 3;
            snake.trfBodyParts = Enumerable.Range(0, 5).Select(i => SceneBuilder.Child(go, "Body" + i).transform).ToArray();
        }
        // The beam stays at the muzzle; its line, 2000 long, is a trigger the shell switches on.
        if (shell is bltLaser2 laser)
        {
            body.isKinematic = true;
            GameObject line = SceneBuilder.Child(go, "Beam");
            line.transform.localPosition = new Vector3(1000, 0, 0);
            CapsuleCollider2D beam = SceneBuilder.Add<CapsuleCollider2D>(line);
            beam.size = new Vector2(2000, 4);
            beam.direction = CapsuleDirection2D.Horizontal;
            beam.isTrigger = true;
            beam.enabled = false;
            laser.myCollider = beam;
        }
        if (shell is bltDrone drone)
            drone.droneObject = Turret(index == 31 ? typeof(dronePart) : typeof(MinigunPart), explosion, particle);
        if (shell is bltGhost ghost)
        {
            circle.isTrigger = true;
            body.gravityScale = 0;
            ghost.MoveSpeed = 300;
            ghost.magnitude = 10;
        }
        Parts(shell, explosion, particle);
        SceneBuilder.Fill(shell);
        return shell;
    }

    /// <summary>
    /// What a drone shell leaves where it lands: the drone (31) or the minigun (32), its gun raised
    /// above the ground with the muzzle at its tip, firing small shells at tanks within 600.
    /// </summary>
    static GameObject Turret(Type type, GameObject explosion, GameObject particle)
    {
        GameObject go = SceneBuilder.Prefab(type.Name);
        SceneBuilder.Add<SpriteRenderer>(go);
        Animator anim = SceneBuilder.Add<Animator>(go);
        GameObject gun = SceneBuilder.Child(go, "Gun");
        gun.transform.localPosition = new Vector3(0, 30, 0);
        GameObject tip = SceneBuilder.Child(gun, "BulletStart");
        tip.transform.localPosition = new Vector3(10, 0, 0);
        Shellik bullet = Shell(type.Name + "Bullet", typeof(Shellik), 2, explosion, particle);
        Component part = SceneBuilder.Add(go, type);
        foreach ((string name, object value) in new (string, object)[] { ("GunTransform", gun.transform), ("bulletStartPos", tip.transform),
            ("bulletStartTransform", tip.transform), ("BulletPrefabs", bullet.gameObject), ("maxDistance", 600), ("anim", anim) })
            type.GetField(name)?.SetValue(part, value);
        SceneBuilder.Fill(part);
        return go;
    }

    /// <summary>
    /// The prefabs a shell (or a part) instantiates, by its fields: shells for Shellik fields, a
    /// falling piece for a body field, and a prefab of the part for the game's other components (a
    /// part with a body field gets a body of its own).
    /// </summary>
    static void Parts(Component owner, GameObject explosion, GameObject particle)
    {
        foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if ((f.GetValue(owner) as UnityEngine.Object) != null)
                continue;
            if (f.FieldType == typeof(Rigidbody2D))
            {
                Rigidbody2D piece = SceneBuilder.Add<Rigidbody2D>(SceneBuilder.Prefab(f.Name));
                piece.gravityScale = ShellGravityScale;
                f.SetValue(owner, piece);
                continue;
            }
            if (!typeof(MonoBehaviour).IsAssignableFrom(f.FieldType) || f.FieldType.Assembly != typeof(Shellik).Assembly)
                continue;
            if (typeof(Shellik).IsAssignableFrom(f.FieldType))
            {
                f.SetValue(owner, Shell(f.Name, f.FieldType, -1, explosion, particle));
                continue;
            }
            GameObject go = SceneBuilder.Prefab(f.Name);
            Component part = SceneBuilder.Add(go, f.FieldType);
            foreach (FieldInfo body in f.FieldType.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(x => x.FieldType == typeof(Rigidbody2D)))
            {
                Rigidbody2D rb = SceneBuilder.Add<Rigidbody2D>(go);
                rb.gravityScale = ShellGravityScale;
                body.SetValue(part, rb);
            }
            Parts(part, explosion, particle);
            SceneBuilder.Fill(part);
            f.SetValue(owner, part);
        }
    }

    /// <summary>
    /// A battle tank: its hull collider on the tanks' layer and a kinematic body (so crawling shells'
    /// triggers reach it), the hull "Badane", the turret "TankParts2" with the shooter at the
    /// barrel's tip (clear of the hull at any upward aim), the ground probes ahead and behind, the
    /// aim indicator, the status marks and the dust.
    /// </summary>
    static TankController TankPrefab(int id, InputManager im)
    {
        GameObject go = SceneBuilder.Prefab("Tank" + id);
        go.layer = LayerMask.NameToLayer("PlayerLayer");
        SceneBuilder.Add<SpriteRenderer>(go);
        SceneBuilder.Add<AudioSource>(go);
        SceneBuilder.Add<Animator>(go);
        SceneBuilder.Add<PolygonCollider2D>(go).SetPath(0, new[] { new Vector2(-20, 0), new Vector2(20, 0), new Vector2(18, 12), new Vector2(-18, 12) });
        SceneBuilder.Add<Rigidbody2D>(go).isKinematic = true;
        SceneBuilder.Add<TankAI>(go);
        TankController tank = SceneBuilder.Add<TankController>(go);
        tank.TankId = id;

        GameObject hull = SceneBuilder.Child(go, "Badane");
        SceneBuilder.Add<SpriteRenderer>(hull);
        SceneBuilder.Add<InBattleTankPartController>(hull);

        GameObject turret = SceneBuilder.Child(go, "TankParts2");
        turret.transform.localPosition = new Vector3(0, 14, 0);
        SceneBuilder.Add<Rigidbody2D>(turret).isKinematic = true;
        BoxCollider2D turretCollider = SceneBuilder.Add<BoxCollider2D>(turret);
        turretCollider.size = new Vector2(28, 6);
        turretCollider.enabled = false;
        tank.TankParts2Transform = turret.transform;
        GameObject muzzle = SceneBuilder.Child(turret, "Shooter");
        muzzle.transform.localPosition = new Vector3(28, 0, 0);
        tank.BulletStartPosition = SceneBuilder.Add<Shooter>(muzzle);
        tank.BulletStartPosition.muzzleFlash = SceneBuilder.Add<MuzzleFlashController>(SceneBuilder.Child(muzzle, "MuzzleFlash", false));

        SceneBuilder.Child(go, "CheckForward").transform.localPosition = new Vector3(20, 0, 0);
        SceneBuilder.Child(go, "CheckBack").transform.localPosition = new Vector3(-20, 0, 0);

        tank.HadafIndicator = SceneBuilder.Child(turret, "HadafIndicator");
        SceneBuilder.Add<Animator>(tank.HadafIndicator);
        SceneBuilder.Add<MeshHadaf>(SceneBuilder.Child(tank.HadafIndicator, "MeshHadaf"));

        tank.LOCK_moveAndTargetObject = Mark(go, "LockMoveAndTarget");
        tank.LOCK_shotLockObject = Mark(go, "LockShot");
        tank.PoisonObject = Mark(go, "Poison");
        tank.ShieldObject = Mark(go, "Shield");
        tank.ExplodeObject = SceneBuilder.Child(go, "ExplodeObject", false);
        tank.DamageNumberDisplayerPrefab = im.DamageNumberDisplayerPrefab;
        tank.EffectorHealth = im.EffectorHealth;
        tank.EffectorFuel = im.EffectorFuel;
        tank.EffectorTarget = im.EffectorTarget;
        tank.EffectorResetTarget = im.EffectorResetTarget;
        SceneBuilder.Fill(tank);
        return tank;
    }

    static TankLock Mark(GameObject tank, string name)
    {
        TankLock mark = SceneBuilder.Add<TankLock>(SceneBuilder.Child(tank, name, false));
        SceneBuilder.Fill(mark);
        return mark;
    }
}
