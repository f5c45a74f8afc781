using UnityEngine;

/// <summary>
/// The flash at the barrel's tip, shown for a moment at each shot.
/// </summary>
public class MuzzleFlashController : MonoBehaviour
{
    public float flashSeconds = 0.1f;

    public void Play()
    {
        gameObject.SetActive(true);
        CancelInvoke("Hide");
        Invoke("Hide", flashSeconds);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
