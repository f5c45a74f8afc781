/*
 * Shows the name, description and model of one tank, chosen by the 1-based TankId.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogCharacterInfo : Dialog
{
    public GameObject[] chars;
    public int TankId;
    public Text txtTankName;
    public Text txtTankComments;
    void Start()
    {
        // TankId 3 reads messages 2202 and 2252 and shows chars[2]; every other entry is hidden.
        txtTankName.text = MessaageManager.GetMessage(2200 + TankId - 1);
        txtTankComments.text = MessaageManager.GetMessage(2250 + TankId - 1);
        for (int i = 0; i < chars.Length; i++)
        {
            if (i == TankId - 1)
            {
                chars[i].gameObject.active = true;
            }
            else
            {
                chars[i].gameObject.active = false;
            }
        }
    }
}
