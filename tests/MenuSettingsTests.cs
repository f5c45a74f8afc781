using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The settings dialog (its toggles, links, sign-in, About and rating), contact us, and quitting
/// with the back key, from the menu as the host builds it.
/// </summary>
public class MenuSettingsTests : MenuTests
{
    /// <summary>
    /// The order the loops click and check; the pref keys read after closing are listed in the same
    /// order.
    /// </summary>
    static readonly string[] Toggles = { "tglMusic", "tglSFX", "tglDialogs", "tglNotifications", "tglVibration" };

    [Fact]
    public void EachToggleIsSavedAndReadBackOnTheNextStart()
    {
        StartInTheMenu("listener");
        Do("click SettingsButton");
        foreach (string toggle in Toggles)
        {
            // Every toggle starts on, and checking offState right after each click proves that
            // click took effect before the next toggle.
            Assert.True(Shows(toggle + "/onState"));
            Do("click " + toggle);
            Assert.True(Shows(toggle + "/offState"));
        }
        // Music mutes as soon as its toggle is clicked, before the dialog is closed.
        Assert.True(GameObject.Find("Music1").GetComponent<AudioSource>().mute);
        Do("click DialogSettings(Clone)/CloseButton");
        // Each setting that was turned off is stored as 0.
        foreach (string key in new[] { "PlayMusic", "SFX", "DialogSFX", "ActiveNotifications", "ActiveVibration" })
            Assert.Equal(0, PlayerPrefs.GetInt(key));

        // The next start of the program, from what it saved.
        SharedInfo.settings = new Settings();
        // The engine host is reset and the settings object replaced, so the second start reads the
        // choices back from PlayerPrefs alone.
        EngineHost.Reset();
        GameHost.Start(url);
        // The display name reading "Player" shows the menu has loaded the player's data before the
        // settings are checked.
        FramesUntil(() => EngineHost.ActiveScene == "mainMenuScene" && TextOf("MainMenu/txtDisplayName") == "Player");
        Assert.False(SharedInfo.settings.ActiveVibration);
        Assert.True(AudioSettings.instance.SFXMute && AudioSettings.instance.DialogMute);
        Assert.True(GameObject.Find("Music1").GetComponent<AudioSource>().mute);
        Do("click SettingsButton");
        foreach (string toggle in Toggles)
            Assert.True(Shows(toggle + "/offState"));
    }

    [Fact]
    public void TheLinksAndContactUsOpenTheirAddressesAndRatingFindsNoStoreHere()
    {
        SharedInfo.menuData.LastTrophy = 0;
        StartInTheMenu("linker", p =>
        {
            p.Info.Trophy = 50;
            p.Info.WinsCount = 1;
        });
        // After a first win the game asks for a rating; the store app it opens is not on this
        // host, so nothing is recorded as rated.
        FramesUntil(() => Shows("DialogRateCafeBazaar(Clone)"));
        Do("click DialogRateCafeBazaar(Clone)/OkButton");
        Assert.False(Shows("DialogRateCafeBazaar(Clone)"));
        Do("click SettingsButton");
        foreach (string link in new[] { "btnInstagram", "btnTelegram", "btnWebSite", "btnSupport", "btnRank" })
            Do("click DialogSettings(Clone)/" + link);
        Do("click DialogSettings(Clone)/CloseButton");
        Do("click btnContactUs");
        foreach (string link in new[] { "btnInstagram", "btnTelegram", "btnWhatsapp" })
            Do("click DialogContactUs(Clone)/" + link);

        Settings s = SharedInfo.settings;
        // The addresses come in click order: four from the settings dialog (btnRank adds none
        // here), then three from contact us.
        Assert.Equal(new[] { s.InstagramAddress, s.TelegramAddress, s.WebsiteAddress, s.SupportTelegramAddress, s.InstagramAddress, s.SupportTelegramAddress, s.SupportWhatsapp },
            Application.OpenedUrls);
        Assert.False(PlayerPrefs.HasKey(PlayerPrefKeys.HaveRateBefore));
    }

    [Fact]
    public void GooglePlaySignsOutButDoesNotSignIn()
    {
        // The stored sign-in is what makes the button read "Signed in" when the dialog opens.
        PlayerPrefs.SetString(PlayerPrefKeys.GoogleLoggedIn, "player@example.com");
        StartInTheMenu("googler");
        Do("click SettingsButton");
        Assert.Equal("Signed in", TextOf("btnGooglePlay/Text"));
        Do("click btnGooglePlay");
        Assert.Equal("Sign in", TextOf("btnGooglePlay/Text"));
        Assert.Equal("redButton", SpriteOf("btnGooglePlay").name);
        Assert.Equal("", PlayerPrefs.GetString(PlayerPrefKeys.GoogleLoggedIn));
        // A second click from the signed-out state leaves the text and the stored value unchanged.
        Do("click btnGooglePlay");
        Assert.Equal("Sign in", TextOf("btnGooglePlay/Text"));
        Assert.Equal("", PlayerPrefs.GetString(PlayerPrefKeys.GoogleLoggedIn));
    }

    [Fact]
    public void AboutShowsTheCreditsSceneUntilBackAndTheMenusAboutItsDialog()
    {
        StartInTheMenu("reader");
        Do("click SettingsButton");
        Do("click DialogSettings(Clone)/btnAbout");
        // The click switches to AboutScene at once; Escape brings back the menu, and the wait
        // needs the resource bar and trophy text shown again.
        Assert.Equal("AboutScene", EngineHost.ActiveScene);
        FramesUntil(() => Shows("AboutScene/Credits/Thanksforplaying"));
        Assert.False(Shows("ResourceBar"));
        Do("key Escape");
        FramesUntil(() => EngineHost.ActiveScene == "mainMenuScene" && Shows("ResourceBar") && Shows("MainMenu/txtTrophy"));

        // The menu's own About button opens a dialog instead of the scene.
        Do("click MainMenu/btnAbout");
        Assert.True(Shows("DialogAbout(Clone)"));
        Do("click DialogAbout(Clone)/CloseButton");
        Assert.False(Shows("DialogAbout(Clone)"));
    }

    [Fact]
    public void EscapeAsksBeforeQuittingAndNoKeepsTheGameRunning()
    {
        StartInTheMenu("leaver");
        Do("key Escape");
        Assert.Equal("خروج", TextOf("DialogYesNo(Clone)/Caption"));
        Do("click NoButton");
        Assert.False(Shows("DialogYesNo(Clone)"));
        Assert.False(Application.QuitRequested);
        Do("click btnArena");
        Assert.True(Shows("DialogArena(Clone)"));

        // While the arena dialog is open, the first Escape raises no quit question; the second
        // does, and Yes sets the quit request.
        Do("key Escape");
        Assert.False(Shows("DialogYesNo(Clone)"));
        Do("key Escape");
        Do("click YesButton");
        Assert.True(Application.QuitRequested);
    }
}
