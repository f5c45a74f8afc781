/*
 * A shell that, on first touching terrain, removes its Rigidbody and becomes a trigger. It then
 * crawls along the terrain polyline in its launch direction for up to 3.5 seconds and explodes
 * when that time runs out. Touching a tank-named object explodes it sooner. Update switches which
 * of four visuals is shown whenever spriteType changes. While the shell is moving, Update looks up
 * the terrain segment under it to set its angle, step size and height. explode2 is the common
 * exit, and it destroys the object at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class bltPacMan : Shellik
{
    private float life = 3.5f;
    private CircleCollider2D cc;
    private int direction;
    private float CollisionEnterStartTime;
    private static int nn;

    [SerializeField]
    int lastSpriteType = -1;


    /// <summary>
    /// لیست پارتیکل های ایجاد شده در برخورد گلوله
    /// </summary>
    List<UnityEngine.Object> createdParticles = new List<UnityEngine.Object>();

    public GameObject pacManObject;
    public GameObject sprite1;
    public GameObject sprite2;
    public GameObject sprite3;
    public float r = 25;

    public int spriteType;

    private void Awake()
    {
        // Every visual starts hidden. Because lastSpriteType is -1, the first Update shows the one
        // that spriteType selects.
        sprite3.active = sprite2.active = sprite1.active = pacManObject.active = false;
        cc = GetComponent<CircleCollider2D>();
    }

    public void Shot(Vector2 Force, int team, float _damage, string _playerId)
    {
        if (Force.x >= 0)
            direction = 1;
        else
            direction = -1;
        if (direction < 0)
        {
            // An x scale of -1 mirrors every visual horizontally for leftward shots.
            pacManObject.transform.localScale = sprite1.transform.localScale = sprite2.transform.localScale = sprite3.transform.localScale = new Vector3(-1, 1, 1);
        }
        base.Shot(Force, team, _damage, _playerId);
    }
    public override void OnCollisionStay2D(Collision2D other)
    {

    }

    bool isMoving = false;
    public override void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.name.ToLower() == "terrain" && rg != null)
        {
            // Removing the Rigidbody stops physics, so Update moves the shell by hand. Setting rg
            // to null keeps this block from running twice.
            Destroy(rg);
            rg = null;
            isMoving = true;
            // From here on, contacts with tanks arrive through OnTriggerEnter2D instead of this
            // method.
            cc.isTrigger = true;
        }
        if (other.collider.name.ToLower() == "player" || other.collider.name.ToLower().Contains("tank"))
        {
            if (explided) return;
            explided = true;
            explode2(other.contacts[0].point);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name.ToLower() == "player" || other.name.ToLower().Contains("tank"))
        {
            if (explided) return;
            explided = true;
            explode2(transform.position);
        }
    }

    void explode2(Vector2 pos)
    {
        isMoving = false;
        rg = null;
        float lastCollisionEnteredTime = Time.time;
        explided = true;
        explode(pos);
        Invoke("removeParticles", 1f);
        GetComponent<CircleCollider2D>().enabled = false;
        // Unlike the other shells, this one is destroyed immediately and not after 0.3 seconds.
        Destroy(this.gameObject);
    }

    private void Update()
    {
        // Visuals are toggled only when spriteType changes, not every frame.
        if (spriteType != lastSpriteType)
        {
            lastSpriteType = spriteType;
            pacManObject.active = spriteType == 0;
            sprite1.active = spriteType == 1;
            sprite2.active = spriteType == 2;
            sprite3.active = spriteType == 3;
        }

        if (isMoving)
        {
            life -= Time.deltaTime;
            if (life <= 0)
            {
                isMoving = false;
                // If another path has already exploded the shell, this returns early and skips
                // base.Update for this frame.
                if (explided) return;
                else
                {
                    explided = true;
                    explode2(transform.position);
                    return;
                }
            }

            float x = transform.position.x;
            Vector2[] a = TerrainManager.vertices;
            float degree = 0;
            // x is checked against every segment. When x sits exactly on a shared vertex, the
            // later segment wins.
            for (int i = 0; i < a.Length - 1; i++)
            {
                if (x >= a[i].x && x <= a[i + 1].x)
                {
                    degree = GetDegress(a[i], a[i + 1]);
                }
            }
            float ForceBase = 1000;
            float mirr = 1;
            // Angles between 270 and 360 speed the shell up. For example, 330 gives 30/75 + 1 =
            // 1.4.
            if (degree > 270 && degree <= 360)
            {
                float dgress = -degree + 360;
                mirr = (dgress / 75) + 1;
            }

            // The step is 1000 / (segment length / mirr) * direction * dt. A segment 100 long with
            // mirr 1 and dt 0.02 gives 0.2, so longer segments give slower movement.
            transform.position = new Vector3((ForceBase / (GetLineLength(a, transform.position.x) / mirr)) * direction * Time.deltaTime, 0, 0) + transform.position;
            transform.rotation = Quaternion.Euler(0f, 0f, degree);
            // offset is -(radius/2) and is subtracted from the line height, so the shell rides
            // radius/2 above the ground.
            SetOnGround(a, -(radius / 2));
        }

        base.Update();
    }

    /// <summary>
    /// Returns the direction from center to point in degrees from 0 to 360. Vertical and horizontal
    /// pairs map straight to 90, 270, 0 or 180. Otherwise a negative atan2 result is shifted up, so
    /// (0,0) to (1,-1) gives 315.
    /// </summary>
    public static float GetDegress(Vector2 center, Vector2 point)
    {

        if (center.x == point.x)
        {
            if (point.y > center.y)
                return 90;
            else
                return 270;
        }

        if (center.y == point.y)
        {
            if (point.x > center.x)
                return 0;
            else
                return 180;
        }
        float deltaY = point.y - center.y;
        float deltaX = point.x - center.x;

        float angleInDegrees = Mathf.Atan2(deltaY, deltaX) / Mathf.PI * 180;

        if (angleInDegrees < 0)
            angleInDegrees += 360;
        return angleInDegrees;
    }

    /// <summary>
    /// Returns the length of the first segment whose x range contains x, or 1 when x is off the
    /// polyline.
    /// </summary>
    public float GetLineLength(Vector2[] mainGround, float x)
    {
        for (int i = 0; i < mainGround.Length - 1; i++)
        {
            if (x >= mainGround[i].x && x <= mainGround[i + 1].x)
            {
                return Vector2.Distance(mainGround[i], mainGround[i + 1]);
            }
        }
        return 1;
    }

    /// <summary>
    /// Interpolates the terrain height at the current x and moves the shell there, minus yOffset.
    /// </summary>
    private void SetOnGround(Vector2[] mainGround, int yOffset)
    {
        //set on top of ground
        float offset = yOffset;
        float posX = transform.position.x;
        mainGround = TerrainManager.vertices;

        for (int i = 0; i < mainGround.Length - 1; i++)
        {
            if (posX >= mainGround[i].x && posX <= mainGround[i + 1].x)
            {
                // b is the slope of the segment, so retu is the straight-line height at posX.
                float b = (mainGround[i + 1].y - mainGround[i].y) / (mainGround[i + 1].x - mainGround[i].x);

                float retu = (b * (posX - mainGround[i].x)) + mainGround[i].y - offset;
                transform.localPosition = new Vector3(transform.position.x, retu, transform.position.z);
            }
        }
    }
}
