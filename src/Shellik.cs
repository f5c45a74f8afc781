using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every shell. Shot launches it and counts it in BulletCount until it is destroyed; a hit
/// on terrain or a tank explodes it (after bounceCount hits), the blast's CircleEfficient damages
/// the tanks in radius, and the crater is cut into the terrain on the next Update. A shell that
/// leaves the map gives its owner half its damage as rage.
/// </summary>
public class Shellik : MonoBehaviour
{
    /// <summary>
    /// Shells and timed parts still alive. A turn's shot phase can end only when it is 0.
    /// </summary>
    public static int BulletCount;

    /// <summary>
    /// Rage earned this turn, by player id.
    /// </summary>
    public static Dictionary<string, int> newRageValue = new Dictionary<string, int>();

    public Rigidbody2D rg;
    public int _team;
    public string playerId = "";
    /// <summary>
    /// Damage of a single-damage shot, the tank's bonus included.
    /// </summary>
    public int Damage;
    /// <summary>
    /// Damages of a multi-damage shot; the tank's bonus is in TankDamage, for the shell to share.
    /// </summary>
    public int[] Damages = new int[0];
    public int TankDamage;

    public GameObject particle;
    public GameObject explosionPrefab;
    public GameObject explosionParticlePrefab;
    public ParticleSystem[] Particles = new ParticleSystem[0];

    public int radius;
    /// <summary>
    /// How deep the blast may cut the terrain.
    /// </summary>
    public int takhrib;
    /// <summary>
    /// Terrain or tank hits before the shell explodes; the earlier ones bounce.
    /// </summary>
    public int bounceCount = 1;
    public bool ExplodeEveryBounce;

    public bool explided;
    public bool destroyed;
    public int _bounce;
    /// <summary>
    /// 1 when the shell was fired rightwards, -1 leftwards.
    /// </summary>
    public int startDirection = 1;

    protected float CollisionEnterStartTime;
    protected List<Object> createdParticles = new List<Object>();
    /// <summary>
    /// Craters waiting to be cut into the terrain.
    /// </summary>
    protected List<expData> explosions = new List<expData>();
    protected List<expData> removable = new List<expData>();

    public void Shot(Vector2 force, int team, float damage, string _playerId)
    {
        Damage = (int)damage;
        Launch(force, team, _playerId);
    }

    public void Shot(Vector2 force, int team, int[] damages, int tankDamage, string _playerId)
    {
        Damages = damages;
        TankDamage = tankDamage;
        Launch(force, team, _playerId);
    }

    /// <summary>
    /// Fragments, pellets and bomblets: the color tints the shell. The flag is false at every call.
    /// </summary>
    public void Shot(Vector2 force, int team, float damage, bool flag, Color color, string _playerId)
    {
        Shot(force, team, damage, _playerId);
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr != null)
            sr.color = color;
    }

    /// <summary>
    /// Bombardment: the bomb belongs to no player.
    /// </summary>
    public void Shot(Vector2 force, int team, float damage, bool flag)
    {
        Shot(force, team, damage, "");
    }

    void Launch(Vector2 force, int team, string _playerId)
    {
        rg = GetComponent<Rigidbody2D>();
        _team = team;
        // An id never set (null) is no player, like the empty string Unity gives an unset field.
        playerId = _playerId ?? "";
        startDirection = force.x >= 0 ? 1 : -1;
        BulletCount++;
        rg.AddForce(force);
    }

    public virtual void Start()
    {
        rg = GetComponent<Rigidbody2D>();
    }

    public virtual void Update()
    {
        if (transform.position.y > 2500 || transform.position.y < -100 || transform.position.x < -10 || transform.position.x > TerrainManager.mapWidth + 10)
        {
            if (!destroyed)
            {
                SFXManager.instance.PlayInstance("whoosh", SFXType.GamePlay);
                AddMissRage();
            }
            destroyed = true;
            Destroy(gameObject, 1f);
        }
        ApplyExplosions();
    }

    /// <summary>
    /// Nothing to do for a plain shell; shells that steer themselves call it from their own.
    /// </summary>
    protected void FixedUpdate()
    {
    }

    void OnDestroy()
    {
        ApplyExplosions();
        BulletCount--;
    }

    /// <summary>
    /// A miss earns half the shot's damage: the single damage or the sum of the damages with the
    /// tank's bonus shared among them, whichever is larger.
    /// </summary>
    void AddMissRage()
    {
        int d = Damage + TankDamage;
        int d2 = 0;
        for (int i = 0; i < Damages.Length; i++)
        {
            d2 += Damages[i] + TankDamage / Damages.Length;
        }
        if (newRageValue.ContainsKey(playerId))
        {
            newRageValue[playerId] += (d > d2 ? d : d2) / 2;
        }
    }

    /// <summary>
    /// Cuts the queued craters into the terrain and sets the tanks they reach back on the ground.
    /// </summary>
    void ApplyExplosions()
    {
        if (explosions.Count == 0)
            return;
        removable.Clear();
        foreach (var exp in explosions)
        {
            TerrainManager.vertices = TerrainManager.Explode(TerrainManager.vertices, exp.pos, exp.radiusX, exp.radiusY, exp.minHeight, exp.depth);
            foreach (var tank in TerrainManager.MustBeSetPosition)
            {
                tank.SetAbsoluteOnGround();
            }
            removable.Add(exp);
        }
        foreach (var exp in removable)
        {
            explosions.Remove(exp);
        }
    }

    public virtual void OnCollisionEnter2D(Collision2D other)
    {
        string hit = other.collider.name.ToLower();
        if (hit == "terrain")
        {
            CollisionEnterStartTime = Time.time;
        }
        if (hit == "terrain" || hit == "player" || hit.Contains("tank"))
        {
            _bounce++;
            if (explided)
                return;
            if (_bounce < bounceCount)
            {
                if (ExplodeEveryBounce)
                    explode(other.contacts[0].point);
                else if (SFXManager.instance != null)
                    SFXManager.instance.PlayInstance("bounce", SFXType.GamePlay);
                return;
            }
            explided = true;
            explode(other.contacts[0].point);
            Invoke("removeParticles", 1f);
            Stop();
            Destroy(gameObject, 0.3f);
        }
    }

    /// <summary>
    /// A shell resting on the terrain for more than 0.1 s explodes where it lies.
    /// </summary>
    public virtual void OnCollisionStay2D(Collision2D other)
    {
        if (CollisionEnterStartTime > 0 && Time.time - CollisionEnterStartTime > 0.1f && other.collider.name.ToLower() == "terrain")
        {
            if (explided)
                return;
            explided = true;
            explode(transform.position);
            Stop();
            Destroy(gameObject);
        }
    }

    void OnCollisionExit2D(Collision2D other)
    {
        if (other.collider.name.ToLower() == "terrain")
            CollisionEnterStartTime = 0f;
    }

    void Stop()
    {
        GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        GetComponent<Rigidbody2D>().isKinematic = true;
        GetComponent<CircleCollider2D>().enabled = false;
    }

    protected void explode(Vector2 pos)
    {
        explode(pos, LockType.None, 0, 0);
    }

    /// <summary>
    /// The blast at pos: damages (and locks) the tanks in radius and queues the crater.
    /// </summary>
    protected void explode(Vector2 pos, LockType lockType, int lockTurnCount, int otherDamage)
    {
        Camera.main.GetComponent<CameraEffects>().Shake(0.5f, 2);
        if (particle != null)
        {
            Instantiate(particle, pos, Quaternion.identity);
        }
        GameObject ex = Instantiate(explosionPrefab, pos, Quaternion.identity);
        CircleEfficient explosion = ex.GetComponent<CircleEfficient>();
        explosion.team = (byte)_team;
        explosion.playerId = playerId;
        explosion.radius = radius;
        // A shell fired with damages hurts with the first and the tank's bonus.
        explosion.damage = Damages.Length > 0 ? Damages[0] + TankDamage : Damage;
        explosion.lockType = lockType;
        explosion.lockTurnCount = lockTurnCount;
        explosion.otherDamage = otherDamage;
        explosion.Rebuild();
        explosion.CheckCollision();
        Destroy(ex, 1.2f);

        if (explosionParticlePrefab != null)
        {
            createdParticles.Add(Instantiate(explosionParticlePrefab, pos, Quaternion.identity));
        }
        explosions.Add(new expData()
        {
            pos = pos,
            radiusX = radius,
            radiusY = radius,
            minHeight = 25,
            depth = takhrib,
        });
    }

    void removeParticles()
    {
        foreach (var p in createdParticles)
        {
            Destroy(p);
        }
        createdParticles.Clear();
    }
}
