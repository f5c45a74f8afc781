/*
 * Shows and hides a tutorial character with "CharacterIn" and "CharacterOut" animations. It
 * switches between talking lips and closed lips, and slides a dialog box in or out with whoosh
 * sounds while it speaks.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialCharacter : MonoBehaviour {
    public Animator anim;
    public GameObject lips;
    public GameObject lipsStop;
    public Animator characterDialogAnim;

    private void Awake()
    {
        anim = GetComponent<Animator>();

        // The character starts with the closed-lips object visible and the talking lips hidden.
        if (lips != null) lips.active = false;

        if (lipsStop != null) lipsStop.active = true;
    }

    private void OnEnable()
    {
    }

    public void Show()
    {
        gameObject.active = true;

        if (anim != null)
        {
            anim.Play("CharacterIn");
        }

        // Cancels any Disable still pending from Hide, so a quick Hide followed by Show does not
        // switch the character off.
        CancelInvoke("Disable");

        if (characterDialogAnim != null)
            characterDialogAnim.gameObject.active = false;
    }

    public void Hide()
    {
        if(anim!=null && gameObject.active==true)
        {
            anim.Play("CharacterOut");
        }
        // Gives the out animation 0.4 seconds to play before the object is deactivated.
        Invoke("Disable", 0.4f);
    }

    public void StartOnlyLips()
    {
        if (lips != null) lips.active = true;
        if (lipsStop != null) lipsStop.active = false;      
    }

    public void StopOnlyLips()
    {
        if (lips != null) lips.active = false;
        if (lipsStop != null) lipsStop.active = true;
    }

    public void StartLipsync()
    {
        if (lipsStop != null) lipsStop.active = false;        
        // The dialog box is only activated, and its sound and animation only played, when a lips
        // object is assigned.
        if (lips != null)
        {
            lips.active = true;

            if (characterDialogAnim != null)
                characterDialogAnim.gameObject.active = true;

            if (characterDialogAnim != null)
            {
                SFXManager.instance.PlayInstance("Whoosh 1", SFXType.UI);

                if (characterDialogAnim.gameObject.active)
                    characterDialogAnim.Play("CharacterDialogBoxIn");
            }
        }
    }

    public void StopLipsync()
    {
        if (lips != null)
        {
            lips.active = false;

            if (characterDialogAnim != null)
            {
                SFXManager.instance.PlayInstance("Whoosh 2", SFXType.UI);

                // The box-out animation plays only if the box is still active.
                if (characterDialogAnim.gameObject.active)
                    characterDialogAnim.Play("CharacterDialogBoxOut");
            }
        }


        if (lipsStop != null) lipsStop.active = true;
    }

    void Disable()
    {
        gameObject.active = false;
    }


}
