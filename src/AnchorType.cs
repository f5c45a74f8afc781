/// <summary>
/// The screen edge a tutorial dialog or finger position is measured from.
/// </summary>
public enum AnchorType
{
    Top,
    Center,
    Bottom
}
