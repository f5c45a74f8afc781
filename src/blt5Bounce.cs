/*
 * A bouncing shell. Each collision with terrain counts a bounce and plays a bounce sound until
 * bounceCount is reached, and then it explodes at the contact point. Hitting an object named
 * player, or one whose name contains tank, makes it explode at once.
 */
using UnityEngine;

public class blt5Bounce : Shellik
{
    public override void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.name.ToLower() == "terrain")
        {
            CollisionEnterStartTime = Time.time;
        }
        if (other.collider.name.ToLower() == "terrain")
        {
            float lastCollisionEnteredTime = Time.time;
            // explided is set here but never tested in this method, so terrain hits keep counting
            // bounces.
            explided = true;
            _bounce++;
            if (_bounce < bounceCount)
            {
                // The sound is skipped when no SFXManager instance exists. The bounce itself still
                // counts.
                if (SFXManager.instance != null)
                    SFXManager.instance.PlayInstance("bounce", SFXType.GamePlay);

            }
            else
            {
                // contacts[0] is the first contact point of this collision, so the blast lands
                // where the shell touched.
                explode(other.contacts[0].point);
                Invoke("removeParticles", 1f);
                this.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
                this.GetComponent<Rigidbody2D>().isKinematic = true;
                this.GetComponent<CircleCollider2D>().enabled = false;
                Destroy(this.gameObject, 0.3f);
            }
        }
        else if (other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))
        {
            explode(other.contacts[0].point);
            Invoke("removeParticles", 1f);
            this.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            this.GetComponent<Rigidbody2D>().isKinematic = true;
            this.GetComponent<CircleCollider2D>().enabled = false;
            Destroy(this.gameObject, 0.3f);
        }
    }
}
