using UnityEngine;

/// <summary>
/// Base of the objects a shell leaves on the battlefield (drone, minigun). The battle calls them at
/// each phase; they hold BulletCount up while they act.
/// </summary>
public class InBattleInteractableObject : MonoBehaviour
{
    protected int _trunNumber;
    /// <summary>
    /// Set the object on the terrain where it lands.
    /// </summary>
    public bool AutoSetOnGround = true;

    protected static int BulletCount
    {
        get { return Shellik.BulletCount; }
        set { Shellik.BulletCount = value; }
    }

    public virtual void NextMove(int turnNumber)
    {
        _trunNumber = turnNumber;
    }

    public virtual void NextTarget()
    {
    }

    public virtual void NextShot()
    {
    }
}
