/*
 * A shell that explodes once, with a delay, on hitting terrain or a tank. The damage object is
 * created at impact with explosionDelay set, the camera shakes and the particle spawns at once.
 * After delay seconds a white screen shock plays and the terrain crater is queued. The shell and
 * the damage object both live delay seconds longer than usual, so the coroutine on this object can
 * finish first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class bltNuke : Shellik
{
    public float delay = 0.5f;
    public override void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.name.ToLower() == "terrain")
        {
            CollisionEnterStartTime = Time.time;
        }
        if (other.collider.name.ToLower() == "terrain" || other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))
        {
            float lastCollisionEnteredTime = Time.time;
            if (explided) return;
            explided = true;
            _bounce++;
            explode(other.contacts[0].point);
            Invoke("removeParticles", 1f);
            this.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            this.GetComponent<Rigidbody2D>().isKinematic = true;
            this.GetComponent<CircleCollider2D>().enabled = false;
            // With delay 0.5, the shell lives 0.8 seconds, which outlasts the 0.5 second wait in
            // Explosion.
            Destroy(this.gameObject, 0.3f + delay);
        }
    }

    void explode(Vector2 pos, LockType lockType, int lockTurnCount, int otherDamage)
    {
        // The main camera must carry a CameraEffects component for the shake to play.
        Camera.main.GetComponent<CameraEffects>().Shake(0.5f, 2);
        if (particle != null)
            GameObject.Instantiate(particle, pos, Quaternion.identity);
        var obj = GameObject.Instantiate(explosionPrefab, pos, Quaternion.identity);
        CircleEfficient circleEffect = obj.GetComponent<CircleEfficient>();
        circleEffect.team = (byte)_team;
        circleEffect.playerId = playerId;
        circleEffect.radius = radius;
        circleEffect.damage = Damage;
        circleEffect.lockType = lockType;
        circleEffect.lockTurnCount = lockTurnCount;
        circleEffect.otherDamage = otherDamage;
        circleEffect.Rebuild();
        // explosionDelay is set after Rebuild and just before CheckCollision.
        circleEffect.explosionDelay = delay;
        obj.GetComponent<CircleEfficient>().CheckCollision();
        Destroy(obj.transform.gameObject, 1.2f + delay);
        obj.transform.name = "ex";

        StartCoroutine(Explosion(pos, delay));
    }

    /// <summary>
    /// The one-argument form used on impact applies no lock and no extra damage.
    /// </summary>
    void explode(Vector2 pos)
    {
        explode(pos, LockType.None, 0, 0);
    }

    IEnumerator Explosion(Vector3 pos, float delay)
    {
        GameObject.Instantiate(explosionParticlePrefab, pos, Quaternion.identity);
        yield return new WaitForSeconds(delay);

        // The shock and the crater wait for the delay, so the ground changes when the blast
        // flashes rather than at impact.
        CameraShock.instance.Shock2(100, Color.white);
        explosions.Add(new expData() { pos = pos, radiusX = radius, radiusY = radius, minHeight = 25, depth = takhrib});

        yield return null;
    }
}
