/*
 * Shows and hides an animated tutorial dialog. Its text is looked up by message id.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialDialog : MonoBehaviour {

    public Animator anim;
    public string dialogName;
    public Text txt;
    public int dialogId;
    bool shown;

    public void Show()
    {
        if (txt != null && dialogId>=0)
        {
            // Message ids are offset by 2300, so dialogId 5 loads message 2305.
            txt.text = MessaageManager.GetMessage(dialogId + 2300);
        }

        // The shown flag stops the show animation from replaying.
        if (!shown)
        {
            anim.gameObject.active = true;
            anim.Play("DialogShow");
            shown = true;
        }
    }

    public void Hide()
    {
        if (!shown) return;

        shown = false;
        anim.Play("DialogHide");
    }


}
