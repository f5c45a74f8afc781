/*
 * Defines Shellik projectiles with special impact effects: bltFar and bltNear scale blast damage
 * by distance from the firing tank, bltBigPunch releases a bigPunchPart launched straight up, and
 * bltTeleport moves its owner's tank to the impact point. Each reacts to a collider named
 * "terrain" or "player" or containing "tank", sets explided so it acts once, then freezes and
 * removes itself. A terrain contact also records CollisionEnterStartTime, and OnCollisionStay2D
 * can trigger the same effect once that contact has lasted over 0.1 s. Distance scaling is capped
 * at 1360 units, so beyond that bltFar gives its full bonus and bltNear none.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class bltFar : Shellik
{
    List<UnityEngine.Object> createdParticles = new List<UnityEngine.Object>();
    private float CollisionEnterStartTime;
    /// <summary>
    /// Shared by every bltFar and bumped once per blast; each explosion object is named "ex" plus
    /// this count.
    /// </summary>
    static int nn = 0;
    public ParticleSystem particle1;
    /// <summary>
    /// Firing tank's position, captured once at Start; both the colour and the damage of bltFar are
    /// measured from it.
    /// </summary>
    private Vector3 pos1;
    public SpriteRenderer sp;
    public void Start()
    {
        // Needs a tank in TerrainManager.tanks whose ID equals playerId, since the result of Find
        // is dereferenced.
        pos1 = TerrainManager.tanks.Find(x => x.ID == this.playerId).transform.position;
        base.Start();
    }
    private void Update()
    {
        // Colour runs from yellow at launch toward red with distance: at 680 units the green
        // channel is 1 - 680/1360 = 0.5, and at 1360 or beyond it is 0.
        float dis = Vector2.Distance(new Vector2(pos1.x, pos1.y), this.transform.position);
        if (dis > 1360f)
            dis = 1360f;

        float disper = dis / 1360f;
        float disper2 = disper / 2;

        particle1.startColor = new Color(1, 1 - (dis / 1360f), 0, 1);

        // The sprite copies the particle start colour, so both show the same distance cue.
        sp.color = particle1.startColor;
        base.Update();
    }
    public override void OnCollisionStay2D(Collision2D other)
    {
        // Needs a terrain contact recorded in OnCollisionEnter2D and held for more than 0.1 s;
        // explided still blocks a second explosion.
        if (CollisionEnterStartTime > 0 && (Time.time - CollisionEnterStartTime) > 0.1 && other.collider.name.ToLower() == "terrain")
        {
            if (explided)
                return;
            explided = true;
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<CircleCollider2D>().enabled = false;
            Shot1();
        }
    }
    public override void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.name.ToLower() == "terrain")
        {
            CollisionEnterStartTime = Time.time;
        }
        if (other.collider.name.ToLower() == "terrain" || other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))
        {
            var curTime = Time.time;

            if (explided)
                return;
            explided = true;
            // Particles are removed after one second; the bullet object itself goes 0.11 s after
            // the blast in Shot1.
            Invoke("removeParticles", 1f);

            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<CircleCollider2D>().enabled = false;
            Shot1();
        }
    }
    void Shot1()
    {
        explode2(new Vector2(this.transform.position.x, this.transform.position.y));
        // The explosion is created at once; only the bullet object lingers for 0.11 s.
        Destroy(this.gameObject, 0.11f);
    }
    protected void explode2(Vector2 pos)
    {

        Camera.main.GetComponent<CameraEffects>().Shake(0.5f, 2);

        var ex = Instantiate(explosionPrefab, pos, Quaternion.identity);
        nn++;
        var explosion = ex.GetComponent<CircleEfficient>();


        explosion.team = (byte)_team;
        explosion.playerId = this.playerId;
        explosion.radius = radius;
        // The bonus grows with distance from pos1, capped at 1360: with Damages[1] = 40 and a
        // blast 680 units away, val is 20 and damage is Damages[0] + 20 + TankDamage; the int cast
        // drops any fraction.
        float distToTank = Vector2.Distance(new Vector2(pos1.x, pos1.y), pos);
        if (distToTank > 1360f)
            distToTank = 1360f;

        float val = Damages[1] * (distToTank / 1360f);
        explosion.damage = Damages[0] + (int)val + TankDamage;

        explosion.Rebuild();
        ex.GetComponent<CircleEfficient>().CheckCollision();
        Destroy(ex.transform.gameObject, 1.2f);
        ex.transform.name = "ex" + nn;

        createdParticles.Add(Instantiate(explosionParticlePrefab, pos, Quaternion.identity));
        explosions.Add(new expData()
        {
            pos = pos,
            radiusX = radius,
            radiusY = radius,
            minHeight = 25,
            depth = takhrib,
        });
    }
}

public class bltNear : Shellik
{
    List<UnityEngine.Object> createdParticles = new List<UnityEngine.Object>();
    private float CollisionEnterStartTime;
    static int nn = 0;
    public ParticleSystem particle1;
    private Vector3 pos1;
    public SpriteRenderer sp;
    public void Start()
    {
        pos1 = TerrainManager.tanks.Find(x => x.ID == this.playerId).transform.position;
        base.Start();
    }
    private void Update()
    {
        float dis = Vector2.Distance(new Vector2(pos1.x, pos1.y), this.transform.position);
        if (dis > 1360f)
            dis = 1360f;

        // Distance is inverted, so the green channel equals dis / 1360: red at launch, turning
        // yellow at 1360 units or more.
        dis = 1360f - dis;
        float disper = dis / 1360f;
        float disper2 = disper / 2;

        particle1.startColor = new Color(1, 1 - (dis / 1360f), 0, 1);

        sp.color = particle1.startColor;
        base.Update();
    }
    public override void OnCollisionStay2D(Collision2D other)
    {
        if (CollisionEnterStartTime > 0 && (Time.time - CollisionEnterStartTime) > 0.1 && other.collider.name.ToLower() == "terrain")
        {
            if (explided)
                return;
            explided = true;
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<CircleCollider2D>().enabled = false;
            Shot();
        }
    }
    public override void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.name.ToLower() == "terrain")
        {
            CollisionEnterStartTime = Time.time;
        }
        if (other.collider.name.ToLower() == "terrain" || other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))
        {
            var curTime = Time.time;

            if (explided)
                return;
            explided = true;
            Invoke("removeParticles", 1f);

            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<CircleCollider2D>().enabled = false;
            Shot();
        }
    }
    void Shot()
    {
        explode2(new Vector2(this.transform.position.x, this.transform.position.y));
        Destroy(this.gameObject, 0.11f);
    }
    protected void explode2(Vector2 pos)
    {

        Camera.main.GetComponent<CameraEffects>().Shake(0.5f, 2);

        var ex = Instantiate(explosionPrefab, pos, Quaternion.identity);
        nn++;
        var explosion = ex.GetComponent<CircleEfficient>();


        explosion.team = (byte)_team;
        explosion.playerId = this.playerId;
        explosion.radius = radius;
        // Unlike bltFar, the tank's position is read again at blast time, into a local that hides
        // the pos1 field.
        Vector3 pos1 = TerrainManager.tanks.Find(x => x.ID == this.playerId).transform.position;
        float distToTank = Vector2.Distance(new Vector2(pos1.x, pos1.y), pos);
        if (distToTank > 1360f)
            distToTank = 1360f;

        // The bonus shrinks with distance: with Damages[1] = 40, a blast 340 units away gives
        // (1360 - 340) / 1360 * 40 = 30, and at 1360 or more it is 0.
        distToTank = 1360f - distToTank;
        float val = Damages[1] * (distToTank / 1360f);
        explosion.damage = Damages[0] + (int)val + TankDamage;

        explosion.Rebuild();
        explosion.CheckCollision();
        Destroy(ex.transform.gameObject, 1.2f);
        ex.transform.name = "ex" + nn;

        createdParticles.Add(Instantiate(explosionParticlePrefab, pos, Quaternion.identity));
        explosions.Add(new expData()
        {
            pos = pos,
            radiusX = radius,
            radiusY = radius,
            minHeight = 25,
            depth = takhrib,
        });
    }
}

public class bigPunchPart : Shellik
{
    CircleCollider2D cc;
    /// <summary>
    /// Adds to BulletCount and keeps the collider off for 0.5 s after the part is created.
    /// </summary>
    void Awake()
    {
        BulletCount++;
        cc = GetComponent<CircleCollider2D>();
        if (cc != null)
        {
            cc.enabled = false;
            Invoke("EnableCollider", 0.5f);
        }
    }

    void EnableCollider()
    {
        if (cc != null)
        {
            cc.enabled = true;
        }
    }

    /// <summary>
    /// Turns the object to face its velocity: a velocity of (0, 5) gives 90 degrees, and at zero
    /// velocity Atan2 returns 0.
    /// </summary>
    void FixedUpdate()
    {
        var vel = rg.velocity;
        var angle1 = Mathf.Atan2(vel.y, vel.x) * 180 / (float)System.Math.PI;

        transform.rotation = Quaternion.Euler(0f, 0f, angle1);
    }
}

public class bltBigPunch : Shellik
{
    List<UnityEngine.Object> createdParticles = new List<UnityEngine.Object>();
    private float CollisionEnterStartTime;
    static int nn = 0;
    public bigPunchPart bigPunchpart;
    public override void OnCollisionStay2D(Collision2D other)
    {
        // A held terrain contact fires the punch and destroys the bullet at once, without the
        // freeze steps of OnCollisionEnter2D.
        if (CollisionEnterStartTime > 0 && (Time.time - CollisionEnterStartTime) > 0.1 && other.collider.name.ToLower() == "terrain")
        {
            if (explided)
                return;
            explided = true;
            ShotPunch();
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Keeps the bullet pointed along its flight, the same way bigPunchPart does.
    /// </summary>
    void FixedUpdate()
    {
        var vel = rg.velocity;
        var angle1 = Mathf.Atan2(vel.y, vel.x) * 180 / (float)System.Math.PI;

        transform.rotation = Quaternion.Euler(0f, 0f, angle1);
    }
    public override void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.name.ToLower() == "terrain")
        {
            CollisionEnterStartTime = Time.time;
        }
        if (other.collider.name.ToLower() == "terrain" || other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))
        {
            var curTime = Time.time;

            if (explided)
                return;
            explided = true;
            ShotPunch();
            Invoke("removeParticles", 0.3f);

            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<CircleCollider2D>().enabled = false;
            Destroy(gameObject, 0f);
        }
    }
    /// <summary>
    /// Spawns the part at the bullet's position with the owner's id and team and a damage of
    /// Damages[0] + TankDamage, then pushes it straight up at 90 degrees with 55 percent of
    /// BulletShotPower as a force.
    /// </summary>
    void ShotPunch()
    {
        var p = Instantiate(bigPunchpart);
        p.transform.position = this.transform.position;
        p.playerId = playerId;
        p._team = _team;
        p.Damage = Damages[0] + TankDamage;

        float angle = 90;
        float Power = 55;
        p.GetComponent<Rigidbody2D>().AddForce(new Vector2(Mathf.Cos(angle * Mathf.PI / 180), Mathf.Sin(angle * Mathf.PI / 180)) * SharedInfo.settings.BulletShotPower.Get() * (Power / 100));
    }
}

public class bltTeleport : Shellik
{
    List<UnityEngine.Object> createdParticles = new List<UnityEngine.Object>();
    private float CollisionEnterStartTime;
    static int nn = 0;
    public GameObject DamageNumberDisplayerPrefab;
    public override void OnCollisionStay2D(Collision2D other)
    {
        if (CollisionEnterStartTime > 0 && (Time.time - CollisionEnterStartTime) > 0.1 && other.collider.name.ToLower() == "terrain")
        {
            if (explided)
                return;
            explided = true;
            Teleport();
            Destroy(gameObject);
        }
    }
    void FixedUpdate()
    {
        var vel = rg.velocity;
        var angle1 = Mathf.Atan2(vel.y, vel.x) * 180 / (float)System.Math.PI;

        transform.rotation = Quaternion.Euler(0f, 0f, angle1);
    }
    public override void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.name.ToLower() == "terrain")
        {
            CollisionEnterStartTime = Time.time;
        }
        if (other.collider.name.ToLower() == "terrain" || other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))
        {
            var curTime = Time.time;

            if (explided)
                return;
            explided = true;
            // Teleport runs before the bullet is frozen and destroyed, so it uses the bullet's
            // position at the moment of contact.
            Teleport();
            createdParticles.Add(Instantiate(explosionParticlePrefab, transform.position, Quaternion.identity));
            Invoke("removeParticles", 0.3f);

            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<CircleCollider2D>().enabled = false;
            Destroy(gameObject, 0f);
        }
    }
    void Teleport()
    {
        // Every tank whose ID matches playerId is moved to the impact point and gains Damage as
        // health.
        foreach (var tank in TerrainManager.tanks)
        {
            if (tank.ID == playerId)
            {
                tank.Teleport(transform.position);
                tank.health += Damage;
            }
        }
    }
}
