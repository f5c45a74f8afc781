/*
 * A shell that flies under physics until it touches terrain, then drops its Rigidbody2D and rolls
 * along TerrainManager.vertices in the same horizontal direction as its launch. Shot sets the
 * direction. OnCollisionEnter2D changes flight to rolling by destroying rg and making the collider
 * a trigger. Update moves x, spins the sprite and rests y on the segment below. Player and tank
 * contacts, or two seconds of rolling, end in explode2, and explided prevents a second blast.
 */
using System.Collections.Generic;
using UnityEngine;

public class bltRoller : Shellik
{
    [SerializeField]
    private CircleCollider2D cc;
    /// <summary>
    /// 0 until Shot runs, then -1 or +1. It scales both the step and the spin in Update.
    /// </summary>
    private int direction = 0;
    public GameObject activeAudio;

    private float CollisionEnterStartTime;
    public float r = 25f;
    private static int nn = 0;
    private List<UnityEngine.Object> createdParticles = new List<UnityEngine.Object>();
    private bool isMoving = false;
    /// <summary>
    /// Seconds of rolling left, counted down only while isMoving is set.
    /// </summary>
    private float life = 2;

    private void Awake()
    {
        cc = GetComponent<CircleCollider2D>();
    }

    public void Shot(Vector2 Force, int team, float _damage, string _playerId)
    {
        // Force.x of zero counts as rightward, so the roller follows the launch: Force.x of 0 or
        // more rolls right (+1), and a negative Force.x rolls left (-1).
        if (Force.x >= 0)
            direction = 1;
        else
            direction = -1;
        base.Shot(Force, team, _damage, _playerId);
    }

    public override void OnCollisionStay2D (Collision2D other)
    {
        
    }
    public override void OnCollisionEnter2D (Collision2D other)
    {
        // Destroying and clearing rg makes this switch happen once. As a trigger, the collider
        // then reports players and tanks to OnTriggerEnter2D.
        if (other.collider.name.ToLower() == "terrain" && rg != null)
        {
            Destroy(rg);
            rg = null;
            isMoving = true;
            cc.isTrigger = true;
            if (!activeAudio.active)
                activeAudio.active = true;
        }

        // Direct hits during flight explode at the contact point, while trigger hits and the
        // timeout use the shell's own position.
        if (other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))
        {
            if (explided)
                return;
            explode2(other.contacts[0].point);
        }
    }

    private void OnTriggerEnter2D(UnityEngine.Collider2D other)
    {
        if (other.name.ToLower() == "player" || other.name.ToLower().Contains("tank"))
        {
            if (explided)
                return;
            explided = true;
            explode2(transform.position);
        }
    }

    /// <summary>
    /// Stops rolling, clears rg, marks the shell exploded, runs the inherited explode at pos,
    /// disables the collider and destroys the GameObject.
    /// </summary>
    void explode2 (Vector2 pos)
    {
        isMoving = false;
        rg = null;
        float time = Time.time;
        explided = true;
        explode(pos);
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
                explode2(transform.position);
                return;
            }
            float XX = transform.position.x;
            Vector2[] TerrainVertices = TerrainManager.vertices;
            float myDegreeLine = 0;
            // No break, so on a shared vertex the angle of the later segment wins.
            for (int i = 0; i < TerrainVertices.Length - 1; i++)
            {
                if (XX >= TerrainVertices[i].x && XX <= TerrainVertices[i + 1].x)
                {
                    myDegreeLine = GetDegress(TerrainVertices[i], TerrainVertices[i + 1]);
                }
            }
            int ForceBase = 1000;
            float percent = 1;
            // Only falling segments, with angles in (270, 360], raise percent. For example, 300°
            // gives (360 - 300) / 75 + 1 = 1.8, while flat and rising segments stay at 1.
            if (myDegreeLine > 270 && myDegreeLine <= 360)
                percent = ((-myDegreeLine + 360) / 75f) + 1;
            // The step per second is 1000 / (segment length / percent) times direction. A flat
            // segment 40 long gives 25 units per second.
            transform.position = new Vector3(ForceBase / (GetLineLength(TerrainVertices, transform.position.x) / percent) * direction * Time.deltaTime, 0, 0) + transform.position;
            // One full turn per second, clockwise when rolling right, because the sign of
            // direction is negated.
            transform.Rotate((Vector3.forward) * Time.deltaTime * 360 * (-direction));
            // The offset is negative and subtracted in SetOnGround, which lifts the shell half its
            // radius above the line.
            SetOnGround(TerrainVertices, -(this.radius / 2));
        }
        base.Update();
    }

    /// <summary>
    /// Angle from center to point in [0, 360), with axis-aligned cases answered directly and
    /// identical points giving 270. Otherwise it uses Atan2 plus 360 when negative: (0,0) to
    /// (-1,-1) gives -135 + 360 = 225.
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
    /// Returns the length of the first segment whose x range contains x, or 1 if none does.
    /// </summary>
    public float GetLineLength(Vector2[] mainGround, float x)
    {
        for (int i = 0; i < mainGround.Length - 1; i++)
            if (x >= mainGround[i].x && x <= mainGround[i + 1].x)
                return Vector2.Distance(mainGround[i], mainGround[i + 1]);
        return 1;
    }

    /// <summary>
    /// Reads TerrainManager.vertices rather than the argument and interpolates y along the segment
    /// under x, minus OffsetY. For example, (0,0)-(20,10) at x = 10 with OffsetY -4 gives 0.5*10 +
    /// 0 + 4 = 9.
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
