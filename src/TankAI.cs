/*
 * Runs an AI opponent tank in two phases. Move scores each terrain point with AnalyseMap, picks
 * one of the best-scoring points at random and drives there through the DoMove coroutine. Target
 * chooses a bullet from a randomly built deck, finds an aim with FindNewAim, adds trophy-scaled
 * error, sets power and then turns the barrel with ChangeAngleInNSeconds, which writes the chosen
 * bullet id to the tank. tankDeck, ModeMove and moveOffset are state shared across these calls.
 * Target clears ModeMove, which ends any movement still running. Aiming sweeps angles, searches
 * power per angle, and simulates each shot against colliders to keep only the hits near the enemy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class TankAI : MonoBehaviour
{
    public TankController tank;
    public TankController enemy;
    /// <summary>
    /// This is the per-step gravity term in the trajectory formula used by FindPointY and
    /// FindNewAim.
    /// </summary>
    public float GravityScale = 0.073f;
    /// <summary>
    /// Terrain outline points that AnalyseMap reads. Points at (0,0) and points with x equal to the
    /// map width are dropped there.
    /// </summary>
    public Vector2[] ground;
    /// <summary>
    /// Set true by Move and false by Target. DoMove keeps stepping only while it stays true.
    /// </summary>
    private bool ModeMove;
    /// <summary>
    /// Trophy counts are clamped at maxTrophy. Angle and power tolerances scale linearly between
    /// their min and max over this range.
    /// </summary>
    private int maxTrophy = 1000;
    private int minTrophy = 0;
    private int minAngleTelorance = 5;
    private int maxAngleTelorance = 30;
    private int minPowerTelorance = 5;
    private int maxPowerTelorance = 30;
    /// <summary>
    /// The signed distance still to travel. DoMove reduces it by each actual displacement.
    /// </summary>
    private float moveOffset;

    /// <summary>
    /// List of vector for view ai view in game
    /// </summary>
    List<Vector2> giz = new List<Vector2>();

    private void Awake()
    {
        tank = GetComponent<TankController>();
    }

    public void Update()
    {
    }

    /// <summary>
    /// Works at one fixed angle. It first probes powers 45 and 55 to see which way reduces the
    /// vertical miss at the enemy's x. It then scans powers 50..109 upward or 50..11 downward and
    /// keeps the power with the smallest miss. The aim is added only when that miss is under 100.
    /// For example, if distanceDown is 40 and distanceUp is 12, the upward scan runs.
    /// </summary>
    public void FindAngleBestPower(float angle, List<Aim> allAims)
    {
        float power = 50;
        // The angle is set before the start position is read. FindNewAim saves and restores the
        // tank's angle around its sweep.
        tank.Angle = angle;

        float x = tank.BulletStartPosition.transform.position.x;
        float y = tank.BulletStartPosition.transform.position.y;
        float endY = enemy.transform.position.y;

        float foundY = FindPointY(x, y, angle, power);

        float powerStep = 5;
        float distanceDown = Mathf.Abs(FindPointY(x, y, angle, power - powerStep) - endY);
        float distanceUp = Mathf.Abs(FindPointY(x, y, angle, power + powerStep) - endY);

        if (Mathf.Abs(distanceDown) > Mathf.Abs(distanceUp))
        {
            float distance = Mathf.Abs(foundY - endY);
            float bestPower = 50;
            for (int i = 50; i < 110; i++)
            {
                // A power only replaces the current best when it strictly beats the miss at power
                // 50. When nothing beats it, bestPower stays 50.
                float miss = Mathf.Abs(FindPointY(x, y, angle, i) - endY);
                if (miss < distance)
                {
                    distance = miss;
                    bestPower = i;
                }
            }

            if (distance < 100)
            {
                allAims.Add(new Aim()
                {
                    angle = angle,
                    power = bestPower,
                    distance = distance
                });
            }
        }
        else
        {
            float distance = Mathf.Abs(foundY - endY);
            float bestPower = 50;
            for (int i = 50; i > 10; i--)
            {
                float miss = Mathf.Abs(FindPointY(x, y, angle, i) - endY);
                if (miss < distance)
                {
                    distance = miss;
                    bestPower = i;
                }
            }

            if (distance < 100)
            {
                allAims.Add(new Aim()
                {
                    angle = angle,
                    power = bestPower,
                    distance = distance
                });
            }
        }
    }

    /// <summary>
    /// Converts degrees and power into per-step speeds, where power 100 gives 10 units per step. It
    /// computes the number of steps t needed to reach the enemy's x and returns the height there.
    /// The gravity drop GravityScale*t(t+1)/2 is the sum GravityScale*(1+2+...+t). Example: angle
    /// 45, power 100 and dx 200 give speeds ≈7.07 and t≈28.3, so the height is ≈200 − 30.2 ≈ 170
    /// above the start.
    /// </summary>
    private float FindPointY(float x, float y, float angle, float power)
    {
        float horisantalSpeed = Mathf.Cos(angle * Mathf.PI / 180) * 10 * (power / 100);
        float verticalSpeed = Mathf.Sin(angle * Mathf.PI / 180) * 10 * (power / 100);

        float t = ((enemy.transform.position.x - x) / horisantalSpeed);
        return y + (verticalSpeed * t - GravityScale * (t) * (t + 1) / 2);
    }

    /// <summary>
    /// Print line for viuew in game
    /// </summary>
    public void OnDrawGizmos()
    {
        if (!Application.isEditor)
        {
            return;
        }

        // Draws the sample points that CheckDirectBulletWay last stored, joined in order as one
        // green polyline.
        for (int i = 0; i < giz.Count - 1; i++)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(giz[i], giz[i + 1]);
        }
    }

    /// <summary>
    /// Walks in steps of 10 along the straight line from the tank's position to the enemy's and
    /// reads terrain from TerrainManager.vertices at index x/10, one vertex per 10 units. It
    /// returns false as soon as the line passes less than 25 above the terrain, and also when both
    /// share an x. Example: tank at (100,300), enemy at (400,240) gives a = −0.2, and at x 250 the
    /// line height is 270, so that sample is clear only while the terrain is below 245.
    /// </summary>
    private bool CheckDirectBulletWay()
    {
        float a = (enemy.transform.position.y - tank.transform.position.y) / (enemy.transform.position.x - tank.transform.position.x);

        if (Application.isEditor)
        {
            // The stored points are reset on each check, so the gizmo shows only the latest line.
            giz.Clear();
        }

        if (tank.transform.position.x < enemy.transform.position.x)
        {
            for (int i = (int)tank.transform.position.x; i < enemy.transform.position.x; i += 10)
            {
                float height = a * (i - (int)tank.transform.position.x) + (int)tank.transform.position.y;

                if (Application.isEditor)
                {
                    giz.Add(new Vector2(i, height));
                }

                float terrainHeight = TerrainManager.vertices[i / 10].y;

                if ((height - 25) < terrainHeight)
                {
                    return false;
                }
            }
        }
        else if (tank.transform.position.x > enemy.transform.position.x)
        {
            for (int i = (int)tank.transform.position.x; i > enemy.transform.position.x; i -= 10)
            {
                float height = a * (i - (int)tank.transform.position.x) + (int)tank.transform.position.y;

                if (Application.isEditor)
                {
                    giz.Add(new Vector2(i, height));
                }

                float terrainHeight = TerrainManager.vertices[i / 10].y;

                if ((height - 25) < terrainHeight)
                {
                    return false;
                }
            }
        }
        else
        {
            return false;
        }


        return true;
    }

    /// <summary>
    /// The direct mode aims straight at the enemy with atan2 at power 100, and returns null when
    /// checkTerrain is set and the straight line is blocked. Otherwise it sweeps angles every 3
    /// degrees over the half-plane facing the enemy: −89..88 when the enemy is to the right,
    /// 91..178 when it is to the left. Each angle goes through FindAngleBestPower, and each
    /// candidate is then replayed step by step. The middle accepted aim is returned. With 4
    /// accepted aims, (4−1)/2 = 1 is chosen.
    /// </summary>
    private Aim FindNewAim(bool checkTerrain, bool isDirect, bool isSplash)
    {
        if (isDirect)
        {
            Aim newDirect = new Aim();

            float xDiffrence = enemy.transform.position.x - tank.transform.position.x;
            float rotationY = Mathf.Atan2(enemy.transform.position.y - tank.transform.position.y, xDiffrence) * 180 / Mathf.PI;

            newDirect.angle = rotationY;
            newDirect.power = 100;
            newDirect.distance = 0;

            if (checkTerrain && !CheckDirectBulletWay())
            {
                return null;
            }

            return newDirect;
        }

        float _power = tank.Power;
        float _angle = tank.Angle;

        List<Aim> allAims = new List<Aim>();
        allAims.Clear();
        if (tank.transform.position.x < enemy.transform.position.x)
        {
            for (int i = -89; i < 89; i += 3)
            {
                FindAngleBestPower(i, allAims);
            }
        }
        else
        {
            for (int i = 91; i < 179; i += 3)
            {
                FindAngleBestPower(i, allAims);
            }
        }

        List<Aim> acceptableAims = new List<Aim>();
        foreach (var aim in allAims)
        {
            // The tank is set to each candidate before its start position is read. The saved
            // _power and _angle are restored once the loop ends.
            tank.Power = aim.power;
            tank.Angle = aim.angle;

            float tankPosX = tank.BulletStartPosition.transform.position.x;
            float tankPosY = tank.BulletStartPosition.transform.position.y;
            float power = aim.power;
            float angle = aim.angle;
            float horisanalSpeed = Mathf.Cos(angle * Mathf.PI / 180) * 10 * (power / 100);
            float verticalSpeed = Mathf.Sin(angle * Mathf.PI / 180) * 10 * (power / 100);
            float t;
            float x;
            float y;
            t = ((enemy.transform.position.x - tankPosX) / horisanalSpeed);
            x = tankPosX + horisanalSpeed * t;
            y = tankPosY + (verticalSpeed * t - GravityScale * (t) * (t + 1) / 2);

            // This is the number of whole steps before reaching the enemy's x. Positions are
            // sampled at t = 0..max−1 with the same formula as FindPointY.
            int max = (int)t;
            bool findHit = false;

            for (int i = 0; (i < max) && !findHit; i++)
            {
                t = i;
                x = tankPosX + horisanalSpeed * t;
                y = tankPosY + (verticalSpeed * t - GravityScale * (t) * (t + 1) / 2);
                int layerMask = LayerMask.GetMask("PlayerLayer", "TerrainLayer");

                // A radius-5 overlap on the player and terrain layers stands for the shell
                // touching something at this step.
                Collider2D[] colliders = Physics2D.OverlapCircleAll(new Vector2(x, y), 5f, layerMask);

                if (colliders != null && colliders.Length > 0)
                {
                    // An aim counts only if the first contact lands within 50 units of the enemy,
                    // or within 125 for splash bullets.
                    float range = 50;
                    if (isSplash)
                    {
                        range = 50 * 2.5f;
                    }

                    // The first contact ends the replay for this aim, whether or not it was
                    // accepted.
                    findHit = true;
                    
                    if (Vector2.Distance(new Vector2(x, y), new Vector2(enemy.transform.position.x, enemy.transform.position.y)) > range)
                    {
                        break;
                    }

                    acceptableAims.Add(aim);
                }
            }
        }

        tank.Angle = _angle;
        tank.Power = _power;

        if (acceptableAims.Count == 0)
        {
            return null;
        }

        return acceptableAims[(acceptableAims.Count - 1) / 2];
    }


    /// <summary>
    /// Logs the result of a non-direct, non-splash aim search, or a message when none is found. It
    /// does not change the shot.
    /// </summary>
    public void Shot()
    {
        var aim = FindNewAim(true, false, false);

        if (aim != null)
        {
            Debug.Log(aim.ToStrig());
        }
        else
        {
            Debug.Log("Target not found");
        }
    }

    public void Move(int turnNumer, List<C_Bomb> bombList)
    {
        ModeMove = true;
        // The tank's MaxDegress is passed as the slope limit and 15 as the wall width, in ground
        // points.
        AnalysedPoint[] map = AnalyseMap((int)transform.position.x, (int)tank.MaxDegress, 15, bombList);

        // This starts below the −1000 floor that AnalysedPoint.score enforces, so the first point
        // always raises it.
        int maxScore = -2000;
        int chosenNumber = 0;

        foreach (var item in map)
        {
            if (item.score > maxScore)
            {
                maxScore = item.score;
            }
        }

        List<int> posList = new List<int>();

        foreach (var item in map)
        {
            if (item.score == maxScore)
            {
                posList.Add(item.x);
            }
        }

        // The integer Range excludes its upper bound, so every tied point can be chosen.
        chosenNumber = posList[UnityEngine.Random.RandomRange(0, posList.Count)];

        moveOffset = chosenNumber - transform.position.x;

        StartCoroutine(DoMove());
    }

    /// <summary>
    /// The direction is fixed from the sign of moveOffset at the start. After each physics step the
    /// real displacement is subtracted, and the loop stops once the offset reaches or crosses zero.
    /// Example: an offset of 30 at 12 per step leaves 18, then 6, then −6, so it stops after three
    /// steps. A tank that does not move keeps trying until ModeMove is cleared.
    /// </summary>
    IEnumerator DoMove()
    {
        bool arrived = false;

        bool MoveRight = moveOffset > 0;
        while (!arrived && ModeMove)
        {
          float lx = tank.transform.position.x;
            if (MoveRight)
            {
                tank.MoveRight();
                yield return new WaitForFixedUpdate();
                float x = tank.transform.position.x;
                moveOffset -= (x - lx);
                if (moveOffset <= 0)
                {
                  arrived = true;
                }
            }
            else
            {
                tank.MoveLeft();
                yield return new WaitForFixedUpdate();
                float x = tank.transform.position.x;
                moveOffset -= (x - lx); 
                if (moveOffset >= 0)
                {
                    arrived = true;
                }
            }
        }
    }

    /// <summary>
    /// Falls linearly from 30 at 0 trophies to 5 at 1000 trophies or more. Example: 400 trophies
    /// give toleranceShare 0.6, and (25 * 0.6) + 5 = 20. Tutorial step 10 is exact.
    /// </summary>
    private int CalculateAngleTelorance() // npc
    {
        if (TutorialManager.StepNumber == 10)
        {
            return 0;
        }

        int trophy = tank.trophy;
        if (trophy > maxTrophy)
        {
            trophy = maxTrophy;
        }

        float toleranceShare = 1 - ((float)trophy / (maxTrophy - minTrophy));
        return (int)((maxAngleTelorance - minAngleTelorance) * toleranceShare) + minAngleTelorance;
    }

    private int CalculatePowerTelorance() // npc
    {
        if (TutorialManager.StepNumber == 10)
        {
            return 0;
        }

        int trophy = tank.trophy;
        if (trophy > maxTrophy)
        {
            trophy = maxTrophy;
        }

        // Same mapping as the angle version, over 5..30. Example: 250 trophies give share 0.75, so
        // (int)(25×0.75) + 5 = 23.
        float toleranceShare = 1 - ((float)trophy / (maxTrophy - minTrophy));
        return (int)((maxPowerTelorance - minPowerTelorance) * toleranceShare) + minPowerTelorance;
    }

    /// <summary>
    /// Waits preDelay, then holds AIBulletId at −1 while turning the barrel. LerpAngle turns it the
    /// short way around over the given seconds. The angle then snaps exactly to the target, and
    /// only after that is the bullet id written.
    /// </summary>
    IEnumerator ChangeAngleInNSeconds(float newAngle, float preDelay, float seconds, int BulletIndex)
    {
        yield return new WaitForSeconds(preDelay);

        tank.AIBulletId = -1;

        float elapsedTime = 0;
        float startingPos = tank.Angle;
        while (elapsedTime < seconds)
        {
            tank.Angle = Mathf.LerpAngle(startingPos, newAngle, (elapsedTime / seconds));
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        tank.Angle = newAngle;

        if (TutorialManager.StepNumber == 10)
        {
            tank.AIBulletId = 30;
        }
        else
        {
            // 1000 is passed through unchanged because it is not a deck index. Any other index is
            // read from the deck, and the first entry equal to that id is removed.
            if (BulletIndex == 1000)
            {
                tank.AIBulletId = 1000;
            }
            else
            {
                tank.AIBulletId = tankDeck[BulletIndex];
                tankDeck.Remove(tankDeck[BulletIndex]);
            }
        }
    }

    public void Target(int turnNumber, bool accurate, int tryCount)
    {
        // The deck is rebuilt on the first turn and whenever it has been used up.
        if (turnNumber == 1)
        {
            GenerateTankDeck();
        }

        if (tankDeck.Count == 0)
        {
            GenerateTankDeck();
        }

        // The default pick is a random deck slot. The checks below may replace it.
        int selectBulletIndex = UnityEngine.Random.Range(0, tankDeck.Count);

        int MaxDamage = -1000;
        foreach (var item in tankDeck)
        {
            int damage = 0;

            // Ammo missing from the AI's list is treated as level 1. A level with no entry in the
            // upgrade table leaves the multiplier at 1.
            C_PlayerAmmo ammo = SharedInfo.battleData.AIAmmoList.FirstOrDefault(x => x.AmmoId == item);

            int ammoLevel = 1;
            if (ammo != null)
            {
                ammoLevel = ammo.Level;
            }

            float multiply = 1;
            BulletType ammoType = SharedInfo.cache.AllBulletsInfo.FirstOrDefault(x => x.bltID == item).type;
            BulletType ammoSubType = SharedInfo.cache.AllBulletsInfo.FirstOrDefault(x => x.bltID == item).subType;

            UpdateAmmoValue updateAmmoValues = SharedInfo.cache.updateAmmoValues.FirstOrDefault(x => x.Level == ammoLevel);

            if (updateAmmoValues == null)
            {
                multiply = 1;
            }
            else
            {
                switch (ammoType)
                {
                    case BulletType.Ligh:
                        multiply = updateAmmoValues.type1;
                        break;
                    case BulletType.Medium:
                        multiply = updateAmmoValues.type2;
                        break;
                    case BulletType.Heavy:
                        multiply = updateAmmoValues.type3;
                        break;
                    case BulletType.Special:
                        // Special bullets take the multiplier of their subtype. Any other subtype
                        // keeps 1.
                        switch (ammoSubType)
                        {
                            case BulletType.Ligh:
                                multiply = updateAmmoValues.type1;
                                break;
                            case BulletType.Medium:
                                multiply = updateAmmoValues.type2;
                                break;
                            case BulletType.Heavy:
                                multiply = updateAmmoValues.type3;
                                break;
                        }

                        break;
                }
            }

            int maxenemyDamage = 0;
            int maxOurDamage = 0;

            GameBullet bullet = SharedInfo.cache.AllBulletsInfo.FirstOrDefault(x => x.bltID == item);
            foreach (var d in bullet.Damage)
            {
                maxenemyDamage += d;
            }

            maxenemyDamage = (int)(maxenemyDamage * multiply);

            // Integer division rounds the tank's damage down to a multiple of the bullet's damage
            // count. For example, 25 with 3 entries gives 24.
            maxOurDamage = tank.Damage.Get() / bullet.Damage.Length * bullet.Damage.Length;

            if (maxenemyDamage + maxOurDamage > MaxDamage)
            {
                MaxDamage = maxenemyDamage + maxOurDamage;
            }
        }

        // While retries remain and no deck bullet's estimate reaches tank.rage, index 1000 is
        // selected. Otherwise, a clear straight line prefers the first linear, non-ghost bullet in
        // the deck.
        if ((tryCount > 0) && MaxDamage < tank.rage)
        {
            selectBulletIndex = 1000;
        }
        else if (CheckDirectBulletWay())
        {
            for (int i = 0; i < tankDeck.Count; i++)
            {
                if (GameBullet.IsMoveLinear(tankDeck[i]) && !GameBullet.IsGhost(tankDeck[i]))
                {
                    selectBulletIndex = i;
                    break;
                }
            }
        }


        // These defaults apply to index 1000: a curved, terrain-checked, non-splash search.
        bool isLine = false, isGhost = false, isSplash = false;
        if (selectBulletIndex != 1000)
        {
            isLine = GameBullet.IsMoveLinear(tankDeck[selectBulletIndex]);
            isGhost = GameBullet.IsGhost(tankDeck[selectBulletIndex]);
            isSplash = GameBullet.IsSplash(tankDeck[selectBulletIndex]);
        }

        // Clearing this stops any DoMove still running before aiming begins.
        ModeMove = false;
        // Ghost bullets skip the terrain check, and linear bullets use the direct aim.
        Aim aim = FindNewAim(!isGhost, isLine, isSplash);

        if (aim != null)
        {
            if (tankDeck.Count == 0)
            {
                GenerateTankDeck();
            }

            int angleTelo = CalculateAngleTelorance();
            int powerTelo = CalculatePowerTelorance();

            if (isLine)
            {
                // Linear shots get a small random angle tolerance of 0..3 instead of the
                // trophy-based one.
                angleTelo = Random.Range(0, 4);
            }

            float nextAngle = 0;
            float nextPower = 0;

            // Jumps to the aim plus random error when the shot is accurate, on the first turn, or
            // when current settings fall outside tolerance. Otherwise it steps from the current
            // settings toward the aim by a random 0..1.5 times the gap, so it may overshoot.
            // Example: power 60 with aim 70 yields 60..75.
            if (accurate || turnNumber == 1 || Mathf.Abs(tank.Angle - aim.angle) > angleTelo || Mathf.Abs(tank.Power - aim.power) > powerTelo)
            {
                if (accurate)
                {
                    angleTelo = 0;
                    powerTelo = 0;
                }

                // Integer Range excludes its maximum, so a tolerance of 20 gives offsets −20..19.
                // With accurate set, Range(0,0) gives 0.
                nextAngle = aim.angle + UnityEngine.Random.Range(-angleTelo, angleTelo);
                nextPower = aim.power + UnityEngine.Random.Range(-powerTelo, powerTelo);
            }
            else
            {
                float angleDiff = Mathf.Abs(tank.Angle - aim.angle);
                float powerDiff = Mathf.Abs(tank.Power - aim.power);
                float nextPowerDiff = UnityEngine.Random.Range(0, powerDiff * 1.5f);
                if (tank.Power > aim.power)
                {
                    nextPowerDiff = -nextPowerDiff;
                }

                float nextAngleDiff = UnityEngine.Random.Range(0, angleDiff * 1.5f);
                if (tank.Angle > aim.angle)
                {
                    nextAngleDiff = -nextAngleDiff;
                }

                nextPower = tank.Power + nextPowerDiff;
                nextAngle = tank.Angle + nextAngleDiff;
            }

            // Power is clamped to 10..110.
            if (nextPower > 110)
            {
                nextPower = 110;
            }

            if (nextPower < 10)
            {
                nextPower = 10;
            }

            tank.Power = nextPower;

            // The delay is 0.1..0.9 seconds, since the integer Range(1,10) yields 1..9, and the
            // turn itself lasts one second.
            StartCoroutine(ChangeAngleInNSeconds(nextAngle, (UnityEngine.Random.Range(1, 10)) / 10f, 1, selectBulletIndex));
        }
        else
        {
            // Retries roll a new bullet and search again. When retries run out, AIBulletId is set
            // to −1.
            if (tryCount > 0)
            {
                Target(turnNumber, accurate, tryCount - 1);
            }
            else
            {
                tank.AIBulletId = -1;
            }
        }
    }

    /// <summary>
    /// Bullet ids filled by GenerateTankDeck and consumed one per shot by ChangeAngleInNSeconds.
    /// </summary>
    List<int> tankDeck = new List<int>();

    /// <summary>
    /// Starts the deck with the tank's special bullets. It adds LightDeckCount draws from light
    /// bullets. Medium draws pick from light and medium bullets, with each medium weighted 4. Heavy
    /// draws add heavy bullets, each weighted 10. Only bullets at or below the ammo shop level are
    /// eligible, and listed ids are excluded.
    /// </summary>
    private void GenerateTankDeck()
    {
        C_TankInfo tankInfo = null;


        SafeInt[] specialBulletsIds = new SafeInt[0];
        // If no tank matches, the field read throws, and the catch uses 5/4/3 slots with no
        // specials.
        try
        {
            tankInfo = SharedInfo.cache.AllTanks.FirstOrDefault(x => x.Id == tank.TankId);
            specialBulletsIds = tankInfo.SpecialBullets;
        }
        catch
        {
            tankInfo = new C_TankInfo();
            tankInfo.LightDeckCount = 5;
            tankInfo.MediumDeckCount = 4;
            tankInfo.HeavyDeckCount = 3;
        }

        tankDeck.Clear();

        foreach (var item in specialBulletsIds)
        {
            tankDeck.Add(item.Value);
        }

        int ammoShopLevel = tank.ammoShopLevel;
        if (ammoShopLevel < 1)
        {
            ammoShopLevel = 1;
        }

        int[] bannedIdes = new int[4] { 0, 6, 26, 28 };

        List<GameBullet> lightBullets = SharedInfo.cache.AllBulletsInfo.Where(x => x.LevelRequire <= ammoShopLevel && x.type == BulletType.Ligh && !bannedIdes.Contains(x.bltID.Get()))
            .ToList();
        List<GameBullet> mediumBullets = SharedInfo.cache.AllBulletsInfo.Where(x => x.LevelRequire <= ammoShopLevel && x.type == BulletType.Medium && !bannedIdes.Contains(x.bltID.Get()))
            .ToList();
        List<GameBullet> heavyBullets = SharedInfo.cache.AllBulletsInfo.Where(x => x.LevelRequire <= ammoShopLevel && x.type == BulletType.Heavy && !bannedIdes.Contains(x.bltID.Get()))
            .ToList();

        int mediumWeight = 4;
        int heavyWeight = 10;

        for (int i = 0; i < tankInfo.LightDeckCount; i++)
        {
            int sel = UnityEngine.Random.Range(0, lightBullets.Count);
            tankDeck.Add(lightBullets[sel].bltID.Value);
        }

        for (int i = 0; i < tankInfo.MediumDeckCount; i++)
        {
            // Example with 6 light and 3 medium bullets: the range is 0..17. A draw of 10 becomes
            // (10−6)/4 = 1, which picks mediumBullets[1].
            int sel = UnityEngine.Random.Range(0, lightBullets.Count + mediumBullets.Count * mediumWeight);
            if (sel < lightBullets.Count)
            {
                tankDeck.Add(lightBullets[sel].bltID.Value);
            }
            else
            {
                sel -= lightBullets.Count;
                sel /= mediumWeight;
                tankDeck.Add(mediumBullets[sel].bltID.Value);
            }
        }

        for (int i = 0; i < tankInfo.HeavyDeckCount; i++)
        {
            // Example with 6 light, 3 medium and 2 heavy bullets: the range is 0..37. A draw of 25
            // becomes 25−6 = 19, then 19−12 = 7, and 7/10 = 0, which picks heavyBullets[0].
            int sel = UnityEngine.Random.Range(0, lightBullets.Count + mediumBullets.Count * mediumWeight + heavyBullets.Count * heavyWeight);
            if (sel < lightBullets.Count)
            {
                tankDeck.Add(lightBullets[sel].bltID.Value);
            }
            else
            {
                sel -= lightBullets.Count;
                if (sel < mediumBullets.Count * mediumWeight)
                {
                    sel /= mediumWeight;
                    tankDeck.Add(mediumBullets[sel].bltID.Value);
                }
                else
                {
                    sel -= mediumBullets.Count * mediumWeight;
                    sel /= heavyWeight;
                    tankDeck.Add(heavyBullets[sel].bltID.Value);
                }
            }
        }
    }

    /// <summary>
    /// Returns the segment's angle in degrees with its sign negated. A segment whose y grows with x
    /// therefore gets a negative angle.
    /// </summary>
    private float getAngle(Vector2 p1, Vector2 p2)
    {
        float dx = p2.x - p1.x;
        return -(Mathf.Atan2(p2.y - p1.y, (dx)) * 180.0f / Mathf.PI); // calculating the Angle
    }

    /// <summary>
    /// Keeps ground points that are not (0,0) and not at the map width. Each segment between
    /// neighbours is classed as 1, −1 or 0 against tankAngle, and equal classes are merged into
    /// (type, length) runs. One AnalysedPoint per segment is placed at x = i×10. Scores then drop
    /// for walls, slopes, hill edges, slopes that lie between the tank and a point, and nearby
    /// bombs.
    /// </summary>
    private AnalysedPoint[] AnalyseMap(int posX, int tankAngle, int wallDistance, List<C_Bomb> bombList)
    {
        List<Vector2> newGround = new List<Vector2>();

        foreach (Vector2 point in ground)
        {
            if (point.x != 0 || point.y != 0)
            {
                if (point.x != TerrainManager.mapWidth || point.y != 0)
                {
                    if (point.x != TerrainManager.mapWidth)
                    {
                        newGround.Add(point);
                    }
                }
            }
        }

        // для детекта склонов, чтобы расчитать очки

        float[] angles = new float[newGround.Count - 1];

        List<Vector2> slopesRes = new List<Vector2>();
        for (int i = 0; i < newGround.Count - 1; i++)
        {
            angles[i] = getAngle(newGround[i], newGround[i + 1]);

            if (angles[i] >= tankAngle) // если склон больше , чем угол танка - то рост
            {
                if (slopesRes.Count > 0 && slopesRes[slopesRes.Count - 1].x == 1)
                {
                    slopesRes[slopesRes.Count - 1] = new Vector2(1, slopesRes[slopesRes.Count - 1].y + 1);
                }
                else
                {
                    slopesRes.Add(new Vector2(1, 1));
                }
            }
            else if (angles[i] <= -tankAngle) // угол ниже. т.е спуск
            {
                if (slopesRes.Count > 0 && slopesRes[slopesRes.Count - 1].x == -1)
                {
                    slopesRes[slopesRes.Count - 1] = new Vector2(-1, slopesRes[slopesRes.Count - 1].y + 1);
                }
                else
                {
                    slopesRes.Add(new Vector2(-1, 1));
                }
            }
            else
            {
                if (slopesRes.Count > 0 && slopesRes[slopesRes.Count - 1].x == 0)
                {
                    slopesRes[slopesRes.Count - 1] = new Vector2(0, slopesRes[slopesRes.Count - 1].y + 1);
                }
                else
                {
                    slopesRes.Add(new Vector2(0, 1));
                }
            }
        }

        int wallStep = 100;
        int slopeStep = 20;
        AnalysedPoint[] res = new AnalysedPoint[newGround.Count - 1];
        for (int i = 0; i < newGround.Count - 1; i++)
        {
            res[i] = new AnalysedPoint();
            res[i].x = i * 10;
        }

        int c = 0;
        for (int i = 0; i < slopesRes.Count; i++)
        {
            try
            {
                // Certain run patterns count as walls, and every point they span loses 100: a
                // leading −1 run, or a short leading flat before −1; a trailing 1 run, or 1 then a
                // short trailing flat; 1 then −1; 1, a short flat, then −1. Example: runs
                // (1,3),(−1,2) mark points 0..4 with −100.
                int last = 0;
                bool wall = false;
                last = c + (int)slopesRes[i].y;
                if (slopesRes[i].x == -1 && i == 0)
                {
                    last = c + (int)slopesRes[i].y;
                    wall = true;
                }
                else if (i == 0 && slopesRes[i + 1].x == -1 && slopesRes[i].x == 0 && slopesRes[i].y <= wallDistance)
                {
                    last = c + (int)slopesRes[i].y + (int)slopesRes[i + 1].y;
                    wall = true;
                }

                if (slopesRes[i].x == 1 && i == slopesRes.Count - 1)
                {
                    last = c + (int)slopesRes[i].y;
                    wall = true;
                }
                else if (slopesRes[i].x == 1 && slopesRes[i + 1].x == 0 && i == slopesRes.Count - 2 && slopesRes[i + 1].y <= wallDistance)
                {
                    last = c + (int)slopesRes[i].y + (int)slopesRes[i + 1].y;
                    wall = true;
                }
                else if (slopesRes[i].x == 1 && slopesRes[i + 1].x == -1)
                {
                    last = c + (int)slopesRes[i].y + (int)slopesRes[i + 1].y;
                    wall = true;
                }
                else if (slopesRes[i].x == 1 && slopesRes[i + 1].x == 0 && slopesRes[i + 1].y <= wallDistance && slopesRes[i + 2].x == -1)
                {
                    last = c + (int)slopesRes[i].y + (int)slopesRes[i + 1].y + (int)slopesRes[i + 2].y;
                    wall = true;
                }

                int slopeType = (int)slopesRes[i].x;
                // A wall can reach into later runs. Those runs rewrite slope but keep the penalty
                // already applied.
                for (int j = c; j < last; j++)
                {
                    res[j].slope = slopeType;
                    if (wall)
                    {
                        res[j].score -= wallStep;
                    }
                }
            }
            catch
            {
                //ЗАГЛУШКА, КОТОРАЯ ИСПРАВЛЯЕТ ВЫЛЕТЫ
            }
            finally
            {
                // A lookahead past the end throws, and that run is then left unmarked. finally
                // still advances c, so later runs stay aligned to their points.
                c += (int)slopesRes[i].y;
            }
        }

        for (int i = 0; i < newGround.Count - 1; i++)
        {
            if (res[i].slope != 0)
            {
                res[i].score -= slopeStep;
            }

            // вверх
            if (res[i].slope == 1 && posX / 10 >= i)
            {
                for (int j = 0; j <= i; j++)
                {
                    res[j].score -= 1000;
                }
            }


            if (res[i].slope == -1 && posX / 10 <= i)
            {
                for (int j = i; j < newGround.Count - 1; j++)
                {
                    res[j].score -= 1000;
                }
            }

            // над холмом
            if (i > 0 && res[i].slope == 0 && res[i - 1].slope == 1)
            {
                for (int j = 0; j < 5; j++)
                {
                    if (i + j < newGround.Count - 1)
                    {
                        res[i + j].score -= slopeStep;
                    }
                }
            }

            if (i < newGround.Count - 2 && res[i].slope == 0 && res[i + 1].slope == -1)
            {
                for (int j = 0; j < 5; j++)
                {
                    if (i - j >= 0)
                    {
                        res[i - j].score -= slopeStep;
                    }
                }
            }
        }


        if (bombList != null && bombList.Count > 0)
        {
            int safeRadius = 100;

            for (int i = 0; i < newGround.Count - 1; i++)
            {
                foreach (var item in bombList)
                {
                    // Each bomb within 100 units costs trophy/10. For example, 500 trophies give
                    // −50 per bomb.
                    if (Mathf.Abs(res[i].x - item.posX) <= safeRadius)
                    {
                        res[i].score -= tank.trophy / 10;
                    }
                }
            }
        }

        return res;
    }
}

/// <summary>
/// One firing solution: angle in degrees, power, and vertical miss at the enemy's x. A direct aim
/// uses 0 for the miss.
/// </summary>
public class Aim
{
    public float angle;
    public float power;
    public float distance;

    public string ToStrig()
    {
        return "Angle: " + angle + " Power: " + power + " Distance: " + distance;
    }
}

public class AnalysedPoint
{
    public int x;
    public int slope; // -1 - спуск 0 - горизонталь 1 - подъем
    private int _score;
    public int score
    {
        get => _score;
        set
        {
            // Scores are floored at −1000. For example, −990 minus 20 stores −1000.
            if (value >= -1000)
            {
                _score = value;
            }
            else
            {
                _score = -1000;
            }
        }
    }

    public override string ToString()
    {
        return "Slope: " + slope + ",\t Score: " + score;
    }
}
