/*
 * Contact shell that works through triggers: it explodes once, through the base explode, on
 * entering a collider named player or containing tank whose TankController ID differs from
 * playerId, so the firing tank is passed through. It then stops, drops its collider and is removed
 * after 0.3 s. Other trigger contacts, terrain included, do nothing here.
 */
using UnityEngine;
using System.Collections.Generic;

public class bltRainbow : Shellik {
    CircleCollider2D cc;

    List<UnityEngine.Object> createdParticles = new List<Object>();
    float CollisionEnterStartTime;
    static int nn;
    void Start() {
        cc = GetComponent<CircleCollider2D>();
        cc.enabled = true;
        base.Start();
    }

    void EnableCircleCollider() {
        cc.enabled = true;
    }

    public virtual void OnTriggerStay2D(Collider2D other) {
    }
    void OnTriggerEnter2D(Collider2D other) {
        if (other.name.ToLower() == "player" || other.name.ToLower().Contains("tank")) {
            TankController ts = other.gameObject.GetComponent<TankController>();
            if (ts == null)
                return;
            if (ts.ID == playerId)
                return;
            float now = Time.time;
            if (explided)
                return;
            explided = true;
            explode(transform.position);
            Invoke("removeParticles", 1f);

            GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
            GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<CircleCollider2D>().enabled = false;
            Destroy(gameObject, 0.3f);
        }

    }
}
