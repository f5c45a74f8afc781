using UnityEngine;

public class TestDialog : MonoBehaviour
{
	private int index = 0;

	// Use this for initialization
	void Start()
	{
		// First call after 2 seconds, then every 5. Even counts show the yes/no dialog and odd
		// counts the plain one.
		InvokeRepeating("DialogYesNo", 2, 5);
	}

	void DialogYesNo()
	{
		index += 1;
		if (index % 2 == 0)
			this.GetComponent<DialogManager>().Show("DialogYesNo", "بله و خیر ", "آیا مطمئن هستید؟" + index);
		else
			this.GetComponent<DialogManager>().Show("Dialog", "پیام ", "متن پیام" + index);
	}

	// Update is called once per frame
	void Update()
	{

	}
}
