/// <summary>
/// A player's aim for a turn, and the shot if it fired.
/// </summary>
[System.Serializable]
public class C_Target
{
    public string Id;
    public float Angle;
    public float Power;
    public bool Fired;
    public int BulletId;
    public int AmmoLevel;
}
