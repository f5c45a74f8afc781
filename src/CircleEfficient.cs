using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One blast, on the shell's explosionPrefab. Every tank of another team whose collider lies within
/// radius of the blast loses damage health (unless shielded) and takes the blast's lock. The owner
/// earns the damage dealt as rage, or half the blast's damage when it hits no tank.
/// </summary>
public class CircleEfficient : MonoBehaviour
{
    /// <summary>
    /// Tanks of this team are spared. Bombs use 3 and the rage shot 255 (-1), so they spare none.
    /// </summary>
    public byte team;
    public string playerId = "";
    public int radius;
    public int damage;
    public LockType lockType = LockType.None;
    public int lockTurnCount;
    public int otherDamage;
    public Color color = Color.white;
    /// <summary>
    /// Seconds between CheckCollision and the damage.
    /// </summary>
    public float explosionDelay;

    /// <summary>
    /// Sizes the blast's circle (a unit circle) to the radius and tints it.
    /// </summary>
    public void Rebuild()
    {
        transform.localScale = new Vector3(radius * 2, radius * 2, 1);
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr != null)
            sr.color = color;
    }

    public void CheckCollision()
    {
        if (explosionDelay > 0)
            Invoke("DamageTanks", explosionDelay);
        else
            DamageTanks();
    }

    void DamageTanks()
    {
        List<TankController> hitTanks = new List<TankController>();
        foreach (Collider2D col in Physics2D.OverlapCircleAll(transform.position, radius))
        {
            TankController tank = col.GetComponent<TankController>();
            if (tank != null && tank.Team != team && !hitTanks.Contains(tank))
                hitTanks.Add(tank);
        }

        int dealt = 0;
        foreach (TankController tank in hitTanks)
        {
            if (tank.ShieldObject.enable)
                continue;
            tank.health -= damage;
            dealt += damage;
            var number = Instantiate<DamageNumberDisplayer>(tank.DamageNumberDisplayerPrefab, tank.transform.position, Quaternion.identity);
            number.value = damage;
            if (lockType != LockType.None)
                tank.AddTankItem(lockType, lockTurnCount, otherDamage);
        }

        if (Shellik.newRageValue.ContainsKey(playerId))
            Shellik.newRageValue[playerId] += hitTanks.Count > 0 ? dealt : damage / 2;
    }
}
