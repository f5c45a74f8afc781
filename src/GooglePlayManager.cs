using System;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// The player's Google Play account. Signed in means PlayerPrefs "IsGoogleLoggedIn" holds the
/// account's gmail: SignIn asks Google Play Games and keeps the gmail of the account it signs in
/// (the state stays as it was when it says no); SignOut clears it. ChangeState hears the outcome of
/// both (true: signed in).
/// </summary>
public class GooglePlayManager
{
    public static GooglePlayManager instance = new GooglePlayManager();

    public Action<bool> ChangeState;

    public void SignIn()
    {
        PlayGamesPlatform.Instance.Authenticate(success =>
        {
            if (success)
                PlayerPrefs.SetString(PlayerPrefKeys.GoogleLoggedIn, PlayGamesPlatform.Instance.GetUserEmail());
            Report(success);
        });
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
