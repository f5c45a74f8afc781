/*
 * A shell that, on its first contact with terrain, a player or a tank, spawns droneObject at its
 * position. It passes the shell's team, tank damage and damage table to the new object, then
 * freezes and removes itself after 0.3 s.
 */
using UnityEngine;

public class bltDrone : Shellik {

    public GameObject droneObject;
    public override void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.name.ToLower() == "terrain" || other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))
        {
            float time = Time.time;
            if (explided)
                return;
            explided = true;
            GameObject droned = Instantiate(droneObject);
            droned.transform.position = this.transform.position;
            // The spawned object may carry a dronePart or a MinigunPart. dronePart is tried first,
            // and if neither is present no values are passed.
            var script = droned.GetComponent<dronePart>();
            if (script != null)
            {
                script._team = this._team;
                script._tankDamage = this.TankDamage;
                script.Damages = this.Damages;
            }
            else
            {
                var minigun = droned.GetComponent<MinigunPart>();
                if (minigun != null)
                {
                    minigun._team = this._team;
                    minigun._tankDamage = this.TankDamage;
                    minigun.Damages = this.Damages;
                }
            }
            Invoke("removeParticles", 1f);
            GetComponent<Rigidbody2D>().velocity = new Vector2(0.0f, 0.0f);
            GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<CircleCollider2D>().enabled = false;
            Destroy(gameObject,0.3f);
        }

    }
}
