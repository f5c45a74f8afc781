/*
 * Runs a scripted tutorial overlay one sub-step at a time. Initial fills a list of TutorialStep
 * records keyed by stepId, each holding numbered TutorialSubStep entries, and the static pair
 * stepNumber/subStepNumber picks the current one. Show renders it by choosing a character
 * portrait, a dimming highlight, a finger pointer and any named dialog, then asks
 * AudioDialogManager to play its voice line on the first visit. Progress comes from the static
 * setters, SetStep, clicks on the two back-panel buttons, or a finished clip reported through
 * AudioDialogManager.OnChange. Position and the enabled flag are static and outlive this object;
 * the visit history belongs to each instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The static instance field points at whichever object ran Awake last. btnFullBackPanel and
/// btnTransparentPanel must be assigned in the inspector because Awake uses both without a null
/// check, while the portraits, highlights and pointers are checked before each use.
/// </summary>
public class TutorialManager : MonoBehaviour {
    /// <summary>
    /// Raised at the end of btnFullBackPanel_Click, after the sub-step index has moved and Show has
    /// rendered it, so a subscriber already sees the new position. It fires for full-panel clicks,
    /// for transparent-panel clicks that pass BackPanel_Click's check, and for the delayed call
    /// scheduled when a voice clip ends.
    /// </summary>
    public System.Action Click;
    /// <summary>
    /// Shared by all instances and raised only from the StepNumber and SubStepNumber setters, and
    /// only when the value really changes; SetStep and the click handler write the fields directly
    /// and do not raise it.
    /// </summary>
    public static System.Action Change;

    /// <summary>
    /// Set in Awake; the static setters go through it to re-render, and while it is null a setter
    /// only stores the value.
    /// </summary>
    public static TutorialManager instance;
    /// <summary>
    /// Five portraits; on a first visit Show makes the one named by characterType visible and hides
    /// the other four. Every use is null-checked, so any of them may be left unassigned.
    /// </summary>
    public TutorialCharacter CharLeft;
    public TutorialCharacter CharRight;
    public TutorialCharacter CharEnemy;
    public TutorialCharacter CharDep;
    public TutorialCharacter EnemyDep;
    /// <summary>
    /// Full-screen button shown only for ClickableFull sub-steps; any click on it advances the
    /// sub-step without condition.
    /// </summary>
    public Button btnFullBackPanel;
    /// <summary>
    /// Shown for non-ClickableFull sub-steps whose TransparentPanel flag is true; its clicks
    /// advance only when the sub-step has no character, as BackPanel_Click checks.
    /// </summary>
    public Button btnTransparentPanel;
    /// <summary>
    /// circle and square are placed through DarkPanel.Set with the sub-step's position, anchor and
    /// Size, while bullets and healthes are only switched on or hidden and never repositioned here.
    /// </summary>
    public DarkPanel circle;
    public DarkPanel square;
    public DarkPanel bullets;
    public DarkPanel healthes;
    /// <summary>
    /// Pointer objects; for every finger type Show handles, exactly one of these six is switched on
    /// and the rest off, and None switches all six off.
    /// </summary>
    public GameObject FingerTap;
    public GameObject FingerChangeTank;
    public GameObject FingerTarget;
    public GameObject FingerTapUp;
    public GameObject FingerHoldLeft;
    public GameObject FingerHoldRight;
    /// <summary>
    /// Matched against the sub-step's DialogName after trimming and lower-casing both sides, so
    /// "dlgMessage" and "DlgMessage " count as the same name; null entries are skipped.
    /// </summary>
    public List<TutorialDialog> dialogs;
    /// <summary>
    /// Filled by Initial; lookups use List.Find on stepId, which returns the first matching entry
    /// or null when none has that id.
    /// </summary>
    List<TutorialStep> steps = new List<TutorialStep>();

    /// <summary>
    /// Cached in Awake and fetched again lazily if still null, so the show and hide helpers work
    /// whether or not Awake found one.
    /// </summary>
    Animator fullBackPanelAnim;
    /// <summary>
    /// True while the full panel is hidden or a hide is pending. FullBackPanelDisable checks it
    /// after its 0.15 s delay, so a FullBackPanelShow in between cancels the deactivation;
    /// Audio_ChangeStatus reads it to decide whether a finished clip should advance.
    /// </summary>
    bool fullBackPanelDisabled = true;
    /// <summary>
    /// Static, so a Disable on one instance also blocks Show on any later instance until Enable
    /// runs.
    /// </summary>
    static bool isEnabled = true;

    /// <summary>
    /// Static current step id; the table uses ids 10 to 90 in steps of ten plus 95, and the value
    /// is kept while the program runs even when this object is recreated.
    /// </summary>
    static int stepNumber = 0;
    /// <summary>
    /// (step, sub-step) pairs this instance has rendered, stored as Vector2 x and y; these small
    /// integers convert to float exactly, so the == comparisons match as integers would. Cleared in
    /// Start.
    /// </summary>
    List<Vector2> displayedSteps = new List<Vector2>();
    /// <summary>
    /// Seconds between a voice clip reporting its end and the scheduled btnFullBackPanel_Click.
    /// </summary>
    float delayAfterEndDialog = 0.5f;

    /// <summary>
    /// Assigning renders the current sub-step even when the value is unchanged, so an assignment of
    /// the same value works as a refresh.
    /// </summary>
    public static int StepNumber {
        get { return stepNumber; }
        // Setting StepNumber and then SubStepNumber renders twice, the first time with the new
        // step and the old sub-step. Example: from (20,6), StepNumber = 30 renders and records
        // (30,6) before SubStepNumber = 1 renders (30,1); a later real visit to (30,6) then counts
        // as already displayed, so its portrait stays hidden and its clip is not played.
        set {
            if (stepNumber != value) {
                stepNumber = value;
                if (Change != null)
                    Change();
            }

            // Before any Awake has run the value is only stored; Start renders it later.
            if (instance != null)
                instance.Show();
        }
    }

    static int subStepNumber = 0;
    /// <summary>
    /// Same contract as StepNumber: Change only on a real change, rendering on every assignment.
    /// </summary>
    public static int SubStepNumber {
        get { return subStepNumber; }
        set {
            if (subStepNumber != value) {
                subStepNumber = value;
                if (Change != null)
                    Change();
            }

            if (instance != null)
                instance.Show();
        }
    }
    /// <summary>
    /// Shows the full-screen click panel and cancels any delayed deactivation from
    /// FullBackPanelHide by clearing fullBackPanelDisabled.
    /// </summary>
    void FullBackPanelShow () {
        if (fullBackPanelAnim == null)
            fullBackPanelAnim = btnFullBackPanel.GetComponent<Animator>();
        // The fade-in is played only if the panel is already active; when it was off it is just
        // switched on below, without the animation.
        if (fullBackPanelAnim != null && fullBackPanelAnim.gameObject.active)
            fullBackPanelAnim.Play("DarkPaneldFadeIn");
        btnFullBackPanel.gameObject.active = true;
        fullBackPanelDisabled = false;
    }
    /// <summary>
    /// Hides the full-screen panel: at once when there is no Animator, otherwise by playing the
    /// fade-out (if the panel is active) and deactivating it 0.15 s later through
    /// FullBackPanelDisable.
    /// </summary>
    void FullBackPanelHide () {
        if (fullBackPanelAnim == null)
            fullBackPanelAnim = btnFullBackPanel.GetComponent<Animator>();
        if (fullBackPanelAnim == null)
            btnFullBackPanel.gameObject.active = false;
        else {
            if (btnFullBackPanel.gameObject.active)
                fullBackPanelAnim.Play("DarkPaneldFadeOut");
            // Invoke looks the method up by its name string, so renaming FullBackPanelDisable
            // stops the deactivation without any compile error.
            Invoke("FullBackPanelDisable", 0.15f);
        }
        // Set on both paths; this is the flag FullBackPanelDisable checks when its delayed call
        // arrives.
        fullBackPanelDisabled = true;
    }
    /// <summary>
    /// Delayed half of FullBackPanelHide; deactivates only if no FullBackPanelShow has run since
    /// the hide was scheduled.
    /// </summary>
    void FullBackPanelDisable () {
        if(fullBackPanelDisabled)
            btnFullBackPanel.gameObject.active = false;
    }
    /// <summary>
    /// Stops the current voice line and switches this object off; because isEnabled is static, Show
    /// does nothing on any instance until Enable is called.
    /// </summary>
    public void Disable () {
        isEnabled = false;
        AudioDialogManager.instance.Stop();
        if (instance != null)
            gameObject.active = false;
    }
    /// <summary>
    /// Turns rendering back on and reactivates the object, but does not call Show, so the current
    /// sub-step appears only at the next Show, SetStep or setter call.
    /// </summary>
    public void Enable()
    {
        isEnabled = true;
        if (instance != null)
            gameObject.active = true;
    }

    /// <summary>
    /// Order matters: the animator cache and flag come first, then instance, the button listeners,
    /// the step table and the audio hooks. Initial must fill steps before anything calls Show,
    /// which this class first does in Start, after Awake.
    /// </summary>
    private void Awake()
    {
        fullBackPanelAnim = btnFullBackPanel.GetComponent<Animator>();
        fullBackPanelDisabled = true;

        instance = this;

        // Only a start at step 0 also resets the sub-step; a non-zero static position left by an
        // earlier instance is kept, so the tutorial resumes where it was.
        if (stepNumber == 0)
        {
            stepNumber = 0;
            subStepNumber = 0;
        }

        // The transparent panel goes through BackPanel_Click's character check; the full panel
        // advances directly.
        btnTransparentPanel.onClick.AddListener(BackPanel_Click);
        btnFullBackPanel.onClick.AddListener(btnFullBackPanel_Click);

        Initial();

        // The handlers are assigned with =, replacing whatever was there, so the audio manager
        // reports only to the newest instance.
        if (AudioDialogManager.instance != null)
        {
            AudioDialogManager.instance.OnChange = Audio_ChangeStatus;
            AudioDialogManager.instance.OnLipsyncChanged = Audio_OnLipsyncChanged;
        }
        
    }

    /// <summary>
    /// The visit history starts empty on each new instance, so a resumed sub-step is treated as a
    /// first visit: its portrait shows and its voice line plays again.
    /// </summary>
    private void Start()
    {
        displayedSteps.Clear();
        Show();
    }

    /// <summary>
    /// Records the current (step, sub-step) pair once; the linear scan keeps duplicates out of the
    /// list.
    /// </summary>
    void AddDisplayedStep()
    {
        bool isExist = false;
        foreach (Vector2 item in displayedSteps)
        {
            if (item.x == stepNumber && subStepNumber == item.y)
            {
                isExist = true;
            }
        }

        if (!isExist)
        {
            displayedSteps.Add(new Vector2(stepNumber, subStepNumber));
        }
    }

    /// <summary>
    /// True when the current pair has been rendered before by this instance. Show calls it twice,
    /// before portraits and before audio, and both calls get the same answer because recording
    /// happens only in Show's finally block.
    /// </summary>
    bool AlreadyDisplayed()
    {
        bool isExist = false;
        foreach (Vector2 item in displayedSteps)
        {
            if (item.x == stepNumber && subStepNumber == item.y)
            {
                isExist = true;
            }
        }
        return isExist;
    }

    /// <summary>
    /// Passes the lips-only animation flag from AudioDialogManager to every assigned portrait,
    /// whether it is currently shown or hidden.
    /// </summary>
    void Audio_OnLipsyncChanged(bool state)
    {
        if (state)
        {
            if (CharLeft != null)
                CharLeft.StartOnlyLips();
            if (CharRight != null)
                CharRight.StartOnlyLips();
            if (CharDep != null)
                CharDep.StartOnlyLips();
            if (CharEnemy != null)
                CharEnemy.StartOnlyLips();
            if (EnemyDep != null)
                EnemyDep.StartOnlyLips();
        }
        else
        {
            if (CharLeft != null)
                CharLeft.StopOnlyLips();
            if (CharRight != null)
                CharRight.StopOnlyLips();
            if (CharDep != null)
                CharDep.StopOnlyLips();
            if (CharEnemy != null)
                CharEnemy.StopOnlyLips();
            if (EnemyDep != null)
                EnemyDep.StopOnlyLips();
        }
    }

    /// <summary>
    /// Called through AudioDialogManager.OnChange: true starts lip-sync on every assigned portrait,
    /// false ends it and decides whether the finished clip advances the tutorial.
    /// </summary>
    void Audio_ChangeStatus(bool state)
    {
        if (state)
        {
            if (CharLeft != null)
                CharLeft.StartLipsync();
            if (CharRight != null)
                CharRight.StartLipsync();
            if (CharDep != null)
                CharDep.StartLipsync();
            if (CharEnemy != null)
                CharEnemy.StartLipsync();
            if (EnemyDep != null)
                EnemyDep.StartLipsync();
        }
        else
        {
            // A clip ending while either back panel is up schedules an automatic click. Example:
            // at (20,6) the transparent panel is active with the right portrait, so clicks are
            // ignored, but when the clip ends btnFullBackPanel_Click runs 0.5 s later, taking the
            // sub-step to 7 and the tutorial to (30,1).
            if (fullBackPanelDisabled == false || btnTransparentPanel.gameObject.active)
            {
                // Invoke by name string; btnFullBackPanel_Click must keep this exact name for the
                // automatic advance to happen.
                Invoke("btnFullBackPanel_Click", delayAfterEndDialog);
            }
            else
            {
                // With no back panel up, the end of the clip only hides the portraits and the
                // tutorial stays on the current sub-step.
                if (CharLeft != null)
                    CharLeft.Hide();
                if (CharRight != null)
                    CharRight.Hide();
                if (CharDep != null)
                    CharDep.Hide();
                if (CharEnemy != null)
                    CharEnemy.Hide();
                if (EnemyDep != null)
                    EnemyDep.Hide();
            }
            // Lip-sync stops in both branches, after the advance has been scheduled or the
            // portraits hidden.
            if (CharLeft != null)
                CharLeft.StopLipsync();
            if (CharRight != null)
                CharRight.StopLipsync();
            if (CharDep != null)
                CharDep.StopLipsync();
            if (CharEnemy != null)
                CharEnemy.StopLipsync();
            if (EnemyDep != null)
                EnemyDep.StopLipsync();
        }
    }

    /// <summary>
    /// Transparent-panel clicks advance only on sub-steps with characterType None, so on a sub-step
    /// with a speaking portrait progress waits for the clip to end and Audio_ChangeStatus to
    /// schedule the click.
    /// </summary>
    void BackPanel_Click()
    {
        if (steps.Find(x => x.stepId == stepNumber).GetSubStep(subStepNumber).characterType == TutorialSubStep.TutorialCharacterType.None)
        {
            btnFullBackPanel_Click();
        }
    }

    /// <summary>
    /// Advances one sub-step, applies the fixed jumps between steps, renders, then raises Click. It
    /// is reached by full-panel clicks, qualifying transparent-panel clicks and the delayed call
    /// after a clip ends.
    /// </summary>
    void btnFullBackPanel_Click()
    {
        subStepNumber++;

        // Step 90's last stored entry is 6, so the advance from (90,6) lands here and moves on to
        // (95,0).
        if (stepNumber == 90 && subStepNumber == 7)
        {
            // SetStep already renders (95,0); none of the checks below match that pair, so the
            // Show further down runs a second time and finds it already displayed.
            instance.SetStep(95, 0);
        }

        // Step 30 has no entry 0 in the table, so this jump goes straight to 1. The 20 check runs
        // before the 30 check, and (30,1) does not meet the next condition, so one click makes
        // only one jump.
        if (stepNumber == 20 && subStepNumber == 7)
        {
            stepNumber = 30;
            subStepNumber = 1;
        }
        // Step 30's last stored entry is 6; the advance from it reaches 7 and continues at step
        // 40.
        if (stepNumber == 30 && subStepNumber == 7)
        {
            stepNumber = 40;
            subStepNumber = 0;
        }
        // Show runs before Click so that subscribers observe the new sub-step already rendered.
        Show();
        if (Click != null)
            Click();
    }

    /// <summary>
    /// Rebuilds the whole table. Each AddSubStep call gives an index and a record: darkPanelType
    /// picks the highlight, characterType the portrait, fingerType the pointer, position and
    /// anchorType where they go, Size the highlight size, DialogName the dialog to show, dialogId
    /// the id passed to AudioDialogManager.Play and copied to dlgMessage, TransparentPanel whether
    /// the see-through click panel is up. Records with no panel, character or finger render as
    /// HideAll.
    /// </summary>
    void Initial()
    {
        // Clearing first lets Initial run again without duplicate step ids, which matters because
        // Find returns the first match.
        steps.Clear();
        //-------------- FINGER_UP step
        TutorialStep stp = new TutorialStep() { stepId = 10 };
        // Pause entry: everything is None, so Show calls HideAll and returns before any placement,
        // leaving its position unread.
        stp.AddSubStep(0, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });
        // ClickableFull with the left portrait: the full panel is shown, and either a click on it
        // or the end of the clip for dialogId 25 (0.5 s later) moves to the next entry.
        stp.AddSubStep(1, new TutorialSubStep()
        {
            dialogId = 25,
            darkPanelType = TutorialSubStep.DarPanelType.ClickableFull,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.Left,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });
        // Same pattern with the enemy portrait, which Show selects through its Enemy case.
        stp.AddSubStep(2, new TutorialSubStep()
        {
            dialogId = 26,
            darkPanelType = TutorialSubStep.DarPanelType.ClickableFull,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.Enemy,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });
        //--------------  FINGER_TAP_TO_TARGET step
        stp.AddSubStep(3, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(0, 0),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });
        // dlgMessage is shown and given dialogId 27, and the Target pointer is switched on; Target
        // is never repositioned and no translateDialog is set, so position here is not read. No
        // back panel is up, so no click handled here advances.
        stp.AddSubStep(4, new TutorialSubStep()
        {
            dialogId = 27,
            DialogName = "dlgMessage",
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.Target
        });
        //--------------  FINGER_PAY_ATT_ON_BULLET step
        stp.AddSubStep(5, new TutorialSubStep()
        {
            dialogId = 28,
            DialogName = "dlgMessage",
            darkPanelType = TutorialSubStep.DarPanelType.BulletBar,
            position = new Vector2(627, 62),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        //--------------  FINGER_CHOOS_TANK step
        stp.AddSubStep(6, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.Circle,
            position = new Vector2(1292, 77),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        //--------------  FINGER_CHECK_LEFT_HEALTH step
        stp.AddSubStep(7, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });
        // ClickableFull again; the advance from it leads to entry 9, whose left portrait speaks
        // with no back panel, so that clip's end only hides the portraits.
        stp.AddSubStep(8, new TutorialSubStep()
        {
            dialogId = 29,
            darkPanelType = TutorialSubStep.DarPanelType.ClickableFull,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.Enemy,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });
        stp.AddSubStep(9, new TutorialSubStep()
        {
            dialogId = 30,
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.Left,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });

        // Step 10 holds entries 0 to 9, and btnFullBackPanel_Click has no jump rule for it, so
        // leaving step 10 relies on SetStep or the static setters.
        steps.Add(stp);

        //-------------- FINGER_THIS_TURN step
        stp = new TutorialStep() { stepId = 20 };
        // Entry 0 of step 20 uses ClickableFull, so a click or the end of its clip advances to
        // entry 1.
        stp.AddSubStep(0, new TutorialSubStep()
        {
            dialogId = 0,
            darkPanelType = TutorialSubStep.DarPanelType.ClickableFull,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.Left,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });
        //-------------- FINGER_OFFENCE_CLICK step
        stp.AddSubStep(1, new TutorialSubStep()
        {
            dialogId = 1,
            darkPanelType = TutorialSubStep.DarPanelType.Circle,
            position = new Vector2(913, 328),
            characterType = TutorialSubStep.TutorialCharacterType.Left,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        // Center-anchored Tap: anchor (0, 0.5) is the middle of the parent's left edge, so the
        // pointer's pivot sits 860 units to the right of it and 195 below. No back panel is up, so
        // no click handled here advances.
        stp.AddSubStep(2, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(860, -195),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Center,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        // Another pause entry; all three types are None, so its position is never applied.
        stp.AddSubStep(3, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(553, -81),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Center,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });
        //-------------- FINGER_DEFEND_CLICK step
        stp.AddSubStep(4, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Top,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });
        // Bottom-anchored Tap: anchor (0, 0) is the parent's bottom-left corner, so the pivot sits
        // 870 units right of it and 453 above.
        stp.AddSubStep(5, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(870, 453),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        // Square highlight with the right portrait, the DlgResources dialog and TransparentPanel.
        // Because a portrait is set, transparent-panel clicks are ignored; the clip's end
        // schedules the advance to 7, which btnFullBackPanel_Click turns into (30,1).
        stp.AddSubStep(6, new TutorialSubStep()
        {
            dialogId = 2,
            darkPanelType = TutorialSubStep.DarPanelType.Square,
            position = new Vector2(702, -28),
            characterType = TutorialSubStep.TutorialCharacterType.Right,
            anchorType = AnchorType.Top,
            fingerType = TutorialSubStep.TutorialFingerType.None,
            TransparentPanel = true,
            DialogName = "DlgResources"
        });

        // Step 20 stores entries 0 to 6; index 7 is never stored and exists only as the trigger
        // for the jump to step 30.
        steps.Add(stp);

        //-------------- FINGER_ENEMY_CLICK
        stp = new TutorialStep() { stepId = 30 };
        // Step 30 begins at index 1, which is where the jump from step 20 lands.
        stp.AddSubStep(1, new TutorialSubStep()
        {
            dialogId = 3,
            darkPanelType = TutorialSubStep.DarPanelType.Circle,
            position = new Vector2(359, 327),
            characterType = TutorialSubStep.TutorialCharacterType.Right,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        // Same pattern as (20,2), a center-anchored Tap with no panel, only shifted to x 755.
        stp.AddSubStep(2, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(755, -195),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Center,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        stp.AddSubStep(3, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(553, -81),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Center,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });
        // Pause entry; HideAll runs and nothing stays on screen.
        stp.AddSubStep(4, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Top,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });
        // Bottom-anchored Tap with its pivot 445 right of and 450 above the bottom-left corner.
        stp.AddSubStep(5, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(445, 450),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        // As with (20,6), but Size (230, 57) is handed to square.Set and no DialogName is set; the
        // clip end leads to index 7 and the jump to (40,0).
        stp.AddSubStep(6, new TutorialSubStep()
        {
            dialogId = 4,
            darkPanelType = TutorialSubStep.DarPanelType.Square,
            position = new Vector2(504, -28),
            characterType = TutorialSubStep.TutorialCharacterType.Right,
            anchorType = AnchorType.Top,
            fingerType = TutorialSubStep.TutorialFingerType.None,
            TransparentPanel = true,
            Size = new Vector2(230, 57)
        });

        // Step 30 holds entries 1 to 6.
        steps.Add(stp);

        //-------------- FINGER_PAY_ATTENTION step
        stp = new TutorialStep() { stepId = 40 };
        // Bottom-anchored Tap with the right portrait and no panel; no back button is up, so the
        // end of this clip only hides the portrait.
        stp.AddSubStep(0, new TutorialSubStep()
        {
            dialogId = 5,
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(373, 353),
            characterType = TutorialSubStep.TutorialCharacterType.Right,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        // Center-anchored Tap 960 right of the left-edge middle and 195 below it, with nothing
        // else shown.
        stp.AddSubStep(1, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(960, -195),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Center,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        // TransparentPanel with the left portrait and no highlight: clicks are ignored while the
        // portrait is set, and the clip end schedules the advance to entry 3.
        stp.AddSubStep(2, new TutorialSubStep()
        {
            dialogId = 6,
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.Left,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None,
            TransparentPanel = true
        });
        // ChangeTank pointer with dlgMessage given dialogId 7; neither the pointer nor the dialog
        // is repositioned, so position is not read.
        stp.AddSubStep(3, new TutorialSubStep()
        {
            dialogId = 7,
            DialogName = "dlgMessage",
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.Left,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.ChangeTank
        });
        // Bottom-anchored Tap at (1235, 45) together with dlgMessage, which receives dialogId 8
        // before it is shown.
        stp.AddSubStep(4, new TutorialSubStep()
        {
            dialogId = 8,
            DialogName = "dlgMessage",
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1235, 45),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        // Center-anchored Tap 847 right of the left-edge middle and 195 below it.
        stp.AddSubStep(5, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(847, -195),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Center,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        // Pause entry, rendered by HideAll.
        stp.AddSubStep(6, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(553, -81),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Center,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });
        // TapUp always takes position, even when it is zero; Top anchor (0, 1) puts the pivot 55
        // right of and 27 below the parent's top-left corner.
        stp.AddSubStep(7, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(55, -27),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Top,
            fingerType = TutorialSubStep.TutorialFingerType.TapUp
        });

        // Step 40 ends at index 7 and has no jump rule in btnFullBackPanel_Click.
        steps.Add(stp);

        //-------------- FINGER_TIMER_VERIFY step
        stp = new TutorialStep() { stepId = 50 };
        // DepLeft selects the CharDep portrait; the Tap pointer is bottom-anchored at (1251, 90).
        stp.AddSubStep(0, new TutorialSubStep()
        {
            dialogId = 9,
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1251, 90),
            characterType = TutorialSubStep.TutorialCharacterType.DepLeft,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        // Tap at (0,0): Show skips assigning a zero position, so coming from (50,0) the pointer
        // keeps anchoredPosition (1251, 90), now measured from the left-edge middle instead of the
        // bottom-left corner, unless SetPointPosition supplies a new point.
        stp.AddSubStep(1, new TutorialSubStep()
        {
            dialogId = 10,
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(0, 0),
            characterType = TutorialSubStep.TutorialCharacterType.Left,
            anchorType = AnchorType.Center,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        // Pause entry, rendered by HideAll.
        stp.AddSubStep(2, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });
        // Bottom-anchored Tap with its pivot 1255 right of and 107 above the bottom-left corner.
        stp.AddSubStep(3, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1255, 107),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        // ClickableFull with the enemy portrait; Show forces the transparent panel off for
        // ClickableFull, so the TransparentPanel flag has no effect here.
        stp.AddSubStep(4, new TutorialSubStep()
        {
            dialogId = 11,
            darkPanelType = TutorialSubStep.DarPanelType.ClickableFull,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.Enemy,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None,
            TransparentPanel = true
        });
        // Pause entry, rendered by HideAll.
        stp.AddSubStep(5, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });
        // DlgBlueTank with translateDialog: the dialog is anchored Bottom and moved to (1000,
        // -200), and the circle gets Size 120 by 120. With no portrait, a transparent-panel click
        // advances straight away.
        stp.AddSubStep(6, new TutorialSubStep()
        {
            DialogName = "DlgBlueTank",
            translateDialog = true,
            darkPanelType = TutorialSubStep.DarPanelType.Circle,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None,
            TransparentPanel = true,
            Size = new Vector2(120, 120)
        });
        // HoldRight pointers ignore position and anchor; with no panel and TransparentPanel false,
        // no click handled here advances.
        stp.AddSubStep(7, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Center,
            fingerType = TutorialSubStep.TutorialFingerType.HoldRight,
            TransparentPanel = false
        });
        // Same as the entry before with HoldLeft, which switches the other hold pointer on
        // instead.
        stp.AddSubStep(8, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Center,
            fingerType = TutorialSubStep.TutorialFingerType.HoldLeft,
            TransparentPanel = false
        });
        // dlgTimerInfo is shown without translateDialog, so it keeps its own layout, while the 157
        // by 148 square sits at (680, -85) from the top-left corner; transparent clicks advance
        // because no portrait is set.
        stp.AddSubStep(9, new TutorialSubStep()
        {
            DialogName = "dlgTimerInfo",
            darkPanelType = TutorialSubStep.DarPanelType.Square,
            position = new Vector2(680, -85),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Top,
            fingerType = TutorialSubStep.TutorialFingerType.None,
            TransparentPanel = true,
            Size = new Vector2(157, 148)
        });
        // Pause entry, rendered by HideAll.
        stp.AddSubStep(10, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(680, -68),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Top,
            fingerType = TutorialSubStep.TutorialFingerType.None,
            TransparentPanel = false
        });
        // HealthBar switches healthes on; dlgMessage shows with dialogId 14, and the transparent
        // panel advances on click because no portrait is set.
        stp.AddSubStep(11, new TutorialSubStep()
        {
            dialogId = 14,
            DialogName = "dlgMessage",
            darkPanelType = TutorialSubStep.DarPanelType.HealthBar,
            position = new Vector2(680, -68),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Top,
            fingerType = TutorialSubStep.TutorialFingerType.None,
            TransparentPanel = true
        });
        // ClickableFull with the EnemyDep portrait, so a click or the end of the clip moves on.
        stp.AddSubStep(12, new TutorialSubStep()
        {
            dialogId = 15,
            darkPanelType = TutorialSubStep.DarPanelType.ClickableFull,
            position = new Vector2(680, -68),
            characterType = TutorialSubStep.TutorialCharacterType.EnemyDep,
            anchorType = AnchorType.Top,
            fingerType = TutorialSubStep.TutorialFingerType.None,
            TransparentPanel = false
        });
        // dlgMessage with dialogId 16 but no panel or back button, so nothing here advances by
        // click.
        stp.AddSubStep(13, new TutorialSubStep()
        {
            dialogId = 16,
            DialogName = "dlgMessage",
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(680, -68),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Top,
            fingerType = TutorialSubStep.TutorialFingerType.None,
            TransparentPanel = false
        });

        // Step 50 holds entries 0 to 13.
        steps.Add(stp);

        //-------------- FINGER_TANK_STOP step
        stp = new TutorialStep() { stepId = 60 };
        // ClickableFull with the left portrait.
        stp.AddSubStep(0, new TutorialSubStep() {
            dialogId = 17,
            darkPanelType = TutorialSubStep.DarPanelType.ClickableFull,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.Left,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None,
        });
        // Circle and Tap share the one position, so the pointer's pivot lands on the same
        // bottom-anchored point (1250, 265) handed to circle.Set with Size 250 by 250.
        stp.AddSubStep(1, new TutorialSubStep() {
            dialogId = 18,
            darkPanelType = TutorialSubStep.DarPanelType.Circle,
            position = new Vector2(1250, 265),
            characterType = TutorialSubStep.TutorialCharacterType.Left,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.Tap,
            Size = new Vector2 (250,250)
        });
        // Center-anchored Tap 755 right of the left-edge middle and 195 below it.
        stp.AddSubStep(2, new TutorialSubStep() {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(755, -195),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Center,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        // Pause entry, rendered by HideAll.
        stp.AddSubStep(3, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(553, -81),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Center,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });
        // Pause entry, rendered by HideAll.
        stp.AddSubStep(4, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Top,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });
        // Last entry of step 60; no jump rule applies after it.
        stp.AddSubStep(5, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1234, 394),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });

        // Step 60 holds entries 0 to 5.
        steps.Add(stp);

        //-------------- FINGER_EXPLOSION_ATT_TO_BARREL step
        stp = new TutorialStep() { stepId = 70 };
        // Left portrait with TransparentPanel and no highlight: clicks are ignored and the clip
        // end schedules the advance.
        stp.AddSubStep(0, new TutorialSubStep()
        {
            dialogId = 19,
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.Left,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None,
            TransparentPanel = true
        });
        // Circle and Tap share the bottom-anchored point (1078, 384).
        stp.AddSubStep(1, new TutorialSubStep()
        {
            dialogId = 20,
            darkPanelType = TutorialSubStep.DarPanelType.Circle,
            position = new Vector2(1078, 384),
            characterType = TutorialSubStep.TutorialCharacterType.Left,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        // Center-anchored Tap 850 right of the left-edge middle and 195 below it.
        stp.AddSubStep(2, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(850, -195),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Center,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        // Pause entry, rendered by HideAll.
        stp.AddSubStep(3, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(553, -81),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Center,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });
        // Pause entry, rendered by HideAll.
        stp.AddSubStep(4, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Top,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });
        // Bottom-anchored Tap with its pivot 1117 right of and 490 above the bottom-left corner.
        stp.AddSubStep(5, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1117, 490),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        // Left portrait with TransparentPanel; the advance comes when its clip ends.
        stp.AddSubStep(6, new TutorialSubStep()
        {
            dialogId = 21,
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1100, 450),
            characterType = TutorialSubStep.TutorialCharacterType.Left,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None,
            TransparentPanel = true
        });
        // Tap at the same point as entry 5 with the left portrait and no back panel.
        stp.AddSubStep(7, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1117, 490),
            characterType = TutorialSubStep.TutorialCharacterType.Left,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        // Left portrait only; on a first visit it is shown and no pointer or panel appears.
        stp.AddSubStep(8, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1117, 490),
            characterType = TutorialSubStep.TutorialCharacterType.Left,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });

        // Step 70 holds entries 0 to 8.
        steps.Add(stp);

        //-------------- FINGER_SETTINGS step
        stp = new TutorialStep() { stepId = 80 };
        // Bottom-anchored Tap at (1195, 262) with the left portrait.
        stp.AddSubStep(0, new TutorialSubStep()
        {
            dialogId = 22,
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1195, 262),
            characterType = TutorialSubStep.TutorialCharacterType.Left,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        // Center-anchored Tap 975 right of the left-edge middle and 195 below it.
        stp.AddSubStep(1, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(975, -195),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Center,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        // Pause entry, rendered by HideAll.
        stp.AddSubStep(2, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None,
            TransparentPanel = false
        });
        // Right portrait with TransparentPanel; clicks are ignored and the clip end schedules the
        // advance.
        stp.AddSubStep(3, new TutorialSubStep()
        {
            dialogId = 23,
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.Right,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None,
            TransparentPanel = true
        });
        // Pause entry, rendered by HideAll.
        stp.AddSubStep(4, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None,
            TransparentPanel = false
        });
        // Center-anchored Tap 928 right of the left-edge middle and 158 below it.
        stp.AddSubStep(5, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(928, -158),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Center,
            fingerType = TutorialSubStep.TutorialFingerType.Tap,
            TransparentPanel = false
        });
        // Pause entry, rendered by HideAll.
        stp.AddSubStep(6, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None,
            TransparentPanel = false
        });
        // TapUp with its pivot 42 right of and 30 below the top-left corner.
        stp.AddSubStep(7, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(42, -30),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Top,
            fingerType = TutorialSubStep.TutorialFingerType.TapUp
        });

        // Step 80 holds entries 0 to 7.
        steps.Add(stp);

        //-------------- FINGER_SERTING_AMMO step
        stp = new TutorialStep() { stepId = 90 };
        // Circle of Size 300 by 300 with the right portrait, and a Tap pointer on the same
        // bottom-anchored point (145, 250).
        stp.AddSubStep(0, new TutorialSubStep()
        {
            dialogId = 24,
            darkPanelType = TutorialSubStep.DarPanelType.Circle,
            position = new Vector2(145, 250),
            characterType = TutorialSubStep.TutorialCharacterType.Right,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.Tap,
            Size = new Vector2(300, 300)
        });

        // Center-anchored Tap 855 right of the left-edge middle and 195 below it.
        stp.AddSubStep(1, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(855, -195),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Center,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        // Pause entry, rendered by HideAll.
        stp.AddSubStep(2, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(553, -81),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Center,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });
        // Pause entry, rendered by HideAll.
        stp.AddSubStep(3, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Top,
            fingerType = TutorialSubStep.TutorialFingerType.None
        });
        // Bottom-anchored Tap with its pivot 132 right of and 328 above the bottom-left corner.
        stp.AddSubStep(4, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(132, 328),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.Tap
        });
        // Index 6 follows 4 in this step. Left portrait with TransparentPanel, so its clip end
        // schedules the advance to 7, which btnFullBackPanel_Click turns into (95,0).
        stp.AddSubStep(6, new TutorialSubStep() {
            dialogId = 31,
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.Left,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None,
            TransparentPanel = true
        });
        
        // Step 90 holds entries 0 to 4 and 6.
        steps.Add(stp);

        //-------------- FINGER_LOADING step
        stp = new TutorialStep() { stepId = 95 };
        // Pause entry that the jump from step 90 lands on; rendering it hides everything.
        stp.AddSubStep(0, new TutorialSubStep()
        {
            darkPanelType = TutorialSubStep.DarPanelType.none,
            position = new Vector2(1000, -200),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Bottom,
            fingerType = TutorialSubStep.TutorialFingerType.None,
                TransparentPanel = false
        });
        // Three square highlights of 825 by 167, center-anchored at x 700 and y 195, 50 and -105,
        // 145 apart; with TransparentPanel and no portrait, each click moves to the next one,
        // showing its named dialog.
        stp.AddSubStep(1, new TutorialSubStep()
        {
            DialogName = "DlgLightAmmo",
            darkPanelType = TutorialSubStep.DarPanelType.Square,
            position = new Vector2(700, 195),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Center,
            fingerType = TutorialSubStep.TutorialFingerType.None,
            Size = new Vector2(825, 167),
            TransparentPanel = true
        });
        stp.AddSubStep(2, new TutorialSubStep()
        {
            DialogName = "DlgMediumAmmo",
            darkPanelType = TutorialSubStep.DarPanelType.Square,
            position = new Vector2(700, 50),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Center,
            fingerType = TutorialSubStep.TutorialFingerType.None,
            Size = new Vector2(825, 167),
            TransparentPanel = true
        });
        stp.AddSubStep(3, new TutorialSubStep()
        {
            DialogName = "DlgHeavyAmmo",
            darkPanelType = TutorialSubStep.DarPanelType.Square,
            position = new Vector2(700, -105),
            characterType = TutorialSubStep.TutorialCharacterType.None,
            anchorType = AnchorType.Center,
            fingerType = TutorialSubStep.TutorialFingerType.None,
            Size = new Vector2(825, 167),
            TransparentPanel = true
        });

        // Step 95 holds entries 0 to 3.
        steps.Add(stp);
    }

    /// <summary>
    /// Lets other code re-place the current sub-step's highlight, Tap or TapUp pointer and
    /// translated dialog at pPos instead of the stored position; it does not switch panels or
    /// pointers on or off.
    /// </summary>
    public void SetPointPosition(Vector2 pPos)
    {
        // Same lookup as Show; an unknown step id gives null from Find, so the call fails before
        // anything is moved.
        TutorialSubStep st = steps.Find(x => x.stepId == stepNumber).GetSubStep(subStepNumber);
        // Pause entries have nothing to place.
        if (st.darkPanelType == TutorialSubStep.DarPanelType.none
            && st.characterType == TutorialSubStep.TutorialCharacterType.None
            && st.fingerType == TutorialSubStep.TutorialFingerType.None
            )
            return;

        // Circle and Square keep their stored anchor and Size; only the point changes.
        if (st.darkPanelType == TutorialSubStep.DarPanelType.Circle)
        {
            if (circle != null)
                circle.Set(pPos, st.anchorType, st.Size);
        }
        else if (st.darkPanelType == TutorialSubStep.DarPanelType.Square)
        {
            if (square != null)
                square.Set(pPos, st.anchorType, st.Size);
        }

        // Only Tap and TapUp are moved; hold, target and change-tank pointers keep their place.
        if (st.fingerType == TutorialSubStep.TutorialFingerType.Tap)
        {
            if (FingerTap != null)
            {
                FingerTap.GetComponent<RectTransform>().anchoredPosition = pPos;
                switch (st.anchorType)
                {
                    case AnchorType.Top:
                        FingerTap.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
                        FingerTap.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
                        break;
                    case AnchorType.Center:
                        FingerTap.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0.5f);
                        FingerTap.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0.5f);
                        break;
                    case AnchorType.Bottom:
                        FingerTap.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
                        FingerTap.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0);
                        break;
                }
            }
        }
        else if (st.fingerType == TutorialSubStep.TutorialFingerType.TapUp)
        {
            if (FingerTapUp != null)
            {
                FingerTapUp.GetComponent<RectTransform>().anchoredPosition = pPos;
                switch (st.anchorType)
                {
                    case AnchorType.Top:
                        FingerTapUp.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
                        FingerTapUp.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
                        break;
                    case AnchorType.Center:
                        FingerTapUp.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0.5f);
                        FingerTapUp.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0.5f);
                        break;
                    case AnchorType.Bottom:
                        FingerTapUp.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
                        FingerTapUp.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0);
                        break;
                }
            }
        }

        // Matching dialogs are shown again; unlike Show, non-matching ones are left as they are,
        // and translateDialog moves even dlgMessage.
        foreach (TutorialDialog item in dialogs)
        {
            if (item == null)
                continue;

            if (item.dialogName.Trim().ToLower() == st.DialogName.Trim().ToLower())
            {
                if (st.translateDialog)
                {
                    switch (st.anchorType)
                    {
                        case AnchorType.Top:
                            item.gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
                            item.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
                            break;
                        case AnchorType.Center:
                            item.gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0.5f);
                            item.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0.5f);
                            break;
                        case AnchorType.Bottom:
                            item.gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
                            item.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0);
                            break;
                    }
                    item.gameObject.GetComponent<RectTransform>().anchoredPosition = pPos;
                }
                item.Show();
            }
        }
    }

    /// <summary>
    /// Writes both fields before a single render, so unlike the setters it renders once and never
    /// raises Change.
    /// </summary>
    public void SetStep(int stp, int subStp = 0)
    {
        stepNumber = stp;
        subStepNumber = subStp;
        Show();
    }

    /// <summary>
    /// Renders the current sub-step: portraits, then back panels and highlights, then pointers,
    /// then dialogs, then audio. Any exception, including Find returning null for an unknown step
    /// id, ends in HideAll, and the pair is recorded as displayed in every case.
    /// </summary>
    public void Show()
    {

        // While disabled nothing is rendered and, since this return precedes the try, the pair is
        // not recorded.
        if (!isEnabled)
            return;

        try
        {
            TutorialSubStep st = steps.Find(x => x.stepId == stepNumber).GetSubStep(subStepNumber);

            // Pause entries hide everything; the return still passes through finally, so the pair
            // is recorded.
            if (st.darkPanelType == TutorialSubStep.DarPanelType.none
                && st.characterType == TutorialSubStep.TutorialCharacterType.None
                && st.fingerType == TutorialSubStep.TutorialFingerType.None
                )
            {
                HideAll();
                return;
            }
            // First visits show only the portrait the entry names.
            if (!AlreadyDisplayed())
            {

                switch (st.characterType)
                {
                    case TutorialSubStep.TutorialCharacterType.Left:
                        if (CharLeft != null)
                            CharLeft.Show();
                        if (CharRight != null)
                            CharRight.Hide();
                        if (CharDep != null)
                            CharDep.Hide();
                        if (CharEnemy != null)
                            CharEnemy.Hide();
                        if (EnemyDep != null)
                            EnemyDep.Hide();
                        break;
                    case TutorialSubStep.TutorialCharacterType.Right:
                        if (CharLeft != null)
                            CharLeft.Hide();
                        if (CharRight != null)
                            CharRight.Show();
                        if (CharDep != null)
                            CharDep.Hide();
                        if (CharEnemy != null)
                            CharEnemy.Hide();
                        if (EnemyDep != null)
                            EnemyDep.Hide();
                        break;
                    case TutorialSubStep.TutorialCharacterType.Enemy:
                        if (CharLeft != null)
                            CharLeft.Hide();
                        if (CharRight != null)
                            CharRight.Hide();
                        if (CharDep != null)
                            CharDep.Hide();
                        if (CharEnemy != null)
                            CharEnemy.Show();
                        if (EnemyDep != null)
                            EnemyDep.Hide();
                        break;
                    case TutorialSubStep.TutorialCharacterType.DepLeft:
                        if (CharLeft != null)
                            CharLeft.Hide();
                        if (CharRight != null)
                            CharRight.Hide();
                        if (CharDep != null)
                            CharDep.Show();
                        if (CharEnemy != null)
                            CharEnemy.Hide();
                        if (EnemyDep != null)
                            EnemyDep.Hide();
                        break;
                    case TutorialSubStep.TutorialCharacterType.EnemyDep:
                        if (CharLeft != null)
                            CharLeft.Hide();
                        if (CharRight != null)
                            CharRight.Hide();
                        if (CharDep != null)
                            CharDep.Hide();
                        if (CharEnemy != null)
                            CharEnemy.Hide();
                        if (EnemyDep != null)
                            EnemyDep.Show();
                        break;
                    case TutorialSubStep.TutorialCharacterType.None:
                        if (CharLeft != null)
                            CharLeft.Hide();
                        if (CharRight != null)
                            CharRight.Hide();
                        if (CharDep != null)
                            CharDep.Hide();
                        if (CharEnemy != null)
                            CharEnemy.Hide();
                        if (EnemyDep != null)
                            EnemyDep.Hide();
                        break;
                }
            }
            else
            {
                if (CharLeft != null)
                    CharLeft.Hide();
                if (CharRight != null)
                    CharRight.Hide();
                if (CharDep != null)
                    CharDep.Hide();
                if (CharEnemy != null)
                    CharEnemy.Hide();
                if (EnemyDep != null)
                    EnemyDep.Hide();
            }
            // Reset first; each panel case below sets it again from the entry.
            if (btnTransparentPanel != null)
                btnTransparentPanel.gameObject.active = false;
            switch (st.darkPanelType)
            {
                case TutorialSubStep.DarPanelType.none:
                    // For every type except ClickableFull, the transparent panel follows the
                    // entry's flag and the full panel is hidden.
                    if (st.TransparentPanel)
                    {
                        if (btnTransparentPanel != null)
                            btnTransparentPanel.gameObject.active = true;
                    }
                    else
                    {
                        if (btnTransparentPanel != null)
                            btnTransparentPanel.gameObject.active = false;
                    }
                    if (btnFullBackPanel != null)
                        FullBackPanelHide();
                    if (circle != null)
                        circle.Hide();
                    if (square != null)
                        square.Hide();
                    if (bullets != null)
                        bullets.Hide();
                    if (healthes != null)
                        healthes.Hide();
                    break;
                case TutorialSubStep.DarPanelType.Circle:
                    if (st.TransparentPanel)
                    {
                        if (btnTransparentPanel != null)
                            btnTransparentPanel.gameObject.active = true;
                    }
                    else
                    {
                        if (btnTransparentPanel != null)
                            btnTransparentPanel.gameObject.active = false;
                    }

                    if (btnFullBackPanel != null)
                        FullBackPanelHide();
                    if (circle != null)
                        circle.Set(st.position, st.anchorType, st.Size);
                    if (square != null)
                        square.Hide();
                    if (bullets != null)
                        bullets.Hide();
                    if (healthes != null)
                        healthes.Hide();
                    break;
                case TutorialSubStep.DarPanelType.Square:
                    if (st.TransparentPanel)
                    {
                        if (btnTransparentPanel != null)
                            btnTransparentPanel.gameObject.active = true;
                    }
                    else
                    {
                        if (btnTransparentPanel != null)
                            btnTransparentPanel.gameObject.active = false;
                    }
                    if (btnFullBackPanel != null)
                        FullBackPanelHide();
                    if (circle != null)
                        circle.Hide();
                    if (square != null)
                        square.Set(st.position, st.anchorType, st.Size);
                    if (bullets != null)
                        bullets.Hide();
                    if (healthes != null)
                        healthes.Hide();
                    break;
                case TutorialSubStep.DarPanelType.BulletBar:
                    if (st.TransparentPanel)
                    {
                        if (btnTransparentPanel != null)
                            btnTransparentPanel.gameObject.active = true;
                    }
                    else
                    {
                        if (btnTransparentPanel != null)
                            btnTransparentPanel.gameObject.active = false;
                    }
                    if (btnFullBackPanel != null)
                        FullBackPanelHide();
                    if (circle != null)
                        circle.Hide();
                    if (square != null)
                        square.Hide();
                    // bullets and healthes are switched on directly, without a Set call, so they
                    // keep their own layout.
                    if (bullets != null)
                        bullets.gameObject.active = true;
                    if (healthes != null)
                        healthes.Hide();
                    break;
                case TutorialSubStep.DarPanelType.HealthBar:
                    if (st.TransparentPanel)
                    {
                        if (btnTransparentPanel != null)
                            btnTransparentPanel.gameObject.active = true;
                    }
                    else
                    {
                        if (btnTransparentPanel != null)
                            btnTransparentPanel.gameObject.active = false;
                    }

                    if (btnFullBackPanel != null)
                        FullBackPanelHide();
                    if (circle != null)
                        circle.Hide();
                    if (square != null)
                        square.Hide();
                    if (bullets != null)
                        bullets.Hide();
                    if (healthes != null)
                        healthes.gameObject.active = true;
                    break;
                // ClickableFull forces the transparent panel off, so only the full panel takes
                // clicks whatever the entry's flag says.
                case TutorialSubStep.DarPanelType.ClickableFull:
                    if (btnTransparentPanel != null)
                        btnTransparentPanel.gameObject.active = false;
                    if (btnFullBackPanel != null)
                        FullBackPanelShow();
                    if (circle != null)
                        circle.Hide();
                    if (square != null)
                        square.Hide();
                    if (bullets != null)
                        bullets.Hide();
                    if (healthes != null)
                        healthes.Hide();
                    break;
            }

            // Each case switches its own pointer on and the other five off.
            switch (st.fingerType)
            {
                case TutorialSubStep.TutorialFingerType.None:
                    if (FingerTap != null)
                        FingerTap.active = false;
                    if (FingerTapUp != null)
                        FingerTapUp.active = false;
                    if (FingerChangeTank != null)
                        FingerChangeTank.active = false;
                    if (FingerTarget != null)
                        FingerTarget.active = false;
                    if (FingerHoldLeft != null)
                        FingerHoldLeft.active = false;
                    if (FingerHoldRight != null)
                        FingerHoldRight.active = false;
                    break;
                case TutorialSubStep.TutorialFingerType.Tap:
                    if (FingerTap != null)
                    {
                        FingerTap.active = true;
                        // A zero position keeps the pointer's previous anchoredPosition, leaving
                        // room for SetPointPosition or an earlier entry to place it; only the
                        // anchor is always applied.
                        if (st.position.x != 0 || st.position.y != 0)
                            FingerTap.GetComponent<RectTransform>().anchoredPosition = st.position;
                        // All three anchors lie on the parent's left edge: Top (0,1), Center
                        // (0,0.5), Bottom (0,0). Example: Top with (55,-27) puts the pivot 55
                        // right of and 27 below the top-left corner.
                        switch (st.anchorType)
                        {
                            case AnchorType.Top:
                                FingerTap.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
                                FingerTap.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
                                break;
                            case AnchorType.Center:
                                FingerTap.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0.5f);
                                FingerTap.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0.5f);
                                break;
                            case AnchorType.Bottom:
                                FingerTap.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
                                FingerTap.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0);
                                break;
                        }

                    }

                    if (FingerTapUp != null)
                        FingerTapUp.active = false;
                    if (FingerChangeTank != null)
                        FingerChangeTank.active = false;
                    if (FingerTarget != null)
                        FingerTarget.active = false;
                    if (FingerHoldLeft != null)
                        FingerHoldLeft.active = false;
                    if (FingerHoldRight != null)
                        FingerHoldRight.active = false;
                    break;
                case TutorialSubStep.TutorialFingerType.TapUp:
                    if (FingerTap != null)
                        FingerTap.active = false;
                    if (FingerTapUp != null)
                    {
                        FingerTapUp.active = true;
                        // TapUp is always moved, even to (0,0).
                        FingerTapUp.GetComponent<RectTransform>().anchoredPosition = st.position;
                        switch (st.anchorType)
                        {
                            case AnchorType.Top:
                                FingerTapUp.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
                                FingerTapUp.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
                                break;
                            case AnchorType.Center:
                                FingerTapUp.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0.5f);
                                FingerTapUp.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0.5f);
                                break;
                            case AnchorType.Bottom:
                                FingerTapUp.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
                                FingerTapUp.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0);
                                break;
                        }

                    }
                    if (FingerChangeTank != null)
                        FingerChangeTank.active = false;
                    if (FingerTarget != null)
                        FingerTarget.active = false;
                    if (FingerHoldLeft != null)
                        FingerHoldLeft.active = false;
                    if (FingerHoldRight != null)
                        FingerHoldRight.active = false;
                    break;
                // Hold pointers are only toggled, never repositioned.
                case TutorialSubStep.TutorialFingerType.HoldLeft:
                    if (FingerTap != null)
                        FingerTap.active = false;
                    if (FingerTapUp != null)
                        FingerTapUp.active = false;
                    if (FingerChangeTank != null)
                        FingerChangeTank.active = false;
                    if (FingerTarget != null)
                        FingerTarget.active = false;
                    if (FingerHoldLeft != null)
                        FingerHoldLeft.active = true;
                    if (FingerHoldRight != null)
                        FingerHoldRight.active = false;
                    break;
                case TutorialSubStep.TutorialFingerType.HoldRight:
                    if (FingerTap != null)
                        FingerTap.active = false;
                    if (FingerTapUp != null)
                        FingerTapUp.active = false;
                    if (FingerChangeTank != null)
                        FingerChangeTank.active = false;
                    if (FingerTarget != null)
                        FingerTarget.active = false;
                    if (FingerHoldLeft != null)
                        FingerHoldLeft.active = false;
                    if (FingerHoldRight != null)
                        FingerHoldRight.active = true;
                    break;
                case TutorialSubStep.TutorialFingerType.ChangeTank:
                    if (FingerTap != null)
                        FingerTap.active = false;
                    if (FingerTapUp != null)
                        FingerTapUp.active = false;
                    if (FingerChangeTank != null)
                        FingerChangeTank.active = true;
                    if (FingerTarget != null)
                        FingerTarget.active = false;
                    if (FingerHoldLeft != null)
                        FingerHoldLeft.active = false;
                    if (FingerHoldRight != null)
                        FingerHoldRight.active = false;
                    break;
                case TutorialSubStep.TutorialFingerType.Target:
                    if (FingerTap != null)
                        FingerTap.active = false;
                    if (FingerTapUp != null)
                        FingerTapUp.active = false;
                    if (FingerChangeTank != null)
                        FingerChangeTank.active = false;
                    if (FingerTarget != null)
                        FingerTarget.active = true;
                    if (FingerHoldLeft != null)
                        FingerHoldLeft.active = false;
                    if (FingerHoldRight != null)
                        FingerHoldRight.active = false;
                    break;
            }

            // The dialog named by the entry is shown and every other listed dialog hidden, so at
            // most the matching names stay visible.
            foreach (TutorialDialog item in dialogs)
            {
                if (item == null)
                    continue;

                if (item.dialogName.Trim().ToLower() == st.DialogName.Trim().ToLower())
                {
                    // translateDialog repositions any matching dialog except dlgMessage, which
                    // keeps its own layout here.
                    if (item.dialogName.Trim().ToLower() != "dlgmessage" && st.translateDialog)
                    {
                        switch (st.anchorType)
                        {
                            case AnchorType.Top:
                                item.gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
                                item.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
                                break;
                            case AnchorType.Center:
                                item.gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0.5f);
                                item.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0.5f);
                                break;
                            case AnchorType.Bottom:
                                item.gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
                                item.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0);
                                break;
                        }
                        item.gameObject.GetComponent<RectTransform>().anchoredPosition = st.position;
                    }
                    // dlgMessage receives the entry's dialogId before Show, so it knows which id
                    // to display.
                    if (item.dialogName.Trim().ToLower() == "dlgmessage")
                    {
                        item.dialogId = st.dialogId;
                    }
                    item.Show();
                }
                else
                {
                    item.Hide();
                }
            }
            // The voice line plays only on a first visit; AudioDialogManager.Play is called even
            // for entries that set no dialogId.
            if (!AlreadyDisplayed())
            {
                if (AudioDialogManager.instance != null)
                {
                    AudioDialogManager.instance.Play(st.dialogId);
                }
            }
        }
        catch (System.Exception) {
            // A failed render leaves a clean, empty overlay instead of a half-drawn one.
            HideAll();
        }
        finally
        {
            // Runs on every path through the try, including the pause return and the catch.
            AddDisplayedStep();
        }
    }

    /// <summary>
    /// Clears the overlay: back panels, highlights, pointers, portraits and all listed dialogs.
    /// Highlights are deactivated directly and then also asked to Hide.
    /// </summary>
    void HideAll()
    {
        if (btnTransparentPanel != null)
            btnTransparentPanel.gameObject.active = false;
        // This call is not null-checked, so btnFullBackPanel must be assigned.
        FullBackPanelHide();
        if (circle != null)
            circle.gameObject.active = false;
        if (square != null)
            square.gameObject.active = false;
        if (bullets != null)
            bullets.gameObject.active = false;
        if (healthes != null)
            healthes.gameObject.active = false;

        if (btnFullBackPanel != null)
            FullBackPanelHide();
        if (circle != null)
            circle.Hide();
        if (square != null)
            square.Hide();
        if (bullets != null)
            bullets.Hide();
        if (healthes != null)
            healthes.Hide();

        // All six pointers off.
        if (FingerTap != null)
            FingerTap.active = false;
        if (FingerChangeTank != null)
            FingerChangeTank.active = false;
        if (FingerTarget != null)
            FingerTarget.active = false;
        if (FingerTapUp != null)
            FingerTapUp.active = false;
        if (FingerHoldLeft != null)
            FingerHoldLeft.active = false;
        if (FingerHoldRight != null)
            FingerHoldRight.active = false;

        // Every assigned portrait hidden.
        if (CharLeft != null)
            CharLeft.Hide();
        if (CharRight != null)
            CharRight.Hide();
        if (CharEnemy != null)
            CharEnemy.Hide();
        if (EnemyDep != null)
            EnemyDep.Hide();
        if (CharDep != null)
            CharDep.Hide();
        // Every listed dialog hidden, with null entries skipped.
        foreach (TutorialDialog item in dialogs)
        {
            if (item == null)
                continue;

            item.Hide();
        }
        if (CharEnemy != null)
            CharEnemy.Hide();
    }
}
