using UnityEngine;

/// <summary>
/// The battle music on "Music": the end of the battle replaces it with the victory or defeat tune.
/// </summary>
public class BattleMusicController : MonoBehaviour
{
    public AudioClip victoryClip;
    public AudioClip defeatClip;

    public void PlayVictory()
    {
        Play(victoryClip);
    }

    public void PlayDefeat()
    {
        Play(defeatClip);
    }

    void Play(AudioClip clip)
    {
        AudioSource music = GetComponent<AudioSource>();
        music.Stop();
        music.clip = clip;
        music.loop = false;
        music.Play();
    }
}
