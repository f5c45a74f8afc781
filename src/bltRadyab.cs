/*
 * Homing missile: Shot sets the team before the base shot so Init can pick the nearest tank of
 * another team, and FixedUpdate runs MoveMissile ahead of the base step. MoveMissile is a state
 * machine in missileStep: 0 flies on physics facing its velocity, 1 moves the missile by hand
 * around missilePivot, 2 drives it with a set velocity. Both collision paths stop the body and go
 * through ShotDriller.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Flies ballistically for startDelay seconds, then circles a pivot until its heading lines up with
/// the nearest enemy tank, then flies straight. With no enemy tank it stays ballistic.
/// </summary>
public class bltRadyab : Shellik
{
    List<UnityEngine.Object> createdParticles = new List<UnityEngine.Object>();

    public float startDelay = 0.5f;
    GameObject enemy;
    bool isCollide;
    float dg = -90;
    public int radius = 50;
    float CollisionEnterStartTime;
    static int nn;

    Vector2 target = Vector2.zero;

    Vector2 force;
    bool enabled;
    DateTime lastTime;
    float elapsed;
    int missileStep;
    int direction;
    float rotationSpeed;
    public float speedZarib = 200;
    Vector2 missilePivot;
    float rotated;
    Vector2 oldPos; 
    float angleLength;
    Vector2 missileToEnemyDirection;

	public void Shot(Vector2 Force, int team, float _damage, string _playerId) {
        _team = team;
        base.Shot(Force, team, _damage, _playerId);
        Init(transform.position.x, transform.position.y);
    }

    void FixedUpdate() {
        MoveMissile(Time.deltaTime);
        base.FixedUpdate();
    }
    public override void OnCollisionStay2D(Collision2D other)
    {
        if (CollisionEnterStartTime > 0 && Time.time - CollisionEnterStartTime > 0.1f && other.collider.name.ToLower() == "terrain")
        {
            if (explided)
                return;
            explided = true;
            GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
            GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<CircleCollider2D>().enabled = false;
            ShotDriller();
        }
    }
    public override void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.name.ToLower() == "terrain")
        {
            CollisionEnterStartTime = Time.time;
        }
        if ((other.collider.name.ToLower() == "terrain" || other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank")))
        {
            float now = Time.time;
            if (explided)
                return;
            explided = true;
            Invoke("removeParticles", 1f);

            GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
            GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<CircleCollider2D>().enabled = false;
            ShotDriller();

        }
    }

    void ShotDriller()
    {
        // Setting isCollide keeps the blast to one and stops MoveMissile from moving the frozen
        // body during its last 0.03 s.
        if (isCollide)
            return;
        isCollide = true;
        explode2(transform.position);
        Destroy(gameObject, 0.03f);
    }

    void explode2(Vector2 pos)
    {
        Camera.main.GetComponent<CameraEffects>().Shake(0.5f, 2f);
        if (particle != null)
        {
            Instantiate(particle, pos, Quaternion.identity);
        }

        var exp = Instantiate(explosionPrefab, pos, Quaternion.identity);
        var cEffCh = exp.GetComponent<CircleEfficient>();
        cEffCh.team = (byte)_team;
        cEffCh.playerId = playerId;
        // The same radius field sets the circling orbit and the size of this blast and crater.
        cEffCh.radius = radius;
        cEffCh.damage = Damage + TankDamage / 5;
        cEffCh.lockType = LockType.None;
        cEffCh.lockTurnCount = 0;
        cEffCh.otherDamage = 0;
        cEffCh.Rebuild();
        exp.GetComponent<CircleEfficient>().CheckCollision();
        Destroy(exp.transform.gameObject, 1.2f);
        exp.transform.name = "exDigger";
        if (explosionParticlePrefab != null) {
            createdParticles.Add(Instantiate(explosionParticlePrefab, pos, Quaternion.identity));
        }


        expData dstr = new expData();
        dstr.pos = pos;
        dstr.radiusX = radius;
        dstr.radiusY = radius;
        dstr.minHeight = 25;
        dstr.depth = takhrib;
        explosions.Add(dstr);
    }
    void MoveMissile(float eTime)
    {
        if (isCollide)
            return;
        elapsed += eTime;
        if (missileStep == 0)
        {
            Vector2 v = rg.velocity;
            float angle = Mathf.Atan2(v.y, v.x) * (180 / Mathf.PI);
            transform.rotation = Quaternion.Euler(0, 0, angle);
        }

        if (elapsed >= startDelay && missileStep == 0 && enemy != null)
        {
            missileStep = 1;
            force = rg.velocity;

            // Requires Particles to have at least one entry; the first is turned on as the missile
            // starts circling.
            Particles[0].gameObject.active = true;

            // From here the position is set directly each step, so mass and velocity are zeroed.
            rg.mass = 0;
            rg.velocity = Vector2.zero;
            rotated = 0;
            if (force.x > 0)
                direction = 1;
            else
                direction = -1;

            // With radius 50, angleLength = 2500 × 3.14 / 360 ≈ 21.81. It cancels against
            // rotationSpeed in step 1, so the first turn per step is |force| × speedZarib × eTime
            // degrees, e.g. 10 × 200 × 0.02 = 40.
            angleLength = (radius * radius * 3.14f) / 360;
            rotationSpeed = force.magnitude / angleLength * speedZarib;

            dg = angleBetween(Vector2.zero, force);

            // The pivot sits radius units left of the heading when flying right and right of it
            // when flying left, e.g. heading 0 gives dg 90 and a pivot directly above.
            if (direction == 1)
                dg += 90;
            else
                dg -= 90;

            var missilePivotX = (int)(transform.position.x + Math.Cos((dg * Math.PI) / 180) * radius);
            var missilePivotY = (int)(transform.position.y + Math.Sin((dg * Math.PI) / 180) * radius);
            missilePivot = new Vector2(missilePivotX, missilePivotY);

            // Now dg is the angle from the pivot back to the missile (-90 in that example), so
            // circling starts at about its current spot.
            dg -= 180;

            oldPos = new Vector2((float)Math.Cos((dg * Math.PI) / 180), (float)Math.Sin((dg * Math.PI) / 180));
            target = enemy.transform.position;
        }

        if (missileStep == 1)
        {
            rg.gravityScale = 0;
            rg.velocity = Vector2.zero;

            var tt = rotationSpeed * angleLength * eTime;

            tt *= direction;

            rotated += tt;

            dg += tt;

            var newPos = new Vector2((float)Math.Cos((dg * Math.PI) / 180), (float)Math.Sin((dg * Math.PI) / 180));
            float posX = missilePivot.x + newPos.x * radius;
            float posY = missilePivot.y + newPos.y * radius;

            transform.position = new Vector2(posX, posY);

            rotationSpeed += eTime * 1.5f;
            // r is the unit chord from the previous to the new point on the circle, close to the
            // direction of travel.
            var r = Normalize(new Vector2(newPos.x - oldPos.x, newPos.y - oldPos.y));
            missileToEnemyDirection = Normalize(new Vector2(target.x - transform.position.x, target.y - transform.position.y));

            float count = 5f;
            // Release needs over 45 degrees of turning either way and both components of r and of
            // the target direction to match after ×5 and truncation toward zero, e.g. (0.71, 0.70)
            // and (0.65, 0.76) both give (3, 3).
            if (rotated > 45 || rotated < -45)
                if ((int)(r.x * count) == (int)(missileToEnemyDirection.x * count) && (int)(r.y * count) == (int)(missileToEnemyDirection.y * count))
                {
                    missileStep = 2;
                    force.x = newPos.x - oldPos.x;
                    force.y = newPos.y - oldPos.y;
                    // m is the chord length on the unit circle divided by Time.deltaTime; force
                    // keeps that size but points at the target.
                    var m = force.magnitude / Time.deltaTime;
                    missileToEnemyDirection = Normalize(new Vector2(target.x - transform.position.x, target.y - transform.position.y));
                    force.x = m * missileToEnemyDirection.x;
                    force.y = m * missileToEnemyDirection.y;
                }
            var a = angleBetween(oldPos, newPos);
            transform.rotation = Quaternion.Euler(0, 0, a);
            oldPos = newPos;
            if (enemy != null)
                target = enemy.transform.position;
        }

        // Not an else: on the step that releases, this block runs in the same call and sets the
        // velocity at once.
        if (missileStep == 2)
        {
            rg.velocity = Vector2.zero;
            // Velocity is force divided by deltaTime, and force grows by a factor of (1 +
            // deltaTime) each step, e.g. 2% per step at a deltaTime of 0.02.
            rg.velocity = new Vector2(force.x, force.y) / Time.deltaTime;
            force += force * Time.deltaTime * 1f;
            rotationSpeed += eTime * 0.05f;
            // Only the sprite tracks the enemy (once it is gone, where it was last). The direction of
            // travel stays fixed from the moment of release.
            var angle = angleBetween(transform.position, enemy != null ? (Vector2)enemy.transform.position : target);
            transform.rotation = Quaternion.Euler(0, 0, angle);
        }

    }

    float angleBetween(Vector2 ss, Vector2 pp)
    {
        var a = pp.x - ss.x;
        var angle = Math.Atan2(pp.y - ss.y, a) * 180 / Math.PI;
        return (float)angle;
    }

    Vector2 Normalize(Vector2 p)
    {
        var d = (float)Math.Sqrt(p.x * p.x + p.y * p.y);
        // A zero-length input yields the zero vector, which buckets as (0, 0) in the release test.
        if (d == 0)
            return new Vector2();
        return new Vector2(p.x / d, p.y / d);

    }

    private void Init(float x, float y)
    {
        lastTime = DateTime.Now;
        missileStep = 0;
        elapsed = 0;

        // Only tanks closer than 100000 units and not on _team count; null entries are skipped and
        // ties keep the first found.
        var result = 100000f;
        foreach (var t in TerrainManager.tanks)
        {
            if (t != null)
                if (t.Team != _team)
                {
                    var r = Vector2.Distance(transform.position, t.transform.position);
                    if (r < result)
                    {
                        result = r;
                        enemy = t.gameObject;
                    }
                }
        }

    }
}
