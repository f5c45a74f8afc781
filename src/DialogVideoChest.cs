/*
 * Asks whether to watch a video for a chest, using message ids 74 to 76 for its text; Yes runs
 * OkAction and No runs CancelAction.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogVideoChest : Dialog
{
	public Text txtTitle;
	public Text txtDescription;
	public Text txtNo;

	public Button btnYes;
	public Button btnNo;

	// Use this for initialization
	void Start()
	{
		txtTitle.text = MessaageManager.GetMessage(74);
		txtDescription.text = MessaageManager.GetMessage(75);
		txtNo.text = MessaageManager.GetMessage(76);

		btnYes.onClick.AddListener(btnYes_Click);
		btnNo.onClick.AddListener(btnNo_Click);
	}

	void btnNo_Click()
	{
		// In both handlers the callback runs before Close.
		if (CancelAction != null)
			CancelAction(this);

		Close();
	}

	void btnYes_Click()
	{
		if (OkAction != null)
			OkAction(this);

		Close();
	}

	// Update is called once per frame
	void Update()
	{

	}
}
