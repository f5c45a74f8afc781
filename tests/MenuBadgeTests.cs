using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the menu shows by itself: its badges, the release notes of a new version, and the update
/// the server asks for.
/// </summary>
public class MenuBadgeTests : MenuTests
{
    [Fact]
    public void TheBadgesCountNewMessagesOffersAndQuests()
    {
        StartInTheMenu("badged", p =>
        {
            p.Info.Inbox = new List<C_Inbox> { new C_Inbox { EventDate = DateTime.Now.AddHours(-1) }, new C_Inbox { EventDate = DateTime.Now } };
            server.World.GetPlayerQuest(p);
            p.Quests[1].MyValue = p.Quests[1].value;
        });
        UntilText("MainMenu/MessagesNotification/Text", "2");
        // An arena offer and a special offer.
        UntilText("MainMenu/BundleNotification/Text", "2");
        // The finished quest and the daily gift.
        UntilText("MainMenu/AchivementNotification/Text", "2");
    }

    [Fact]
    public void ANewVersionShowsItsReleaseNotesOnce()
    {
        string version = Application.version;
        Application.version = "1.11";
        try
        {
            PlayerPrefs.SetInt(PlayerPrefKeys.LastVersionCode, 1010);
            StartInTheMenu("updated");
            FramesUntil(() => Shows("DialogUpdateFeatures1011(Clone)"));
            // The notes can be closed once their OK is enabled, after five seconds.
            Do("click BackPanel");
            Assert.False(GameObject.Find("DialogUpdateFeatures1011(Clone)/btnOK").GetComponent<Button>().interactable);
            EngineHost.Run(5);
            Do("click DialogUpdateFeatures1011(Clone)/btnOK");
            Assert.False(Shows("DialogUpdateFeatures1011(Clone)"));
            Assert.Equal(1011, PlayerPrefs.GetInt(PlayerPrefKeys.LastVersionCode));
        }
        finally
        {
            Application.version = version;
        }
    }

    [Fact]
    public void AnAppOlderThanTheServersVersionAsksForTheUpdateAndGoesNoFurther()
    {
        StartServer();
        server.World.tables.CacheJson[PlayerPrefKeys.VersionMinor] = "2";
        PlayerPrefs.SetString("playerid", "outdated");
        GameHost.Start(url);
        FramesUntil(() => Shows("DialogUpdate(Clone)"));
        Assert.False(Shows("DialogUpdate(Clone)/CloseButton"));
        Do("click BackPanel");
        Do("click DialogUpdate(Clone)/YesButton");
        EngineHost.Run(1);
        Assert.Equal("SignUp", EngineHost.ActiveScene);
        Assert.True(Shows("DialogUpdate(Clone)"));
    }
}
