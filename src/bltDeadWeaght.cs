/*
 * A shell that watches enemy tanks and drops a Bomb once it passes within 20 units of one
 * horizontally. Start collects every tank in TerrainManager.tanks whose team differs from _team.
 * Update does three things in order: it handles the shell leaving the map, applies the queued
 * terrain explosions, and runs the proximity check. The soghoot flag records the drop, and later
 * frames skip the check once it is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class bltDeadWeaght : Shellik
{
    /// <summary>
    /// Filled once in Start, so tanks added to TerrainManager.tanks afterwards are not considered.
    /// </summary>
    List<TankController> tanks = new List<TankController>();
    bool soghoot = false;
    public Shellik Bomb;
    public float force;

    void Start()
    {
        base.Start();
        foreach (TankController t in TerrainManager.tanks)
        {
            if (t.Team != _team)
            {
                tanks.Add(t);
            }
        }
    }


    void Update()
    {
        // The shell counts as gone once y leaves [-100, 2500] or x leaves [-10, mapWidth + 10].
        if (transform.position.y > 2500 || transform.position.y < -2000 || transform.position.x < -10 || transform.position.x > TerrainManager.mapWidth + 10 || transform.position.y < -100)
        {
            if (!destroyed)
            {
                SFXManager.instance.PlayInstance("whoosh", SFXType.GamePlay);
                // Leaving the map without dropping a bomb gives the shooter half of the larger
                // damage total as rage, if playerId has an entry. For example, Damage 40,
                // TankDamage 20 and Damages {10,10} give d = 60 and d2 = 20 + 20 = 40, so rage
                // grows by 30.
                if (!soghoot)
                {
                    int d = Damage + (TankDamage);
                    int d2 = 0;
                    for (int i = 0; i < Damages.Length; i++)
                    {
                        d2 += (Damages[i] + TankDamage / Damages.Length);
                    }

                    if (newRageValue.ContainsKey(playerId))
                    {
                        if (d > d2)
                        {
                            newRageValue[playerId] += (d / 2);
                        }
                        else
                        {
                            newRageValue[playerId] += (d2 / 2);
                        }
                    }
                }
            }
            // These run on every out-of-bounds frame, but the !destroyed test limits the sound and
            // rage to the first.
            destroyed = true;
            Destroy(gameObject, 1f);
        }
        // Each queued crater reshapes the shared vertices, and the registered objects are
        // re-grounded after each one. Applied entries are collected first and removed afterwards,
        // because explosions is being enumerated.
        removable.Clear();
        foreach (var exp in explosions)
        {
            TerrainManager.vertices = TerrainManager.Explode(TerrainManager.vertices, exp.pos, exp.radiusX, exp.radiusY, exp.minHeight,
                exp.depth);
            foreach (var tan in TerrainManager.MustBeSetPosition)
            {
                tan.SetAbsoluteOnGround();
            }

            removable.Add(exp);
        }
        foreach (var remo in removable)
        {
            explosions.Remove(remo);
        }
        if (explided) return;
        if (soghoot == true) return;
        foreach (TankController tank in tanks)
        {
            // Within 20 units, gravity is turned off, the shell is pushed up and its colliders are
            // disabled. A Bomb is then spawned at the tank's x, 10 units below this shell, and
            // fired with zero force and this shell's team, damage and shooter.
            if (Mathf.Abs(tank.transform.position.x - transform.position.x) <= 20f)
            {
                soghoot = true;
                rg.gravityScale = 0;
                rg.AddForce(new Vector2(0f, force));
                DisableColliders();
                Shellik next = Instantiate(Bomb);
                next.transform.position = new Vector3(tank.transform.position.x, transform.position.y - 10, transform.position.z);
                next.Shot(Vector2.zero, _team, Damage, playerId);
            }
        }

    }
    private void DisableColliders()
    {
        foreach (var bit in GetComponents<Collider2D>())
            bit.enabled = false;

    }
}
