using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of every dialog that DialogManager shows. DialogManager clones the dialog's prefab, sets
/// the texts and the two callbacks, and fades it in; the dialog fades itself through its
/// CanvasGroup and is removed by DialogManager once it has faded out.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class Dialog : MonoBehaviour
{
    public Text Caption;
    public Text Text;
    /// <summary>
    /// The caption and text the dialog was opened with.
    /// </summary>
    public string _Caption;
    public string _Text;

    public Action<Dialog> OkAction;
    public Action<Dialog> CancelAction;

    /// <summary>
    /// Optional. Closes the dialog like a tap on the back panel: it closes and CancelAction runs.
    /// </summary>
    public Button CloseButton;

    public DialogManager parentDialogManager;

    /// <summary>
    /// Seconds of the fade in and of the fade out. DialogManager waits this long before it removes
    /// a dialog that was closed from the back panel.
    /// </summary>
    public float fadeTime = 0.1f;

    private CanvasGroup canvasGroup;
    private bool isFadeIn;
    private bool isFadeOut;
    private float fadeStartTime;
    /// <summary>
    /// Set once the dialog starts to fade out, so a second close does not remove a second dialog.
    /// DialogManager reads it to remove this dialog, and not one shown over it, after the fade.
    /// </summary>
    public bool isClosing { get; private set; }

    /// <summary>
    /// DialogManager freezes the dialogs under the top one through their CanvasGroup, so every
    /// dialog has one.
    /// </summary>
    CanvasGroup Group
    {
        get
        {
            if (canvasGroup == null)
                canvasGroup = GetComponent<CanvasGroup>();
            return canvasGroup;
        }
    }

    /// <summary>
    /// Subclasses that have their own Awake call this one last, after their own listeners.
    /// </summary>
    protected void Awake()
    {
        if (CloseButton != null)
            CloseButton.onClick.AddListener(CloseButton_Click);
    }

    void CloseButton_Click()
    {
        if (isClosing)
            return;
        Close();
        if (CancelAction != null)
            CancelAction(this);
    }

    /// <summary>
    /// Fades the dialog out and has DialogManager remove the top dialog after fadeTime. Callers
    /// call it before running OkAction or CancelAction themselves. A second call does nothing.
    /// </summary>
    public void Close()
    {
        if (isClosing)
            return;
        FadeOut();
        if (parentDialogManager != null)
            parentDialogManager.Invoke("CloseLastDialog", fadeTime);
        else
            Destroy(gameObject, fadeTime);
    }

    public void FadeIn()
    {
        Group.alpha = 0;
        isFadeIn = true;
        isFadeOut = false;
        fadeStartTime = Time.time;
    }

    public void FadeOut()
    {
        isClosing = true;
        isFadeIn = false;
        isFadeOut = true;
        fadeStartTime = Time.time;
    }

    /// <summary>
    /// Moves the fade on from the time it started, so DialogManager may call it besides the
    /// engine.
    /// </summary>
    public void Update()
    {
        if (isFadeIn)
        {
            float time = (Time.time - fadeStartTime) / fadeTime;
            if (time >= 1)
            {
                time = 1;
                isFadeIn = false;
            }
            Group.alpha = time;
        }
        else if (isFadeOut)
        {
            float time = 1 - (Time.time - fadeStartTime) / fadeTime;
            if (time <= 0)
            {
                time = 0;
                isFadeOut = false;
            }
            Group.alpha = time;
        }
    }
}
