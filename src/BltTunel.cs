/*
 * A shell that burrows through terrain. Entering terrain switches on jackHammerObject and, while
 * gravity still pulls it down, halves its velocity and sets gravity to zero. Each exit from
 * terrain counts a bounce and negates gravityScale until bounceCount is reached, and the last exit
 * makes it explode. Touching a tank-named object that has a TankController also makes it explode.
 * The explided flag keeps the explode, freeze and destroy sequence to a single run.
 */
using System.Collections.Generic;
using UnityEngine;

public class BltTunel : Shellik
{
    /// <summary>
    /// لیست پارتیکل های ایجاد شده در برخورد گلوله
    /// </summary>
    List<UnityEngine.Object> createdParticles = new List<UnityEngine.Object>();

    public GameObject jackHammerObject;

    private CircleCollider2D cc;
    private float CollisionEnterStartTime;
    private static int nn;

    private void Start()
    {
        cc = GetComponent<CircleCollider2D>();
        // The collider is switched on at start, since the trigger callbacks below depend on it.
        cc.enabled = true;
        base.Start();
    }

    private void EnableCircleCollider()
    {
        cc.enabled = true;
    }

    public virtual void OnTriggerStay2D(Collider2D other)
    {


    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (explided)
            return;

        if (other.tag == "Terrain")
        {
            _bounce++;
            // _bounce is incremented before the test, so counting from 0 with bounceCount 3, exits
            // one and two negate gravity and the third explodes.
            if (_bounce < bounceCount)
            {
                rg.gravityScale = -rg.gravityScale;
            }
            else
            {
                float lastCollisionEnteredTime = Time.time;
                if (explided) return;
                explided = true;
                explode(transform.position);
                Invoke("removeParticles", 1f);
                // Zeroing velocity, making the body kinematic and disabling the collider stop any
                // further movement and triggers during the 0.3 second delay before destruction.
                this.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
                this.GetComponent<Rigidbody2D>().isKinematic = true;
                this.GetComponent<CircleCollider2D>().enabled = false;
                Destroy(this.gameObject, 0.3f);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Terrain")
        {
            jackHammerObject.active = true;

            // Only the first entry while gravity is positive halves the speed. Once gravityScale
            // is 0, later entries skip this block.
            if (rg.gravityScale > 0)
            {
                rg.velocity = rg.velocity / 2;
                rg.gravityScale = 0;
            }
        }
        if (other.name.ToLower() == "player" || other.name.ToLower().Contains("tank"))
        {
            // Objects named like a tank but without a TankController are ignored and do not set
            // explided.
            if (other.gameObject.GetComponent<TankController>() == null)
                return;

            float lastCollisionEnteredTime = Time.time;
            if (explided) return;
            explided = true;
            explode(transform.position);
            Invoke("removeParticles", 1f);
            this.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            this.GetComponent<Rigidbody2D>().isKinematic = true;
            this.GetComponent<CircleCollider2D>().enabled = false;
            Destroy(this.gameObject, 0.3f);
        }
    }
}
