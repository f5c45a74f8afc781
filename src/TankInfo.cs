/// <summary>
/// A tank in the tank shop list, with what buying it costs and earns.
/// </summary>
public class TankInfo
{
    public int TankId;
    public int LevelReq;
    public int MetalReq;
    public int OilReq;
    public int GemReq;
    public int EarnXP;
}
