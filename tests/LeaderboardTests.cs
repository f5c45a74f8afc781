using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The arena dialog's leaderboard tab from the menu, reaching the leaderboard service through the
/// LEADERBOARD_URL setting: its stand-in in-process, or no service at the address; and the tab's
/// season gifts, from the game server.
/// </summary>
public class LeaderboardTests : MenuTests
{
    IDisposable service;

    public override void Dispose()
    {
        base.Dispose();
        Environment.SetEnvironmentVariable("LEADERBOARD_URL", null);
        if (service != null)
        {
            service.Dispose();
        }
    }

    /// <summary>
    /// The rows are the direct children of rowsLocation, in the order the dialog placed them, and
    /// the rank assertions depend on that order.
    /// </summary>
    static List<Transform> Rows()
    {
        return GameObject.Find("DialogArena(Clone)/Leaderboard/rowsLocation").transform.Cast<Transform>().ToList();
    }

    [Fact]
    public void TheTabListsThePlayersByRankWithTheTopThreeAndThePlayersOwnRankColoured()
    {
        string address = "http://127.0.0.1:" + FreePort();
        service = Leaderboard.LeaderboardApp.Start(address);
        // The address is set before StartInTheMenu, so the game already has it when the tab is
        // opened.
        Environment.SetEnvironmentVariable("LEADERBOARD_URL", address);
        StartInTheMenu("user3");
        Do("click btnLeaderboard");
        // The wait needs both the shown tab and all four rows before any row is read.
        FramesUntil(() => Shows("DialogArena(Clone)/Leaderboard") && Rows().Count == 4);

        List<Transform> rows = Rows();
        Assert.Equal(new[] { "1", "2", "3", "4" }, rows.Select(x => x.Find("txtRank").GetComponent<Text>().text));
        Assert.Equal(new[] { "Nima", "Sara", "Reza", "Mina" }, rows.Select(x => x.Find("txtName").GetComponent<Text>().text));
        Assert.Equal("Iron Wolves", rows[1].Find("txtClan").GetComponent<Text>().text);
        Assert.Equal("2975", rows[0].Find("txtTrophy").GetComponent<Text>().text);
        // The game logs in with the player's id, which the service ranks second.
        Assert.Equal(new[] { GameColors.leaderboardRow_Rank1, GameColors.leaderboardRow_MyRank, GameColors.leaderboardRow_Rank3, Color.white },
            rows.Select(x => x.GetComponent<Image>().color));
        // An empty error label marks a fetch that succeeded.
        Assert.Equal("", TextOf("DialogArena(Clone)/Leaderboard/txtError"));
    }

    [Fact]
    public void WithNoServiceAtTheAddressTheTabShowsTheErrorAndNoRows()
    {
        // A port that was just reported free has nothing listening on it, so the tab's request
        // cannot connect.
        Environment.SetEnvironmentVariable("LEADERBOARD_URL", "http://127.0.0.1:" + FreePort());
        StartInTheMenu("unranked");
        Do("click btnArena");
        Do("click DialogArena(Clone)/btnLeaderboard");
        UntilText("DialogArena(Clone)/Leaderboard/txtError", "Cannot connect to destination host");
        Assert.Empty(Rows());
    }

    [Fact]
    public void TheTabsSeasonGiftsButtonShowsTheServersGiftsForEachPlace()
    {
        StartInTheMenu("gifted");
        Do("click btnLeaderboard");
        // No LEADERBOARD_URL is set here. The gift amounts, one for each place band from first
        // down to everyone else, come from the game server.
        Do("click btnResetGifts");
        UntilText("DialogResetGifts(Clone)/txtOtherText", "Minimum trophies: 400");
        Assert.Equal(new[] { "500", "300", "200", "100", "40", "10" },
            new[] { "txt1stGem", "txt2ndGem", "txt3thGem", "txt4to10Gem", "txt10to100Gem", "txtOtherGem" }.Select(x => TextOf("DialogResetGifts(Clone)/" + x)));
    }
}
