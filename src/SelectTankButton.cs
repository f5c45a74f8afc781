/*
 * Shows a selectable tank with its name and model. TankId and TankLevel are pushed to the model
 * changer only when TankLevel differs from the last pushed value. A click passes TankId to
 * ClickSelect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SelectTankButton : MonoBehaviour
{
	public int TankId;

	public int TankLevel;

	public Action<int> ClickSelect;

	public bool Selected;

	public Button btnIcon;

	public Text txtTankName;

	public CanvasTankChanger tankChanger;

	private int lastLevel = -1;

	private void Start()
	{
		btnIcon.onClick.AddListener(btnSelect_Click);
	}

	private void btnSelect_Click()
	{
		if (ClickSelect != null)
		{
			ClickSelect(TankId);
		}
	}

	private void Update()
	{
		if (TankLevel != lastLevel)
		{
			txtTankName.text = "تانک " + MessaageManager.GetMessage(2099 + TankId);
			tankChanger.TankId = TankId;
			tankChanger.level = TankLevel;
			lastLevel = TankLevel;
		}
	}
}
