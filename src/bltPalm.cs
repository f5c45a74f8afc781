/*
 * Shell that carries a PalmPart: on its first hit on terrain, a player or a tank, or after resting
 * on terrain over 0.1 s, it spawns one PalmPart where it is and hands it its damage data. On a hit
 * it also plays the cluster sound, freezes and is removed after 0.3 s, while the resting path
 * destroys it at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class bltPalm : Shellik
{
    public PalmPart SingleShotPart;
    List<UnityEngine.Object> createdParticles = new List<Object>();

    float CollisionEnterStartTime;
    static int nn;
    public override void OnCollisionStay2D(Collision2D other)
    {
        if (CollisionEnterStartTime > 0 && Time.time - CollisionEnterStartTime > 0.1f && other.collider.name.ToLower() == "terrain")
        {
            if (explided)
                return;
            explided = true;
            ShotFireworks();
            Destroy(gameObject);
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
            if (SFXManager.instance != null)
            {
                SFXManager.instance.Play("ClusterExplosion", SFXType.GamePlay);
            }

            ShotFireworks();
            Invoke("removeParticles", 1);

            GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
            GetComponent<Rigidbody2D>().isKinematic = true;
            GetComponent<CircleCollider2D>().enabled = false;
            Destroy(gameObject, 0.3f);
        }

    }
    private void ShotFireworks()
    {
        PalmPart sh = Instantiate(SingleShotPart, this.transform.position, Quaternion.Euler(0f, 0f, 0));
        sh._tankDamage = TankDamage;
        sh.playerId = playerId;
        // Assigns the same Damages array, not a copy, so changes on either side show in both; the
        // part needs five entries.
        sh.Damages = Damages;
        sh._team = _team;
    }
}
