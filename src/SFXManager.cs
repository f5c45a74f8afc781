using UnityEngine;

/// <summary>
/// Plays the game's sound effects by name. Nothing sounds on this host: the effect last asked for
/// is kept as state. While sound effects are muted in AudioSettings nothing is played.
/// </summary>
public class SFXManager : MonoBehaviour
{
    /// <summary>
    /// The scene's "SFX" object; scenes without one leave it null (or destroyed).
    /// </summary>
    public static SFXManager instance;

    /// <summary>
    /// The last effect played, and whether it was played as a separate instance that overlaps the
    /// others.
    /// </summary>
    public string lastPlayed;
    public SFXType lastType;
    public bool lastWasInstance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Plays the effect on the shared source, in place of the one playing.
    /// </summary>
    public void Play(string name, SFXType type)
    {
        Record(name, type, false);
    }

    /// <summary>
    /// Plays the effect on a source of its own, so it overlaps the others.
    /// </summary>
    public void PlayInstance(string name, SFXType type)
    {
        Record(name, type, true);
    }

    void Record(string name, SFXType type, bool asInstance)
    {
        if (AudioSettings.instance.SFXMute)
            return;
        lastPlayed = name;
        lastType = type;
        lastWasInstance = asInstance;
    }
}
