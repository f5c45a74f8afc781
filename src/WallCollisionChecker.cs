using UnityEngine;

public class WallCollisionChecker : MonoBehaviour
{

    public Animator anim;
    public AudioSource audio;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Every hit plays the animation; sound plays only when the SFX setting is on.
    /// </summary>
    public virtual void OnCollisionEnter2D(Collision2D other)
    {
        anim.Play("WallColl");
        if (SharedInfo.settings.PlaySFX)
        {
            audio.Play();
        }
    }
}
