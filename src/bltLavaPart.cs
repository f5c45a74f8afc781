/*
 * A lava piece that ignores collisions. One second after Start it explodes four times, half a
 * second apart, at its current position, and then destroys itself. Each blast uses the matching
 * Damages entry plus TankDamage/12 in integer division, so TankDamage 30 adds 2. Each blast has no
 * lock effect and adds a crater entry to explosions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class bltLavaPart : Shellik
{
    public override void OnCollisionEnter2D(Collision2D other)
    {
    }

    void Start()
    {
        // The shared BulletCount is raised before base.Start, so this piece is counted like a
        // fired shell.
        BulletCount++;
        base.Start();

        StartCoroutine(Explosion());
    }

    IEnumerator Explosion()
    {
        yield return new WaitForSeconds(1f);

        // Damages must hold at least four entries, one for each blast.
        explode(this.transform.position, Damages[0] + (TankDamage / 12));

        yield return new WaitForSeconds(.5f);

        explode(this.transform.position, Damages[1] + (TankDamage / 12));

        yield return new WaitForSeconds(.5f);

        explode(this.transform.position, Damages[2] + (TankDamage / 12));

        yield return new WaitForSeconds(.5f);

        explode(this.transform.position, Damages[3] + (TankDamage / 12));

        Destroy(this.gameObject);
    }

    /// <summary>
    /// This overload takes the damage explicitly and always clears the lock and other-damage
    /// fields.
    /// </summary>
    protected void explode(Vector2 pos, int dmg)
    {
        if (particle != null)
            GameObject.Instantiate(particle, pos, Quaternion.identity);
        var obj = GameObject.Instantiate(explosionPrefab, pos, Quaternion.identity);
        CircleEfficient circleEffect = obj.GetComponent<CircleEfficient>();
        circleEffect.team = (byte)_team;
        circleEffect.playerId = playerId;
        circleEffect.radius = radius;
        circleEffect.damage = dmg;
        circleEffect.lockType = LockType.None;
        circleEffect.lockTurnCount = 0;
        circleEffect.otherDamage = 0;
        // Rebuild runs after the fields are set and before CheckCollision, so the collision check
        // uses this radius and damage.
        circleEffect.Rebuild();
        obj.GetComponent<CircleEfficient>().CheckCollision();
        Destroy(obj.transform.gameObject, 1.2f);
        obj.transform.name = "ex";

        createdParticles.Add(
        GameObject.Instantiate(explosionParticlePrefab, pos, Quaternion.identity)
        );

        // The crater uses the same radius on both axes, minHeight 25 and depth takhrib.
        explosions.Add(new expData() { pos = pos, radiusX = radius, radiusY = radius, minHeight = 25, depth = takhrib });
    }
}
