using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One arena page of the arena dialog. An arena the player has not reached is dark and locked;
/// a newly reached one plays its unlock and, when that is over, calls back so the dialog lets the
/// player scroll again.
/// </summary>
public class ArenaController : MonoBehaviour
{
    public Image imgArena;
    public GameObject lockObject;
    public Animator animator;
    public float unlockTime = 2f;

    private Action unlockComplete;

    public void Dark()
    {
        imgArena.color = Color.gray;
        lockObject.SetActive(true);
    }

    public void ShowArena()
    {
        imgArena.color = Color.white;
        lockObject.SetActive(false);
    }

    public void UnlockNewArena(Action onComplete)
    {
        Dark();
        unlockComplete = onComplete;
        animator.Play("ArenaUnlock");
        Invoke("UnlockComplete", unlockTime);
    }

    void UnlockComplete()
    {
        ShowArena();
        if (unlockComplete != null)
        {
            unlockComplete();
        }
    }
}
