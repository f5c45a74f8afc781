/*
 * Singleton that creates dialogs from named prefabs, stacks them over a dimmed back panel and
 * closes them from the top. Show clones a prefab, freezes the dialog that was on top, and fades
 * the panel in for the first dialog. Closing starts with a panel tap or Escape, then
 * CloseLastDialog removes the dialog, unfreezes the one below and fades the panel out once the
 * stack is empty. ldg tracks the dialog just under the top across these calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last DialogManager to wake is the one used.
    /// </summary>
    public static DialogManager instance;

    /// <summary>
    /// Prefab templates looked up by name in Show; their clones live in dialogStack, with the last
    /// element on top.
    /// </summary>
    public List<Dialog> dialogs = new List<Dialog>();
    List<UnityEngine.Object> dialogStack = new List<UnityEngine.Object>();

    public Image BackPanel;

    private bool isFadeIn;
    private bool isFadeOut;
    /// <summary>
    /// Back panel fade length in seconds, separate from each dialog's own fadeTime.
    /// </summary>
    private float fadeTime = 0.1f;
    private float fadeStartTime;
    private Animator animation;
    public bool disableBackPanelClick;
    private Dialog ldg;
    // Start is called before the first frame update
    private void Awake()
    {
        instance = this;
        // Hidden until Show finds a dialog; the fade-out in Update hides it again.
        gameObject.active = false;
    }

    void Start()
    {
        if (BackPanel != null)
            BackPanel.GetComponent<Button>().onClick.AddListener(backPanel_Click);
    }

    private void backPanel_Click()
    {
        if (disableBackPanelClick)
            return;

        if (SFXManager.instance != null)
            SFXManager.instance.Play("close", SFXType.UI);

        // The cancel action runs right away. The dialog is destroyed only after its own fadeTime,
        // so its fade-out is visible. A second tap during that fade does nothing.
        var dlg = GetLastDialog();
        if (dlg != null && !dlg.isClosing)
        {
            dlg.FadeOut();

            if (dlg.CancelAction != null)
            {
                dlg.CancelAction(dlg);
            }

            Invoke("CloseLastDialog", dlg.fadeTime);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Escape is ignored while the back panel is fading in or out.
        if (Input.GetKeyDown(KeyCode.Escape) && !isFadeOut && !isFadeIn && dialogStack.Count > 0)
        {
            backPanel_Click();
        }


        var dlg = GetLastDialog();
        if (dlg != null)
        {
            // Only the top dialog gets its Update call from here.
            dlg.Update();
        }

        if (BackPanel != null)
        {
            if (isFadeIn)
            {
                // Alpha rises to half-black: with fadeTime 0.1, 0.05 s in gives time 0.5 and alpha
                // 0.25.
                float time = (Time.time - fadeStartTime) / fadeTime;
                if (time >= 1)
                {
                    isFadeIn = false;
                    time = 1;
                }

                BackPanel.color = new Color(0, 0, 0, time * .5f);
            }
            else if (isFadeOut)
            {
                // The same ramp run backwards; when it reaches 0 the whole manager object is
                // deactivated.
                float time = 1 + ((fadeStartTime - Time.time) / fadeTime);
                if (time > 1)
                    time = 1;

                if (time <= 0)
                {
                    isFadeOut = false;
                    time = 0;
                    gameObject.SetActive(false);
                }

                BackPanel.color = new Color(0, 0, 0, time * .5f);
            }
        }
    }

    /// <summary>
    /// Names match case-insensitively after trimming. Returns the new clone, or null when no prefab
    /// matches. OKAction and CancelAction take priority over onSelected and onClosed.
    /// </summary>
    public dynamic Show(string DialogName, string Caption = "", string Text = "",
        Action<Dialog> OKAction = null, Action<Dialog> CancelAction = null, Vector3? pos = null, Action<Dialog> onSelected = null, Action<Dialog> onClosed = null)
    {
        BackPanel.enabled = true;
        Dialog dialog = null;
        foreach (var dlg in dialogs)
        {
            if (dlg.name.ToLower().Trim() == DialogName.ToLower().Trim())
            {
                dialog = dlg;
                if (dialog.Caption != null)
                {
                    dialog.Caption.text = Caption;
                }

                if (dialog.Text != null)
                {
                    dialog.Text.text = Text;
                }

                gameObject.active = true;
                break;
            }
        }

        if (dialog != null)
        {
            ldg = GetLastDialog();
            if (ldg != null)
            {
                // Freezes the previous top dialog (no animation, button or raycasts) so input
                // reaches only the new one; CloseLastDialog undoes this.
                if (ldg.GetComponent<Animator>() != null)
                {
                    ldg.GetComponent<Animator>().StopPlayback();
                    ldg.GetComponent<Animator>().enabled = false;
                }
                if (ldg.GetComponent<Button>() != null)
                {
                    ldg.GetComponent<Button>().enabled = false;
                }
                ldg.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
            else
                ldg = null;

            // With no pos the dialog appears at the back panel's position; it is always parented
            // to the panel.
            var newOject = pos == null
                ? Instantiate(dialog, BackPanel.transform.position, Quaternion.identity, BackPanel.transform)
                : Instantiate(dialog, pos.GetValueOrDefault(), Quaternion.identity, BackPanel.transform);

            Dialog newDialog = newOject;

            newDialog._Text = Text;
            newDialog._Caption = Caption;
            newDialog.FadeIn();
            newDialog.OkAction = OKAction ?? onSelected;
            newDialog.CancelAction = CancelAction ?? onClosed;
            newDialog.transform.localScale = Vector3.one;
            newDialog.parentDialogManager = gameObject.GetComponent<DialogManager>();
            dialogStack.Add(newOject);

            // Only the first dialog in the stack fades the back panel in.
            if (dialogStack.Count == 1)
            {
                FadeIn();
            }

            return newDialog;
        }

        return null;
    }


    /// <summary>
    /// Called before the top is removed, so Count - 3 is the element just under the new top.
    /// </summary>
    Dialog GetBeforeLastDialog()
    {
        if (dialogStack.Count > 2)
            return (Dialog)dialogStack[dialogStack.Count - 3];
        else
            return null;

    }




    Dialog GetLastDialog()
    {
        if (dialogStack.Count > 0)
            return (Dialog)dialogStack[dialogStack.Count - 1];
        else
            return null;

    }

    public void CloseLastDialog()
    {
        // پنجره مدال را می بندیم
        // The dialog removed is the one that closed: a dialog shown over it during its fade stays.
        var dlg = (Dialog)dialogStack.FindLast(x => ((Dialog)x).isClosing);
        if (dlg != null)
        {
            // ldg is the dialog just under the top. It is unfrozen here, and then ldg moves one
            // step down. Under a dialog shown over the closed one, the one below it stays frozen.
            if (dlg != GetLastDialog())
            {
                // With [A, B, C] where B is closing under C, below is 0 and ldg moves to A.
                int below = dialogStack.IndexOf(dlg) - 1;
                if (ldg == dlg)
                    ldg = below >= 0 ? (Dialog)dialogStack[below] : null;
            }
            else if (ldg != null)
            {
                // With [A, B, C] and C closing, B is unfrozen and ldg becomes A, the dialog under
                // B once C is removed.
                if (ldg.GetComponent<Animator>() != null)
                {
                    ldg.GetComponent<Animator>().enabled = true;
                }
                if (ldg != null && ldg.GetComponent<Button>() != null)
                {
                    ldg.GetComponent<Button>().enabled = true;
                }
                ldg.GetComponent<CanvasGroup>().blocksRaycasts = true;

                ldg = GetBeforeLastDialog();
            }
            dialogStack.Remove(dlg);



            // The back panel fades out only when the stack is empty; Update then hides the
            // manager.
            if (dialogStack.Count == 0)
            {
                FadeOut();
            }

            Destroy(dlg.gameObject);
        }
    }

    public bool HasDialog()
    {
        return dialogStack.Count != 0;
    }

    /// <summary>
    /// Restarts from fully clear and cancels any fade-out in progress.
    /// </summary>
    public void FadeIn()
    {
        if (BackPanel != null)
        {
            BackPanel.color = new Color(0, 0, 0, 0);
            isFadeIn = true;
            isFadeOut = false;
            fadeStartTime = Time.time;
        }
    }

    public void FadeOut()
    {
        if (BackPanel != null)
        {
            isFadeIn = false;
            isFadeOut = true;
            fadeStartTime = Time.time;
        }
    }
}
