/*
 * Runs one battle scene between the local tank and its opponent. On start it loads the map, spawns
 * one tank per player, wires the ammo, fire, angle and power buttons, and plugs its handlers into
 * the scene's SignalR connection controller. Each frame, UpdateTimer drives a turn cycle of
 * Starting, Move, Target and Shot. When a phase ends, the manager either reports to the server and
 * waits for the matching callback, or, in AI mode, pings the server and advances locally. The
 * gameStatus setter, selectedBullet, the rage totals in Shellik.newRageValue and the last received
 * positions, targets and health tie the phases together. After End it polls for the result, and a
 * coroutine deals out reward cards, waits for taps and shows the victory or defeat screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using UPersian.Utils;

public class InputManager : MonoBehaviour
{
    #region public properties
    public GameObject objOpponentAnswer;
    public CameraShock cameraShock;
    public BattleTouchController touchController;
    public Animator fuelBarAnimator;
    public Animator powerAngleAnimator;
    public GameObject battleRewardPrefab;

    public GameObject dlgBulletDescription;
    private bool dlgBulletDescriptionDisplayed = false;

    /// <summary>
    /// Sets how fast the blood overlay pulses. The phase grows by deltaTime divided by this value,
    /// so 0.5 adds 2 per second. Because the intensity is the absolute sine of that phase, one
    /// pulse lasts π/2, about 1.57 seconds.
    /// </summary>
    public float bloodCameraSpeed = 0.5f;
    private float startBulletInfoTime;

    public ScreenOverlay bloodCameraEffect;

    /// <summary>
    /// Start adds every tank it spawns to this list. The list is static, so it is shared by every
    /// InputManager and outlives the scene object.
    /// </summary>
    static public List<TankController> AllTanks = new List<TankController>();


    #region "Effector"
    [Header("Effector")]

    public GameObject EffectorHealth;
    public GameObject EffectorFuel;
    public GameObject EffectorTarget;
    public GameObject EffectorResetTarget;
    #endregion
    #region new properties
    [Header("New")]
    public Image timerImage;
    public GameObject fuelWarning;
    public Text txtTimer;
    public Text txtTurnNumber;
    public Text txtPower;
    public Text txtAngle;
    public Button btnFire;
    public Button btnAngle1;
    public Button btnAngle2;
    public Button btnPower1;
    public Button btnPower2;

    public HadafOutline HadafTarget;
    #endregion
    [Header("Other")]
    public List<GameObject> BulletPrefabs;
    public HealthBarController healthBarController1;
    public HealthBarController healthBarController2;
    public StorageBarController rageBar;
    public Text txtRageLevel;
    public ListOfSprites AllBulletButtonSprites;


    public GameObject joystick;
    public GameObject joystickHandle;
    public AudioSource BeepSound;
    public List<TankController> Bots;
    public BulletInfoPanel bulletInfoPanel;

    public HealthBarController FuelBar;

    public BattleAmmoButton[] btnTirs;
    public BattleAmmoButton btnRage;

    public GameObject topCanvas;
    public Sprite LightBorder;
    public Sprite MediumBorder;
    public Sprite HeavyBorder;
    public Sprite SpecialBorder;
    public Transform wall1;
    public Transform wall2;
    public List<GameObject> bombPrefabs;
    public List<GameObject> bombLocationPrefabs;
    public Sprite LockBulletSprite;

    #region test
    public InputField txtTestBulletId;
    public Dropdown drpTesGameMode;
    public Button btnTestFire;
    public Button btnTestVictory;
    public Button btnTestDefeat;
    #endregion

    public SFXManager sfxManager;

    public DefeatController DefeatGameObject;
    public WinnerController WinGameObject;

    public StartBattleCanvas1vs1 startBattleCon1vs1;

    public DialogManager dialogManager;
    public List<GameObject> ObjectPrefabs;
    public List<TankController> AllTanksPrefab;
    public GameModeDisplayer gameModeDisplayer;
    public DamageNumberDisplayer DamageNumberDisplayerPrefab;

    private BattleType battleType;
    /// <summary>
    /// Writing the phase here also copies it into every bot and into the player tank, so the tanks
    /// follow the same phase. ShowStarsInEnd writes the backing field _gameStatus directly, and
    /// that write is not copied to the tanks.
    /// </summary>
    public GameStatus gameStatus
    {
        get
        {
            return _gameStatus;
        }
        set
        {
            _gameStatus = value;
            if (Bots != null)
            {
                foreach (var bot in Bots)
                {
                    bot.GameStatus = value;
                }
            }
            if (_player != null)
            {
                _player.GameStatus = value;
            }
        }
    }

    #endregion
    #region private properties
    private TankController _player;
    private Camera camera;
    private GameStatus _gameStatus;
    private bool btnFirePressed;
    /// <summary>
    /// Sets the length in seconds of the current phase, and newTime counts down from it. The phase
    /// setters give 5 for Starting, 7 for Move and 15 for Target and Shot. Assigning newTime =
    /// maxTime restarts the countdown.
    /// </summary>
    int maxTime = 15;
    float lastTime;
    float newTime = 15f;
    /// <summary>
    /// Sets the turn on which an AI battle ends by comparing health. TutorialPanel_Click replaces
    /// it with the player's bullet count during tutorial step 50.
    /// </summary>
    float maxTurns = 12;
    int turnNumber = 1;

    SignalRConnectionController signalRConnection;
    AudioSource Music;

    Vector3 lastMousePos;
    bool isMouseDown = false;
    bool isMobile = true;

    /// <summary>
    /// Start sets this when any player in the battle data has IsAI. After that, every phase change
    /// is decided locally and confirmed with pings, instead of waiting for server round-trips.
    /// </summary>
    bool AIMode = false;

    /// <summary>
    /// Set by getGameResultComplete. Once true, CheckGameResult stops polling for a result.
    /// </summary>
    bool resultRecieved;
    bool lastPositionSent = false;
    /// <summary>
    /// Stops SetGameModeToShot from replaying the received targets twice in one turn.
    /// SetGameModeToTarget clears it.
    /// </summary>
    bool playersShoted = false;
    bool resutReceived = false;

    /// <summary>
    /// Throttles reports to the server. Each time-up or done report is retried at most once per
    /// second, and a send the connection accepts stamps this time.
    /// </summary>
    float lastTimeUpSendTime = 0f;
    /// <summary>
    /// Cleared at the start of each Move and set by getLastHealth. Once set, the Shot phase stops
    /// resending HealthDone and asks for the next turn instead.
    /// </summary>
    bool HealthDoneRecieved = false;
    float lastGetResultTime = 0f;

    /// <summary>
    /// Holds the selected ammo. -1 means none, 0 to 11 index btnTirs, and 12 is the rage button,
    /// which GetPlayerBulletId maps to ammo id 1000.
    /// </summary>
    int selectedBullet = -1;
    /// <summary>
    /// Shared by position sends every 0.3 s in Move and angle sends every intervalSendTarget
    /// seconds in Target. Only one of these phases is active at a time, so they never compete for
    /// it.
    /// </summary>
    float lastSentPosTime;
    float intervalSendTarget = 1f;
    /// <summary>
    /// Filled by getLastPosition. Online, Target mode refuses to start while this is null, and
    /// SetGameModeToMove resets it to null each turn.
    /// </summary>
    C_Position[] lastPlayersPosition;
    /// <summary>
    /// Start adds one entry per remote player. While an entry is still at X 0 and Y 0,
    /// MoveEnemyToRecievedPosition treats it as not yet reported and leaves that tank alone.
    /// </summary>
    List<C_Position> botsPos = new List<C_Position>();
    C_Target[] lastPlayersTarget = null;
    C_PlayerHealth[] lastPlayersHealth = null;
    List<GameObject> bombLocationList = new List<GameObject>();


    float tutorialMoveTime = 0.5f;

    /// <summary>
    /// Dead zone, in world units, for following a reported remote position. With 3.5, a tank at x
    /// 100 ignores a report of 102 but moves right for 110.
    /// </summary>
    public float DELTAPOS = 3.5f;

    #endregion

    /// <summary>
    /// Bombs queued for the next Shot phase. MakeBombsLocation fills the list and Bombardment
    /// spawns and clears it. Every bot gets a reference to this same list instance.
    /// </summary>
    private List<C_Bomb> bombList = new List<C_Bomb>();
    /// <summary>
    /// Starts at -1 so the first SetRageValue with any real value passes the change check and draws
    /// the rage bar. lastRagePreview plays the same role for the preview.
    /// </summary>
    private int lastRage = -1;
    private int lastRagePreview = -1;
    private List<BattleReward> battleRewardObjects = new List<BattleReward>();

    /// <summary>
    /// Cleared by tutorial steps to freeze the countdown. The phase checks in UpdateTimer still run
    /// while it is false.
    /// </summary>
    private bool runTimer = true;

    // tutorial variables
    private float tutorialAngle = 45;
    /// <summary>
    /// The aim the step 10 tutorial asks for. The tolerances below decide how close a drag must
    /// come, in degrees and in power, before the aim snaps to these exact values.
    /// </summary>
    private float tutorialPower = 72;

    private float aimingTutorialAngleTelorance = 10;
    private float aimingTutorialPowerTelorance = 15;

    private float pauseMaxTime = 10;

    private bool doorCanvasDestroyed;
    private bool metalRewardDisplayed;
    /// <summary>
    /// The tap handshake with VictoryOrDefeat. The coroutine sets metalRewardEnabled. A tap in End
    /// then sets metalRewardDisplayed, which the coroutine waits for.
    /// </summary>
    private bool metalRewardEnabled;
    private int battleRewardIndex;

    /// <summary>
    /// Dims or undims all ammo buttons and the rage button, and toggles the fire, angle and power
    /// buttons together. btnTir_Click reads btnTirs[0].isDark to refuse selection while firing
    /// controls are off.
    /// </summary>
    private void ActiveFiringControl(bool _active)
    {
        btnRage.DarkPanel(!_active);
        foreach (BattleAmmoButton btn in btnTirs)
        {
            btn.DarkPanel(!_active);
        }
        btnFire.interactable = _active;
        btnAngle1.interactable = _active;
        btnAngle2.interactable = _active;
        btnPower1.interactable = _active;
        btnPower2.interactable = _active;
    }

    private void Awake()
    {
        // Gives the rage dictionary one zero entry per player id. Update, SetGameModeToMove and
        // the HealthDone report all index it by ID and need that key to exist.
        Shellik.newRageValue.Clear();

        foreach (var item in SharedInfo.battleData.players)
        {
            Shellik.newRageValue.Add(item.Id, 0);
        }

        // Every screen touch is routed to screenCollisionChecker_MouseDown, which handles
        // movement, aiming and result taps by phase.
        touchController.touchAction = screenCollisionChecker_MouseDown;
        bloodCameraEffect.enabled = false;


        HadafTarget.gameObject.active = false;
        lastGetResultTime = Time.time;
        lastSentPosTime = Time.time;
        lastTimeUpSendTime = Time.time;
        Application.targetFrameRate = 40;
        // Resets the count of shells in flight. CheckAndSendShotTimeUp waits for this count to
        // reach zero before ending a shot.
        Shellik.BulletCount = 0;

        // Restores normal time flow, so Time.deltaTime and WaitForSeconds, which every timer here
        // relies on, advance at real speed.
        Time.timeScale = 1;

        try
        {
            // GameObject.Find returns null when no object with this name exists, and the empty
            // catch swallows the resulting exception.
            GameObject.Find("Music1").SetActive(false);
        }
        catch
        {
        }
        foreach (var btn in btnTirs)
        {
            btn.Select(false);
        }
        btnRage.Select(false);

        // The local player must be in battleData.players, or First throws. The matching tank entry
        // at that level supplies the Damage shown on each ammo button.
        int tid = SharedInfo.battleData.players.First(x => x.Id == SharedInfo.playerInfo.PlayerID).TankId;
        int tLevel = SharedInfo.battleData.players.First(x => x.Id == SharedInfo.playerInfo.PlayerID).TankLevel;
        var tank = SharedInfo.cache.AllTanks.First(x => x.Id == tid && x.Level == tLevel);

        // The rage button uses index 12 and the loop wires slots 0 to 11, so btnTirs must hold at
        // least 12 buttons.
        CreateEventForTglTirs(btnRage.button, 12);
        for (int i = 0; i < 12; i++)
        {
            CreateEventForTglTirs(btnTirs[i].button, i);

            // A slot with an ammo id gets its icon and a border for its bullet type. If reading
            // the type fails, the catch leaves the border unset. A slot whose id lookup returns -1
            // is deselected, locked and disabled.
            if (GetPlayerBulletId(i) != -1)
            {
                btnTirs[i].SetIcon(AllBulletButtonSprites.sprites[GetPlayerBulletId(i)],
                    GetPlayerBulletId(i),
                    tank.Damage);
                try
                {
                    switch (SharedInfo.cache.GetBullet(GetPlayerBulletId(i)).type)
                    {
                        case BulletType.Ligh:
                            btnTirs[i].SetBorder(LightBorder);
                            break;
                        case BulletType.Medium:
                            btnTirs[i].SetBorder(MediumBorder);
                            break;
                        case BulletType.Heavy:
                            btnTirs[i].SetBorder(HeavyBorder);
                            break;
                        case BulletType.Special:
                            btnTirs[i].SetBorder(SpecialBorder);
                            break;
                    }
                }
                catch
                {

                }
            }
            else
            {
                btnTirs[i].Select(false);
                btnTirs[i].Lock();
                btnTirs[i].Disable();
            }
            // Indexes past the regular bullets hold the tank's special ammo (see
            // GetPlayerBulletId). This assignment runs after the type switch, so it overrides the
            // border chosen there.
            if (i >= SharedInfo.bullets.Length)
            {
                btnTirs[i].SetBorder(SpecialBorder);
            }
        }

        btnFire.onClick.AddListener(btnFire_Click);
        // Each click moves the angle or power by exactly one unit, down for buttons 1 and up for
        // buttons 2.
        btnAngle1.onClick.AddListener(() =>
        {
            btnAngle_Click(-1);
        });
        btnAngle2.onClick.AddListener(() =>
        {
            btnAngle_Click(+1);
        });
        btnPower1.onClick.AddListener(() =>
        {
            btnPower_Click(-1);
        });
        btnPower2.onClick.AddListener(() =>
        {
            btnPower_Click(+1);
        });


    }

    void Start()
    {
        var doorCanvas = GameObject.Find("DoorCanvas");
        if (doorCanvas != null)
        {
            // The door overlay canvas renders with the main camera.
            doorCanvas.GetComponent<Canvas>().worldCamera = Camera.main;
        }

        Application.backgroundLoadingPriority = ThreadPriority.High;

        // Load Map
        TerrainManager.vertices = TerrainManager.LoadMap(SharedInfo.battleData.MapId.ToString(), this.ObjectPrefabs, this.wall1, this.wall2);
        PerfectPixelCamera.instance.SetCameraWidth(TerrainManager.mapWidth);
        if (battleBackground.instance != null)
        {
            battleBackground.instance.transform.position = new Vector3(TerrainManager.mapWidth / 2, 0, 0);
            battleBackground.instance.transform.localScale = new Vector3(TerrainManager.mapWidth / 1360f, TerrainManager.mapWidth / 1360f, TerrainManager.mapWidth / 1360f);
        }

        // The visible height is the map width divided by the screen aspect. A 1360-wide map on a
        // 16:9 screen is 765 tall, which centres these screens at (680, 382.5).
        WinGameObject.transform.position = new Vector3(TerrainManager.mapWidth / 2, (TerrainManager.mapWidth / ((float)Screen.width / Screen.height) / 2), 0);
        DefeatGameObject.transform.position = new Vector3(TerrainManager.mapWidth / 2, (TerrainManager.mapWidth / ((float)Screen.width / Screen.height) / 2), 0);

        WinGameObject.transform.localScale = new Vector3(TerrainManager.mapWidth / 1360f, TerrainManager.mapWidth / 1360f, TerrainManager.mapWidth / 1360f) * 0.9f;
        DefeatGameObject.transform.localScale = new Vector3(TerrainManager.mapWidth / 1360f, TerrainManager.mapWidth / 1360f, TerrainManager.mapWidth / 1360f) * 0.9f;

        // The touch area and the camera shake cover the same map-wide rectangle computed above.
        touchController.SetTouchSize(new Vector2(TerrainManager.mapWidth, TerrainManager.mapWidth / ((float)Screen.width / Screen.height)));
        cameraShock.SetSize(new Vector2(TerrainManager.mapWidth, TerrainManager.mapWidth / ((float)Screen.width / Screen.height)));

        PolygonTester tester = GameObject.Find("Terrain").GetComponent<PolygonTester>();
        // Init must come before Refresh. requestNextTurnComplete calls Refresh again whenever the
        // terrain heights change.
        tester.Init();
        tester.Refresh();

        fuelWarning.active = false;
        if (CheckNetwordState.instance != null)
        {
            CheckNetwordState.instance.isInSignInScene = false;
        }

        // Any exception in the rest of this setup is logged with its stack trace, and the
        // remaining statements in the block are skipped.
        try
        {
            camera = GetComponent<Camera>();
            lastTime = Time.time;
            newTime = maxTime;

            //Set Controls Events

            btnTestFire.onClick.AddListener(btnTestFire_Click);
            drpTesGameMode.onValueChanged.AddListener(drpTesGameMode_Change);
            btnTestVictory.onClick.AddListener(btnTestVictory_Click);
            btnTestDefeat.onClick.AddListener(btnTestDefeat_Click);

            try
            {
                signalRConnection = GameObject.Find("SignalRConnection").GetComponent<SignalRConnectionController>();
                // Each callback assigned here is one link in the online phase chain. Position
                // reports lead to Target, target reports lead to Shot, health reports lead to the
                // next turn, and the result ends the battle.
                signalRConnection.startBattle = startBattle;

                signalRConnection.getTankPositionFromServer = getTankPositionFromServer;
                signalRConnection.getLastPosition = getLastPosition;
                signalRConnection.requestTargetModeComplete = requestTargetModeComplete;
                signalRConnection.getTankTargetFromServer = getTankTargetFromServer;
                signalRConnection.getLastTarget = getLastTarget;
                signalRConnection.requestFireModeComplete = requestFireModeComplete;
                signalRConnection.getLastHealth = getLastHealth;
                signalRConnection.requestNextTurnComplete = requestNextTurnComplete;
                signalRConnection.GameMode = GameMode;
                signalRConnection.getGameResultComplete = getGameResultComplete;
                signalRConnection.DoLogin = DoLogin;
                signalRConnection.getSendBattleMSG = getSendBattleMSG;


                // Tutorial steps 50 and 10 start the battle locally. Every other battle sends
                // ReadyForBattle once a second until the server calls startBattle, which cancels
                // the repeat.
                if (TutorialManager.StepNumber != 50 && TutorialManager.StepNumber != 10)
                {
                    InvokeRepeating("SendStartBattleRequestToServer", 0f, 1f);
                }
                else if (TutorialManager.StepNumber == 50)
                {
                    TutorialStartBattle();
                }
                else if (TutorialManager.StepNumber == 10)
                {
                    TutorialFisrtStartBattle();
                }
            }
            catch
            {

            }

            // Setup Tanks
            Bots.Clear();
            botsPos = new List<C_Position>();
            int team1Count = -1;
            int team2Count = -1;
            TerrainManager.tanks.Clear();
            // Every player other than the local one becomes a remote tank with IsBot set, whether
            // human or AI. Each one gets a health bar, a botsPos slot and its stats from the
            // battle data.
            foreach (var player in SharedInfo.battleData.players)
            {
                //remote player
                if (player.Id != SharedInfo.playerInfo.PlayerID)
                {
                    var go = Instantiate(GetTankFromList(player.TankId));
                    go.BulletStartPosition.BulletPrefabs = this.BulletPrefabs;

                    Bots.Add(go);
                    TerrainManager.tanks.Add(go);

                    //Init Health Bars
                    if (player.Team == 1)
                    {
                        healthBarController1.Init(player.DisplayName, player.Health, player.Avatar - 1, true, player.Id, true, player);
                    }
                    else
                    {
                        healthBarController2.Init(player.DisplayName, player.Health, player.Avatar - 1, true, player.Id, true, player);
                    }

                    botsPos.Add(new C_Position() { Id = player.Id, X = 0, Y = 0 });

                    go.ID = player.Id;
                    go.Team = player.Team;
                    go.MaxHealth = player.Health;
                    go.health = player.Health;
                    go.MaxOil = player.Fuel;
                    go.Damage = player.Damage;
                    go.IsBot = true;
                    go.TankLevel = player.TankLevel;
                    go.ETFuel = player.PTFuel.Get();
                    go.Speed = player.Speed.Get();
                    go.MaxDegress = player.Degree.Get();
                    go.DamageNumberDisplayerPrefab = this.DamageNumberDisplayerPrefab;
                    go.trophy = player.Trophy;
                    go.ammoShopLevel = player.AmmoShopLevel;

                    // isEnemy compares the player's team with the local team, so a teammate would
                    // not be marked as an enemy.
                    if (player.Team != SharedInfo.battleData.team)
                    {
                        go.isEnemy = true;
                    }
                    else
                    {
                        go.isEnemy = false;
                    }

                    // Tank Position
                    if (player.Team == 1)
                    {
                        team1Count++;
                        go.transform.position = new Vector3(TerrainManager.tankPositionsLeft[player.PositionIndex], go.transform.position.y, go.transform.position.z);
                    }
                    else
                    {
                        team2Count++;
                        go.transform.position = new Vector3(TerrainManager.tankPositionRight[player.PositionIndex], go.transform.position.y, go.transform.position.z);
                    }


                    // One AI player is enough to switch the whole battle into AIMode.
                    if (player.IsAI)
                    {
                        AIMode = true;
                        go.EnableAI = true;
                    }


                    go.EffectorFuel = this.EffectorFuel;
                    go.EffectorHealth = this.EffectorHealth;
                    go.EffectorResetTarget = this.EffectorResetTarget;
                    go.EffectorTarget = this.EffectorTarget;
                    // The effector objects are assigned before Init, so they are in place when
                    // Init runs.
                    go.Init();
                    // The step 10 tutorial overrides the health set before Init with 10.
                    if (TutorialManager.StepNumber == 10)
                    {
                        go.health = 10;
                    }
                    AllTanks.Add(go);
                }
                else
                {

                    // The local tank takes its ID and team from the signed-in player, not from the
                    // list entry.
                    _player = Instantiate(GetTankFromList(player.TankId));
                    _player.BulletStartPosition.BulletPrefabs = this.BulletPrefabs;
                    _player.ID = SharedInfo.playerInfo.PlayerID;
                    _player.Team = SharedInfo.battleData.team;
                    _player.IsBot = false;
                    _player.TankLevel = player.TankLevel;
                    _player.trophy = player.Trophy;
                    _player.ammoShopLevel = player.AmmoShopLevel;
                    TerrainManager.tanks.Add(_player);
                    if (player.Team == 1)
                    {
                        healthBarController1.Init(player.DisplayName, player.Health, player.Avatar - 1, false, player.Id, false, player);
                        // Only the local player's bar receives the SFX manager.
                        healthBarController1.sfxManager = SFXManager.instance;
                    }
                    else
                    {
                        healthBarController2.Init(player.DisplayName, player.Health, player.Avatar - 1, false, player.Id, false, player);
                        healthBarController2.sfxManager = SFXManager.instance;
                    }


                    // Tank Position
                    if (player.Team == 1)
                    {
                        team1Count++;
                        _player.transform.position = new Vector3(TerrainManager.tankPositionsLeft[player.PositionIndex], _player.transform.position.y, _player.transform.position.z);
                    }
                    else
                    {
                        team2Count++;
                        _player.transform.position = new Vector3(TerrainManager.tankPositionRight[player.PositionIndex], _player.transform.position.y, _player.transform.position.z);
                    }

                    _player.MaxHealth = player.Health;
                    _player.health = player.Health;
                    _player.MaxOil = player.Fuel;
                    _player.ETFuel = player.PTFuel.Get();
                    _player.Speed = player.Speed.Get();
                    _player.MaxDegress = player.Degree.Get();
                    _player.Damage = player.Damage;
                    _player.DamageNumberDisplayerPrefab = this.DamageNumberDisplayerPrefab;

                    _player.EffectorFuel = this.EffectorFuel;
                    _player.EffectorHealth = this.EffectorHealth;
                    _player.EffectorResetTarget = this.EffectorResetTarget;
                    _player.EffectorTarget = this.EffectorTarget;
                    _player.Init();
                    if (TutorialManager.StepNumber == 10)
                    {
                        _player.health = 10;
                    }
                    AllTanks.Add(_player);
                }
            }

            // The team 1 player is always passed first, so the intro screen shows team 1 on the
            // same side every time. The code reads players[0] and players[1], so it needs at least
            // two players.
            if (SharedInfo.battleData.players[0].Team == 1)
            {
                startBattleCon1vs1.SetAvatars(SharedInfo.battleData.players[0].Avatar - 1,
                    SharedInfo.battleData.players[1].Avatar - 1,
                    SharedInfo.battleData.players[0].DisplayName,
                    SharedInfo.battleData.players[1].DisplayName,
                    SharedInfo.battleData.players[0].Trophy,
                    SharedInfo.battleData.players[1].Trophy,
                    _player.Team,
                    SharedInfo.battleData.players[0],
                    SharedInfo.battleData.players[1]
                    );
            }
            else
            {
                startBattleCon1vs1.SetAvatars(SharedInfo.battleData.players[1].Avatar - 1,
                    SharedInfo.battleData.players[0].Avatar - 1,
                    SharedInfo.battleData.players[1].DisplayName,
                    SharedInfo.battleData.players[0].DisplayName,
                    SharedInfo.battleData.players[1].Trophy,
                    SharedInfo.battleData.players[0].Trophy,
                    _player.Team,
                    SharedInfo.battleData.players[1],
                    SharedInfo.battleData.players[0]
                    );
            }



            // Only the first bot is paired with the player as mutual enemies. Update, the AI shot
            // and the end checks likewise use Bots[0] only.
            Bots[0].SetEnemy(_player);
            _player.SetEnemy(Bots[0]);


        }
        catch (Exception ex)
        {
            Debug.Log("Error in INPUTManager.CS, start method: " + ex.Message + "\n\r" + ex.StackTrace + "\n\r" + ex.InnerException);
        }

        if (TutorialManager.StepNumber == 10)
        {
            startBattleCon1vs1.gameObject.active = false;
        }

        AllBtnTirsOff();

        // In the editor isMobile is turned off.
        if (Application.isEditor) isMobile = false;

        switch (battleType)
        {
            case BattleType.Battle:
                break;
            case BattleType.ClanBattle2v2:
                break;

            case BattleType.ClanBattle3v3:
                break;
            default:
                break;
        }

        // A chat pick on either health bar goes through Chat_Click, which always speaks for the
        // local player.
        healthBarController1.ClickChat = Chat_Click;
        healthBarController2.ClickChat = Chat_Click;


    }

    /// <summary>
    /// Builds a voice clip key from the local avatar's gender and the message. A non-female avatar
    /// sending msgId 0 gives "V1D1", a female one "V3D1".
    /// </summary>
    private void Chat_Click(int msgId)
    {
        String gender = "V";
        int av = SharedInfo.battleData.players.First(x => x.Id.Trim().ToLower() == SharedInfo.playerInfo.PlayerID.Trim().ToLower()).Avatar - 1;
        if (!SharedInfo.cache.AvatarIsFemale(av))
            gender += "1";
        else
            gender += "3";

        AudioDialogManager.instance.playIndtance(gender + "D" + (msgId + 1).ToString());

        if (healthBarController1.PlayerId == SharedInfo.playerInfo.PlayerID)
            healthBarController1.ShowMessage(msgId);
        else if (healthBarController2.PlayerId == SharedInfo.playerInfo.PlayerID)
            healthBarController2.ShowMessage(msgId);

        // The message is only broadcast to the other player after tutorial step 90, so tutorial
        // chats stay local.
        if (TutorialManager.StepNumber <= 90) return;
        signalRConnection.SendBattleMSG(msgId);
    }

    /// <summary>
    /// The server echo of the local player's own message is ignored. Remote voices use "2" or "4"
    /// in place of "1" or "3", so for msgId 2 a remote non-female avatar plays "V2D3".
    /// </summary>
    private void getSendBattleMSG(string plyId, int msgId)
    {
        if (plyId == SharedInfo.playerInfo.PlayerID) return;

        String gender = "V";
        int av = SharedInfo.battleData.players.First(x => x.Id.Trim().ToLower() == plyId.Trim().ToLower()).Avatar - 1;
        if (!SharedInfo.cache.AvatarIsFemale(av))
            gender += "2";
        else
            gender += "4";

        AudioDialogManager.instance.playIndtance(gender + "D" + (msgId + 1).ToString());

        if (healthBarController1.PlayerId == plyId)
            healthBarController1.ShowMessage(msgId);
        else if (healthBarController2.PlayerId == plyId)
            healthBarController2.ShowMessage(msgId);
    }

    /// <summary>
    /// Called every second by InvokeRepeating. A failed send is swallowed, so the repeat keeps
    /// trying until startBattle cancels it.
    /// </summary>
    private void SendStartBattleRequestToServer()
    {
        try
        {
            signalRConnection.ReadyForBattle();
        }
        catch
        {

        }
    }

    /// <summary>
    /// Returns the prefab with the given tank id, treating ids of zero or below as 1. It returns
    /// null when no prefab matches, and Start's Instantiate call then fails inside its try.
    /// </summary>
    private TankController GetTankFromList(int TankId)
    {
        if (TankId <= 0)
            TankId = 1;
        foreach (TankController tk in AllTanksPrefab)
        {
            if (tk.TankId == TankId)
                return tk;
        }
        return null;
    }

    void Update()
    {
        // While shells are in flight and before the server's health report, the rage bar previews
        // current rage plus the rage earned this shot. getLastHealth sets rageRecieved and stops
        // the preview.
        if (!rageRecieved && gameStatus == GameStatus.Shot)
        {
            SetRagePreviewValue(Shellik.newRageValue[_player.ID] + _player.rage.Get());
        }

        #region "Test"

        if (Application.isEditor)
        {
            // Editor-only shortcut: releasing V calls the defeat test handler.
            if (Application.isEditor)
            {
                if (Input.GetKeyUp(KeyCode.V))
                {
                    btnTestDefeat_Click();
                }
            }
        }

        #endregion

        UpdateTimer();
        // The fuel bar tracks the player's oil every frame, truncated to an int.
        FuelBar.Health = (int)_player.Oil;
        var enemy = Bots[0];
        // Health bars are matched to tanks by the local team. They are left alone before the
        // battle starts and during Starting, while FillBarAnimation fills them.
        if (_player.Team == 1)
        {
            if (gameStatus != default(GameStatus) && gameStatus != GameStatus.Starting)
            {
                healthBarController1.Health = (int)_player.health;
                healthBarController2.Health = (int)enemy.health;
            }
        }
        else
        {
            if (gameStatus != default(GameStatus) && gameStatus != GameStatus.Starting)
            {
                healthBarController2.Health = (int)_player.health;
                healthBarController1.Health = (int)enemy.health;
            }
        }

        // During Move, remote tanks are driven toward their last reported x.
        MoveEnemyToRecievedPosition();

        if (Input.GetKeyDown(KeyCode.Escape))
        {

            if (!dialogManager.HasDialog() && TutorialManager.StepNumber >= 30)
            {
                // The confirmation dialog only opens when no other dialog is up and the tutorial
                // has reached step 30. Its callback leaves the battle through ExitBattle.
                dialogManager.Show("DialogYesNo", "خروج", "آیا مطمئن هستید؟", res =>
                {
                    ExitBattle();
                });
            }
        }
    }

    /// <summary>
    /// Counts down the phase time, runs each phase's check, and updates the timer text, colour,
    /// beep and fill.
    /// </summary>
    private void UpdateTimer()
    {
        // The countdown does not run until a phase has been set, and it pauses while runTimer is
        // off.
        if (runTimer && gameStatus != default(GameStatus))
        {
            newTime -= Time.deltaTime;
        }
        if (gameStatus == default(GameStatus) || gameStatus == GameStatus.ShowResult) return;

        // The phase checks run in this order. Each one returns immediately unless the current
        // phase is its own, so only one of them acts in a frame.
        UpdateBloodScreen();

        CheckAndSendMoveTimeUp();
        CheckAndSendTargetTimeUp();
        CheckAndSendShotTimeUp();

        CheckGameResult();

        // Move, Target and Shot handle their own expiry in the checks above. Here only Starting
        // changes phase, once its countdown drops below zero.
        if (gameStatus != GameStatus.Starting && newTime <= 0 || gameStatus == GameStatus.Starting && newTime < 0)
        {
            if (gameStatus == GameStatus.Starting)
            {
                // The tank starts its first Move with a full tank of oil.
                _player.Oil = _player.MaxOil;
                // Start Tutorial
                if (TutorialManager.StepNumber == 10 && TutorialManager.SubStepNumber == 3)
                {
                    TutorialManager.SubStepNumber++;
                    runTimer = false;
                    HadafTarget.gameObject.active = true;
                    // select 45 angle and half Power and send to hadaf outline
                    HadafTarget.Set(_player.TankParts2Transform.position, tutorialAngle, tutorialPower);
                    var dlgaiming = DialogManager.instance.Show("DialogTutorialAiming", "", "", null);
                    dlgaiming.parentDialogManager.disableBackPanelClick = true;
                    Invoke("AIRequestTargetMode", 1);
                }
                else
                {
                    SetGameModeToMove();
                }
                // End Tutorial
                lastTime = Time.time;
                newTime = maxTime;
            }
        }

        // Starting counts up instead of down. With maxTime 5, newTime 4.5 gives 3 - 4 = -1, shown
        // as "--". Then 3.5 gives 0, 2.5 gives 1, 0.5 gives 2, and -0.5 truncates to 0 and gives
        // 3.
        int timeToShow = (int)newTime;
        if (gameStatus == GameStatus.Starting)
        {
            timeToShow = 3 - (int)newTime;
        }
        // The waiting-for-opponent marker appears once the countdown has overrun by more than two
        // seconds while the manager waits on the server.
        objOpponentAnswer.active = newTime < -2;
        // In the last five seconds the digits blink. With newTime 4.3 the fraction 0.3 hides them,
        // and with 4.7 they show in red.
        if (timeToShow <= 5 && timeToShow >= 0)
        {
            if (newTime - (int)newTime < 0.5)
            {
                txtTimer.color = new Color(0, 0, 0, 0);
            }
            else
            {
                txtTimer.color = Color.red;
            }
            if (gameStatus != GameStatus.Starting)
            {
                if (gameStatus != GameStatus.Shot && gameStatus != GameStatus.End && gameStatus != GameStatus.ShowResult)
                {
                    // The beep plays once per change of the shown number, and only in Move and
                    // Target.
                    if (timeToShow.ToString("00") != txtTimer.text)
                    {
                        BeepSound.Play();
                    }
                }
            }
            txtTimer.text = timeToShow.ToString("00");
        }
        else if (timeToShow > 5)
        {
            txtTimer.color = Color.black;
            txtTimer.text = timeToShow.ToString("00");
        }
        else
        {
            txtTimer.text = "--";
        }
        // The ring shows the remaining fraction, clamped at zero. For example, 3.5 of 7 seconds
        // fills half.
        float s = newTime / maxTime;
        if (s < 0) s = 0;
        timerImage.fillAmount = s;
    }

    float bloodEffectValue = 0;

    /// <summary>
    /// From turn 11 on, a pulsing overlay runs until End or ShowResult. Its intensity is the
    /// absolute sine of a phase that wraps at π, which is exactly the period of the absolute sine.
    /// </summary>
    private void UpdateBloodScreen()
    {
        if (turnNumber >= 11)
        {
            if (_gameStatus == GameStatus.End || _gameStatus == GameStatus.ShowResult)
            {
                bloodCameraEffect.enabled = false;
                return;
            }
            bloodCameraEffect.enabled = true;

            bloodEffectValue += Time.deltaTime / bloodCameraSpeed;
            if (bloodEffectValue > Mathf.PI)
                bloodEffectValue -= Mathf.PI;

            bloodCameraEffect.intensity = Mathf.Abs(Mathf.Sin(bloodEffectValue));
            return;
        }
    }


    /// <summary>
    /// Starts a Move phase. It folds pending rage, resets the per-turn flags, gives the phase 7
    /// seconds and tells the tanks and interactable objects that a new turn began.
    /// </summary>
    private void SetGameModeToMove()
    {
        // Re-enables the rage preview in Update for the coming Shot.
        rageRecieved = false;
        if (AIMode)
        {
            // In AI mode no server health report arrives, so the rage earned last shot is added
            // here and the per-tank totals are cleared.
            SetRageValue(_player.rage.Get() + Shellik.newRageValue[_player.ID]);
            foreach (var bot in Bots)
            {
                bot.rage = bot.rage + Shellik.newRageValue[bot.ID];
                Shellik.newRageValue[bot.ID] = 0;
            }
        }

        Shellik.newRageValue[_player.ID] = 0;
        // Lets CheckAndSendShotTimeUp schedule SendAIRequestNextTurn again in the next Shot phase.
        _SendAIRequestNextTurn = false;

        FuelBar.LerpTime = 1;
        // A repeated call while already in Move still clears rage, but does not reset the timer or
        // advance the tanks a second time.
        if (gameStatus == GameStatus.Move) return;

        fuelBarAnimator.SetBool("Show", true);

        // At step 50 sub-step 5 the tutorial freezes the timer and points 15 units right of the
        // tank, instead of showing the usual move helper.
        if (TutorialManager.StepNumber == 50 && TutorialManager.SubStepNumber == 5)
        {
            runTimer = false;
            TutorialManager.SubStepNumber++;
            TutorialManager.instance.SetPointPosition(_player.TankParts2Transform.position + new Vector3(15, 0, 0));
        }
        else
        {
            MoveHealper.instance.Show(true, true);
        }

        gameStatus = GameStatus.Move;
        showStarCalled = false;
        maxTime = 7;
        newTime = maxTime;
        SFXManager.instance.PlayInstance("turnNotif", SFXType.UI);
        HealthDoneRecieved = false;
        lastPlayersPosition = null;
        lastTime = Time.time;
        newTime = maxTime;
        lastPositionSent = false;
        _player.turnNumber = turnNumber;
        foreach (var b in Bots)
        {
            b.turnNumber = turnNumber;
        }
        gameStatus = GameStatus.Move;
        gameModeDisplayer.SetMode(GameStatus.Move, turnNumber);
        _player.NextTurn();
        foreach (var bot in Bots)
        {
            bot.NextTurn();
        }
        txtTurnNumber.text = turnNumber.ToString("00");

        InteractableObjectsNextMove(turnNumber);
    }

    /// <summary>
    /// Starts a Target phase. Online it first needs the server's position report, which it applies
    /// to every tank. It then enables firing controls for 15 seconds.
    /// </summary>
    private void SetGameModeToTarget()
    {
        fuelWarning.active = false;
        // A phase already in End or Target is left alone. Online, when no positions have arrived
        // yet, the method returns before the phase change and is called again by
        // requestTargetModeComplete.
        if (gameStatus == GameStatus.End) return;
        if (gameStatus == GameStatus.Target) return;
        maxTime = 15;
        newTime = maxTime;
        if (!AIMode)
        {
            if (lastPlayersPosition == null)
            {
                return;
            }
        }

        fuelBarAnimator.SetBool("Show", false);
        powerAngleAnimator.SetBool("Show", true);


        this.lastPlayersTarget = null;
        playersShoted = false;
        if (!AIMode)
            foreach (C_Position d in lastPlayersPosition)
            {
                if (d.Id == SharedInfo.playerInfo.PlayerID)
                {
                    _player.transform.position = new Vector3(d.X, d.Y, _player.transform.position.z);
                    _player.transform.rotation = Quaternion.Euler(0, 0, d.Rotation);
                }
                else
                {
                    var bot = GetBotByID(d.Id);
                    if (bot != null)
                    {
                        bot.transform.position = new Vector3(d.X, d.Y, bot.transform.position.z);
                        bot.transform.rotation = Quaternion.Euler(0, 0, d.Rotation);
                    }
                }
            }
        lastTime = Time.time;
        newTime = maxTime;
        ActiveFiringControl(true);
        _player.Angle = _player.Angle;
        _player.Power = _player.Power;
        gameModeDisplayer.SetMode(GameStatus.Target, turnNumber);
        // Cleared so a fire press from an earlier turn does not count in this one.
        btnFirePressed = false;
        _player.ShowIndicator();

        InteractableObjectsNexTarget();

        gameStatus = GameStatus.Target;
    }

    /// <summary>
    /// Sends the terrain as a list of heights, one per vertex, along with the position, z rotation
    /// and gun position of the player and the first bot.
    /// </summary>
    private void SendAllDataForTestToServer()
    {
        Vector2[] map = TerrainManager.vertices;

        float[] newmap = new float[map.Length];

        for (int i = 0; i < map.Length; i++)
        {
            newmap[i] = map[i].y;
        }

        signalRConnection.SendAllDataForTestToServer(
                newmap,
                SharedInfo.playerInfo.PlayerID,
                _player.transform.position.x,
                _player.transform.position.y,
                _player.transform.eulerAngles.z,
                _player.GetGunPosition().x,
                _player.GetGunPosition().y,

                Bots[0].transform.position.x,
                Bots[0].transform.position.y,
                Bots[0].transform.eulerAngles.z,
                Bots[0].GetGunPosition().x,
                Bots[0].GetGunPosition().y

            );

    }

    /// <summary>
    /// Hides the fuel and aim panels and enters End. Once in End, CheckGameResult starts polling
    /// for the result.
    /// </summary>
    private void SetGameModeToResultMode()
    {
        fuelWarning.active = false;
        fuelBarAnimator.SetBool("Show", false);
        powerAngleAnimator.SetBool("Show", false);
        if (gameStatus == GameStatus.End) return;
        gameStatus = GameStatus.End;
    }

    /// <summary>
    /// Starts a Shot phase. It drops queued bombs and fires the tanks: online from the received
    /// targets, in AI mode from the local choice and the bot's own pick. It then locks the controls
    /// for up to 15 seconds.
    /// </summary>
    private void SetGameModeToShot()
    {

        fuelWarning.active = false;
        if (gameStatus == GameStatus.Shot) return;
        powerAngleAnimator.SetBool("Show", false);

        // On turn 3 of tutorial step 96 the rage description dialog appears. Tapping the rage
        // button closes it (see btnTir_Click).
        if (turnNumber == 3 && TutorialManager.StepNumber == 96)
        {
            dlgBulletDescription.active = true;
            dlgBulletDescription.GetComponent<Animator>().Play("DialogShow");
        }

        maxTime = 15;
        newTime = maxTime;
        if (!AIMode)
        {
            // Online, nothing fires until getLastTarget has delivered the targets, and only once
            // per turn.
            if (lastPlayersTarget == null || playersShoted)
            {
                return;
            }

            Bombardment();

            lastTime = Time.time;
            newTime = maxTime;
            playersShoted = true;
            ActiveFiringControl(false);
            _player.HideIndicator();

            gameStatus = GameStatus.Shot;


            foreach (C_Target targ in lastPlayersTarget)
            {
                if (targ.Id == SharedInfo.playerInfo.PlayerID)
                {
                    //shot
                    if (targ.Fired)
                    {
                        // The local tank fires with the angle, power and ammo the server recorded,
                        // not with the current slider values.
                        _player.Angle = targ.Angle;
                        _player.Power = targ.Power;
                        _player.Shot(targ.BulletId, targ.AmmoLevel);

                        GameAnalytics.NewDesignEvent("Battle:UseWeapon:AmmoId" + targ.BulletId);

                        // A used ammo slot is disabled for the rest of the battle. The rage
                        // button, index 12, stays enabled, and AllBtnTirsOff then picks the next
                        // slot.
                        if (selectedBullet != 12)
                            btnTirs[selectedBullet].Disable();
                        AllBtnTirsOff();
                    }
                }
                else
                {
                    var bot = GetBotByID(targ.Id);
                    if (bot != null)
                    {
                        if (targ.Fired)
                        {
                            bot.Power = targ.Power;
                            bot.Angle = targ.Angle;
                            bot.Shot(targ.BulletId, targ.AmmoLevel);
                        }
                    }
                }
            }

            if (isMouseDown)
            {
                joystick.GetComponent<Animator>().Play("FadeOut");
                isMouseDown = false;
            }
        }
        else
        {
            Bombardment();

            // In AI mode the player fires only if a slot is selected and the fire button was
            // pressed. A timeout without pressing fire skips the player's shot.
            if (selectedBullet >= 0 && btnFirePressed)
            {
                // Ammo level comes from the player's owned ammo list and falls back to 1. Rage
                // ammo, id 1000, instead takes its level from the tier that contains lastRage.
                int AmmoLevel = 1;
                int ammoId = GetPlayerBulletId(selectedBullet);
                if (ammoId == 1000)
                {
                    AmmoLevel = 1;
                }
                else
                {
                    var ammo = SharedInfo.playerInfo.PlayerAmmoes.FirstOrDefault(x => x.AmmoId == ammoId);
                    if (ammo != null)
                    {
                        AmmoLevel = ammo.Level;
                    }
                }
                if (ammoId == 1000)
                {
                    try
                    {
                        // If no tier contains lastRage, FirstOrDefault yields null and the catch
                        // keeps level 1. Firing rage then empties the rage bar.
                        AmmoLevel = SharedInfo.cache.rageLevels.FirstOrDefault(x => x.From <= lastRage && lastRage < x.To).Level;
                    }
                    catch
                    {
                    }
                    SetRageValue(0);
                }
                _player.Shot(ammoId, AmmoLevel);
                try
                {
                    GameAnalytics.NewDesignEvent("Battle:UseWeapon:AmmoId" + GetPlayerBulletId(selectedBullet));
                }
                catch
                {
                }
                if (selectedBullet != 12)
                    btnTirs[selectedBullet].Disable();
                AllBtnTirsOff();
            }

            lastTime = Time.time;
            newTime = maxTime;
            playersShoted = true;
            ActiveFiringControl(false);
            _player.HideIndicator();

            gameStatus = GameStatus.Shot;



            if (isMouseDown)
            {
                joystick.GetComponent<Animator>().Play("FadeOut");
                isMouseDown = false;
            }

            // The AI bot fires when it is not shot-locked and has picked an ammo id of zero or
            // more. Rage ammo uses the tier containing its rage and then resets that rage to zero.
            // Other ammo takes its level from battleData.AIAmmoList.
            if (!Bots[0].Lock_Shot() && Bots[0].AIBulletId.Get() >= 0)
            {
                int AmmoLevel = 1;
                int ammoId = Bots[0].AIBulletId.Get();
                if (ammoId == 1000)
                {
                    var rageTier = SharedInfo.cache.rageLevels.FirstOrDefault(x => x.From <= Bots[0].rage && x.To > Bots[0].rage);
                    if (rageTier != null)
                    {
                        AmmoLevel = rageTier.Level;
                    }
                }
                else
                {
                    var ammo = SharedInfo.battleData.AIAmmoList.FirstOrDefault(x => x.AmmoId == ammoId);
                    if (ammo != null)
                    {
                        AmmoLevel = ammo.Level;
                    }
                }
                Bots[0].Shot(ammoId, AmmoLevel);

                if (ammoId == 1000)
                {
                    Bots[0].rage = 0;
                }
            }

        }

        InteractableObjectsNextShot();
    }

    /// <summary>
    /// Spawns each queued bomb at its x and a height of 950. A damage of zero means the arena's
    /// BombardmentType1 to 3 apply, or 250, 400 or 600 by type when the arena is not cached. It
    /// then clears the queue and destroys the marker objects.
    /// </summary>
    private void Bombardment()
    {
        for (int i = 0; i < bombList.Count; i++)
        {
            // Bomb types run from 1 to 3 and index the prefab list from zero, so type 2 uses
            // bombPrefabs[1].
            var sh = Instantiate(bombPrefabs[bombList[i].type - 1], new Vector3(bombList[i].posX, 950), Quaternion.Euler(0, 0, 0));
            var shell = sh.GetComponent<Shellik>();
            if (bombList[i].damage == 0)
            {

                int damage = 0;
                var currarena = SharedInfo.cache.arenas.FirstOrDefault(x => x.Id == SharedInfo.battleData.BackgroundId);
                if (currarena == null)
                {
                    damage = 250;
                    if (bombList[i].type == 2)
                        damage = 400;
                    if (bombList[i].type == 3)
                        damage = 600;
                }
                else
                {
                    damage = currarena.BombardmentType1;
                    if (bombList[i].type == 2)
                        damage = currarena.BombardmentType2;
                    if (bombList[i].type == 3)
                        damage = currarena.BombardmentType3;
                }
                shell.Shot(Vector2.zero, 3, damage, false);
            }
            else
            {
                shell.Shot(Vector2.zero, 3, bombList[i].damage, false);
            }
        }
        bombList.Clear();
        foreach (GameObject go in bombLocationList)
        {
            Destroy(go);
        }
    }

    /// <summary>
    /// Counts regular bullets with an id of zero or more, plus the level 1 tank's special bullets,
    /// capped at 12. For example, 8 regular plus 5 special gives 12.
    /// </summary>
    private int GetPlayerBulletCount()
    {
        int result = 0;

        foreach (var blt in SharedInfo.bullets)
        {
            if (blt != null && blt.bltID >= 0)
            {
                result++;
            }
        }

        int tid = SharedInfo.battleData.players.First(x => x.Id == SharedInfo.playerInfo.PlayerID).TankId;
        var tank = SharedInfo.cache.AllTanks.First(x => x.Id == tid && x.Level == 1);

        result += tank.SpecialBullets.Length;

        if (result > 12) return 12;
        return result;

    }

    /// <summary>
    /// Regular slots sit below SharedInfo.bullets.Length and special ones above it. The rage index
    /// 12 is excluded, and -1 counts as not special.
    /// </summary>
    private bool IsSpecialBullet(int ammoIndex)
    {
        if (ammoIndex == 12) return false;
        if (ammoIndex < SharedInfo.bullets.Length)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Maps a button index to an ammo id. 12 gives rage id 1000. Below the regular count it returns
    /// that bullet's id. Above it, it reads the tank's special list, so with 9 regular bullets
    /// index 10 gives SpecialBullets[1]. Any failure, such as an index outside the special list,
    /// returns -1.
    /// </summary>
    private int GetPlayerBulletId(int index)
    {
        try
        {
            if (index == 12) return 1000;
            if (index < SharedInfo.bullets.Length)
            {
                return SharedInfo.bullets[index].bltID.Get();
            }
            else
            {
                int tid = SharedInfo.battleData.players.First(x => x.Id == SharedInfo.playerInfo.PlayerID).TankId;
                var tank = SharedInfo.cache.AllTanks.First(x => x.Id == tid && x.Level == 1);
                return tank.SpecialBullets[index - SharedInfo.bullets.Length].Get();
            }
        }
        catch
        {
            return -1;
        }
    }

    /// <summary>
    /// Ends the Move phase. Online, when time runs out or oil reaches zero, it stops movement and
    /// reports the final position once per second until the connection accepts. Otherwise it
    /// streams the player's x every 0.3 s. In AI mode the phase ends through a delayed ping.
    /// </summary>
    private void CheckAndSendMoveTimeUp()
    {
        if (!AIMode)
        {
            if (newTime <= 0 && gameStatus == GameStatus.Move)
            {
                MoveHealper.instance.Hide();
                _player.CanMove = false;
                if (Time.time - lastTimeUpSendTime < 1)
                {
                    return;
                }
                if (signalRConnection != null)
                {
                    // The report carries x, y and the z rotation. The server answers through
                    // getLastPosition, which leads on to Target.
                    bool moveUpResult = signalRConnection.TimeUpMove(_player.transform.position.x, _player.transform.position.y, _player.transform.rotation.eulerAngles.z);
                    if (moveUpResult)
                    {
                        lastTimeUpSendTime = Time.time;
                        return;
                    }
                }
            }
            else if (newTime > 0 && gameStatus == GameStatus.Move && _player.Oil <= 0)
            {
                MoveHealper.instance.Hide();
                _player.Oil = 0;
                if (Time.time - lastTimeUpSendTime < 1)
                {
                    return;
                }
                if (signalRConnection != null)
                {
                    // When fuel runs out with time left, the same report goes through FuelDone,
                    // and oil is clamped to zero.
                    bool moveUpResult = signalRConnection.FuelDone(_player.transform.position.x, _player.transform.position.y, _player.transform.rotation.eulerAngles.z);
                    if (moveUpResult)
                    {
                        lastTimeUpSendTime = Time.time;
                        return;
                    }
                }
            }
            else if (gameStatus == GameStatus.Move)
            {
                if (signalRConnection != null && Time.time - lastSentPosTime > 0.3)
                {
                    lastSentPosTime = Time.time;
                    signalRConnection?.SendTankPositionToServer(_player.transform.position.x);
                }
            }
        }
        else
        {
            if (newTime <= 0 && gameStatus == GameStatus.Move)
            {
                MoveHealper.instance.Hide();
                // This branch runs every frame while Move has expired, so several delayed pings
                // can be queued. getAIPong cancels the rest once one answer arrives.
                Invoke("AIRequestTargetMode", 1);
            }
        }


    }

    /// <summary>
    /// Sends ping mode 0, meaning "enter Target", and flags the step 10 tutorial. The reply arrives
    /// through getAIPong.
    /// </summary>
    private void AIRequestTargetMode()
    {
        if (signalRConnection != null)
        {
            signalRConnection.SendAIPing(0, TutorialManager.StepNumber == 10);
            signalRConnection.getAIPong = getAIPong;
        }
    }

    /// <summary>
    /// Sends ping mode 1 to request Shot. The reply arrives through getAIPong like the Target ping.
    /// </summary>
    private void AIRequestShotMode()
    {
        if (signalRConnection != null)
        {
            signalRConnection.SendAIPing(1, TutorialManager.StepNumber == 10);
            signalRConnection.getAIPong = getAIPong;
        }
    }

    /// <summary>
    /// Handles the AI ping reply. Mode 3 with no game, or any reply with no game outside tutorial
    /// steps 10 and 50, sends the player to the sign-up scene. Otherwise mode 0 in Move opens
    /// Target and mode 1 in Target opens Shot. A mode 3 reply with a live game only cancels pending
    /// pings.
    /// </summary>
    private void getAIPong(int mode, bool hasGame)
    {
        if (mode == 3 && !hasGame)
        {
            DoLogin();
            return;
        }
        CancelInvoke("AIRequestTargetMode");
        CancelInvoke("AIRequestShotMode");

        if (TutorialManager.StepNumber == 10)
        {
            hasGame = true;
        }
        if (TutorialManager.StepNumber == 50)
        {
            hasGame = true;
        }

        if (!hasGame)
        {
            DoLogin();
            return;
        }

        // The step 10 tutorial skips Move, so at sub-step 4 a mode 0 reply opens Target from
        // Starting.
        if ((_gameStatus == GameStatus.Move && mode == 0) || (TutorialManager.StepNumber == 10 && TutorialManager.SubStepNumber == 4 && mode == 0))
        {
            SetGameModeToTarget();
        }
        else
        {
            if (_gameStatus == GameStatus.Target && mode == 1)
                SetGameModeToShot();
        }
    }

    /// <summary>
    /// Ends the Target phase. Online it streams the angle until fire is pressed or time runs out,
    /// then reports the final aim once per second until accepted. In AI mode it schedules the Shot
    /// ping.
    /// </summary>
    private void CheckAndSendTargetTimeUp()
    {
        if (gameStatus != GameStatus.Target) return;
        if (!AIMode)
        {
            if (newTime <= 0)
            {
                if (Time.time - lastTimeUpSendTime < 1)
                {
                    return;
                }
                // Pressing fire with no ammo selected reports the shot with ammo id -1, since
                // GetPlayerBulletId returns -1 for index -1.
                if (selectedBullet == -1 && btnFirePressed == true)
                {
                    if (signalRConnection != null)
                    {
                        bool result = signalRConnection.TimeUpTarget(_player.Power, _player.Angle, btnFirePressed, GetPlayerBulletId(selectedBullet), IsSpecialBullet(selectedBullet));
                        if (result)
                        {
                            lastTimeUpSendTime = Time.time;
                            return;
                        }
                    }
                }
                else
                {

                    // With ammo selected, the real aim is sent. If the connection rejects it, a
                    // not-fired report is tried instead. The stamp below is set either way, so the
                    // retry waits a full second even when nothing was sent.
                    if (selectedBullet >= 0)
                    {
                        if (signalRConnection != null)
                        {
                            bool result = signalRConnection.TimeUpTarget(_player.Power, _player.Angle, btnFirePressed, GetPlayerBulletId(selectedBullet), IsSpecialBullet(selectedBullet));
                            if (result)
                            {
                                lastTimeUpSendTime = Time.time;
                            }
                            else if (signalRConnection != null)
                            {
                                bool result1 = signalRConnection.TimeUpTarget(_player.Power, _player.Angle, false, 0, false);
                                if (result1)
                                {
                                    lastTimeUpSendTime = Time.time;
                                }
                            }
                        }
                    }
                    lastTimeUpSendTime = Time.time;
                    return;
                }
            }
            else if (newTime > 0 && btnFirePressed)
            {
                if (Time.time - lastTimeUpSendTime < 1)
                {
                    return;
                }
                if (signalRConnection != null)
                {
                    // Pressing fire before time runs out reports the aim at once through
                    // TargetDone.
                    bool result = signalRConnection.TargetDone(_player.Power, _player.Angle, btnFirePressed, GetPlayerBulletId(selectedBullet), IsSpecialBullet(selectedBullet));
                    if (result)
                    {
                        lastTimeUpSendTime = Time.time;
                        return;
                    }
                }
            }
            else if (gameStatus == GameStatus.Target)
            {
                if (signalRConnection != null && Time.time - lastSentPosTime > intervalSendTarget)
                {
                    lastSentPosTime = Time.time;
                    signalRConnection?.SendTankTargetToServer(_player.Angle);
                }
            }
        }
        else
        {
            if (newTime <= 0)
            {
                Invoke("AIRequestShotMode", 1);
                return;
            }
            else if ((!Bots[0].Lock_Shot() && btnFirePressed == true && Bots[0].AIBulletId.Get() >= 0))
            {
                Invoke("AIRequestShotMode", 1);
                return;
            }
        }
    }

    /// <summary>
    /// Ends the Shot phase once at least 3 of its 15 seconds have passed and no shells are in
    /// flight. Online it sends HealthDone and then RequestNextTurn. In AI mode it decides here
    /// whether the battle ends or a new turn starts.
    /// </summary>
    private void CheckAndSendShotTimeUp()
    {
        if (gameStatus != GameStatus.Shot) return;
        if (newTime < 12 && Shellik.BulletCount == 0)
        {
            if (!AIMode)
            {
                _player.CanMove = false;
                if (Time.time - lastTimeUpSendTime < 1)
                {
                    return;
                }
                if (!HealthDoneRecieved)
                {
                    if (signalRConnection != null)
                    {
                        // Reports the player's health and the rage earned this shot. getLastHealth
                        // then applies the server's values.
                        bool result = signalRConnection.HealthDone(_player.health, Shellik.newRageValue[_player.ID]);
                        if (result)
                        {
                            lastTimeUpSendTime = Time.time;
                            return;
                        }
                    }
                }
                else
                {
                    if (signalRConnection != null)
                    {
                        bool result = signalRConnection.RequestNextTurn(TerrainManager.vertices, TerrainManager.mapWidth);
                        if (result)
                        {
                            lastTimeUpSendTime = Time.time;
                            return;
                        }
                    }
                }
            }
            else
            {

                // At step 10 sub-step 7 the tutorial ends by zeroing every tank's health, playing
                // the victory music and showing the end stars.
                if (TutorialManager.StepNumber == 10 && TutorialManager.SubStepNumber == 7)
                {
                    _player.health = 0;
                    foreach (var bot in Bots)
                    {
                        bot.health = 0;
                    }
                    Tutorial10HideCanvases();
                    ShowStarsInEnd();
                }
                else
                {

                    // The battle ends as soon as either tank drops below 0.1 health percent.
                    // ShowStarsInEnd then moves to End, and the server works out the result.
                    if (_player.healthPercent < 0.1 && Bots[0].healthPercent < 0.1)
                    {
                        ShowStarsInEnd();
                    }
                    else if (_player.healthPercent < 0.1)
                    {
                        ShowStarsInEnd();
                    }
                    else if (Bots[0].healthPercent < 0.1)
                    {
                        ShowStarsInEnd();
                    }
                    else
                    {

                        // When the turn limit is reached, the result depends on health either way,
                        // so each branch just shows the end stars.
                        if (turnNumber == maxTurns)
                        {
                            if (_player.healthPercent < Bots[0].healthPercent)
                            {
                                ShowStarsInEnd();
                            }
                            else if (_player.healthPercent > Bots[0].healthPercent)
                            {
                                ShowStarsInEnd();
                            }
                            else
                            {
                                ShowStarsInEnd();
                            }
                            return;
                        }

                        // After step 95 the next turn comes from the server, requested every 1.5 s
                        // until confirmed. Earlier tutorial battles advance locally: a new turn
                        // number, new bombs, progress stars and a fuel refill.
                        if (TutorialManager.StepNumber >= 95)
                        {
                            if (!_SendAIRequestNextTurn)
                                InvokeRepeating("SendAIRequestNextTurn", 0, 1.5f);
                        }
                        else
                        {
                            turnNumber++;
                            MakeBombsLocation(new List<C_Bomb>());
                            Check50PercentStar();
                            _player.Oil += _player.ETFuel.Get();
                            SetGameModeToMove();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks the request as sent, so only one repeating invoke is started, then asks for the turn
    /// after the current one.
    /// </summary>
    private void SendAIRequestNextTurn()
    {
        _SendAIRequestNextTurn = true;
        signalRConnection.AIRequestNextTurnComplete = AIRequestNextTurnComplete;
        signalRConnection.AIRequestNextTurn(turnNumber + 1);
    }

    private bool _SendAIRequestNextTurn = false;

    /// <summary>
    /// Stops the repeat. If Move already started, the turn is not advanced a second time, and
    /// SetGameModeToMove then only resets the per-turn state.
    /// </summary>
    private void AIRequestNextTurnComplete()
    {
        CancelInvoke("SendAIRequestNextTurn");
        if (gameStatus != GameStatus.Move)
        {
            turnNumber++;
            MakeBombsLocation(new List<C_Bomb>());
            Check50PercentStar();
            _player.Oil += _player.ETFuel.Get();
        }
        SetGameModeToMove();
    }

    private void Tutorial10HideCanvases()
    {
        GameObject.Find("Music").GetComponent<BattleMusicController>().PlayVictory();
        topCanvas.GetComponent<BattleCanvasController>().HideAll();
    }

    /// <summary>
    /// An empty mail signs out of Google Play Games and clears the stored login. The new player id
    /// is then saved, the sign-up scene loads, and the tutorial sub-step advances.
    /// </summary>
    private void signUpComplete(string _pid, string gmail)
    {
        if (string.IsNullOrEmpty(gmail))
        {
            GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
            PlayerPrefs.SetString(PlayerPrefKeys.GoogleLoggedIn, "");
        }
        PlayerPrefs.SetString("playerid", _pid);
        Application.LoadLevel("SignUp");
        TutorialManager.SubStepNumber++;
    }

    bool fscShow = false;
    /// <summary>
    /// Shows the sign-up dialog only once, with taps on its background disabled. The chosen name
    /// and avatar are sent with the stored Google login, lowercased and trimmed, and the reply goes
    /// to signUpComplete.
    /// </summary>
    private void FirstStep_Complete()
    {
        if (fscShow) return;
        DialogManager.instance.disableBackPanelClick = true;
        fscShow = true;
        dialogManager.Show("DialogSignUp", "", "", res =>
        {
            string gml = "";
            if (PlayerPrefs.HasKey(PlayerPrefKeys.GoogleLoggedIn))
            {
                gml = PlayerPrefs.GetString(PlayerPrefKeys.GoogleLoggedIn).ToLower().Trim();
            }
            signalRConnection.SignUp(gml, ((DialogSignUp)res).displayName, ((DialogSignUp)res).selectedAvatarId, SharedInfo.settings.MajorVersion);
        });
        signalRConnection.signUpComplete = signUpComplete;
    }

    /// <summary>
    /// In End, asks for the result once per second until getGameResultComplete sets resultRecieved.
    /// </summary>
    private void CheckGameResult()
    {
        if (resultRecieved) return;

        if (gameStatus == GameStatus.End && Time.time - lastGetResultTime >= 1)
        {
            if (AIMode)
            {
                // In AI mode, the ids of the regular slots that are still interactable go with
                // both tanks' health, so the server can see which ammo was left unused.
                List<int> availableAmmo = new List<int>();
                for (int i = 0; i < 12; i++)
                {
                    if (!IsSpecialBullet(i) && btnTirs[i].button.interactable == true)
                    {
                        availableAmmo.Add(GetPlayerBulletId(i));
                    }
                }
                signalRConnection.AIHealthDone((int)_player.health, (int)Bots[0].health, availableAmmo.ToArray());
                lastGetResultTime = Time.time;
                return;
            }
            else
            {
                signalRConnection.RequestGameResult();
                lastGetResultTime = Time.time;
                return;
            }

        }
    }

    /// <summary>
    /// Selects the first interactable ammo slot. If none is left, it falls back to the rage button
    /// when that is interactable, and otherwise to -1.
    /// </summary>
    private void AllBtnTirsOff()
    {
        selectedBullet = -1;
        // Select available bullet
        for (int i = 0; i < btnTirs.Length; i++)
        {
            if (btnTirs[i].button.interactable == true)
            {
                selectedBullet = i;
                break;
            }
        }
        for (int i = 0; i < btnTirs.Length; i++)
        {
            btnTirs[i].Select(i == selectedBullet);
        }
        if (selectedBullet == -1 && btnRage.button.interactable)
        {
            selectedBullet = 12;
            btnRage.Select(true);
        }
        else
        {
            btnRage.Select(false);
        }
    }

    /// <summary>
    /// Wires one ammo button with a click handler for selection, plus pointer-down and pointer-up
    /// entries that show and hide the info panel. The button must already carry an EventTrigger
    /// component. The index is passed as a parameter, so each closure keeps its own value.
    /// </summary>
    private void CreateEventForTglTirs(Button btn, int index)
    {
        btn.onClick.AddListener(() => btnTir_Click(index));

        EventTrigger trigger = btn.GetComponent<EventTrigger>();
        EventTrigger.TriggerEvent evDown = new EventTrigger.TriggerEvent();
        evDown.AddListener((eventData) => { btnTir_OnPointerDown(index); });

        EventTrigger.Entry dEntry = new EventTrigger.Entry() { callback = evDown, eventID = EventTriggerType.PointerDown };
        trigger.triggers.Add(dEntry);

        EventTrigger.TriggerEvent evUp = new EventTrigger.TriggerEvent();
        evUp.AddListener((eventData) => { btnTir_OnPointerUp(index); });

        EventTrigger.Entry uEntry = new EventTrigger.Entry() { callback = evUp, eventID = EventTriggerType.PointerUp };
        trigger.triggers.Add(uEntry);
    }

    /// <summary>
    /// Handles an ammo tap. It first closes the rage tutorial dialog when rage is tapped at step
    /// 96. It refuses the tap without access or while controls are dimmed, and refuses rage below
    /// the first tier's start. It then selects the slot and highlights only that button.
    /// </summary>
    private void btnTir_Click(int index)
    {

        if (index == 12 && TutorialManager.StepNumber == 96)
        {
            dlgBulletDescriptionDisplayed = true;
            dlgBulletDescription.active = false;
            signalRConnection.NextTutorialStep(96);
            TutorialManager.StepNumber = 97;
        }

        if (!CheckButtonAccess.Instance.Check(AccessName.battleBullet))
        {
            if (SFXManager.instance != null)
            {
                SFXManager.instance.Play("cancel", SFXType.UI);
            }
            MessaageManager.instance.Show(34);
            return;
        }
        if (btnTirs[0].isDark)
        {
            MessaageManager.instance.Show(32, Color.white);
            return;
        }
        if (index == 12)
        {
            if (_player.rage < SharedInfo.cache.rageLevels.First(x => x.Level == 1).From)
                return;
        }
        if (TutorialManager.StepNumber == 10 && TutorialManager.SubStepNumber == 5)
        {
            TutorialManager.SubStepNumber++;
        }
        selectedBullet = index;
        for (int i = 0; i < btnTirs.Length; i++)
        {
            btnTirs[i].Select(i == index);
        }
        btnRage.Select(index == 12);
        SFXManager.instance.Play("pistolReload2", SFXType.UI);

    }

    /// <summary>
    /// Refuses the press without access or while the tank's shot is locked. Otherwise it marks fire
    /// as pressed and dims the controls. The actual report is sent from CheckAndSendTargetTimeUp.
    /// </summary>
    private void btnFire_Click()
    {

        if (!CheckButtonAccess.Instance.Check(AccessName.battleFireBtn))
        {
            if (SFXManager.instance != null)
            {
                SFXManager.instance.Play("cancel", SFXType.UI);
            }
            MessaageManager.instance.Show(34);
            return;
        }
        if (_player.Lock_Shot()) return;

        // At step 10 sub-step 6 the tutorial timer, frozen at sub-step 3, resumes.
        if (TutorialManager.StepNumber == 10 && TutorialManager.SubStepNumber == 6)
        {
            TutorialManager.SubStepNumber++;
            runTimer = true;
        }
        SFXManager.instance.Play("shotgunReload", SFXType.UI);
        btnFirePressed = true;
        ActiveFiringControl(false);
    }

    /// <summary>
    /// Moves the info panel 51 units to the right of the pressed button and shows the ammo's damage
    /// and level. Rage shows the tier level, 0 when no tier matches. Nothing is shown when the
    /// player owns no ammo list.
    /// </summary>
    private void btnTir_OnPointerDown(int index)
    {

        if (index < 12)
        {
            this.bulletInfoPanel.transform.position = new Vector3(btnTirs[index].transform.position.x + 51, this.bulletInfoPanel.transform.position.y, this.bulletInfoPanel.transform.position.z);
        }
        else
        {
            this.bulletInfoPanel.transform.position = new Vector3(btnRage.transform.position.x + 51, this.bulletInfoPanel.transform.position.y, this.bulletInfoPanel.transform.position.z);
        }
        int bltId = GetPlayerBulletId(index);
        if (SharedInfo.playerInfo.PlayerAmmoes != null && SharedInfo.playerInfo.PlayerAmmoes.Count > 0)
        {
            int lvl = 1;
            if (index < 12)
            {
                var ammo = SharedInfo.playerInfo.PlayerAmmoes.FirstOrDefault(x => x.AmmoId == bltId);
                if (ammo != null)
                {
                    lvl = ammo.Level;
                }

                this.bulletInfoPanel.Show(bltId, _player.Damage.Get(), lvl);
            }
            else if (index == 12)
            {
                lvl = 0;
                var rageTier = SharedInfo.cache.rageLevels.FirstOrDefault(x => x.From <= _player.rage.Get() && x.To > _player.rage.Get());
                if (rageTier != null)
                {
                    lvl = rageTier.Level;
                }
                this.bulletInfoPanel.Show(bltId, _player.Damage.Get(), lvl);
            }
            startBulletInfoTime = Time.time;
        }

    }

    private void btnTir_OnPointerUp(int index)
    {
        this.bulletInfoPanel.Hide();
    }

    /// <summary>
    /// Steps the angle and redraws it as three digits.
    /// </summary>
    private void btnAngle_Click(int dAngle)
    {


        SFXManager.instance.Play("TeleportAccept", SFXType.UI);
        _player.Angle += dAngle;
        txtAngle.text = _player.Angle.ToString("000").FixPersianText();

    }

    private void btnPower_Click(int dPower)
    {


        SFXManager.instance.Play("TeleportAccept", SFXType.UI);

        _player.Power += dPower;
        txtPower.text = _player.Power.ToString("000").FixPersianText();
    }

    /// <summary>
    /// Touch handler, called with the press state. A new press only counts when it hits the object
    /// named screenCollisionChecker, and a release always passes. Then it acts by phase: driving in
    /// Move, joystick aiming in Target, and advancing the result taps in End and ShowResult.
    /// </summary>
    private void screenCollisionChecker_MouseDown(Vector2 position, bool mouseIsDown)
    {
        if (DialogManager.instance.HasDialog()) return;
        Vector3 mouse = Camera.main.ScreenToWorldPoint(position);

        if (mouseIsDown)
        {
            RaycastHit2D hit = Physics2D.Raycast(mouse, Vector2.zero);
            if (hit.collider == null || hit.collider.name != "screenCollisionChecker")
            {
                return;
            }
        }




        if (gameStatus == GameStatus.Move)
        {
            if (mouseIsDown)
            {
                // Touching the left half of the map drives left and the right half drives right.
                // The tutorial sub-step checks below block each direction while that step teaches
                // the other one.
                if (mouse.x < TerrainManager.mapWidth / 2)
                {
                    if (!_player.Lock_Move())
                    {
                        if (TutorialManager.StepNumber == 50 && TutorialManager.SubStepNumber == 8)
                        {
                            // Each press callback subtracts one frame's deltaTime. Once 0.5 s
                            // worth is gone, the step 50 tutorial moves to its next sub-step and
                            // the counter resets.
                            tutorialMoveTime -= Time.deltaTime;
                            if (tutorialMoveTime <= 0)
                            {
                                TutorialManager.SubStepNumber++;
                                tutorialMoveTime = 0.5f;
                                MoveHealper.instance.Hide();
                            }
                        }

                        if (TutorialManager.StepNumber != 50 || TutorialManager.SubStepNumber != 7)
                        {
                            if (TutorialManager.StepNumber != 50 || TutorialManager.SubStepNumber != 9)
                            {
                                if (TutorialManager.StepNumber != 50 || TutorialManager.SubStepNumber != 6)
                                {
                                    // The fuel warning shows while pushing with no oil, and hides
                                    // again on release.
                                    if (_player.Oil == 0) fuelWarning.active = true;
                                    _player.MoveLeft();
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (!_player.Lock_Move())
                    {
                        if (TutorialManager.StepNumber == 50 && TutorialManager.SubStepNumber == 7)
                        {
                            tutorialMoveTime -= Time.deltaTime;
                            if (tutorialMoveTime <= 0)
                            {
                                TutorialManager.SubStepNumber++;
                                MoveHealper.instance.Show(true, false, true);
                                tutorialMoveTime = 0.5f;
                            }
                        }

                        if (TutorialManager.StepNumber != 50 || TutorialManager.SubStepNumber != 8)
                        {
                            if (TutorialManager.StepNumber != 50 || TutorialManager.SubStepNumber != 9)
                            {
                                if (TutorialManager.StepNumber != 50 || TutorialManager.SubStepNumber != 6)
                                {
                                    if (_player.Oil == 0) fuelWarning.active = true;
                                    _player.MoveRight();
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                fuelWarning.active = false;
            }
        }
        else if (gameStatus == GameStatus.Target)
        {
            // Aiming is only possible until fire is pressed, and never at step 10 sub-step 5,
            // while that tutorial step waits for an ammo pick.
            if (!btnFirePressed)
            {
                int ControlRadius = 256;
                if (TutorialManager.StepNumber == 10 && TutorialManager.SubStepNumber == 5)
                {
                    return;
                }

                if (!isMouseDown && mouseIsDown)
                {
                    isMouseDown = true;
                    lastMousePos = mouse;

                    float jOffsetX;
                    // Places the joystick centre so that the touch point already stands for the
                    // current aim. The touch lies at angle Angle and distance Power / MaxTankPower
                    // × 256 from the centre, so the first drag does not jump.
                    jOffsetX = Mathf.Cos(_player.Angle * Mathf.Deg2Rad) * (_player.Power / SharedInfo.settings.MaxTankPower * ControlRadius);

                    float jOffsetY;
                    jOffsetY = Mathf.Sin(_player.Angle * Mathf.Deg2Rad) * (_player.Power / SharedInfo.settings.MaxTankPower * ControlRadius);

                    joystick.transform.position = new Vector3(lastMousePos.x - jOffsetX, lastMousePos.y - jOffsetY, joystick.transform.position.z);
                    lastMousePos = joystick.transform.position;
                    if (joystick.active)
                        joystick.GetComponent<Animator>().Play("FadeIn");
                }
                if (isMouseDown && mouseIsDown && !_player.Lock_Target())
                {
                    Vector3 mousePos = mouse;
                    // Aim comes from the drag offset from the centre. Dragging 128 units straight
                    // up gives angle 90 and half of MaxTankPower. Dragging past the 256 radius
                    // keeps the angle but caps power at the maximum.
                    float dis = Mathf.Sqrt(Mathf.Pow(mousePos.x - lastMousePos.x, 2) + Mathf.Pow(mousePos.y - lastMousePos.y, 2)); /* dis = distance */
                    if (dis < ControlRadius)
                    {
                        joystickHandle.transform.position = new Vector3(mousePos.x, mousePos.y, joystickHandle.transform.position.z);
                        _player.Angle = Mathf.Atan2(mousePos.y - lastMousePos.y, mousePos.x - lastMousePos.x) * 180 / Mathf.PI;
                        _player.Power = (int)(dis / ControlRadius * SharedInfo.settings.MaxTankPower);
                    }
                    else
                    {
                        joystickHandle.transform.position = new Vector3(mousePos.x, mousePos.y, joystickHandle.transform.position.z);
                        _player.Angle = Mathf.Atan2(mousePos.y - lastMousePos.y, mousePos.x - lastMousePos.x) * 180 / Mathf.PI;
                        _player.Power = SharedInfo.settings.MaxTankPower;
                    }

                    // Start Tutorial
                    if (TutorialManager.StepNumber == 10 && TutorialManager.SubStepNumber == 4)
                    {
                        // With the default tolerances, an aim within 10° of 45 and 15 power of 72
                        // snaps to exactly 45 and 72, hides the outline and advances the tutorial.
                        float angleTemp = Mathf.Abs(_player.Angle - tutorialAngle);
                        float powerTemp = Mathf.Abs(_player.Power - tutorialPower);
                        if (angleTemp <= aimingTutorialAngleTelorance && powerTemp <= aimingTutorialPowerTelorance)
                        {
                            _player.Power = (int)tutorialPower;
                            _player.Angle = tutorialAngle;

                            TutorialManager.SubStepNumber++;
                            HadafTarget.gameObject.active = false;
                        }
                    }
                    // End Tutorial

                    txtAngle.text = (Mathf.Atan2(mousePos.y - lastMousePos.y, mousePos.x - lastMousePos.x) * 180 / Mathf.PI).ToString("000").FixPersianText();
                    txtPower.text = _player.Power.ToString().FixPersianText();
                }
                if (isMouseDown && !mouseIsDown)
                {
                    isMouseDown = false;
                    if (joystick.gameObject.active)
                    {
                        joystick.GetComponent<Animator>().Play("FadeOut");
                    }
                }
            }
        }
        else if (gameStatus == GameStatus.End)
        {
            // In End, the first press after the rewards are dealt answers VictoryOrDefeat's wait
            // by setting metalRewardDisplayed.
            if (!metalRewardDisplayed)
            {
                if (!isMouseDown && mouseIsDown)
                {
                    if (metalRewardEnabled)
                    {
                        isMouseDown = true;
                        metalRewardDisplayed = true;
                    }
                }
            }
            // The release of that tap comes once metalRewardDisplayed is set; it ends the tap too.
            if (isMouseDown && !mouseIsDown)
            {
                isMouseDown = false;
            }
        }
        else if (gameStatus == GameStatus.ShowResult)
        {
            // Each new press on the result screen passes one click to the winner or defeat view
            // chosen by WINNER.
            if (!isMouseDown && mouseIsDown)
            {
                isMouseDown = true;
                if (WINNER)
                {
                    WinGameObject.Click();
                }
                else
                {
                    DefeatGameObject.Click();
                }
            }
            if (isMouseDown && !mouseIsDown)
            {
                isMouseDown = false;
            }
        }
    }

    bool showStarCalled = false;
    /// <summary>
    /// Runs once per battle. It ends the phase, except in the step 50 and step 10 tutorials, which
    /// advance their own steps instead. It then grades each tank's damage into stars on the health
    /// bars.
    /// </summary>
    private void ShowStarsInEnd()
    {
        if (showStarCalled) return;

        if (TutorialManager.StepNumber == 50)
        {
            if (TutorialManager.SubStepNumber == 10)
            {
                signalRConnection.NextTutorialStep(50);
                TutorialManager.SubStepNumber++;
            }
        }
        else if (TutorialManager.StepNumber == 10)
        {
            if (TutorialManager.SubStepNumber == 7)
            {
                _player.Explode();
                foreach (var bot in Bots)
                {
                    bot.Explode();
                }
                Invoke("TutorialSubStepNumberPlusPlus", 1);
            }
        }
        else
        {
            _gameStatus = GameStatus.End;
        }

        showStarCalled = true;

        bool enemy2Med, enemy2Heavy, enemy2Boom;
        bool enemy1Med, enemy1Heavy, enemy1Boom;

        enemy2Med = enemy2Heavy = enemy2Boom = false;
        enemy1Med = enemy1Heavy = enemy1Boom = false;

        // healthPercent is read as 0 to 100. Below 66 gives the medium star, below 33 the heavy
        // one, and below 0.1 all three. For the player the heavy threshold is 33 inclusive.
        if (Bots[0].healthPercent < 66)
        {
            enemy2Med = true;
        }
        if (Bots[0].healthPercent < 33)
        {
            enemy2Heavy = true;
        }
        if (Bots[0].healthPercent < 0.1)
        {
            enemy2Med = true;
            enemy2Heavy = true;
            enemy2Boom = true;
        }

        if (_player.healthPercent < 66)
        {
            enemy1Med = true;
        }
        if (_player.healthPercent <= 33)
        {
            enemy1Heavy = true;
        }
        if (_player.healthPercent < 0.1)
        {
            enemy1Med = true;
            enemy1Heavy = true;
            enemy1Boom = true;
        }

        // The local team's bar shows the stars earned from the opponent's damage, flagged true.
        // The other bar shows the player's own damage.
        if (SharedInfo.battleData.team == 1)
        {
            healthBarController1.ShowStar(enemy2Med, enemy2Heavy, enemy2Boom, true);
            healthBarController2.ShowStar(enemy1Med, enemy1Heavy, enemy1Boom, false);
        }
        else
        {
            healthBarController2.ShowStar(enemy2Med, enemy2Heavy, enemy2Boom, true);
            healthBarController1.ShowStar(enemy1Med, enemy1Heavy, enemy1Boom, false);
        }



    }

    /// <summary>
    /// Shows the partial stars earned so far after each turn: heavy and medium below 33, medium
    /// alone below 66. It follows the same bar layout as ShowStarsInEnd.
    /// </summary>
    private void Check50PercentStar()
    {
        if (SharedInfo.battleData.team == 1)
        {
            if (_player.healthPercent < 33)
            {
                healthBarController2.ShowStar(true, true, false, false);
            }
            else if (_player.healthPercent < 66)
            {
                healthBarController2.ShowStar(true, false, false, false);
            }

            if (Bots[0].healthPercent < 33)
            {
                healthBarController1.ShowStar(true, true, false, true);
            }
            else if (Bots[0].healthPercent < 66)
            {
                healthBarController1.ShowStar(true, false, false, true);
            }
        }
        else
        {
            if (_player.healthPercent < 33)
            {
                healthBarController1.ShowStar(true, true, false, false);
            }
            else if (_player.healthPercent < 66)
            {
                healthBarController1.ShowStar(true, false, false, false);
            }

            if (Bots[0].healthPercent < 33)
            {
                healthBarController2.ShowStar(true, true, false, true);
            }
            else if (Bots[0].healthPercent < 66)
            {
                healthBarController2.ShowStar(true, false, false, true);
            }
        }
    }

    private void TutorialSubStepNumberPlusPlus()
    {
        TutorialManager.SubStepNumber++;
    }

    /// <summary>
    /// Runs 3.5 s into the start animation. It fills both health bars and the fuel tank, and sizes
    /// the fuel bar to the full tank. The step 10 tutorial sets every tank to 10 health first.
    /// </summary>
    private void FillBarAnimation()
    {
        if (TutorialManager.StepNumber == 10)
        {
            foreach (var bot in Bots)
            {
                bot.health = 10;
            }
            _player.health = 10;
        }


        healthBarController1.Health = healthBarController1.maxHealth;
        healthBarController2.Health = healthBarController2.maxHealth;
        _player.Oil = _player.MaxOil;


        FuelBar.maxHealth = (int)_player.Oil;

    }

    /// <summary>
    /// Detaches the battle callbacks from the connection, so later server messages do not reach
    /// this manager. It then reports leaving, with both healths in AI mode, and loads the main
    /// menu.
    /// </summary>
    private void ExitBattle()
    {
        signalRConnection.startBattle = null;
        signalRConnection.getTankPositionFromServer = null;
        signalRConnection.getLastPosition = null;
        signalRConnection.requestTargetModeComplete = null;

        signalRConnection.getTankTargetFromServer = null;
        signalRConnection.getLastTarget = null;
        signalRConnection.requestFireModeComplete = null;

        signalRConnection.getLastHealth = null;
        signalRConnection.requestNextTurnComplete = null;

        signalRConnection.GameMode = null;
        signalRConnection.DoLogin = null;
        if (!AIMode)
        {
            signalRConnection.LeftBattle();
        }
        else
            signalRConnection.LeftBattle((int)_player.health, (int)Bots[0].health);
        SceneManager.LoadScene("mainMenuScene");
    }

    /// <summary>
    /// During Move, each remote tank with a reported x steps toward it while it is more than
    /// DELTAPOS away.
    /// </summary>
    private void MoveEnemyToRecievedPosition()
    {
        if (gameStatus != GameStatus.Move) return;

        if (botsPos == null) return;

        for (int i = 0; i < botsPos.Count; i++)
        {
            if (botsPos[i].X != 0 || botsPos[i].Y != 0)
            {
                var bot = GetBotByID(botsPos[i].Id);
                if (bot == null) continue;
                var dis = botsPos[i].X - bot.transform.position.x;
                if (dis < -DELTAPOS)
                {
                    bot.MoveLeft();
                }
                else if (dis > DELTAPOS)
                {
                    bot.MoveRight();
                }
            }
        }

    }

    /// <summary>
    /// Linear search over Bots that returns null for an unknown id.
    /// </summary>
    private TankController GetBotByID(string playerID)
    {
        foreach (var bt in Bots)
        {
            if (bt.ID == playerID) return bt;
        }
        return null;
    }

    private void PlayStartSFX()
    {

    }

    /// <summary>
    /// Step 10 start: plays the music at once, pulls the camera out, opens and removes the door,
    /// stops the ready requests and routes tutorial panel taps here.
    /// </summary>
    private void TutorialFisrtStartBattle()
    {
        StartCoroutine(StartBattleMusic(0, GameObject.Find("Music").GetComponent<AudioSource>()));
        GetComponent<Animator>().Play("CameraStartFar");
        GameObject go = GameObject.Find("DoorCanvas");
        if (go != null)
        {
            go.GetComponent<DoorCanvaseController>().Open();
            Destroy(go, 0.5f);
        }
        CancelInvoke("SendStartBattleRequestToServer");
        TutorialManager.instance.Click = TutorialPanel_Click;
        if (TutorialManager.StepNumber == 10 && TutorialManager.SubStepNumber == 0)
        {
            TutorialManager.SubStepNumber = 1;
        }
    }

    /// <summary>
    /// Step 50 start: the same as the step 10 start but without music, moving sub-step 3 to 4.
    /// </summary>
    private void TutorialStartBattle()
    {
        GetComponent<Animator>().Play("CameraStartFar");
        GameObject go = GameObject.Find("DoorCanvas");
        if (go != null)
        {
            go.GetComponent<DoorCanvaseController>().Open();
            Destroy(go, 0.5f);
        }
        CancelInvoke("SendStartBattleRequestToServer");
        TutorialManager.instance.Click = TutorialPanel_Click;
        if (TutorialManager.StepNumber == 50 && TutorialManager.SubStepNumber == 3)
        {
            TutorialManager.SubStepNumber = 4;
        }
    }

    /// <summary>
    /// Advances the tutorial by step and sub-step. It starts the battle at 50/5 and 10/3, shows the
    /// helpers at 50/7 and 50/10, and at 50/13 feeds a locally built result with the tutorial gift
    /// into getGameResultComplete.
    /// </summary>
    private void TutorialPanel_Click()
    {
        if (TutorialManager.StepNumber == 50 && TutorialManager.SubStepNumber == 5)
            TutorialContinueStartBattle();

        if (TutorialManager.StepNumber == 50 && TutorialManager.SubStepNumber == 7)
        {
            MoveHealper.instance.Show(false, true, false, true);
        }

        if (TutorialManager.StepNumber == 50 && TutorialManager.SubStepNumber == 10)
        {
            // From step 50 sub-step 10 the battle lasts as many turns as the player has bullets,
            // capped at 12.
            maxTurns = GetPlayerBulletCount();
            MoveHealper.instance.Show(true, true);
            runTimer = true;
        }

        if (TutorialManager.StepNumber == 50 && TutorialManager.SubStepNumber == 13)
        {
            C_GameResult res = new C_GameResult();
            res.ChestType = ChestType.AmmoPack;
            res.Cup = 3;
            res.WinnerTeam = 1;
            res.Trophy = 0;
            TutorialGift tg = SharedInfo.GetTutorialGift(50);

            res.ChestDetail = new C_ChestDetail();
            res.ChestDetail.Metal = tg.Metal;
            res.ChestDetail.Oil = tg.Oil;
            res.ChestDetail.ChestId = 1;

            res.ChestDetail.ChestAmmo = new C_ChestAmmo[tg.Ammo.Count];

            int loop = 0;
            foreach (var am in tg.Ammo)
            {
                res.ChestDetail.ChestAmmo[loop] = new C_ChestAmmo { AmmoId = am.AmmoId, Count = am.Count, PowerType = am.PowerType };
                loop++;
            }


            getGameResultComplete(res);
        }

        if (TutorialManager.StepNumber == 10 && TutorialManager.SubStepNumber == 3)
        {
            TutorialContinueStartBattleStep10();
        }
        if (TutorialManager.StepNumber == 10 && TutorialManager.SubStepNumber == 9)
        {
            Invoke("FirstStep_Complete", 4);
        }
    }

    /// <summary>
    /// Starts the step 10 tutorial battle without the intro screen. It gives Starting 5 seconds,
    /// and fills the bars and highlights the first ammo after 3.5 s.
    /// </summary>
    private void TutorialContinueStartBattleStep10()
    {
        GetComponent<Animator>().Play("CameraStartBattle");
        try
        {
            GameObject.Find("BattleBack").GetComponent<Animator>().Play("BattleBackStart");
        }
        catch (Exception)
        {

        }
        topCanvas.active = true;
        lastTime = Time.time;
        maxTime = 5;
        newTime = maxTime;
        gameStatus = GameStatus.Starting;

        Invoke("FillBarAnimation", 3.5f);

        Invoke("ShowBtnTirStroke", 3.5f);
        topCanvas.GetComponent<Animator>().Play("UIAnimation");
    }

    /// <summary>
    /// Starts the step 50 tutorial battle the way startBattle does, with the intro screen and music
    /// 5.4 s later, except that the door is opened earlier.
    /// </summary>
    private void TutorialContinueStartBattle()
    {
        foreach (var btn in btnTirs)
        {
            btn.Select(false);
        }
        btnRage.Select(false);
        GetComponent<Animator>().Play("CameraStartBattle");
        try
        {
            GameObject.Find("BattleBack").GetComponent<Animator>().Play("BattleBackStart");
        }
        catch (Exception)
        {

        }
        topCanvas.active = true;
        Invoke("PlayStartSFX", 3);
        lastTime = Time.time;
        maxTime = 5;
        newTime = maxTime;
        gameStatus = GameStatus.Starting;
        startBattleCon1vs1.Show();



        StartCoroutine(StartBattleMusic(5.4f, GameObject.Find("Music").GetComponent<AudioSource>()));

        Invoke("FillBarAnimation", 3.5f);

        Invoke("ShowBtnTirStroke", 3.5f);
        topCanvas.GetComponent<Animator>().Play("UIAnimation");
    }

    /// <summary>
    /// Waits the given delay before playing, so the music lines up with the intro animation.
    /// </summary>
    IEnumerator StartBattleMusic(float delay, AudioSource music)
    {
        yield return new WaitForSeconds(delay);
        music.Play();
    }

    /// <summary>
    /// Server signal that the battle begins. It stops the ready requests, enters Starting for 5
    /// seconds, plays the intro with music after 5.4 s, schedules the bar fill and first-ammo
    /// highlight at 3.5 s, and opens the door.
    /// </summary>
    private void startBattle()
    {
        GetComponent<Animator>().Play("CameraStartBattle");
        try
        {
            GameObject.Find("BattleBack").GetComponent<Animator>().Play("BattleBackStart");
        }
        catch (Exception)
        {

        }
        Invoke("PlayStartSFX", 3);

        foreach (var btn in btnTirs)
        {
            btn.Select(false);
        }
        btnRage.Select(false);

        CancelInvoke("SendStartBattleRequestToServer");
        lastTime = Time.time;
        maxTime = 5;
        newTime = maxTime;
        gameStatus = GameStatus.Starting;
        startBattleCon1vs1.Show();



        StartCoroutine(StartBattleMusic(5.4f, GameObject.Find("Music").GetComponent<AudioSource>()));

        Invoke("FillBarAnimation", 3.5f);

        Invoke("ShowBtnTirStroke", 3.5f);
        topCanvas.GetComponent<Animator>().Play("UIAnimation");
        GameObject go = GameObject.Find("DoorCanvas");
        if (go != null)
        {
            go.GetComponent<DoorCanvaseController>().Open();
            Destroy(go, 0.5f);
        }
    }

    /// <summary>
    /// Highlights the first ammo slot only, as a hint. The actual selection comes from
    /// AllBtnTirsOff or a tap.
    /// </summary>
    private void ShowBtnTirStroke()
    {
        for (int i = 0; i < btnTirs.Length; i++)
        {
            btnTirs[i].Select(i == 0); //Show First Bullet
        }
        btnRage.Select(false);
    }

    /// <summary>
    /// Stores a remote tank's streamed x for MoveEnemyToRecievedPosition. y is always 0, and the id
    /// must have a slot made in Start.
    /// </summary>
    private void getTankPositionFromServer(string playerId, float _x)
    {
        float recv_y = 0;
        if (playerId != SharedInfo.playerInfo.PlayerID)
        {
            int index = -1;
            for (int i = 0; i < botsPos.Count; i++)
            {
                if (botsPos[i].Id == playerId)
                {
                    index = i;
                    break;
                }
            }
            botsPos[index].X = _x;
            botsPos[index].Y = recv_y;
        }
    }

    /// <summary>
    /// Keeps the final positions, which SetGameModeToTarget applies, and asks the server to open
    /// Target.
    /// </summary>
    private void getLastPosition(C_Position[] input)
    {
        lastPlayersPosition = input;
        signalRConnection.RequestTargetMode();
    }

    private void requestTargetModeComplete()
    {
        SetGameModeToTarget();
    }

    /// <summary>
    /// Places markers for the bombs that fall in the next Shot. In AI mode it rolls them locally on
    /// turns 3, 6, 8, 11 and 12, or on the last tutorial turn. Online it appends the server's
    /// bombs. Either way the bots share the queue.
    /// </summary>
    private void MakeBombsLocation(List<C_Bomb> _bombs)
    {
        if (AIMode)
        {
            int bulletCount = GetPlayerBulletCount();
            if (bulletCount == turnNumber && TutorialManager.StepNumber == 50 && TutorialManager.SubStepNumber == 10 ||
                (turnNumber == 3 ||
                turnNumber == 6 ||
                turnNumber == 8 ||
                turnNumber == 11 ||
                turnNumber == 12))
            {
                bombList.Clear();
                // Rolls 4 to 6 bombs, since the integer upper bound is exclusive. Each new x is
                // redrawn until it lies at least 60 units from the bombs placed so far. The float
                // range truncates to types 1 to 3.
                int bombCount = UnityEngine.Random.Range(4, 7);
                for (int i = 0; i < bombCount; i++)
                {
                    int posX = 0;
                    bool haveCollision = true;
                    int type = 0;
                    int damage = 0;
                    while (haveCollision)
                    {
                        haveCollision = false;

                        // On the final step 50 tutorial turn, the first bomb is a type 3 aimed at
                        // the bot, with damage equal to the bot's health.
                        if (bulletCount == turnNumber &&
                            i == 0 &&
                            TutorialManager.StepNumber == 50 &&
                            TutorialManager.SubStepNumber == 10)
                        {
                            posX = (int)Bots[0].transform.position.x;
                            type = 3;
                            damage = (int)Bots[0].health;
                        }
                        else
                        {
                            damage = 0;
                            posX = UnityEngine.Random.Range(10, TerrainManager.mapWidth - 10);
                            type = (int)UnityEngine.Random.Range(1f, 3.9f);
                        }

                        foreach (var bmb in bombList)
                        {
                            if (Mathf.Abs(bmb.posX - posX) < 60)
                            {
                                haveCollision = true;
                            }
                        }
                    }
                    bombList.Add(new C_Bomb()
                    {
                        posX = posX,
                        type = type,
                        damage = damage
                    });
                }
                foreach (var bmb in bombList)
                {
                    // Markers sit at x and at twice the camera's y minus 150. They are kept so
                    // Bombardment can destroy them.
                    var loc = Instantiate(bombLocationPrefabs[bmb.type - 1], new Vector2(bmb.posX, camera.transform.position.y * 2 - 150), Quaternion.Euler(0, 0, 0));
                    bombLocationList.Add(loc);
                }
            }
        }
        else
        {
            for (int i = 0; i < _bombs.Count; i++)
            {
                bombList.Add(_bombs[i]);
            }
            foreach (var bmb in bombList)
            {
                var loc = Instantiate(bombLocationPrefabs[bmb.type - 1], new Vector2(bmb.posX, camera.transform.position.y * 2 - 150), Quaternion.Euler(0, 0, 0));
                bombLocationList.Add(loc);
            }
        }
        foreach (var bot in Bots)
        {
            bot.bombList = bombList;
        }
    }

    /// <summary>
    /// Turns a remote tank's gun live as its angle is streamed. The id must belong to a bot.
    /// </summary>
    private void getTankTargetFromServer(string id, float angle)
    {
        if (id != SharedInfo.playerInfo.PlayerID)
        {
            GetBotByID(id).Angle = angle;
        }
    }

    /// <summary>
    /// Keeps the final aims for SetGameModeToShot and asks the server to open Shot mode.
    /// </summary>
    private void getLastTarget(C_Target[] input)
    {
        lastPlayersTarget = input;
        signalRConnection.RequestFireMode();
    }

    private void requestFireModeComplete()
    {
        SetGameModeToShot();
    }

    /// <summary>
    /// Stores the rage and redraws the rage button and bar when the value changes. Tiers cover From
    /// up to but not including To. With tiers 0–100 and 100–200, moving from 80 to 150 raises the
    /// level, plays the level-up and sets the bar range to 100–200.
    /// </summary>
    private void SetRageValue(int value)
    {
        _player.rage = value;
        if (lastRage != value && SharedInfo.cache.rageLevels != null && SharedInfo.cache.rageLevels.Count > 0)
        {

            var oldRageTier = SharedInfo.cache.rageLevels.FirstOrDefault(x => x.From <= lastRage && x.To > lastRage);
            int oldRageLevel = 0;
            if (oldRageTier != null)
            {
                oldRageLevel = oldRageTier.Level;
            }
            var rageTier = SharedInfo.cache.rageLevels.FirstOrDefault(x => value >= x.From && value < x.To);

            int rageLevel = 0;
            if (rageTier != null)
            {
                rageLevel = rageTier.Level;
            }
            // Rage beyond the top tier matches none: the bar and damage keep the last tier's.
            if (oldRageLevel != rageLevel && rageTier != null)
            {
                btnRage.LevelupRage();
                rageBar.Max = rageTier.To;
                rageBar.Min = rageTier.From;
            }
            rageBar.Value = value;
            lastRage = value;
            if (rageTier != null)
            {
                btnRage.txtDamage.text = rageTier.From.ToString();
            }
            btnRage.txtAmmoLevel.text = string.Format(MessaageManager.GetMessage(6), rageLevel);
        }
    }

    /// <summary>
    /// Does the same drawing as SetRageValue but keeps its own last value and leaves the tank's
    /// rage untouched, so the preview during a shot does not commit rage.
    /// </summary>
    private void SetRagePreviewValue(int value)
    {
        if (lastRagePreview != value && SharedInfo.cache.rageLevels != null && SharedInfo.cache.rageLevels.Count > 0)
        {
            var oldRageTier = SharedInfo.cache.rageLevels.FirstOrDefault(x => lastRagePreview >= x.From && lastRagePreview < x.To);
            int oldRageLevel = 0;
            if (oldRageTier != null)
            {
                oldRageLevel = oldRageTier.Level;
            }
            var rageTier = SharedInfo.cache.rageLevels.FirstOrDefault(x => value >= x.From && value < x.To);

            int rageLevel = 0;
            if (rageTier != null)
            {
                rageLevel = rageTier.Level;
            }
            // Rage beyond the top tier matches none: the bar and damage keep the last tier's.
            if (oldRageLevel != rageLevel && rageTier != null)
            {
                btnRage.LevelupRage();
                rageBar.Max = rageTier.To;
                rageBar.Min = rageTier.From;
            }
            rageBar.Value = value;
            lastRagePreview = value;
            if (rageTier != null)
            {
                btnRage.txtDamage.text = rageTier.From.ToString();
            }
            btnRage.txtAmmoLevel.text = string.Format(MessaageManager.GetMessage(6), rageLevel);
        }
    }

    private bool rageRecieved;

    /// <summary>
    /// Applies the server's health for the opponent and rage for the player, explodes tanks below
    /// 0.1 percent, updates progress stars and asks for the next turn. Setting HealthDoneRecieved
    /// stops the HealthDone resends.
    /// </summary>
    private void getLastHealth(C_PlayerHealth[] input)
    {
        rageRecieved = true;
        lastPlayersHealth = input;
        foreach (var item in input)
        {
            if (item.Id != _player.ID)
            {
                Bots[0].health = item.Health;
                if (Bots[0].healthPercent < 0.1)
                {
                    Bots[0].Explode();
                }
            }
            else
            {
                SetRageValue(item.Rage);
            }
        }
        if (_player.healthPercent < 0.1)
        {
            _player.Explode();
        }
        HealthDoneRecieved = true;
        Check50PercentStar();
        signalRConnection.RequestNextTurn(TerrainManager.vertices, TerrainManager.mapWidth);
    }

    /// <summary>
    /// A duplicate reply that arrives while already in Move is ignored. Otherwise it replaces each
    /// terrain height with the server's map, which must have the same length, redraws the terrain,
    /// refuels, places bombs and starts Move with the server's turn number.
    /// </summary>
    private void requestNextTurnComplete(byte tNumber, float[] newMap, List<C_Bomb> _bombs)
    {
        if (gameStatus == GameStatus.Move)
            return;

        {
            float maxDisp = 0;
            for (int i = 0; i < TerrainManager.vertices.Length; i++)
            {
                float dis = Mathf.Abs(TerrainManager.vertices[i].y - newMap[i]);
                if (dis > maxDisp)
                {
                    maxDisp = dis;
                }
                TerrainManager.vertices[i] = new Vector2(TerrainManager.vertices[i].x, newMap[i]);
            }


            // A drop of more than 3 units plays the earthquake sound and shakes the camera, with
            // the displacement capped at 10 and divided by three. A 6-unit change passes 2, and
            // anything from 10 up passes about 3.33.
            if (maxDisp > 3)
            {
                SFXManager.instance.Play("Earthquake", SFXType.UI);
                if (maxDisp > 10)
                    maxDisp = 10;
                camera.GetComponent<CameraEffects>().Shake(2, maxDisp / 3);
            }
        }
        GameObject.Find("Terrain").GetComponent<PolygonTester>().Refresh();
        turnNumber = tNumber;
        _player.Oil += _player.ETFuel.Get();
        MakeBombsLocation(_bombs);
        SetGameModeToMove();
    }

    /// <summary>
    /// Only the End notice is acted on. Other phase notices from the server are ignored here.
    /// </summary>
    private void GameMode(GameStatus newMode)
    {
        if (newMode == GameStatus.End)
        {
            SetGameModeToResultMode();
        }
    }

    bool WINNER;

    /// <summary>
    /// Handles the final result. AI battles after the tutorial are logged to GameAnalytics as Win,
    /// Lose or Equal by trophy sign, and other battles show the end stars. It then opens the door
    /// once, explodes near-dead tanks and starts the victory, defeat or draw sequence.
    /// </summary>
    private void getGameResultComplete(C_GameResult _res)
    {
        if (AIMode && TutorialManager.StepNumber > 90)
        {
            try
            {
                string StringResult = "";
                if (_res.Trophy > 0)
                {
                    StringResult = "Win";
                }
                else if (_res.Trophy < 0)
                {
                    StringResult = "Lose";
                }
                else
                {
                    StringResult = "Equal";
                }
                GameAnalytics.NewDesignEvent("AIBattleResult:" + StringResult);
                GameAnalytics.NewDesignEvent("AIBattleResult:Arena" + SharedInfo.battleData.BackgroundId + ":" + StringResult);
            }
            catch
            {

            }
        }
        else
        {
            ShowStarsInEnd();
        }
        if (!doorCanvasDestroyed)
        {
            GameObject go = GameObject.Find("DoorCanvas");
            if (go != null)
            {
                go.GetComponent<DoorCanvaseController>().Open();
                Destroy(go, 0.5f);
            }
            doorCanvasDestroyed = true;
        }
        foreach (var bot in Bots)
        {
            if (bot.healthPercent < 0.1)
            {
                bot.Explode();
            }
        }
        if (_player.healthPercent < 0.1)
        {
            _player.Explode();
        }

        int Medals = _res.Cup;
        int WinnerTeam = _res.WinnerTeam;

        // WinnerTeam 0 is a draw. Another team's win is a defeat, and on a 3-cup result the local
        // team's bar shows all stars.
        if (WinnerTeam != 0 && WinnerTeam != SharedInfo.battleData.team)
        {
            StartCoroutine(VictoryOrDefeat(Medals, false, 0, 0, _res, false));
            if (_res.Cup == 3)
            {
                if (SharedInfo.battleData.team == 1)
                {
                    healthBarController1.ShowStar(true, true, true, true);
                }
                else
                {
                    healthBarController2.ShowStar(true, true, true, true);
                }
            }
            else
            {
                ShowStarsInEnd();
            }
        }
        else if (WinnerTeam != 0 && WinnerTeam == SharedInfo.battleData.team)
        {
            StartCoroutine(VictoryOrDefeat(Medals, true, 0, 0, _res, false));
        }
        else if (WinnerTeam == 0)
        {
            StartCoroutine(VictoryOrDefeat(Medals, false, 0, 0, _res, true));
        }
        resultRecieved = true;

        return;
    }

    private void DoLogin()
    {
        Application.LoadLevel("SignUp");
    }

    private void btnTestFire_Click()
    {
        int id = int.Parse(txtTestBulletId.text);
        _player.Shot(id, testAmmoLevel);
    }

    [Range(1, 15)]
    public int testAmmoLevel;

    /// <summary>
    /// Result sequence. After a second it deals reward cards when there is metal on a 3-medal
    /// result or any ammo reward. It waits for a tap, flips the cards, waits for a second tap and
    /// hides them in reverse. It then shows the win or defeat screen and sets ShowResult.
    /// </summary>
    private IEnumerator VictoryOrDefeat(int Medals, bool IsWinner, int DeltaTrophy, int TotalTrophy, C_GameResult _res, bool isEquals)
    {
        bool canvasHided = false;
        WINNER = IsWinner;
        metalRewardDisplayed = false;
        metalRewardEnabled = false;
        yield return new WaitForSeconds(1);
        if ((Medals == 3 && _res.MetalReward > 0) || (_res.AmmoReward != null && _res.AmmoReward.Length > 0))
        {
            Bots[0].Explode();


            int rwIndex = 0;
            int rwCount = 0;
            if (_res.MetalReward > 0)
            {
                rwCount = 1;
            }
            if (_res.AmmoReward != null)
                rwCount += _res.AmmoReward.Length;

            float cellWidth = 150, cellHeight = 175;

            BattleReward reward = null;

            float arrangeDirection = 1;
            // Cards are laid out mirrored when the opponent is on the right half of the map.
            if (Bots[0].transform.position.x > TerrainManager.mapWidth / 2)
            {
                arrangeDirection = -1;
            }


            int cardInRow = 7;
            // Rows hold 7 cards. This offset uses integer division to centre the rows vertically.
            // With 9 rewards there are rows of 7 and 2, and the offset is 175 × 1 / 2 = 87.5, so
            // the rows sit 87.5 above and below the centre.
            float offsetY = cellHeight * (rwCount / cardInRow) / 2;
            if (_res.MetalReward > 0)
            {
                int currentRow = rwIndex / cardInRow;
                int currentCol = rwIndex % cardInRow;
                int cardRemained = rwCount - currentRow * cardInRow;

                if (cardRemained > cardInRow) cardRemained = cardInRow;

                // Centres each row horizontally. In the 2-card second row the offset is 75, so its
                // columns land at 75 units either side of the middle.
                float positionOffsetX = (cellWidth * (cardRemained - 1)) / 2;
                Vector3 cPos = new Vector2(TerrainManager.mapWidth / 2 + arrangeDirection * (currentCol * cellWidth - positionOffsetX),
                                      TerrainManager.mapWidth / ((float)Screen.width / Screen.height) / 2 - (currentRow * cellHeight - offsetY));

                // Each card is created 27 units above the opponent tank, with its target cell and
                // the player's position passed to Initialize.
                reward = Instantiate(battleRewardPrefab, Bots[0].transform.position + new Vector3(0, 27, 0), Quaternion.identity).GetComponent<BattleReward>();
                reward.Initialize(-1, _res.MetalReward, BulletType.None, cPos, _player.transform.position);

                battleRewardObjects.Add(reward);
                rwIndex++;
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.3f));
            }

            if (_res.AmmoReward != null)
            {
                foreach (var chestAmmo in _res.AmmoReward)
                {
                    int currentRow = rwIndex / cardInRow;
                    int currentCol = rwIndex % cardInRow;
                    int cardRemained = rwCount - currentRow * cardInRow;
                    if (cardRemained > cardInRow)
                        cardRemained = cardInRow;

                    float positionOffsetX = (cellWidth * (cardRemained - 1)) / 2;
                    Vector3 cPos = new Vector2(TerrainManager.mapWidth / 2 + arrangeDirection * (currentCol * cellWidth - positionOffsetX),
                                          TerrainManager.mapWidth / ((float)Screen.width / Screen.height) / 2 - (currentRow * cellHeight - offsetY));
                    reward = Instantiate(battleRewardPrefab, Bots[0].transform.position + new Vector3(0, 27, 0), Quaternion.identity).GetComponent<BattleReward>();
                    reward.Initialize(chestAmmo.AmmoId, chestAmmo.Count, (BulletType)chestAmmo.PowerType, cPos, _player.transform.position);
                    battleRewardObjects.Add(reward);

                    rwIndex++;
                    yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.3f));
                }
            }

            yield return new WaitForSeconds(1);
            metalRewardEnabled = true;
            // Waits for the End-phase tap handler to set metalRewardDisplayed. The flag is cleared
            // again below so the second tap can be waited for the same way.
            while (!metalRewardDisplayed)
            {
                yield return null;
            }

            topCanvas.GetComponent<BattleCanvasController>().HideAll();
            canvasHided = true;

            foreach (var rew in battleRewardObjects)
            {
                rew.Click();
                SFXManager.instance.PlayInstance("cardFlip", SFXType.UI);
                yield return new WaitForSeconds(0.12f);
            }

            metalRewardEnabled = true;
            metalRewardDisplayed = false;
            while (!metalRewardDisplayed)
            {
                yield return null;
            }

            for (int i = battleRewardObjects.Count - 1; i >= 0; i--)
            {
                battleRewardObjects[i].Hide();
                SFXManager.instance.PlayInstance("cardFlip", SFXType.UI);
                yield return new WaitForSeconds(0.12f);

            }
        }

        yield return new WaitForSeconds(2);
        // Set so that later End taps have nothing left to answer.
        metalRewardDisplayed = true;
        if (!canvasHided)
            topCanvas.GetComponent<BattleCanvasController>().HideAll();
        // The top canvas is switched off one second after the result screen opens. The screen's
        // last click returns to the main menu.
        if (IsWinner)
        {
            pauseMaxTime = 1000;
            GameObject.Find("Music").GetComponent<BattleMusicController>().PlayVictory();
            Invoke("DisableTopCanvas", 1);
            WinGameObject.socket = signalRConnection;
            WinGameObject.Show(Medals, DeltaTrophy, TotalTrophy, _res);
            WinGameObject.LastClick = Exit_Click;
        }
        else
        {
            GameObject.Find("Music").GetComponent<BattleMusicController>().PlayDefeat();
            Invoke("DisableTopCanvas", 1);
            DefeatGameObject.gameObject.active = true;
            DefeatGameObject.Show(Medals, DeltaTrophy, TotalTrophy, _res, isEquals);
            DefeatGameObject.LastClick = Exit_Click;
        }

        gameStatus = GameStatus.ShowResult;
    }

    private void DisableTopCanvas()
    {
        topCanvas.active = false;
    }

    private void Exit_Click()
    {
        SceneManager.LoadScene("mainMenuScene");
    }

    /// <summary>
    /// Editor test: empties rage, enters End and runs the victory sequence with a sample result of
    /// 3 medals, metal and 7 ammo cards.
    /// </summary>
    private void btnTestVictory_Click()
    {
        SetRageValue(0);
        SetGameModeToResultMode();

        C_GameResult res = new C_GameResult()
        {
            ChestType = ChestType.WarPack,
            ChestDetail = new C_ChestDetail() { Metal = 100, Oil = 257 },
            Trophy = 25,
            MetalReward = 255
        };

        res.ChestDetail.ChestAmmo = new C_ChestAmmo[7];
        res.ChestDetail.ChestAmmo[0] = new C_ChestAmmo { AmmoId = 0, Count = 5, PowerType = 1 };
        res.ChestDetail.ChestAmmo[1] = new C_ChestAmmo { AmmoId = 1, Count = 7, PowerType = 1 };
        res.ChestDetail.ChestAmmo[2] = new C_ChestAmmo { AmmoId = 2, Count = 10, PowerType = 1 };
        res.ChestDetail.ChestAmmo[3] = new C_ChestAmmo { AmmoId = 3, Count = 10, PowerType = 1 };
        res.ChestDetail.ChestAmmo[4] = new C_ChestAmmo { AmmoId = 4, Count = 10, PowerType = 1 };
        res.ChestDetail.ChestAmmo[5] = new C_ChestAmmo { AmmoId = 5, Count = 10, PowerType = 1 };
        res.ChestDetail.ChestAmmo[6] = new C_ChestAmmo { AmmoId = 5, Count = 10, PowerType = 1 };
        res.AmmoReward = new C_ChestAmmo[7];
        res.AmmoReward[0] = new C_ChestAmmo { AmmoId = 0, Count = 5, PowerType = 1 };
        res.AmmoReward[1] = new C_ChestAmmo { AmmoId = 1, Count = 7, PowerType = 1 };
        res.AmmoReward[2] = new C_ChestAmmo { AmmoId = 2, Count = 10, PowerType = 1 };
        res.AmmoReward[3] = new C_ChestAmmo { AmmoId = 3, Count = 10, PowerType = 1 };
        res.AmmoReward[4] = new C_ChestAmmo { AmmoId = 4, Count = 10, PowerType = 1 };
        res.AmmoReward[5] = new C_ChestAmmo { AmmoId = 5, Count = 10, PowerType = 1 };
        res.AmmoReward[6] = new C_ChestAmmo { AmmoId = 5, Count = 10, PowerType = 1 };
        StartCoroutine(VictoryOrDefeat(3, true, 0, 0, res, false));
    }

    /// <summary>
    /// Test hook that restarts the start sequence through startBattle.
    /// </summary>
    private void btnTestDefeat_Click()
    {
        startBattle();
    }

    /// <summary>
    /// Test dropdown. 0 forces Move. 1 forces Target with a placeholder position list, so the
    /// online null check passes. 2 only sets the Shot status and restarts the timer.
    /// </summary>
    private void drpTesGameMode_Change(int value)
    {
        switch (value)
        {
            case 0:
                lastTime = Time.time;
                newTime = maxTime;
                SetGameModeToMove();
                break;
            case 1:
                lastTime = Time.time;
                newTime = maxTime;
                lastPlayersPosition = new C_Position[1] { new C_Position { Id = "TEST", X = 0, Y = 0, Rotation = 0 } };
                SetGameModeToTarget();
                gameStatus = GameStatus.Target;
                break;
            case 2:
                gameStatus = GameStatus.Shot;
                lastTime = Time.time;
                newTime = maxTime;
                break;

            default:
                //nothing
                break;
        }
    }

    /// <summary>
    /// Removes the background object, so it does not outlive this manager.
    /// </summary>
    void OnDestroy()
    {
        var go = GameObject.Find("BattleBack");
        if (go != null)
        {
            Destroy(go);
        }
    }
    /// <summary>
    /// Static registry of objects that react to turn phases. Additions skip duplicates, and the
    /// phase notifications skip entries that compare equal to null, as destroyed Unity objects do.
    /// </summary>
    static public List<InBattleInteractableObject> interactableObjects = new List<InBattleInteractableObject>();
    public static void AddInteractableObject(InBattleInteractableObject obj)
    {
        if (!interactableObjects.Exists(x => x == obj))
        {
            interactableObjects.Add(obj);
        }
    }

    /// <summary>
    /// Unregisters the object if it is listed, and destroys its GameObject either way.
    /// </summary>
    public static void DestroyInteractableObject(InBattleInteractableObject obj)
    {
        if (interactableObjects.Exists(x => x == obj))
        {
            interactableObjects.Remove(obj);
        }
        Destroy(obj.gameObject);
    }

    public static void InteractableObjectsNextMove(int tNumber)
    {
        foreach (var obj in interactableObjects)
        {
            if (obj != null)
                obj.NextMove(tNumber);
        }
    }

    public static void InteractableObjectsNexTarget()
    {
        foreach (var obj in interactableObjects)
        {
            if (obj != null)
                obj.NextTarget();
        }
    }

    public static void InteractableObjectsNextShot()
    {
        foreach (var obj in interactableObjects)
        {
            if (obj != null)
                obj.NextShot();
        }
    }

    bool isPaused = false;

    /// <summary>
    /// Does nothing once the battle is in End or ShowResult. On return from a pause, AI battles
    /// after the tutorial send ping mode 3. getAIPong then sends the player to sign-up if the
    /// server no longer has the game.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (gameStatus == GameStatus.ShowResult)
        {
            return;
        }
        if (gameStatus == GameStatus.End)
        {
            return;
        }
        if (focusStatus)
        {
            if (isPaused)
            {
                isPaused = false;

                if (AIMode && TutorialManager.StepNumber > 90)
                {
                    signalRConnection.SendAIPing(3, TutorialManager.StepNumber == 10);
                }
            }
        }
    }

    /// <summary>
    /// Only the pause is recorded here. OnApplicationFocus clears the flag when focus comes back.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            isPaused = pauseStatus;
        }
    }
}
