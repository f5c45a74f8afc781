/*
 * Fills and toggles the opponent card: Init copies a player's name, trophies, clan and level into
 * the card's text fields, and Show and Hide switch the whole object on or off.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The opponent's profile card, shown while its avatar is held.
/// </summary>
public class BattleProfileController : MonoBehaviour
{
    public Image imgAvatar;
    public Text txtName;
    public Text txtTrophy;
    public Text txtClan;
    public Text txtLevel;

    /// <summary>
    /// Init only sets the texts and the avatar, so it can run while the card is hidden; Show then
    /// makes the filled card visible.
    /// </summary>
    public void Init(C_PlayerState player, Sprite avatar)
    {
        imgAvatar.sprite = avatar;
        // Leading and trailing spaces are removed from the name before display.
        txtName.text = player.DisplayName.Trim();
        txtTrophy.text = player.Trophy.ToString();
        txtClan.text = player.ClanName;
        txtLevel.text = player.ExpLevel.ToString();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
