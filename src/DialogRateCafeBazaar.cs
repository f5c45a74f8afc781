/*
 * Shows a one-button dialog. Start clears CancelAction and sets both texts from MessaageManager.
 * When CheckButtonAccess allows it, the button runs OkAction and then closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogRateCafeBazaar : Dialog
{
    public Button OkButton;

    public Text txtDescription;
    public Text txtButton;

    void Start()
    {
        CancelAction = null;
        txtDescription.text = MessaageManager.GetMessage(72);
        txtButton.text = MessaageManager.GetMessage(73);
        OkButton.onClick.AddListener(YesButton_Click);
    }

    void YesButton_Click()
    {
        if (!CheckButtonAccess.Instance.Check(AccessName.other))
        {
            return;
        }
        OkAction(this);
        Close();
    }
}
