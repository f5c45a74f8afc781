/*
 * Runs one tank in battle. It keeps health, fuel, barrel angle and shot power inside their limits,
 * places and tilts the tank on the terrain polyline from TerrainManager.vertices, moves it along
 * that line while spending fuel, and fires through its Shooter. AddTankItem adds timed status
 * items, and NextTurn counts them down and hides indicators whose items ran out; the lock checks
 * built on these items gate movement, AI targeting and AI moves. The GameStatus setter starts AI
 * targeting or moving and applies poison damage when the phase changes. Awake caches the AI,
 * collider and parts, Start finds named children, Init mirrors and colours the tank, and Update
 * keeps the barrel turned and places the tank once terrain exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

using System.Linq;
using DG.Tweening;

public class TankController : MonoBehaviour
    {
    public int ammoShopLevel = 1;

    [Header("Effector")]
    public GameObject EffectorHealth;
    public GameObject EffectorFuel;
    public GameObject EffectorTarget;
    public GameObject EffectorResetTarget;

    public SpriteRenderer tankLight;
    public int trophy;
    
    public int Team;
    public bool isEnemy;
    public string ID;
    public bool IsBot;
    public float Speed = 500;
    
    /// <summary>
    /// Slope limit in degrees: MoveRight refuses a rising segment steeper than this, and MoveLeft
    /// refuses one whose angle is below 360 minus this.
    /// </summary>
    public float MaxDegress =  65;
    /// <summary>
    /// Barrel angle in degrees, applied to loole by the Angle setter and again in every Update.
    /// </summary>
    float _angle = 15;
    public SafeInt rage = 0;
    public float MaxHealth = 1500;
    float _health = 100;
    public SafeInt AIBulletId=-1;
    public float MaxOil = 100;
    /// <summary>
    /// Refreshed from TerrainManager.vertices before each use; the lookups expect its points
    /// ordered by x, because a segment is chosen by x lying between its two ends.
    /// </summary>
    Vector2[] mainGround;

    GameObject terrain;
    
    public int __RAGE__;
    private MeshHadaf _mMeshHadaf;

    public ParticleSystem LeftKhaakParticle;
    public ParticleSystem RightKhaakParticle;
    public GameObject HadafIndicator;

    public int TankId;
    public int TankLevel;
    Animator IndicatorAnimator;
   
    InBattleTankPartController tankParts;

    public GameObject ExplodeObject;
    TankAI AI;
    public bool EnableAI;
    public int turnNumber;
    GameStatus _gameStatus;
    public Transform TankParts2Transform;
    public DamageNumberDisplayer DamageNumberDisplayerPrefab;


    public TankShield tankShield;
    public TankLock LOCK_moveAndTargetObject;
    public TankLock LOCK_shotLockObject;
    public TankLock PoisonObject;
    public TankLock ShieldObject;

    /// <summary>
    /// Active timed effects; each entry holds a type, a turn count stored one higher than
    /// requested, and a damage value that poison applies.
    /// </summary>
    private List<TankItems> _tankItems = new List<TankItems>();
    /// <summary>
    /// Negative counts are ignored. The stored count is one higher because NextTurn decrements
    /// before it checks: a count of 2 is stored as 3, stays active after two NextTurn calls (2,
    /// then 1) and is removed by the third; a count of 0 is removed by the first.
    /// </summary>
    public void AddTankItem (LockType _type,int turnCount,int turnDamage)
    {
        if (turnCount < 0)
        {
            return;
        }
        _tankItems.Add(new TankItems { type = _type, turnCount = turnCount + 1, damage = turnDamage});
       // Shows the matching indicator; ResetTarget spawns an effector instead, so NextTurn has
       // nothing to hide for it.
       switch(_type)
        {
            case LockType.MoveAndTarget:
                LOCK_moveAndTargetObject.Show();
                break;
            case  LockType.Poison:
                PoisonObject.Show();
                break;
            case LockType.Shot:
                LOCK_shotLockObject.Show();
                break;
            case LockType.Shield:
                ShieldObject.Show();
                break;
            case LockType.ResetTarget:
                ShowEffector(TankEffector.ResetTarget);
                break;

        }
    }
    public List<C_Bomb> bombList;
    /// <summary>
    /// Spawns the effector prefab at the tank's world position without parenting it, so it stays
    /// put if the tank moves; FuelUp spawns nothing.
    /// </summary>
    public void ShowEffector(TankEffector lockType)
    {
        switch (lockType)
        {
            case TankEffector.Healthup:
                {
                    GameObject obj = Instantiate(EffectorHealth);
                   obj.transform.position= this.transform.position;
                    break;
                }
            case TankEffector.Target:
                {
                    GameObject obj = Instantiate(EffectorTarget);
                    obj.transform.position = this.transform.position;
                    break;
                }
            case TankEffector.FuelUp:
                {
                    break;
                }
            case TankEffector.ResetTarget:
                {
                    GameObject obj = Instantiate(EffectorResetTarget);
                    obj.transform.position = this.transform.position;
                    break;
                }
        }
    }

    public GameStatus GameStatus {
        get
        {
            return _gameStatus;
        }
        set {
            // Work runs only on an actual change, so setting the same phase again neither re-runs
            // the AI nor applies poison twice.
            if (_gameStatus != value)
            {
                _gameStatus = value;
               
                switch (_gameStatus)
                {
                    case GameStatus.Target:
                        {
                            if (EnableAI)
                            {
                                // The AI aims only when no MoveAndTarget item is active.
                                if (Lock_Target() == false)
                                {
                                    AI.Target(turnNumber, false, 3);
                                }
                            }
                            break;
                        }
                    case GameStatus.Shot:
                        {
                            // Every active Poison item deals its damage through the health setter,
                            // so damage stacks, is floored at 0 and grays the parts when health
                            // runs out; each also shows the poison indicator and a floating damage
                            // number.
                            foreach (var item in _tankItems)
                            {
                                if (item.turnCount > 0 && item.type == LockType.Poison)
                                {
                                    health -= item.damage;
                                    PoisonObject.Show();
                                    var damageNumber = Instantiate<DamageNumberDisplayer>(DamageNumberDisplayerPrefab, transform.position, Quaternion.identity);
                                    damageNumber.GetComponent<DamageNumberDisplayer>().value = item.damage;
                                }
                            }
                            break;
                        }
                    case GameStatus.Move:
                        {
                            
                            // Set before the EnableAI check, so the AI holds the current terrain
                            // even while it is disabled.
                            AI.ground = TerrainManager.vertices;
                            if (EnableAI)
                            {
                                if (Lock_Move() == false)
                                {
                                    // At tutorial step 50, sub-step 10 the AI skips its move when
                                    // turnNumber + 1 equals the player's bullet count: with 5
                                    // bullets, turn 4 makes no move.
                                    if (TutorialManager.StepNumber == 50 &&
                                        TutorialManager.SubStepNumber == 10)
                                    {
                                        var bulletCount = GetPlayerBulletCount();

                                        if (this.turnNumber + 1 != bulletCount)
                                        {
                                            AI.Move(turnNumber, bombList);
                                        }
                                    }
                                    else
                                    {
                                        AI.Move(turnNumber, bombList);
                                    }
                                }
                            }
                            break;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Counts the non-null entries in SharedInfo.bullets with a bltID of 0 or more, adds the
    /// special bullets of the local player's tank from its level-1 cache entry, and caps the sum at
    /// 12, so 9 plus 4 gives 12. First throws if the player or that cache entry is missing.
    /// </summary>
    private int GetPlayerBulletCount()
    {
        var bulletCount =
            SharedInfo.bullets.Count(x =>
                x != null && x.bltID >= 0);
        var tankID = SharedInfo.battleData.players.First(x =>
                x.Id == SharedInfo.playerInfo.PlayerID)
            .TankId;

        var currentTank = SharedInfo.cache.AllTanks
            .First(x => x.Id == tankID && x.Level == 1);

        bulletCount += currentTank.SpecialBullets.Length;
        if (bulletCount > 12)
        {
            bulletCount = 12;
        }
        return bulletCount;
    }

    public void Teleport(Vector2 newPos)
    {
        StartCoroutine("teleport",newPos);
    }
    /// <summary>
    /// Plays the first teleport state, waits one second, plays the second, and only then moves the
    /// tank and sets it straight onto the ground with no tilt easing.
    /// </summary>
    IEnumerator teleport(Vector2 newPos)
    {
        Animator anim = GetComponent<Animator>();
        anim.Play("InBattleTanksTeleportAnimation");
        yield return new WaitForSeconds(0.2f + 0.8f);
        anim.Play("InBattleTanksTeleport2Animation");
        transform.position = newPos;
        SetAbsoluteOnGround();
    }
    GameObject loole;
    GameObject checkForward;
    GameObject checkBack;

    /// <summary>
    /// Clamps into 0..MaxHealth, graying the parts at 0, then recomputes healthPercent truncated to
    /// one decimal: 1234 of 1500 gives 822.66, cut to 822, so 82.2. A MaxHealth of 0 or less gives
    /// 0 percent.
    /// </summary>
    public float health {
        get {

            return _health;
        }
        set
        {
            if (value > MaxHealth)
            {
                _health = MaxHealth;
            }
            else
            {
                if (value <= 0)
                {
                    _health = 0;
                    if (tankParts != null)
                    {
                        tankParts.Gray();
                    }
                }
                else
                {
                    _health = value;
                }
            }
            if(MaxHealth>0)
            { 
            healthPercent = ((int)(_health / MaxHealth * 1000f))/10f;
            }
            else
            {
                healthPercent = 0;
            }
        }
    }

    public float healthPercent = 0f;

    public bool CanMove = false;
    float _oil;
    public SafeInt ETFuel;

    /// <summary>
    /// Kept in 0..MaxOil; the move methods spend 60 per second from it.
    /// </summary>
    public float Oil
    {
        get
        {
            return _oil;
        }
        set
        {
            if (value > MaxOil)
            {
                _oil = MaxOil;
            }
            else
            {
                if (value <= 0)
                {
                    _oil = 0;
                }
                else
                {
                    _oil = value;
                }
            }
        }
    }

    /// <summary>
    /// Also turns loole right away unless it wasn't found or the tank has exploded; Update repeats
    /// the same rotation each frame.
    /// </summary>
    public float Angle {
        get
        {

            return _angle;
        }
        set
        {
            _angle = value;
            float offsetAngle = 0;
            if (loole != null&&!exploded)
            {
                loole.transform.rotation = Quaternion.Euler(0, 0, _angle + offsetAngle);
            }
        }
    }

    float _power = 100;
    /// <summary>
    /// Clamped to 10..SharedInfo.settings.MaxTankPower, so 5 becomes 10, and copied to the
    /// MeshHadaf indicator when one was found.
    /// </summary>
    public float Power
    {
        get
        {

            return _power;
        }
        set {
            if (value < 10)
            {
                _power = 10;
            }
            else
            {
                if (value > SharedInfo.settings.MaxTankPower)
                {
                    _power = SharedInfo.settings.MaxTankPower;
                }
                else
                {
                    _power = value;
                }
            }
            if(_mMeshHadaf!=null)
            {
                _mMeshHadaf.Power = _power;
            }
        }
    }

    private void Start()
    {
        // Through the setter, so healthPercent is recomputed here too.
        health = MaxHealth;
        // HadafIndicator is dereferenced here, so it must be assigned before Start.
        _mMeshHadaf = HadafIndicator.GetComponentInChildren<MeshHadaf>();
        audioSource = GetComponent<AudioSource>();
        terrain = GameObject.Find("Terrain");
        mainGround = TerrainManager.vertices;

        // Children are matched by exact name; if two share a name, the later one in hierarchy
        // order wins. Update and Explode expect loole to be found, and the move methods expect the
        // two check objects.
        Transform[] AllChilds = this.transform.GetComponentsInChildren<Transform>();
        foreach (Transform obj in AllChilds)
        {
            if (obj.gameObject.name == "TankParts2")
            {
                loole = obj.gameObject;
            }
            if (obj.gameObject.name == "CheckForward")
            {
                checkForward = obj.gameObject;
            }
            if (obj.gameObject.name == "CheckBack")
            {
                checkBack = obj.gameObject;
            }
        }

        SetOnGround();
        if(HadafIndicator!=null)
        {
            IndicatorAnimator = HadafIndicator.GetComponent<Animator>();
        }
    }
    bool exploded = false;
    /// <summary>
    /// Runs once; later calls return at once. The barrel is detached, made a dynamic body, thrown
    /// up with a spin and given its collider, while the tank's own collider is switched off and the
    /// explosion object shown.
    /// </summary>
    public void Explode()
    {
        if (exploded)
        {
            return;
        }
        exploded = true;
        loole.transform.parent = null;
        loole.GetComponent<Rigidbody2D>().isKinematic = false;
        loole.GetComponent<Rigidbody2D>().AddForce(Vector2.up*15000);
        loole.GetComponent<Rigidbody2D>().angularVelocity = 100;
        loole.GetComponent<BoxCollider2D>().enabled = true;
        if (tankParts != null)
        {
            tankParts.Gray();
        }
        ExplodeObject.active = true;
        coll.enabled = false;
    }

    public void ShowIndicator()
    {
        IndicatorAnimator.Play("IndicatorFadeIn");
    }
    public void HideIndicator()
    {
        IndicatorAnimator.Play("IndicatorFadeOut");
    }

    /// <summary>
    /// Runs before Start and Init and caches the TankAI and PolygonCollider2D they use, plus the
    /// parts controller from the child named Badane. With no such child tankParts stays null, and
    /// every use checks for that.
    /// </summary>
    private void Awake()
    {
        AI = GetComponent<TankAI>();
        coll = this.gameObject.GetComponent<PolygonCollider2D>();
        Transform[] AllChilds = this.transform.GetComponentsInChildren<Transform>();
        foreach (Transform obj in AllChilds)
        {
            if (obj.gameObject.name == "Badane")
            {
                try
                {
                    tankParts = obj.gameObject.GetComponent<InBattleTankPartController>();
                }
                catch
                {

                }
            }
        }
    }
    bool isOnGround = false;
    bool isMoving = false;
    private void Update()
    {
        __RAGE__ = rage.Get();
        // Places the tank once, on the first frame that terrain vertices exist; after that
        // movement, Init and teleport re-place it.
        if(isOnGround==false)
        {
            if (TerrainManager.vertices != null)
            {
                SetOnGround();
                isOnGround = true;
            }
        }
        // Only tanks with IsBot false change engine volume. It rises or falls by 1 per 0.2 s
        // depending on whether a move happened, and the result is divided by 1.2 before it is
        // stored, so the next frame starts from the lower value. Below 0.2 the dust particles
        // stop.
        if(IsBot==false)
        {
            float volume = audioSource.volume;
            if(isMoving)
            {
                volume += 1f* (Time.deltaTime / 0.2f);
            }
            else
            {
                volume -= 1f* (Time.deltaTime / 0.2f);
            }
            audioSource.volume = volume/1.2f;
            if(volume<0.2)
            {
                LeftKhaakParticle.Stop();
                RightKhaakParticle.Stop();
            }
            
        }
        // Cleared every frame; MoveRight or MoveLeft set it again, so it tells whether a move call
        // came since the previous Update.
        isMoving = false;
        if (!exploded)
        {
            loole.transform.rotation = Quaternion.Euler(0, 0, _angle);
        }
        _lastAngle = _angle;
        if (tankParts != null)
        {
            // Integer division halves the level, rounding up: 1 gives 1, 2 gives 1, 3 gives 2, 15
            // gives 8.
            tankParts.level = (TankLevel+1) / 2;
        }
    }

    public void TestShot()
    {
        AI.Shot();
    }

    public void SetEnemy(TankController ENEMY)
    {
        AI.enemy = ENEMY;
    }

    /// <summary>
    /// Needs terrain vertices loaded, as SetAbsoluteOnGround doesn't check for them. For team 2
    /// every step mirrors: the angle becomes 180 minus it (15 gives 165), the sprite flips,
    /// collider path 0 has its x values negated, and the parts' scale and TankParts2's x position
    /// are negated. A second call would mirror them all back.
    /// </summary>
    public void Init()
    {
        if (Team == 2)
        {
           
            Angle = 180-_angle;
            this.gameObject.GetComponent<SpriteRenderer>().flipX = true;
            {
                Vector2[] newPoint = new Vector2[coll.points.Length];
                for (int i = 0; i < coll.points.Length; i++)
                {
                    newPoint[i].x = -coll.points[i].x;
                    newPoint[i].y = coll.points[i].y;
                }
                coll.SetPath(0, newPoint);
            }
            if (tankParts != null)
            { 
             tankParts.transform.localScale=new Vector3(-tankParts.transform.localScale.x, tankParts.transform.localScale.y, tankParts.transform.localScale.z);   
            }
            TankParts2Transform.localPosition=new Vector3(-TankParts2Transform.localPosition.x, TankParts2Transform.localPosition.y, TankParts2Transform.localPosition.z);
        }

        // Tanks with IsBot false get blue; bots are red when isEnemy, else yellow. Colours come
        // from SharedInfo.settings.
        if(tankParts!=null)
        {
            if(IsBot==false)
            {
                tankLight.color = SharedInfo.settings.blueLight;
                tankParts.color = TankColor.Blue;
            }
            else
            {
                if (isEnemy)
                {
                    tankLight.color = SharedInfo.settings.redLight;
                    tankParts.color = TankColor.Red;
                }
                else
                {
                    tankLight.color = SharedInfo.settings.yellowLight;
                    tankParts.color = TankColor.Yellow;
                }
            }
        }


        AI.tank = this;
        this.SetAbsoluteOnGround();
    }

    /// <summary>
    /// Re-enables moving and counts every item down by one, walking backwards so removals don't
    /// skip entries; an item reaching 0 is dropped.
    /// </summary>
    public void NextTurn()
    {
        CanMove = true;
        for (int i = _tankItems.Count - 1; i >= 0; i--)
        {
            _tankItems[i].turnCount--;
            if (_tankItems[i].turnCount <= 0)
            {
                _tankItems.Remove(_tankItems[i]);
            }
        }

        // While ResetTarget is active, each turn starts with power at its minimum of 10 and angle
        // 0.
        foreach (var item in _tankItems)
        {
            if (item.turnCount > 0 &&item.type==LockType.ResetTarget)
            {
                Power = 10;
                Angle = 0;
                
            }
        }

        // These four passes hide each indicator whose type has no active item left, but only if it
        // is showing.
        bool found = false;
        foreach (var item in _tankItems)
        {
            if (item.type == LockType.MoveAndTarget && item.turnCount > 0)
            {
                found = true;
            }
        }
        if (found==false)
        {
            if (LOCK_moveAndTargetObject.enable)
            {
                LOCK_moveAndTargetObject.Hide();
            }
        }


        found = false;
        foreach (var item in _tankItems)
        {
            if (item.type == LockType.Poison && item.turnCount > 0)
            {
                found = true;
            }
        }
        if (found == false)
        {
            if (PoisonObject.enable)
            {
                PoisonObject.Hide();
            }
        }

        found = false;
        foreach (var item in _tankItems)
        {
            if (item.type == LockType.Shot && item.turnCount > 0)
            {
                found = true;
            }
        }
        if (found == false)
        {
            if (LOCK_shotLockObject.enable)
            {
                LOCK_shotLockObject.Hide();
            }
        }

        found = false;
        foreach (var item in _tankItems)
        {
            if (item.type == LockType.Shield && item.turnCount > 0)
            {
                found = true;
            }
        }
        if (found == false)
        {
            if (ShieldObject.enable)
            {
                ShieldObject.Hide();
            }
        }

    }

    /// <summary>
    /// Lock_Move and Lock_Target both report whether a MoveAndTarget item is active; Lock_Shot
    /// checks Shot items.
    /// </summary>
    public bool Lock_Move()
    {
        bool LOCK_move = false;
        foreach (var item in _tankItems)
        {
            if (item.type == LockType.MoveAndTarget && item.turnCount > 0)
            {
                LOCK_move = true;
                break;
            }
        }
        return LOCK_move;
    }
    public bool Lock_Target()
    {
        bool LOCK_target = false;
        foreach (var item in _tankItems)
        {
            if (item.type == LockType.MoveAndTarget && item.turnCount > 0)
            {
                LOCK_target = true;
                break;
            }
        }
        return LOCK_target;
    }
    public bool Lock_Shot()
    {
        bool LOCK_shot = false;
        foreach (var item in _tankItems)
        {
            if (item.type == LockType.Shot && item.turnCount > 0)
            {
                LOCK_shot = true;
                break;
            }
        }
        return LOCK_shot;
    }
    /// <summary>
    /// An ammoLevel below 1 is raised to 1. bulletIndex 36 aims through the AI, shows the Target
    /// effector on the AI's enemy and fires 2 seconds later; every other index fires at once.
    /// </summary>
    public void Shot(int bulletIndex , int ammoLevel)
    {
        if (ammoLevel < 1)
        {
            ammoLevel = 1;
        }
        
        if (bulletIndex == 36)
        {
            AI.Target(turnNumber, true, 3);
            AI.enemy.ShowEffector(TankEffector.Target);
            StartCoroutine(DelayShot(bulletIndex, 2f, ammoLevel));
            return;
        }
  
        BulletStartPosition.Shot((short)bulletIndex, _angle, _power, Team, Damage.Get(), ID,this, ammoLevel);
    }
    /// <summary>
    /// Angle and power are read when the delay ends, so changes made during the wait go into the
    /// shot.
    /// </summary>
    IEnumerator DelayShot(int bulletIndex, float delay, int ammoLevel)
    {
        yield return new WaitForSeconds(delay);
        BulletStartPosition.Shot((short)bulletIndex, _angle, _power, Team, Damage.Get(), ID,this,  ammoLevel);
        yield return null;
    }
    public Vector2 GetGunPosition()
    {
        return new Vector2( BulletStartPosition.transform.position.x,BulletStartPosition.transform.position.y);
    }

    /// <summary>
    /// Returns the direction from center to point in degrees within 0..360, with exact answers for
    /// level and vertical pairs. From (0,0), (1,1) gives 45, and (1,-1) gives -45, which becomes
    /// 315. Equal points take the vertical branch and give 270.
    /// </summary>
    public static float GetDegress(Vector2 center, Vector2 point)
    {
        float dx, dy;
        float degress;
        if (center.x == point.x)
        {
            if (point.y > center.y)
            {
                return 90;
            }
            else
            {
                return 270;
            }
        }
        if (center.y == point.y)
        {
            if (point.x > center.x)
            {
                return 0;
            }
            else
            {
                return 180;
            }
        }

        dy = point.y - center.y;
        dx = point.x - center.x;
        degress = Mathf.Atan2(dy, dx) / Mathf.PI * 180;
        if (degress < 0)
        {
            degress = 360 + degress;
        }

        return degress;
    }
    /// <summary>
    /// Every segment whose x range contains the tank's x is handled, so at a shared vertex the
    /// later one decides. Height is linear interpolation: between (0,0) and (10,5) at x 4 it is 2.
    /// </summary>
    private void SetOnGround()
    {
        float step;
        float NewYPosition = 0;
        float _x = this.transform.position.x;

        mainGround = TerrainManager.vertices;
        // Start may run before the map is loaded; Update places the tank once it is.
        if (mainGround == null)
        {
            return;
        }
        for (int i = 0; i < mainGround.Length - 1; i++)
        {
            if (_x >= mainGround[i].x && _x <= mainGround[i + 1].x)
            {
                var deg = GetDegress(mainGround[i], mainGround[i + 1]);
                float diff = (mainGround[i + 1].y - mainGround[i].y) / (mainGround[i + 1].x - mainGround[i].x);

                // Angles above 90 are shifted down by 360 so downward slopes are negative (315
                // becomes -45) and compare with the tank's own rotation, normalized the same way.
                if(deg>90)
                {
                    deg = deg - 360;
                }
                NewYPosition = (diff * (_x - mainGround[i].x)) + mainGround[i].y - 0;

                {
                    var _deg = (int) this.gameObject.transform.localRotation.eulerAngles.z;
                    if (_deg > 90)
                    {
                        _deg = _deg - 360;
                    }

                    // Tilt eases toward the slope rather than jumping: the step is the gap times
                    // 10 times the frame time, at least 1 when there is any gap. A gap of 20 at
                    // 0.02 s gives 4.
                    step = Mathf.Abs(_deg - deg) * (Time.deltaTime * 10);

                    if (step > 0 && step < 1)
                    {
                        step = 1;
                    }


                    if ((int) deg >= 0 && _deg < deg)
                    {
                        this.transform.localRotation = Quaternion.Euler(0, 0, _deg + step);
                    }
                    else if (deg >= 0 && _deg > deg)
                    {
                        this.transform.localRotation = Quaternion.Euler(0, 0, _deg - step);
                    }

                    if ((int) deg <= 0 && _deg < deg)
                    {
                        this.transform.localRotation = Quaternion.Euler(0, 0, _deg + step);
                    }
                    else if (deg <= 0 && _deg > deg)
                    {
                        this.transform.localRotation = Quaternion.Euler(0, 0, _deg - step);
                    }
                }

                this.transform.localPosition = new Vector3(this.transform.position.x, NewYPosition, this.transform.position .z);
            } 
        }
    }
    /// <summary>
    /// Length of the first segment under x, or 1 when none is; (0,0) to (3,4) gives 5.
    /// </summary>
    public float GetLineLength(Vector2[] mainGround, float x)
    {
        for (int i = 0; i < mainGround.Length - 1; i++)
        {
            if (x >= mainGround[i].x && x <= mainGround[i + 1].x)
            {
                return (float)Math.Sqrt(Math.Pow(mainGround[i + 1].x - mainGround[i].x, 2)+ Math.Pow(mainGround[i + 1].y - mainGround[i].y, 2));
            }
        }
        return 1;
    }
    
    /// <summary>
    /// Multiplies the move distance; at 1 it changes nothing.
    /// </summary>
    float zaribSorat = 1;

    /// <summary>
    /// Checks run in this order: MoveAndTarget lock, the map's right edge at checkForward, fuel and
    /// CanMove (which stop only tanks with IsBot false), then slope. Fuel drops 60 per second.
    /// Distance per second is Speed divided by the length of the segment under the tank times 10 /
    /// pixelsDistance: Speed 500 on a 50-long segment with pixelsDistance 10 gives 10.
    /// </summary>
    public void MoveRight()
    {
        if (Lock_Move())
        {
            return;
        }
        if (checkForward.transform.position.x >= TerrainManager.mapWidth)
        {
            return;
        }
        if (LeftKhaakParticle.isPlaying == false)
        {
            LeftKhaakParticle.Play();
        }
        mainGround = TerrainManager.vertices;
        if (Oil <= 0 || CanMove == false)
        {
            if (IsBot == false)
            {
                return;
            }
        }

        for (int i = 0; i < mainGround.Length; i++)
        {
            if (checkForward.transform.position.x >= mainGround[i].x && checkForward.transform.position.x <= mainGround[i + 1].x) 
            {
                var deg = GetDegress(mainGround[i], mainGround[i + 1]);
                // Only rising segments under checkForward (above 0 up to 90 degrees) can block,
                // and only when steeper than MaxDegress.
                if (deg > 0 && deg <= 90)
                {
                    if (deg > MaxDegress)
                    {
                        return;
                    }
                }
            }
        }
        Oil -= Time.deltaTime * 60;
        isMoving = true;
        float zoomFactor = 10f / TerrainManager.pixelsDistance;
        
        this.transform.Translate((Speed / (GetLineLength(mainGround, transform.position.x)*zoomFactor/zaribSorat)) * Time.deltaTime, 0, 0);

        SetOnGround();
    }

    /// <summary>
    /// Mirror of MoveRight using checkBack, with x 0 as the edge, moving by the negative distance.
    /// </summary>
    public void MoveLeft()
    {
        if (Lock_Move())
        {
            return;
        }
        if (checkBack.transform.position.x <= 0)
        {
            return;
        }
        if (RightKhaakParticle.isPlaying == false)
        {
            RightKhaakParticle.Play();
        }
        mainGround = TerrainManager.vertices;
        if (Oil <= 0 || CanMove == false) {
            if (IsBot == false)
            {
                return;
            }
        }

        float deg = 0;
        if (mainGround == null)
        {
            return;
        }
        for (int i = 0; i < mainGround.Length; i++)
        {
            if (checkBack.transform.position.x >= mainGround[i].x && checkBack.transform.position.x <= mainGround[i + 1].x)
            {
                deg = GetDegress(mainGround[i], mainGround[i + 1]);
                // Only segments above 180 up to 360 degrees can block, when below 360 minus
                // MaxDegress: with 65 the limit is 295, so a segment at 280 blocks.
                if (deg > 180 && deg <= 360)
                {
                    if (deg < (360 - MaxDegress))
                    {
                        return;
                    }
                }
            }
        }

        Oil -= Time.deltaTime * 60;
        isMoving = true;

        float zoomFactor = 10f / TerrainManager.pixelsDistance;
        float linelength = GetLineLength(mainGround, transform.position.x);
        
        this.transform.Translate( (-Speed / (linelength*zoomFactor/zaribSorat)) * Time.deltaTime, 0, 0);
        SetOnGround();
    }

    /// <summary>
    /// Same height lookup as SetOnGround but sets the segment's tilt at once, and needs loaded
    /// vertices since it has no null check.
    /// </summary>
    public void SetAbsoluteOnGround()
    {
        float NewYPosition = 0;
        float _x = this.transform.position.x;

        mainGround = TerrainManager.vertices;
        for (int i = 0; i < mainGround.Length - 1; i++)
        {
            if (_x >= mainGround[i].x && _x <= mainGround[i + 1].x)
            {
                var deg = GetDegress(mainGround[i], mainGround[i + 1]);
                float diff = (mainGround[i + 1].y - mainGround[i].y) / (mainGround[i + 1].x - mainGround[i].x);
                if (deg > 90)
                {
                    deg = deg - 360;
                }
                NewYPosition = (diff * (_x - mainGround[i].x)) + mainGround[i].y - 0;
                this.transform.localRotation = Quaternion.Euler(0, 0, deg);
                this.transform.localPosition = new Vector3(this.transform.position.x, NewYPosition, this.transform.position.z);
            }
        }
    }

    float _lastAngle = -1000;
    AudioSource audioSource;
    public Shooter BulletStartPosition;
    /// <summary>
    /// Read with Get on every shot and passed to the Shooter.
    /// </summary>
    public SafeInt Damage;

    PolygonCollider2D coll;
}
