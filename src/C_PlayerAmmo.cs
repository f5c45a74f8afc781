/// <summary>
/// Ammo the player owns: its count (-1 for unlimited) and upgrade level.
/// </summary>
[System.Serializable]
public class C_PlayerAmmo
{
    public int AmmoId;
    public int Count;
    public int Level;
}
