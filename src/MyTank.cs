/// <summary>
/// A tank the player owns, at its level.
/// </summary>
public class MyTank
{
    public int TankId;
    public int Level;
}
