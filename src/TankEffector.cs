/// <summary>
/// The short effect shown over a tank.
/// </summary>
public enum TankEffector
{
    Healthup,
    FuelUp,
    Target,
    ResetTarget
}
