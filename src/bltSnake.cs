/*
 * A shell whose head flies under physics while detached body segments trail behind it. On a timer,
 * each segment takes the position and rotation the segment ahead of it had at the previous tick.
 * Entering terrain makes gravity negative and each exit negates it again, until bounceCount exits
 * end in an explosion. A tank whose TankController ID differs from the shooter's also makes it
 * explode. Exploding or leaving the play bounds destroys the detached segments along with the
 * head.
 */
using System.Collections.Generic;
using UnityEngine;

public class bltSnake : Shellik
{
    /// <summary>
    /// لیست پارتیکل های ایجاد شده در برخورد گلوله
    /// </summary>
    List<UnityEngine.Object> createdParticles = new List<UnityEngine.Object>();

    public Transform[] trfBodyParts;
    private Vector2[] lastPositions;
    private float[] lastRotations;
    public float interval = 10f;

    private CircleCollider2D cc;
    private float CollisionEnterStartTime;
    private static int nn;

    private GameObject[] gos;

    private float t;
    private float _interval = 0.1f;

    public void Start()
    {
        base.Start();

        // A negative startDirection flips the local y scale, so a leftward shot is not drawn
        // upside down after it is rotated to face its velocity.
        if (startDirection < 0)
            this.transform.localScale = new Vector3(this.transform.localScale.x, -this.transform.localScale.y, transform.localScale.z);

        gos = new GameObject[trfBodyParts.Length];

        Vector2 currentVelocity = rg.velocity;
        float angle = Mathf.Atan2(currentVelocity.y, currentVelocity.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(0f, 0f, angle);

        // Every record starts at segment 0's position and the head's angle, so all segments begin
        // stacked and spread out as the head moves.
        lastPositions = new Vector2[trfBodyParts.Length];
        lastRotations = new float[trfBodyParts.Length];
        for (int i = 0; i < trfBodyParts.Length; i++)
        {
            // Segment 0 stays a child of the head and is not put in gos. The others are
            // unparented, so they no longer move with the head's transform.
            if (i != 0)
            {
                gos[i] = trfBodyParts[i].gameObject;
                trfBodyParts[i].parent = null;
            }
            lastPositions[i] = trfBodyParts[0].position;
            lastRotations[i] = this.transform.rotation.eulerAngles.z;
        }

        cc = GetComponent<CircleCollider2D>();
        cc.enabled = true;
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
                this.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
                this.GetComponent<Rigidbody2D>().isKinematic = true;
                this.GetComponent<CircleCollider2D>().enabled = false;
                Destroy(this.gameObject, 0.3f);
                foreach (GameObject go in gos)
                {
                    Destroy(go, 0.3f);
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Entering terrain while falling turns gravity upward. With gravityScale 1, entry gives
        // -1, an exit below bounceCount gives 1 again, and the next entry gives -1.
        if (other.tag == "Terrain")
        {
            if (rg.gravityScale > 0)
                rg.gravityScale = -rg.gravityScale;
        }

        if (other.name.ToLower() == "player" || other.name.ToLower().Contains("tank"))
        {
            TankController player = other.gameObject.GetComponent<TankController>();
            if (player == null)
                return;

            // The shooter's own tank is skipped.
            if (player.ID == playerId)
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
            foreach (GameObject go in gos)
            {
                Destroy(go, 0.3f);
            }
        }
    }

    void Update()
    {
        MoveSnakeBody(Time.deltaTime);
        // This triggers outside x -10 to 1370, below y -100 or above y 2500. It clears the
        // detached segments, which the head's own cleanup would not reach.
        if (transform.position.y > 2500 || transform.position.y < -2000 || transform.position.x < -10 || transform.position.x > 1370 || transform.position.y < -100)
        {
            if (!destroyed)
                foreach (GameObject go in gos)
                {
                    Destroy(go, 0.3f);
                }
        }
        base.Update();
    }

    private void MoveSnakeBody(float deltaTime)
    {
        // At zero speed the previous _interval is kept, which avoids a division by zero.
        if (rg.velocity.magnitude > 0)
        {
            // Dividing by speed keeps the spacing near interval units. For example, interval 10 at
            // speed 200 gives a 0.05 second tick, and 200 × 0.05 = 10.
            _interval = interval / rg.velocity.magnitude;
        }
        t -= deltaTime;

        if (t <= 0)
        {
            t = _interval;

            trfBodyParts[0].rotation = transform.rotation;
            // Positions are applied first and recorded afterwards, so each segment takes what the
            // segment ahead of it held at the previous tick.
            for (int i = 1; i < trfBodyParts.Length; ++i)
            {
                // Segments that are already destroyed are skipped, so the chain keeps working
                // while it is being torn down.
                if (trfBodyParts[i] != null)
                {
                    trfBodyParts[i].position = lastPositions[i - 1];
                    trfBodyParts[i].rotation = Quaternion.Euler(0f, 0f, lastRotations[i - 1]);
                }
            }
            for (int i = 0; i < trfBodyParts.Length; ++i)
            {
                if (trfBodyParts[i] != null)
                {
                    lastPositions[i] = trfBodyParts[i].position;
                    lastRotations[i] = trfBodyParts[i].rotation.eulerAngles.z;
                }
            }
        }
    }


}
