/*
 * Splitting shell: on its first hit on terrain, a player or a tank it plays the cluster sound,
 * fires two SingleShotPart shells upward, then freezes and is removed after 0.3 s. The explided
 * flag keeps both collision paths to one split, and resting on terrain more than 0.1 s splits it
 * silently and destroys it at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class bltBreaker : Shellik {
    public Shellik SingleShotPart;
    List<UnityEngine.Object> createdParticles = new List<Object>();

    float CollisionEnterStartTime;
    static int nn;
    public override void OnCollisionStay2D(Collision2D other) {
        if (CollisionEnterStartTime > 0 && Time.time - CollisionEnterStartTime > 0.1f && other.collider.name.ToLower() == "terrain") {
            if (explided)
                return;
            explided = true;
            ShotFireworks();
            Destroy(gameObject);
        }
    }
    public override void OnCollisionEnter2D(Collision2D other) {
        if (other.collider.name.ToLower() == "terrain") {
            CollisionEnterStartTime = Time.time;
        }
        if ((other.collider.name.ToLower() == "terrain" || other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))) {
            float now = Time.time;
            if (explided)
                return;
            explided = true;
            if (SFXManager.instance != null) {
                SFXManager.instance.Play("ClusterExplosion", SFXType.GamePlay);
            }

            ShotFireworks();
            Invoke("removeParticles", 1);

            // Stopping the body and disabling the collider keeps the shell from hitting anything
            // else during its 0.3 s before removal.
            GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
            GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<CircleCollider2D>().enabled = false;
            Destroy(gameObject, 0.3f);
        }

    }

    private void ShotFireworks() {
        Shellik sh = Instantiate(SingleShotPart, this.transform.position, Quaternion.Euler(0f, 0f, 0));
        sh.transform.position = this.transform.position;
        Color color = new Color(83f / 255, 1f, 0);
        // Shots at 75 and 105 degrees, 15 degrees either side of straight up, each with 35% of
        // BulletShotPower; the unit direction at 75 is about (0.26, 0.97).
        float dg = 75;
        float force = 35;
        // Uses Damages[0] and Damages[1], so Damages needs two entries; each adds TankDamage/2.
        sh.Shot(new Vector2(Mathf.Cos(dg * Mathf.PI / 180f), Mathf.Sin(dg * Mathf.PI / 180f)) * SharedInfo.settings.BulletShotPower.Get() * (force / 100f), _team, Damages[0] + TankDamage / 2,false, color,playerId);
        Shellik sh2 = Instantiate(SingleShotPart, this.transform.position, Quaternion.Euler(0f, 0f, 0));
        sh2.transform.position = this.transform.position;
        dg = 105;
        sh2.Shot(new Vector2(Mathf.Cos(dg * Mathf.PI / 180f), Mathf.Sin(dg * Mathf.PI / 180f)) * SharedInfo.settings.BulletShotPower.Get() * (force / 100f), _team, Damages[1] + TankDamage / 2,false, color,playerId);

    }
}
