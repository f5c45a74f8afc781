using UnityEngine;
using UnityEngine.UI;

public class DialogYesNo : Dialog
{

	public Button YesButton;
	public Button NoButton;

	// Use this for initialization
	void Start()
	{
		// Drops any cancel callback set before Start, so No only closes unless one is assigned
		// later.
		CancelAction = null;
		YesButton.onClick.AddListener(YesButton_Click);
		NoButton.onClick.AddListener(NoButton_Click);
	}

	void YesButton_Click()
	{
		Close();
		if (OkAction != null)
			OkAction(this);
	}

	void NoButton_Click()
	{
		Close();
		if (CancelAction != null)
			CancelAction(this);
	}

	// Update is called once per frame
	void Update()
	{

	}
}
