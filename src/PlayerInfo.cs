using System.Collections.Generic;

/// <summary>
/// Who the player is, and the tanks and ammo the player owns.
/// </summary>
public class PlayerInfo
{
    public string PlayerID = "";
    public string Name = "";
    public string Gmail = "";
    public List<C_PlayerTank> PlayerTanks = new List<C_PlayerTank>();
    public List<C_PlayerAmmo> PlayerAmmoes = new List<C_PlayerAmmo>();
}
