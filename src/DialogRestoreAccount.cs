/*
 * Asks the player to confirm an account restore, passing OK and close clicks on to OkAction and
 * CancelAction.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UPersian.Utils;
public class DialogRestoreAccount : Dialog {

	public Button OKButton;
	public Button CancelButton;
	public string list;
	public Text txtComments;

    private void Awake() {
		OKButton.onClick.AddListener(OKButton_Click);
		CloseButton.onClick.AddListener(CancelButton_Click);
		base.Awake();
    }

    private void OKButton_Click() {
		if (OkAction != null) {
			OkAction(this);
		}
    }
	public void Init(){
		Text.text = MessaageManager.GetMessage(66);
		// list must contain a ':'; for "a:b:c" the message receives "b".
		txtComments.text = string.Format( MessaageManager.GetMessage(65), list.Split(':')[1]);
	}

    // Update is called once per frame
    void Update () {
	
	}
	void CancelButton_Click() {
		this.Close();
		if (CancelAction != null) {
			CancelAction(this);
		}
	}
}
