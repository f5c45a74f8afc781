/*
 * A shell that flies under physics until it first touches terrain, then drops its Rigidbody2D and
 * rolls along the terrain polyline in TerrainManager.vertices, against the horizontal direction of
 * its launch. Shot fixes the rolling direction. OnCollisionEnter2D switches from flight to rolling
 * by destroying rg and turning the collider into a trigger. Update then moves x, spins the sprite
 * and snaps y onto the segment below. A player or tank contact, or two seconds of rolling, ends in
 * explode2, and explided stops a second explosion.
 */
using System.Collections.Generic;
using UnityEngine;

public class bltBackRoller : Shellik
{
    [SerializeField]
    private CircleCollider2D cc;
    /// <summary>
    /// Stays 0 until Shot runs, then holds -1 or +1 and multiplies both the step and the spin in
    /// Update.
    /// </summary>
    private int direction = 0;

    private float CollisionEnterStartTime;
    public float r = 25f;
    private static int nn = 0;
    private List<UnityEngine.Object> createdParticles = new List<UnityEngine.Object>();
    private bool isMoving = false;
    public GameObject activeAudio;
    /// <summary>
    /// Seconds of rolling left. It counts down only while isMoving is set.
    /// </summary>
    private float life = 2;

    private void Awake()
    {
        cc = GetComponent<CircleCollider2D>();
    }

    public void Shot(Vector2 Force, int team, float _damage, string _playerId)
    {
        // The sign is the opposite of Force.x, and zero counts as rightward: Force.x of 0 or more
        // rolls left (-1), and a negative Force.x rolls right (+1).
        if (Force.x >= 0)
            direction = -1;
        else
            direction = 1;
        base.Shot(Force, team, _damage, _playerId);
    }

    public override void OnCollisionStay2D (Collision2D other)
    {
        
    }
    public override void OnCollisionEnter2D (Collision2D other)
    {
        // The rg != null test means the switch to rolling happens only once, because rg is
        // destroyed and cleared here. After the collider becomes a trigger, player and tank
        // contacts arrive through OnTriggerEnter2D instead.
        if (other.collider.name.ToLower() == "terrain" && rg != null)
        {
            Destroy(rg);
            rg = null;
            isMoving = true;
            cc.isTrigger = true;
            if (!activeAudio.active)
                activeAudio.active = true;
        }

        // This branch handles direct hits during flight, while the collider is still solid.
        if (other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))
        {
            if (explided)
                return;
            explode2();
        }
    }
   
    private void OnTriggerEnter2D(UnityEngine.Collider2D other)
    {
        if (other.name.ToLower() == "player" || other.name.ToLower().Contains("tank"))
        {
            if (explided)
                return;
            explided = true;
            explode2();
        }
    }

    /// <summary>
    /// Stops rolling, clears rg, marks the shell exploded, runs the inherited explode at the
    /// current position, disables the collider and destroys the GameObject.
    /// </summary>
    void explode2 ()
    {
        isMoving = false;
        rg = null;
        float time = Time.time;
        explided = true;
        explode(transform.position);
        Invoke("removeParticles", 1f);
        GetComponent<CircleCollider2D>().enabled = false;
        Destroy(gameObject);
    }
    void Update()
    {
        if (isMoving)
        {
            life -= Time.deltaTime;
            if(life <= 0)
            {
                isMoving = false;
                explode2();
                return;
            }
            float XX = transform.position.x;
            Vector2[] TerrainVertices = TerrainManager.vertices;
            float myDegreeLine = 0;
            // No break, so when x sits exactly on a shared vertex the later segment's angle is
            // kept.
            for (int i = 0; i < TerrainVertices.Length - 1; i++)
            {
                if (XX >= TerrainVertices[i].x && XX <= TerrainVertices[i + 1].x)
                {
                    myDegreeLine = GetDegress(TerrainVertices[i], TerrainVertices[i + 1]);
                }
            }
            int ForceBase = 1000;
            float percent = 1;
            // Only falling segments, with angles in (270, 360], raise percent. For example, 315°
            // gives (360 - 315) / 75 + 1 = 1.6. Flat and rising segments keep 1.
            if (myDegreeLine > 270 && myDegreeLine <= 360)
                percent = ((-myDegreeLine + 360) / 75f) + 1;
            // The speed is 1000 / (segment length / percent) per second in the roll direction. A
            // flat segment 50 long gives 20 units per second, and a shorter or steeper falling
            // segment gives more.
            transform.position = new Vector3(ForceBase / (GetLineLength(TerrainVertices, transform.position.x) / percent) * direction * Time.deltaTime, 0, 0) + transform.position;
            // Spins one full turn per second, clockwise when rolling right because the sign is
            // negated.
            transform.Rotate((Vector3.forward) * Time.deltaTime * 360 * (-direction));
            // SetOnGround subtracts the offset, so the negative value lifts the shell half its
            // radius above the line.
            SetOnGround(TerrainVertices, -(this.radius / 2));
        }
        base.Update();
    }

    /// <summary>
    /// Returns the angle from center to point in [0, 360). Axis-aligned cases are answered
    /// directly, and identical points give 270. Other cases use Atan2 plus 360 when negative:
    /// center (0,0) and point (1,-1) give -45 + 360 = 315.
    /// </summary>
    public static float GetDegress(Vector2 center, Vector2 point)
    {
        if (center.x == point.x)
        {
            if (point.y > center.y)
            {
                return 90f;
            }
            return 270f;
        }
        else
        {
            if (center.y == point.y)
            {
                if (point.x > center.x)
                {
                    return 0f;
                }
                return 180f;
            }
            float deltaY = point.y - center.y;
            float deltaX = point.x - center.x;
            float angleInDegrees = (float)((Mathf.Atan2(deltaY, deltaX) / Mathf.PI) * 180.0);
            if (angleInDegrees < 0f)
            {
                angleInDegrees += 360f;
            }
            return angleInDegrees;
        }
    }

    /// <summary>
    /// Length of the first segment whose x range holds x, or 1 when no segment does.
    /// </summary>
    public float GetLineLength(Vector2[] mainGround, float x)
    {
        for (int i = 0; i < mainGround.Length - 1; i++)
            if (x >= mainGround[i].x && x <= mainGround[i + 1].x)
                return Vector2.Distance(mainGround[i], mainGround[i + 1]);
        return 1;
    }

    /// <summary>
    /// Rereads TerrainManager.vertices in place of the passed array, then sets y by linear
    /// interpolation along the segment under x, minus OffsetY. For example, segment (0,10)-(10,20)
    /// at x = 4 with OffsetY -5 gives 1*4 + 10 + 5 = 19.
    /// </summary>
    private void SetOnGround(Vector2[] mainGround, int yOffset = 0)
    {
        float OffsetY = yOffset;
        float XX = transform.position.x;
        mainGround = TerrainManager.vertices;
        for (int i = 0; i < mainGround.Length - 1; i++)
        {
            if (XX >= mainGround[i].x && XX <= mainGround[i + 1].x)
            {

                float SlopeLine = (mainGround[i + 1].y - mainGround[i].y) / (mainGround[i + 1].x - mainGround[i].x);
                int StartLoop = 0, EndLoop = 0;
                if (mainGround[i].x < XX)
                {
                    StartLoop = (int)mainGround[i].x;
                    EndLoop = (int)XX;
                }
                else
                {
                    EndLoop = (int)mainGround[i].x;
                    StartLoop = (int)XX;
                    
                }
                for(int k = StartLoop; k < EndLoop; k++)
                {
                }

                float Yh = SlopeLine * (XX - mainGround[i].x) + mainGround[i].y - OffsetY;

                transform.localPosition = new Vector3(transform.position.x, Yh, transform.position.z);
            }
        }
    }
}
