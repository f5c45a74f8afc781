/*
 * Ten-way splitting shell: it turns to face its velocity every physics step, and on its first hit
 * on terrain, a player or a tank it shows splitParticle, plays the cluster sound, fires ten
 * SingleShotPart shells in a full circle, then freezes and is removed after 0.3 s. Its capsule
 * collider is switched on 0.05 s after Start; explided limits it to one split.
 */
using UnityEngine;
using System.Collections.Generic;

public class bltCactus : Shellik {
    public GameObject splitParticle;
    List<UnityEngine.Object> createdParticles = new List<Object>();
    public Shellik SingleShotPart;
    CapsuleCollider2D capsuleCollider;
    float CollisionEnterStartTime;
    static int nn;
    public float fasele;
    bool exploded;
    void Start() {
        capsuleCollider = GetComponent<CapsuleCollider2D>();
        // EnableCapsul is called through Invoke by name, so renaming the method breaks this
        // without a compile error.
        Invoke("EnableCapsul", 0.05f);
        base.Start();
    }
    void EnableCapsul() {
        capsuleCollider.enabled = true;
    }
    public override void OnCollisionStay2D(Collision2D other) {
        // Long terrain contact splits without the sound or splitParticle and destroys the shell at
        // once.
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
            if (splitParticle != null) {
                Instantiate(splitParticle, transform.position, Quaternion.identity);
            }
            if (SFXManager.instance != null) {
                SFXManager.instance.Play("ClusterExplosion", SFXType.GamePlay);
            }
            ShotFireworks();
            Invoke("removeParticles", 1f);

            GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
            GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<CircleCollider2D>().enabled = false;
            Destroy(gameObject, 0.3f);
        }
    }
    void FixedUpdate() {
        Vector2 v = rg.velocity;
        // Atan2 gives the heading in degrees, e.g. velocity (1, 1) gives 45, so the sprite points
        // along its flight.
        float angle = Mathf.Atan2(v.y, v.x) * (180 / Mathf.PI);
        transform.rotation = Quaternion.Euler(0, 0, angle);
    }

    private void ShotFireworks() {
        Color color = new Color(83f / 255, 1f, 0);
        float dg = 0;
        float force = 25;
        // Ten shots 36 degrees apart at 25% of BulletShotPower; Damages needs ten entries, each
        // adding TankDamage/10.
        for (int i = 0; i < 10; i++) {
            Shellik sh = Instantiate(SingleShotPart, this.transform.position, Quaternion.Euler(0f, 0f, 0));
            sh.Shot(new Vector2(Mathf.Cos(dg * Mathf.PI / 180f), Mathf.Sin(dg * Mathf.PI / 180f)) * SharedInfo.settings.BulletShotPower.Get() * (force / 100f), _team, Damages[i] + TankDamage / 10,false, color,playerId);
            dg += 36;//360/10
        }
    }
}
