/// <summary>
/// Pairs a tank id with its level, both defaulting to 1.
/// </summary>
public class C_PlayerTank {
    public int TankId = 1;
    public int Level = 1;
}
