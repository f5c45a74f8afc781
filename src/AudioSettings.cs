using UnityEngine;

/// <summary>
/// The game's three mutes: music, sound effects and the voiced tutorial lines. It starts from the
/// player's saved choices (a missing one is on) and is kept across scenes. Music is muted on the
/// "Music1" (menu) and "Music" (battle) sources, also when they are made after the mute was set;
/// SFXManager and AudioDialogManager read their mute from here.
/// </summary>
public class AudioSettings : MonoBehaviour
{
    static AudioSettings _instance;

    public bool MusicMute;
    public bool SFXMute;
    public bool DialogMute;

    /// <summary>
    /// The scene's object when there is one; otherwise one is made and kept across scenes.
    /// </summary>
    public static AudioSettings instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("AudioSettings");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<AudioSettings>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
        MusicMute = !IsOn(PlayerPrefKeys.PlayMusic);
        SFXMute = !IsOn(PlayerPrefKeys.PlaySFX);
        DialogMute = !IsOn(PlayerPrefKeys.PlayDialog);
    }

    static bool IsOn(string key)
    {
        return !PlayerPrefs.HasKey(key) || PlayerPrefs.GetInt(key) == 1;
    }

    public void SetMusicMute(bool mute)
    {
        MusicMute = mute;
        ApplyMusicMute();
    }

    public void SetSFXMute(bool mute)
    {
        SFXMute = mute;
    }

    public void SetDialogMute(bool mute)
    {
        DialogMute = mute;
    }

    void Update()
    {
        ApplyMusicMute();
    }

    void ApplyMusicMute()
    {
        foreach (string name in new[] { "Music1", "Music" })
        {
            GameObject music = GameObject.Find(name);
            if (music != null && music.GetComponent<AudioSource>() != null)
                music.GetComponent<AudioSource>().mute = MusicMute;
        }
    }
}
