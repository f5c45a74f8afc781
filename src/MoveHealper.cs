/*
 * Shows and hides a helper overlay of arrows and panels: Start hides every part and registers the
 * static instance, Show picks the visible parts, and Hide plays the hide animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveHealper : MonoBehaviour
{
    public GameObject LeftArrow;
    public GameObject RightArrow;
    public GameObject LeftPanel;
    public GameObject RightPanel;
    public GameObject Spliter;

    Animator anim;
    /// <summary>
    /// Stays null until this component's Start has run.
    /// </summary>
    public static MoveHealper instance = null;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        Spliter.active = false;
        LeftArrow.active = false;
        RightArrow.active = false;
        LeftPanel.active = false;
        RightPanel.active = false;
        instance = this;
        // The object starts inactive, and Show reactivates it.
        gameObject.active = false;
    }

    public void Show(bool lArrow, bool rArrow, bool lPanel = false, bool rPanel = false)
    {
        gameObject.active = true;
        // Spliter shows only for exactly one arrow: (true,false) gives true, while (true,true) or
        // (false,false) gives false.
        Spliter.active = lArrow && !rArrow || !lArrow & rArrow;

        LeftArrow.active = lArrow;
        RightArrow.active = rArrow;
        LeftPanel.active = lPanel;
        RightPanel.active = rPanel;
        anim.Play("MoveHelperShow");
    }

    public void ShowLeftPanel()
    {
        // Turns Spliter on regardless of Show's one-arrow rule.
        Spliter.active = true;
        LeftPanel.active = true;
    }

    public void ShowRightPanel()
    {
        Spliter.active = true;
        RightPanel.active = true;
    }

    public void ShowLeftArrow()
    {
        Spliter.active = true;
        LeftArrow.active = true;
    }

    public void ShowRightArrow()
    {
        Spliter.active = true;
        RightArrow.active = true;
    }

    public void Hide()
    {

        // Only plays the animation; no part is deactivated here.
        anim.Play("MoveHelperHide");
    }
}
