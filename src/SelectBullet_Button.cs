using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A slot of the loadout picker: the bullet it holds (bltID -1 while empty), its icon, border and
/// level, a lock while the slot is not open yet, and a highlight calling for it to be filled.
/// </summary>
public class SelectBullet_Button : MonoBehaviour
{
    public Button button;
    public Image icon;
    public Image border;
    public Text txtLevel;
    public GameObject lockMark;
    public Animator animator;

    public GameBullet bulletInfo;

    void Awake()
    {
        bulletInfo = new GameBullet() { bltID = -1 };
    }

    public void Lock()
    {
        lockMark.SetActive(true);
        button.interactable = false;
    }

    public void UnLock()
    {
        lockMark.SetActive(false);
        button.interactable = true;
    }

    public void ChangeIcon(Sprite sprite)
    {
        icon.sprite = sprite;
    }

    public void changeBorder(Sprite sprite)
    {
        border.sprite = sprite;
    }

    public void ShowBorder(bool show)
    {
        border.gameObject.SetActive(show);
    }

    public void SetLevel(int level)
    {
        txtLevel.text = string.Format(MessaageManager.GetMessage(6), level);
    }

    public void Highlight()
    {
        animator.Play("Highlight");
    }
}
