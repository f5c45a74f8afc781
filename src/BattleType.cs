/// <summary>
/// A plain battle, or a clan battle with two or three per side.
/// </summary>
public enum BattleType
{
    Battle,
    ClanBattle2v2,
    ClanBattle3v3
}
