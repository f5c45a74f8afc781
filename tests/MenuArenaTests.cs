/*
 * Drives the arena dialog by clicking objects found by path. It checks lock icons, which tab is
 * visible, chest texts and the highest arena stored in PlayerPrefs.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The arena dialog from the menu: its tabs, an arena's chest info, and a newly reached arena.
/// </summary>
public class MenuArenaTests : MenuTests
{
    [Fact]
    public void TheArenaDialogSwitchesTabsAndShowsAnArenasChests()
    {
        StartInTheMenu("arenas");
        Do("click btnArena");
        // A new player is in the first arena, so only Arena2 shows its lock.
        FramesUntil(() => Shows("Arena2/lockObject"));
        Assert.False(Shows("Arena1/lockObject"));
        Do("click DialogArena(Clone)/btnLeaderboard");
        Assert.True(Shows("DialogArena(Clone)/Leaderboard"));
        Assert.False(Shows("DialogArena(Clone)/arenaScroll"));
        Do("click DialogArena(Clone)/btnArena");
        Assert.True(Shows("DialogArena(Clone)/arenaScroll"));

        Do("click Arena1/btnChestInfo");
        Assert.Equal("Arena 1 chests", TextOf("DialogArenaChestInfo(Clone)/Caption"));
        Assert.Equal("X4", TextOf("DialogArenaChestInfo(Clone)/txtBlt2"));
        Do("click btnChest2");
        Assert.Equal("80-200", TextOf("DialogBoxChestInfo(Clone)/txtMetal"));
        Assert.Equal(MessaageManager.GetMessage(126), TextOf("DialogBoxChestInfo(Clone)/Text"));
    }

    [Fact]
    public void ANewArenaOpensTheArenaDialogAndUnlocksThere()
    {
        // 500 trophies put the player in Arena2, and the empty prefs hold no earlier maxarena, so
        // the dialog opens by itself and plays the unlock.
        StartInTheMenu("climber", p => p.Info.Trophy = 500);
        FramesUntil(() => Shows("DialogArena(Clone)/arenaScroll/Arena2/lockObject"));
        Assert.Equal("Arena2", SpriteOf("MainMenu/btnArena").name);
        // The tabs wait for the unlock to end.
        Do("click DialogArena(Clone)/btnLeaderboard");
        Assert.False(Shows("DialogArena(Clone)/Leaderboard"));
        // The lock hides when the unlock ends. After that the animator rests in ArenaUnlock and
        // the tabs respond again.
        FramesUntil(() => !Shows("Arena2/lockObject"));
        Assert.Equal("ArenaUnlock", GameObject.Find("Arena2/animator").GetComponent<Animator>().CurrentState);
        Do("click DialogArena(Clone)/btnLeaderboard");
        Assert.True(Shows("DialogArena(Clone)/Leaderboard"));
        Assert.Equal(2, PlayerPrefs.GetInt("maxarena"));
    }
}
