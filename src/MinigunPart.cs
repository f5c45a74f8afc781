/*
 * Places a minigun on the terrain, then on each shot turn aims at the nearest enemy tank within
 * maxDistance and fires a ten-bullet burst. Start snaps it to the ground and schedules
 * CheckDistance one second later, and NextShot calls CheckDistance again. CheckDistance turns the
 * gun and spawns Shellik bullets through _ShootRifle. NextMove advances count, and once count is 2
 * either the burst coroutine or an out-of-range check plays the exit animation and destroys the
 * object through InputManager. Shellik.BulletCount is raised in Start, NextShot and at burst
 * start, and lowered in CheckDistance and at burst end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MinigunPart : InBattleInteractableObject
{
    public Transform GunTransform;
    public GameObject BulletPrefabs;
    public int _team;
    public int _tankDamage;
    public string _playerId;
    public int maxDistance;
    public Animator anim;
    public Transform bulletStartTransform;
    /// <summary>
    /// Target bearing in degrees from the gun, as computed with Atan2 in CheckDistance.
    /// </summary>
    private float angle;
    /// <summary>
    /// The gun's current z rotation, reread from GunTransform at each check; the turn in
    /// _ShootRifle starts from it.
    /// </summary>
    private float myAngle;
    /// <summary>
    /// Seconds the gun takes to turn onto the target: tt advances by deltaTime / t each frame, so
    /// 0.5 takes about half a second.
    /// </summary>
    public float t;
    private int shotCount;
    /// <summary>
    /// Turn counter, 1 from Start and raised by NextMove; at 2 the minigun exits after its check or
    /// burst.
    /// </summary>
    private int count;
    public int[] Damages;
    public MuzzleFlashController muzzleFlash;
    /// <summary>
    /// Holds the last nearest-enemy position; if no enemy is found it keeps its old value.
    /// </summary>
    private Vector2 target = Vector2.zero;
    // Start is called before the first frame update
    void Start()
    {
        count = 1;
        // Raised here and lowered again at the start of the delayed CheckDistance.
        Shellik.BulletCount++;
        InputManager.AddInteractableObject(this);
        Vector3 rot = transform.rotation.eulerAngles;
        myAngle = rot.z;
        Invoke(nameof(CheckDistance), 1f);
        SetOnGround();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void CheckDistance()
    {
        myAngle = GunTransform.transform.rotation.eulerAngles.z;
        Shellik.BulletCount--;
        // Only tanks of another team are candidates; with none, dis stays at 100000, so there is
        // no shot unless maxDistance is at least that.
        var tanks = TerrainManager.tanks.FindAll(x => x.Team != _team);
        float dis = 100000f;
        foreach (var tank in tanks)
        {
            float distToTank = Vector2.Distance(tank.transform.position, GunTransform.position);
            if (distToTank < dis)
            {
                dis = distToTank;
                target = tank.transform.position;
            }
        }
        if (dis <= maxDistance)
        {
            var xDist = target.x - GunTransform.position.x;
            var yDist = target.y - GunTransform.position.y;
            // Bearing in degrees: a target 10 units right of and 10 units above the gun gives
            // Atan2(10, 10) = 45.
            angle = Mathf.Atan2(yDist, xDist) * 180 / Mathf.PI;
            Debug.Log(angle);
            Debug.Log(myAngle);
            ShootRifle(angle, 100);
        }
        else
        {
            // Out of range on the second turn: exit without firing.
            if (count == 2)
            {
                StartCoroutine(End());
            }
        }
    }

    IEnumerator End()
    {
        anim.Play("minigunExit");
        yield return new WaitForSeconds(1f);
        InputManager.DestroyInteractableObject(this);
    }

    void ShootRifle(float angle, float power)
    {
        StartCoroutine(_ShootRifle(angle, power));

    }
    IEnumerator _ShootRifle(float angle, float power)
    {
        Shellik.BulletCount++;
        SFXManager.instance.PlayInstance("robotArm", SFXType.GamePlay);
        // LerpAngle turns the short way round, so going from 350 to 10 passes through 0 rather
        // than through 180.
        if (myAngle != angle)
        {
            float tt = 0;
            while (tt < 1)
            {
                float ang = Mathf.LerpAngle(myAngle, angle, tt);
                GunTransform.rotation = Quaternion.Euler(0, 0, ang);
                yield return null;
                tt += Time.deltaTime / t;
            }
        }
        yield return new WaitForSeconds(0.2f);
        anim.Play("minigunShot");
        yield return new WaitForSeconds(0.3f);
        // Ten bullets 0.07 s apart; each spawns unrotated and takes its heading only from the
        // velocity vector.
        for (int i = 0; i < 10; i++)
        {
            var bullet = Instantiate(BulletPrefabs, bulletStartTransform.position, Quaternion.Euler(0, 0, 0));
            muzzleFlash.Play();
            // shotCount is never reset, so each burst reads the next ten entries of Damages, and
            // the array needs ten entries per burst fired. _tankDamage / 20 is integer division:
            // 39 gives 1. Speed is BulletShotPower times 2 along the aim.
            bullet.GetComponent<Shellik>().Shot(new Vector2(Mathf.Cos(angle * Mathf.PI / 180), Mathf.Sin(angle * Mathf.PI / 180)) * SharedInfo.settings.BulletShotPower.Get()*2, _team, Damages[shotCount] + _tankDamage / 20, _playerId);
            shotCount++;
            yield return new WaitForSeconds(0.07f);
        }
        if (count == 2)
        {
            anim.Play("minigunExit");
            yield return new WaitForSeconds(1f);
            InputManager.DestroyInteractableObject(this);
        }
        Shellik.BulletCount--;

    }
    public override void NextMove(int turnNumber)
    {
        // A call with the same turn number as _trunNumber returns before base.NextMove and the
        // count increment.
        if (_trunNumber == turnNumber)
            return;
        base.NextMove(turnNumber);

        count++;
    }

    public override void NextTarget()
    {
        base.NextTarget();
    }

    public override void NextShot()
    {
        base.NextShot();
        // Raised before CheckDistance, which lowers it again at its start.
        Shellik.BulletCount++;
        CheckDistance();
    }

    #region Placement
    void SetOnGround()
    {
        Vector2[] verts = TerrainManager.vertices;
        if (AutoSetOnGround)
        {
            float off = 0;
            float x = transform.position.x;
            // Finds the terrain segment whose x span holds this x; the loop does not stop at a
            // match, but at a shared vertex both segments give that vertex's y.
            for (int i = 0; i < verts.Length - 1; i++)
            {
                if (x >= verts[i].x && x <= verts[i + 1].x)
                {
                    float angle = TankController.GetDegress(verts[i], verts[i + 1]);

                    // Linear interpolation on the segment: with vertices (0,0) and (10,5) and x =
                    // 4, m = 0.5 and y = 2.
                    float m = (verts[i + 1].y - verts[i].y) / (verts[i + 1].x - verts[i].x);
                    float y = m * (x - verts[i].x) + verts[i].y;

                    y -= off;

                    transform.localPosition = new Vector3(transform.position.x, y, transform.position.z);
                }
            }
        }
    }
    #endregion
}
