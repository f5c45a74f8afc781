/*
 * Tells the player they are out of ammo and offers no cancel action; the button loads the ammo
 * shop scene, but only if the access check passes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogNoAmmo : Dialog 
{
	public Button OkButton;
	public Text txtDescription;
	public Text txtButton;
    
	void Start()
	{
        CancelAction = null;
		txtDescription.text =  MessaageManager.GetMessage(85);
		txtButton.text =  MessaageManager.GetMessage(504);
        OkButton.onClick.AddListener(YesButton_Click);
	}

	void YesButton_Click()
    {
        if (!CheckButtonAccess.Instance.Check(AccessName.other))
            return;

        Application.LoadLevel("AmmoShopScene");
    }
    
}
