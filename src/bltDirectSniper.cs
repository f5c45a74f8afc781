/*
 * A bouncing shell that counts contacts with terrain, players or tanks and explodes on the last
 * bounce. If ExplodeEveryBounce is set, it also explodes on each earlier one. Its own explode
 * builds a damage circle from explosionPrefab, spawns particles and queues a crater in explosions.
 * A separate timer removes the shell if it rests on terrain too long.
 */
using System.Collections.Generic;
using UnityEngine;

public class bltDirectSniper : Shellik {

    private float CollisionEnterStartTime;
    private static int nn = 0;
    private List<Object> createdParticles = new List<Object>();

    public virtual void OnCollisionStay2D(Collision2D other)
    {
        // CollisionEnterStartTime is set on terrain entry and zeroed on exit, so this fires only
        // after more than 0.1 s of unbroken terrain contact. It destroys the shell without an
        // explosion.
        if (this.CollisionEnterStartTime > 0f && ((double)Time.time - (double)this.CollisionEnterStartTime > 0.100000001490116 && other.collider.name.ToLower() == "terrain"))
        {
            Destroy(gameObject);
        }
    }

    public virtual void OnCollisionEnter2D(Collision2D other)
    {
        Debug.Log(other.contacts.Length);
        if (other.collider.name.ToLower() == "terrain")
            this.CollisionEnterStartTime = Time.time;
        if (other.collider.name.ToLower() == "terrain" || other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))
        {
            float time = Time.time;

            // The count rises before the explided check, so contacts after the final explosion
            // still increase it.
            this._bounce++;

            if (this.explided)
                return;

            // If _bounce starts at 0 and bounceCount is 3, the first two contacts bounce and the
            // third causes the final explosion.
            if (this._bounce < this.bounceCount)
            {
                if (this.ExplodeEveryBounce)
                {
                    this.explode(other.contacts[0].point);
                    return;
                }
                 if (SFXManager.instance != null)
                     SFXManager.instance.PlayInstance("bounce", SFXType.GamePlay);
            }
            else
            {
                this.explided = true;
                this.explode(other.contacts[0].point);

                this.Invoke("removeParticles", 1f);
                // Freezing the body and disabling its collider stops further contacts. The shell
                // is pinned to the contact point for its last 0.3 s.
                this.GetComponent<Rigidbody2D>().velocity = new Vector2(0.0f, 0.0f);
                this.GetComponent<Rigidbody2D>().isKinematic = true;
                this.GetComponent<CircleCollider2D>().enabled = false;
                this.transform.position = other.contacts[0].point;
                Destroy(gameObject,0.3f);
            }
        }

    }
    void OnCollisionExit2D(Collision2D other)
    {
        if (other.collider.name.ToLower() == "terrain")
            this.CollisionEnterStartTime = 0f;
    }
    /// <summary>
    /// Uses fixed settings with no lock: LockType.None, zero turns and zero other damage. The
    /// CircleEfficient is configured, rebuilt and checked for hits at once, then destroyed after
    /// 1.2 s, and nn gives each one a distinct name.
    /// </summary>
    private void explode(Vector3 pos)
    {
        LockType lockType = LockType.None;
        int turnCount = 0;
        int otherDamage = 0; ;


        Camera.main.GetComponent<CameraEffects>().Shake(0.5f, 2f);
        if (this.particle != null)
        {
            Instantiate(this.particle, pos, Quaternion.identity);
        }
        GameObject ex = Instantiate(this.explosionPrefab, pos, Quaternion.identity);
        nn++;
        CircleEfficient component = ex.GetComponent<CircleEfficient>();
        component.team = (byte)this._team;
        component.playerId = this.playerId;
        component.radius = this.radius;
        component.damage = this.Damage;
        component.lockType = lockType;
        component.lockTurnCount = turnCount;
        component.otherDamage = otherDamage;

        component.Rebuild();
        ex.GetComponent<CircleEfficient>().CheckCollision();
        Destroy(ex.transform.gameObject, 1.2f);
        ex.transform.name = "ex" + nn;
        this.createdParticles.Add(Instantiate(this.explosionParticlePrefab, pos, Quaternion.identity));
        // The crater is only queued here, with minHeight 25 and depth takhrib, for later
        // processing of explosions.
        explosions.Add(new expData() { pos = pos, radiusX = this.radius, radiusY = this.radius, minHeight = 25, depth = takhrib });
    }
}
