/*
 * Shows one tank's info. Texts come from message blocks 2100, 2150, 2200 and 2250, offset by the
 * 1-based TankId, so TankId 3 reads 2102, 2152, 2202 and 2252.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogTankInfo : Dialog {
	public GameObject[] characters;
    public CanvasTankController[] tanks;
    public int TankId;
    public int TankLevel;
    public Text txtTankName;
    public Text txtTankComments;
    public Text txtCharacterName;
    public Text txtCharacterDescriptions;

    void Start () {
        txtTankName.text = MessaageManager.GetMessage(2100 + TankId - 1);
        txtTankComments.text = MessaageManager.GetMessage(2150 + TankId - 1);

        txtCharacterName.text = MessaageManager.GetMessage(2200 + TankId - 1);
        txtCharacterDescriptions.text = MessaageManager.GetMessage(2250 + TankId - 1);
        foreach (CanvasTankController ctc in tanks) {
            if (ctc.TankId == TankId) {
                ctc.gameObject.active = true;
                // The shown level halves TankLevel, rounding up: 1 or 2 gives 1, and 3 gives 2.
                ctc.level = (TankLevel + 1) / 2;
            } else {
                ctc.gameObject.active = false;
            }
        }

		// Character i is active only when i equals TankId - 1.
		for (int i=0; i<characters.Length; i++) {
			characters [i].active = (i == TankId-1);
		}
    }
}
