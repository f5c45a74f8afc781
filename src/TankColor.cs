/// <summary>
/// Team colour of a tank: the player blue, an enemy bot red, an allied bot yellow.
/// </summary>
public enum TankColor
{
    Blue,
    Red,
    Yellow
}
