/*
 * Bouncing shell: every hit on terrain, a player or a tank counts a bounce, and until bounceCount
 * is reached it either explodes and shrinks or just plays a bounce sound, depending on
 * ExplodeEveryBounce. The hit that reaches bounceCount explodes a last time, freezes the body and
 * removes it after 0.3 s. Touching terrain for more than 0.1 s without leaving ends it at once,
 * with no blast.
 */
using UnityEngine;


public class bltBouncplode : Shellik {
    float CollisionEnterStartTime;
    int explodeCount = 0;
    public override void Start() {
        base.Start();
        // Lets the body spin from the bounces.
        rg.freezeRotation = false;
    }
    public virtual void OnCollisionStay2D(Collision2D other) {
        // CollisionEnterStartTime above zero means terrain contact is ongoing; OnCollisionExit2D
        // resets it to 0.
        if (CollisionEnterStartTime > 0 && Time.time - CollisionEnterStartTime > 0.1f && other.collider.name.ToLower() == "terrain") {
            Destroy(gameObject);
        }
    }
    float scale = 1f;
    public virtual void OnCollisionEnter2D(Collision2D other) {
        if (other.collider.name.ToLower() == "terrain") {
            CollisionEnterStartTime = Time.time;
        }
        if ((other.collider.name.ToLower() == "terrain" || other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))) {
            float now = Time.time;
            explided = true;
            _bounce++;
            if (_bounce < bounceCount) {
                if (ExplodeEveryBounce) {
                    // Shrinks by 0.05 per exploding bounce, e.g. scale 0.85 after three.
                    scale -= 0.05f;
                    this.transform.localScale = new Vector3(scale, scale, 1);
                    explode2(other.contacts[0].point);
                } else {
                    if (SFXManager.instance != null) {
                        SFXManager.instance.PlayInstance("bounce", SFXType.GamePlay);
                    }
                }
            }
            else {
                explode2(other.contacts[0].point);
                Invoke("removeParticles", 1);
                GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
                GetComponent<Rigidbody2D>().isKinematic = true;
                GetComponent<CircleCollider2D>().enabled = false;
                Destroy(gameObject, 0.3f);
            }
        }
    }
    void OnCollisionExit2D(Collision2D other) {
        if (other.collider.name.ToLower() == "terrain") {
            CollisionEnterStartTime = 0f;
        }
    }


    protected void explode2(Vector2 pos) {
        Camera.main.GetComponent<CameraEffects>().Shake(0.5f, 2f);
        if (particle != null) {
            Instantiate(particle, pos, Quaternion.identity);
        }

        var exp = Instantiate(explosionPrefab, pos, Quaternion.identity);
        var cEffCh = exp.GetComponent<CircleEfficient>();
        cEffCh.team = (byte)_team;
        cEffCh.playerId = playerId;
        cEffCh.radius = radius;
        // Damages is indexed by how many explosions this shell has made, so it needs an entry for
        // every explosion the shell makes.
        cEffCh.damage = Damages[explodeCount] + TankDamage / 10;
        explodeCount++;
        cEffCh.lockType = LockType.None;
        cEffCh.lockTurnCount = 0;
        cEffCh.otherDamage = 0;
        cEffCh.Rebuild();
        exp.GetComponent<CircleEfficient>().CheckCollision();
        Destroy(exp.transform.gameObject, 1.2f);
        createdParticles.Add(Instantiate(explosionParticlePrefab, pos, Quaternion.identity));

        // Records the blast in explosions as an expData of radius by radius, minHeight 25 and
        // depth takhrib.
        expData dstr = new expData();
        dstr.pos = pos;
        dstr.radiusX = radius;
        dstr.radiusY = radius;
        dstr.minHeight = 25;
        dstr.depth = takhrib;
        explosions.Add(dstr);
    }
}
