/*
 * An interactable drone that, two seconds after spawning and on each NextShot, looks for the
 * nearest enemy tank and, if it is within maxDistance, turns its gun and fires ten bullets. Start
 * registers the drone with InputManager. NextMove counts turns in count, and at count 3 the drone
 * plays DroneOut and unregisters. BulletCount stays raised while a check or a burst is pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class dronePart : InBattleInteractableObject {

    public Transform GunTransform;
    public Transform bulletStartPos;
    public GameObject BulletPrefabs;
    public int _team;
    public int _tankDamage;
    public string _playerId;
    public int maxDistance;
    public Animator anim;
    float myAngle;
    int count, explodeCount;
    public int[] Damages;
	void Start () {
        count = 1;
        BulletCount++;
        InputManager.AddInteractableObject(this);
        Invoke("CheckDistance",2);
    }
    void CheckDistance()
    {
        myAngle = GunTransform.transform.rotation.eulerAngles.z;
        BulletCount--;
        // mind starts at 100000, so with no enemy tanks the range test fails unless maxDistance is
        // at least 100000.
        List<TankController> targets = TerrainManager.tanks.FindAll((x)=>x.Team != _team);
        float mind = 100000;
        Vector2 target = Vector2.zero;
        foreach (var t in targets)
        {
            float d = Vector2.Distance(t.transform.position, GunTransform.position);
            if(d < mind)
            {
                mind = d;
                target = t.transform.position;
            }
        }
        if (mind <= maxDistance)
        {
            float angle = Vector2.Angle(GunTransform.position,target);
            float xDist = target.x - GunTransform.position.x;
            // This replaces the Vector2.Angle value with the world angle from the gun to the
            // target in degrees. A target 30 right and 30 above gives 45.
            angle = Mathf.Atan2(target.y - GunTransform.position.y, xDist) * 180.0f / Mathf.PI;
            Debug.Log(angle);
            ShootRifle(angle, 100);
        }
        else
        {
            // Out of range, the drone leaves only on its third turn, and earlier turns just wait.
            if(count == 3)
            StartCoroutine(End());
        }
    }
    IEnumerator End()
    {
        anim.Play("DroneOut");
        yield return new WaitForSeconds(1f);
        InputManager.DestroyInteractableObject(this);
    }
    void ShootRifle(float angle, float power)
    {
        StartCoroutine(_ShootRifle(angle,power));
    }
    IEnumerator _ShootRifle(float angle, float power)
    {
        float t = .5f;
        BulletCount++;
        SFXManager.instance.PlayInstance("robotArm", SFXType.GamePlay);
        // Turns the gun from myAngle to the target over 0.5 s, using LerpAngle so it takes the
        // shorter way round.
        if (myAngle != angle)
        {
            float time = 0;
            while (time < 1)
            {
                float curangle = Mathf.LerpAngle(myAngle, angle, time);
                GunTransform.rotation = Quaternion.Euler(0, 0, curangle);


                yield return null;
                time += Time.deltaTime / t;
            }
        }

        yield return new WaitForSeconds(0.1f);
            for (int i = 0; i < 10; i++)
            {
                var bit = Instantiate(BulletPrefabs, bulletStartPos.position, Quaternion.Euler(0f,0,0));
                // Each bullet flies along the angle at twice BulletShotPower. Its damage is
                // Damages[explodeCount] + _tankDamage / 30 in integer division, so 8 and 90 give
                // 11.
                bit.GetComponent<Shellik>().Shot(new Vector2(Mathf.Cos(angle * Mathf.PI / 180), Mathf.Sin(angle * Mathf.PI / 180)) * SharedInfo.settings.BulletShotPower.Get() * 2, _team, Damages[explodeCount] + _tankDamage / 30, _playerId);

                yield return new WaitForSeconds(0.1f);
            }

            if(count ==3)
            {
                anim.Play("DroneOut");
                yield return new WaitForSeconds(1f);
                InputManager.DestroyInteractableObject(this);
            }
        BulletCount--;
    }
    /// <summary>
    /// Returns early when turnNumber equals _trunNumber. Otherwise the base class handles the turn
    /// and count advances toward the exit at 3.
    /// </summary>
    public override void NextMove(int turnNumber)
    {
        if(_trunNumber == turnNumber)
        {
            return;
        }
        base.NextMove(turnNumber);
        count++;

    }
    public override void NextTarget()
    {
      
        base.NextTarget();
    }
    /// <summary>
    /// The increment here is undone by CheckDistance, so each check leaves BulletCount balanced.
    /// </summary>
    public override void NextShot()
    {
        base.NextShot();
        BulletCount++;
        CheckDistance();
    }
}
