using System;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// The player's Google Play account. Signed in means PlayerPrefs "IsGoogleLoggedIn" holds the
/// account's gmail. Google Play Games signs nobody in here, so SignIn leaves the state as it was;
/// SignOut clears it. ChangeState hears the outcome of both (true: signed in).
/// </summary>
public class GooglePlayManager
{
    public static GooglePlayManager instance = new GooglePlayManager();

    public Action<bool> ChangeState;

    /// <summary>
    /// The sign-in fails: Google Play Games has no account to give on this host.
    /// </summary>
    public void SignIn()
    {
        Report(false);
    }

    public void SignOut()
    {
        PlayGamesPlatform.Instance.SignOut();
        PlayerPrefs.SetString(PlayerPrefKeys.GoogleLoggedIn, "");
        Report(false);
    }

    void Report(bool signedIn)
    {
        if (ChangeState != null)
            ChangeState(signedIn);
    }
}
