/*
 * Runs the arena dialog: two tab groups (arena carousel and leaderboard) and one card per arena.
 * Start wires the tab buttons, then a moment later scroll moves the carousel to the player's arena
 * and sets each card to dark, shown or unlocking. When the profile flags a new arena, isAnimating
 * and a locked carousel block the dialog until the unlock animation calls EnableScroll. Update
 * keeps the edge pointers in step with the current page.
 */
using GameAnalyticsSDK;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class DialogArena : Dialog
{
    public GameObject leftPointer;
    public GameObject rightPointer;
    public List<GameObject> TabArenas;
    public List<GameObject> TabLeaderBoard;
    public HorizontalScrollSnap arenaScroll;
    public List<ArenaController> arenaControllers;
    public Button btnArena;
    public Button btnLeaderboard;
    public bool ShowLeaderboardOnStart;

    private bool isAnimating = false;
    // Start is called before the first frame update
    void Start()
    {
        btnArena.onClick.AddListener(btnArena_Click);
        btnLeaderboard.onClick.AddListener(btnLeaderboard_Click);
        arenaScroll.StartingScreen = 0;

        // Invoke finds the method by its string name, so renaming scroll breaks this call.
        Invoke("scroll", 0.01f);
        if (SharedInfo.profileData.NewArena)
        {
            // Set here already, so tab clicks are ignored during the delay before scroll starts
            // the unlock.
            isAnimating = true;
        }
    }

    private void btnLeaderboard_Click()
    {
        if(isAnimating)
        {
            return;
        }

        GameAnalytics.NewDesignEvent("MenuScene:Click:Leaderboard");
        SFXManager.instance.Play("pause", SFXType.UI);

        foreach (var tab in TabLeaderBoard)
        {
            tab.active = true;
        }
        foreach (var tab in TabArenas)
        {
            tab.active = false;
        }
    }
    void btnArena_Click()
    {
        if (isAnimating)
        {
            return;
        }

        SFXManager.instance.Play("pause", SFXType.UI);

        foreach (var tab in TabLeaderBoard)
        {
            tab.active = false;
        }
        foreach (var tab in TabArenas)
        {
            tab.active = true;
        }
    }

    private void scroll()
    {
        // Arena is 1-based while pages are 0-based, so arena 3 opens page 2.
        arenaScroll.GoToScreen(SharedInfo.profileData.Arena -1);

        // With Arena 3 and five cards, cards 0 and 1 are shown, card 2 is shown or unlocked, and
        // cards 3 and 4 are dark.
        for (int i = 0; i < arenaControllers.Count; i++)
        {
            if (i+1 > SharedInfo.profileData.Arena)
            {
                arenaControllers[i].Dark();
            }
            else if (i + 1 == SharedInfo.profileData.Arena && SharedInfo.profileData.NewArena)
            {
                DisableScroll();
                StartCoroutine(UnlockArena(arenaControllers[i]));
                // Cleared so the unlock animation plays only once for this arena.
                SharedInfo.profileData.NewArena = false;
            }
            else
            {
                arenaControllers[i].ShowArena();
            }
        }

        // While an unlock animation runs, btnLeaderboard_Click returns at once, so the arena tab
        // stays visible.
        if(ShowLeaderboardOnStart)
        {
            btnLeaderboard_Click();
        }
    }

    IEnumerator UnlockArena(ArenaController arenaController)
    {
        yield return new WaitForSeconds(0.5f);
        // EnableScroll is the callback that frees the carousel and the tab buttons again.
        arenaController.UnlockNewArena(EnableScroll);
    }

    void Update()
    {
        if(arenaScroll.CurrentPage > 0)
        {
            leftPointer.active = true;
        }
        else
        {
            leftPointer.active = false;
        }

        // The right pointer is hidden from page index 4 on.
        if (arenaScroll.CurrentPage < 4)
        {
            rightPointer.active = true;
        }
        else
        {
            rightPointer.active = false;
        }
    }

    void DisableScroll()
    {
        arenaScroll.GetComponent<ScrollRect>().horizontal = false;
        isAnimating = true;
    }

    void EnableScroll()
    {
        arenaScroll.GetComponent<ScrollRect>().horizontal = true;
        isAnimating = false;
    }
}
