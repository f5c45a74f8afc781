/// <summary>
/// A player's health and rage after a turn.
/// </summary>
[System.Serializable]
public class C_PlayerHealth
{
    public string Id;
    public float Health;
    public int Rage;
}
