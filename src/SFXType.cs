/// <summary>
/// Sound groups for SFXManager.Play: interface sounds or gameplay sounds.
/// </summary>
public enum SFXType
{
    UI,
    GamePlay
}
