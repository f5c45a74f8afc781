/*
 * Holds an item's lock type, damage and turn count.
 */
using UnityEngine;

public class TankItems : MonoBehaviour
{
    public LockType type;
    public int damage;
    public int turnCount = 1;
    void Start()
    {
    }
    void Update()
    {
    }
}
