using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One arena page of the arena dialog. An arena the player has not reached is dark and locked;
/// a newly reached one plays its unlock and, when that is over, calls back so the dialog lets the
/// player scroll again. Its chest button opens the list of what this arena's chests hold.
/// </summary>
public class ArenaController : MonoBehaviour
{
    public Image imgArena;
    public GameObject lockObject;
    public Animator animator;
    public float unlockTime = 2f;
    public int ArenaId;
    public Button btnChestInfo;

    private Action unlockComplete;

    void Start()
    {
        btnChestInfo.onClick.AddListener(btnChestInfo_Click);
    }

    void btnChestInfo_Click()
    {
        DialogArenaChestInfo dialog = DialogManager.instance.Show("DialogArenaChestInfo", string.Format(MessaageManager.GetMessage(225), ArenaId));
        dialog.Initialize(ArenaId);
    }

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
