/// <summary>
/// An effect that holds a tank for some turns; None is the default of a TankItems entry.
/// </summary>
public enum LockType
{
    None,
    Shield,
    MoveAndTarget,
    Poison,
    Shot,
    ResetTarget
}
