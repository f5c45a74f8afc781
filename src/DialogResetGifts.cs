/*
 * Shows the gem reward for each rank bracket from gifts. Start copies the values once, so gifts
 * must be set before the first frame, and later changes don't show.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogResetGifts : Dialog
{
    public Text txt1stGem;
    public Text txt2ndGem;
    public Text txt3thGem;
    public Text txt4to10Gem;
    public Text txt10to100Gem;
    public Text txtOtherGem;
    public Text txtOtherText;
    public C_ResetGift gifts;

    private void Start()
    {
        txt1stGem.text = gifts.gift1st.ToString();
        txt2ndGem.text = gifts.gift2ns.ToString();
        txt3thGem.text = gifts.gift3th.ToString();
        txt4to10Gem.text = gifts.gift4to10.ToString();
        txt10to100Gem.text = gifts.gift10to100.ToString();
        txtOtherGem.text = gifts.giftOther.ToString();
        // Appends a space and the minimum trophy count to message 57.
        txtOtherText.text = MessaageManager.GetMessage(57) + " " + gifts.MinTrophy.ToString();
    }
}
