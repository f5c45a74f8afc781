using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The banner at the start of a duel: the team-1 player on the left, team 2 on the right, with
/// avatar, name and trophies. It shows during the countdown.
/// </summary>
public class StartBattleCanvas1vs1 : MonoBehaviour
{
    public ListOfSprites avatars;
    public Sprite guestSprite;
    public Image imgAvatarLeft;
    public Image imgAvatarRight;
    public Text txtNameLeft;
    public Text txtNameRight;
    public Text txtTrophyLeft;
    public Text txtTrophyRight;
    public float showSeconds = 3.5f;

    /// <summary>
    /// Avatars are 0-based indexes; a negative one shows the guest picture.
    /// </summary>
    public void SetAvatars(int avatarLeft, int avatarRight, string nameLeft, string nameRight, int trophyLeft, int trophyRight, int playerTeam, C_PlayerState left, C_PlayerState right)
    {
        imgAvatarLeft.sprite = avatarLeft >= 0 ? avatars.sprites[avatarLeft] : guestSprite;
        imgAvatarRight.sprite = avatarRight >= 0 ? avatars.sprites[avatarRight] : guestSprite;
        txtNameLeft.text = nameLeft.Trim();
        txtNameRight.text = nameRight.Trim();
        txtTrophyLeft.text = trophyLeft.ToString();
        txtTrophyRight.text = trophyRight.ToString();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        CancelInvoke("Hide");
        Invoke("Hide", showSeconds);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
