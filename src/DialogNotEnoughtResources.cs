/*
 * Tells the player they lack resources and offers no cancel action; the button opens the shop
 * scene scrolled to the gem section, but only if the access check passes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogNotEnoughtResources : Dialog 
{
	public Button OkButton;
	public Text txtDescription;
	public Text txtButton;
    
	void Start()
	{
        CancelAction = null;

		txtDescription.text =  MessaageManager.GetMessage(70);
		txtButton.text =  MessaageManager.GetMessage(505);

        OkButton.onClick.AddListener(YesButton_Click);
	}

	void YesButton_Click()
    {
        if (!CheckButtonAccess.Instance.Check(AccessName.other))
            return;

        SharedInfo.ShopSceneScrollTo = "Gem";
        Application.LoadLevel("ShopScene");
    }
    
}
