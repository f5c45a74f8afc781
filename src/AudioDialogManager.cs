using System;
using UnityEngine;

/// <summary>
/// Plays the voiced lines of the tutorial and of the shop keepers. Nothing sounds on this host: a
/// line is state that lasts lineLength seconds (the clip's length on a device). OnChange reports
/// true when a line starts and false when it has played to its end; a stopped line reports
/// nothing. Kept across scenes.
/// </summary>
public class AudioDialogManager : MonoBehaviour
{
    static AudioDialogManager _instance;

    public Action<bool> OnChange;
    /// <summary>
    /// Raised by the lip timing of a line's clip; there are no clips here, so it is not raised.
    /// </summary>
    public Action<bool> OnLipsyncChanged;

    /// <summary>
    /// Seconds a line plays.
    /// </summary>
    public float lineLength = 3f;

    /// <summary>
    /// The line playing (null when none), the last line started, and the last one-off line, which
    /// plays beside the others and reports nothing.
    /// </summary>
    public string playing;
    public string lastPlayed;
    public string lastInstance;
    /// <summary>
    /// Whether the last line played muted (AudioSettings.DialogMute); a muted line still takes
    /// its time.
    /// </summary>
    public bool lastMuted;

    private float endTime;

    /// <summary>
    /// The scene's object when there is one; otherwise one is made and kept across scenes.
    /// </summary>
    public static AudioDialogManager instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("AudioDialogManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<AudioDialogManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// A tutorial line, by its dialog id.
    /// </summary>
    public void Play(int dialogId)
    {
        Play(dialogId.ToString());
    }

    /// <summary>
    /// Starts the line in place of the one playing.
    /// </summary>
    public void Play(string name)
    {
        playing = name;
        lastPlayed = name;
        lastMuted = AudioSettings.instance.DialogMute;
        endTime = Time.time + lineLength;
        if (OnChange != null)
            OnChange(true);
    }

    public void Stop()
    {
        playing = null;
    }

    public void playIndtance(string name)
    {
        lastInstance = name;
    }

    void Update()
    {
        if (playing != null && Time.time >= endTime)
        {
            playing = null;
            if (OnChange != null)
                OnChange(false);
        }
    }
}
