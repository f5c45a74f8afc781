/// <summary>
/// Where a player's tank stands in a battle.
/// </summary>
[System.Serializable]
public class C_Position
{
    public string Id;
    public float X;
    public float Y;
    public float Rotation;
}
