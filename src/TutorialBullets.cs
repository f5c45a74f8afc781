/*
 * Defines five Shellik projectiles, each of which explodes once on touching a collider named
 * "terrain" or "player", or one whose name contains "tank", compared in lower case. On a hit each
 * one sets explided so later contacts return early, calls an explode method with its own LockType
 * and turn count, and schedules removeParticles after a second. It then stops and freezes its
 * Rigidbody2D, disables its CircleCollider2D and destroys itself shortly after. bltPoison builds
 * its blast through its own explode2 to pass poison damage and a three-turn lock, while the others
 * use the inherited explode with no extra damage. bltResetTarget and bltShotLock also spin in
 * flight.
 */
using UnityEngine;

public class bltLockMoveTarget : Shellik
{
    public void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.name.ToLower() == "terrain" || other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))
        {
            // _bounce is counted on every matching contact, even after the first explosion,
            // because it comes before the explided check.
            _bounce++;
            if (explided)
                return;
            explided = true;
            // One-turn MoveAndTarget lock with no extra damage.
            explode(other.contacts[0].point, LockType.MoveAndTarget, 1, 0);
            Invoke("removeParticles", 1f);

            // Stopping the body, making it kinematic and disabling the collider hold it still and
            // end further contacts during the delay before Destroy.
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<CircleCollider2D>().enabled = false;
            Destroy(gameObject, 0.3f);
        }
    }
}

public class bltPoison : Shellik
{
    public void OnCollisionEnter2D(Collision2D other)
    {

        if (other.collider.name.ToLower() == "terrain" || other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))
        {

            if (explided)
                return;
            explided = true;
            _bounce++;
            // The lingering damage is Damages[1] plus a quarter of TankDamage by integer division
            // (a TankDamage of 10 adds 2), applied with a three-turn Poison lock.
            explode2(other.contacts[0].point, LockType.Poison, 3, Damages[1] + TankDamage / 4);
            Invoke("removeParticles", 1f);

            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<CircleCollider2D>().enabled = false;
            Destroy(gameObject, 0.23f);

            // Emission stops at once, so no new particles appear during the 0.23 s before the
            // object is destroyed.
            foreach (var pa in Particles)
            {
                pa.enableEmission = false;
            }

        }
    }
    /// <summary>
    /// Shakes the camera, spawns the optional particle and a CircleEfficient explosion carrying
    /// team, owner, radius, direct damage and lock settings, then calls Rebuild before
    /// CheckCollision; the explosion object is destroyed after 1.2 s.
    /// </summary>
    protected void explode2(Vector2 pos, LockType lockType, int lockTurnCount, int otherDamage)
    {
        Camera.main.GetComponent<CameraEffects>().Shake(0.5f, 2);
        if (particle != null)
        {
            Instantiate(particle, pos, Quaternion.identity);
        }
        var ex = Instantiate(explosionPrefab, pos, Quaternion.identity);
        var explosion = ex.GetComponent<CircleEfficient>();
        explosion.team = (byte)_team;
        explosion.playerId = this.playerId;
        explosion.radius = radius;
        // Direct blast damage is Damages[0] plus TankDamage / 4.
        explosion.damage = Damages[0] + TankDamage / 4;
        explosion.lockType = lockType;
        explosion.lockTurnCount = lockTurnCount;
        explosion.otherDamage = otherDamage;
        explosion.Rebuild();
        ex.GetComponent<CircleEfficient>().CheckCollision();
        Destroy(ex.transform.gameObject, 1.2f);

        createdParticles.Add(Instantiate(explosionParticlePrefab, pos, Quaternion.identity));
        // Records the blast on the inherited explosions list with equal x and y radius, minHeight
        // 25 and depth takhrib.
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

public class bltResetTarget : Shellik
{
    public override void Start()
    {
        base.Start();
        // Sets a spin of 1000 degrees per second after base.Start has run.
        rg.angularVelocity = 1000;
    }

    public void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.name.ToLower() == "terrain" || other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))
        {

            if (explided)
                return;
            explided = true;
            _bounce++;
            explode(other.contacts[0].point, LockType.ResetTarget, 1, 0);
            Invoke("removeParticles", 1f);

            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<CircleCollider2D>().enabled = false;
            Destroy(gameObject, 0.3f);

        }
    }
}

public class bltShotLock : Shellik
{
    public override void Start()
    {
        base.Start();
        rg.angularVelocity = 1000;
    }
    public void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.name.ToLower() == "terrain" || other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))
        {

            if (explided)
                return;
            explided = true;
            // One-turn Shot lock; _bounce is left unchanged here, as in bltShield.
            explode(other.contacts[0].point, LockType.Shot, 1, 0);
            Invoke("removeParticles", 1f);

            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<CircleCollider2D>().enabled = false;
            Destroy(gameObject, 0.3f);

        }
    }
}

public class bltShield : Shellik
{
    public void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.name.ToLower() == "terrain" || other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))
        {

            if (explided)
                return;
            explided = true;
            explode(other.contacts[0].point, LockType.Shield, 1, 0);
            Invoke("removeParticles", 1f);

            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<CircleCollider2D>().enabled = false;
            Destroy(gameObject, 0.3f);

        }
    }
}
