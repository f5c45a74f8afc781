/// <summary>
/// The player's profile choices: selected tank, avatar, arena (1-based) and experience level.
/// </summary>
public class ProfileData
{
    public int SelectedTankId;
    public int SelectedTankLevel;
    public int AvatarId;
    public int Arena = 1;
    public bool NewArena;
    public int XPLevel;
}
