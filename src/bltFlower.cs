/*
 * A shell that stops on landing and, after a 0.8 s animation, fires ten explosions in a ring of
 * radius r around itself, one every 0.15 s. Either a first contact with terrain, a player or a
 * tank, or more than 0.1 s of terrain contact, starts ShotSinkhole. explided makes sure the
 * coroutine starts only once. Each ring blast takes its damage from the next Damages entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class bltFlower : Shellik {

    private float CollisionEnterStartTime;
    public float force = 1000f;
    private static int nn = 0;
    private List<UnityEngine.Object> createdParticles = new List<UnityEngine.Object>();
    public Rigidbody2D part;
    public Animator anim;
    public float r = 25f;

    public override void OnCollisionStay2D (Collision2D other)
    {
        if (this.CollisionEnterStartTime > 0f && ((double) Time.time - (double) this.CollisionEnterStartTime > 0.100000001490116 && other.collider.name.ToLower() == "terrain"))
        {
            if (this.explided)
                return;
          
            this.explided = true;
            this.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
            this.GetComponent<Rigidbody2D>().isKinematic = true;
            this.GetComponent<CircleCollider2D>().enabled = false;
            this.StartCoroutine(ShotSinkhole());
        }
    }

    public override void OnCollisionEnter2D (Collision2D other)
    {
        if (other.collider.name.ToLower() == "terrain")
            this.CollisionEnterStartTime = Time.time;
        if (other.collider.name.ToLower() == "terrain" || other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))
        {
            float time = Time.time;
            if (this.explided)
                return;
            this.explided = true;
            this.Invoke ("removeParticles", 1f);
            this.GetComponent<Rigidbody2D>().velocity = new Vector2(0.0f, 0.0f);
            this.GetComponent<Rigidbody2D>().isKinematic = true;
            this.GetComponent<CircleCollider2D>().enabled = false;
            this.StartCoroutine(ShotSinkhole());
        }

    }

    IEnumerator ShotSinkhole ()
    {
        anim.Play("bltFlower");
        yield return new WaitForSeconds (0.8f);
        float x = 0f, y = 0f;
        // i takes the values 90, 126, ... 414, giving ten angles 36° apart. Negating i starts the
        // ring straight below the shell, where i = 90 gives the offset (0, -r), and steps
        // clockwise from there.
        for (int i = 90; i < 450; i += 36) {
            x = Mathf.Cos (-i * Mathf.PI / 180f) * r;
            y = Mathf.Sin (-i * Mathf.PI / 180f) * r;
            explode2 (new Vector2 ((transform.position.x + x), (transform.position.y + y)));
            yield return new WaitForSeconds (0.15f);
        }
        yield return new WaitForSeconds (0.15f);
        Destroy (gameObject);
    }

    /// <summary>
    /// Number of blasts fired so far, used to pick each blast's Damages entry.
    /// </summary>
    int explosionCount = 0;
    protected void explode2 (Vector2 pos)
    {

        Camera.main.GetComponent<CameraEffects> ().Shake (0.5f, 2f);
        GameObject ex = Instantiate (this.explosionPrefab, pos, Quaternion.identity);
        nn++;
        CircleEfficient component = ex.GetComponent<CircleEfficient> ();
        component.team = (byte)this._team;
        component.playerId = this.playerId;
        component.radius = this.radius;

        // Damages must hold at least ten entries. Each blast adds TankDamage / 10 in integer
        // division: Damages[0] = 12 with TankDamage 25 gives 12 + 2 = 14.
        component.damage = Damages[explosionCount] + this.TankDamage / 10;
        explosionCount++;
        component.Rebuild ();
        component.CheckCollision ();
        Destroy (ex.transform.gameObject, 1.2f);
        ex.transform.name = "ex" + nn;
        this.createdParticles.Add (Instantiate (this.explosionParticlePrefab, pos, Quaternion.identity));
        explosions.Add(new expData() { pos = pos, radiusX = this.radius, radiusY = this.radius, minHeight = 25, depth = takhrib });
    }
}
