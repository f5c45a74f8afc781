/*
 * Lists every avatar the player does not own as a buy button. Picking one stores its id and runs
 * OkAction. An id of zero or less runs CancelAction instead, and both paths close the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogBuyAvatar : Dialog
{
    /// <summary>
    /// -1 not avatar
    /// </summary>
    public int[] myAvatars { get; set; }
    public int BuyAvatarId { get; set; }

    public GameObject BuyAvatarButtonPrefab;
    public C_Avatar[] allAvatars;

    public GameObject panel;
    /// <summary>
    /// myAvatars must be set before Start runs. Buttons go left to right 238 units apart: three
    /// unowned avatars sit at x 0, 238 and 476, and the panel widens to 714 so the row fits.
    /// </summary>
    void Start()
    {
        int i = 0;
        int space = 238;

        foreach (C_Avatar avatar in allAvatars)
        {
            var exists = false;
            foreach (int ownedID in myAvatars)
            {
                if (avatar.Id == ownedID)
                {
                    exists = true;
                    break;
                }
            }

            if (!exists)
            {
                GameObject go = Instantiate(BuyAvatarButtonPrefab, panel.transform);
                RectTransform buttonRect = go.GetComponent<RectTransform>();
                buttonRect.localScale = new Vector3(1, 1);
                buttonRect.anchoredPosition = new Vector2(i * space, -120);
                ButAvatarButton buyButton = go.GetComponent<ButAvatarButton>();
                buyButton.dialogManager = parentDialogManager;
                buyButton.AvatarId = avatar.Id;
                buyButton.GemReq = avatar.GemRequire;
                buyButton.MetalReq = avatar.MetalRequire;
                buyButton.Click = btnBuy_Click;
                i++;
                panel.GetComponent<RectTransform>().sizeDelta = new Vector2(i * space, 300);
            }
        }
    }

    private void btnBuy_Click(int avatarId)
    {
        // A button with id 0 or less acts as a cancel.
        if (avatarId <= 0)
        {
            if (CancelAction != null)
            {
                CancelAction(this);
            }

            Close();
            return;
        }

        // Set before OkAction so the callback can read the chosen id.
        BuyAvatarId = avatarId;
        if (OkAction != null)
        {
            OkAction(this);
        }

        Close();
    }

    void Update()
    {

    }
}
