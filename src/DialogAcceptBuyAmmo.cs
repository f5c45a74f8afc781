/*
 * Shows a confirmation dialog for a purchase priced in one resource. Each frame, Update picks the
 * icon and the price text that match resourceType. The OK button closes the dialog and then passes
 * it to OkAction.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DialogAcceptBuyAmmo : Dialog
{
    public Button OkButton;
    public Sprite OilIcon;
    public Sprite GemIcon;
    public ResourceType resourceType;
    public int value;
    public Text txtOilValue;
    public Text txtGemValue;
    public Image Icon;

    void Start()
    {
        OkButton.onClick.AddListener(OkButton_Click);
    }

    void OkButton_Click()
    {
        // Close runs before OkAction, so the callback is reached even though the dialog has
        // already started closing.
        Close();
        if (OkAction != null)
        {
            OkAction(this);
        }
    }

    void Update()
    {
        // A resourceType other than Oil or Gem leaves the icon and both texts as they were.
        switch (resourceType)
        {
            case ResourceType.Oil:
                Icon.sprite = OilIcon;
                txtGemValue.enabled = false;
                txtOilValue.enabled = true;
                txtOilValue.text = value.ToString();
                break;
            case ResourceType.Gem:
                Icon.sprite = GemIcon;
                txtGemValue.enabled = true;
                txtOilValue.enabled = false;
                txtGemValue.text = value.ToString();
                break;
        }
    }
}
