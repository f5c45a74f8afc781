/*
 * Settings dialog that shows stored preferences on five toggles and writes each toggle change
 * straight back to SharedInfo.settings. For the three sound toggles it also updates the audio mute
 * state. Other buttons open social links, an About scene, a store page and Google Play sign-in.
 * Awake wires every handler and the starting toggle values before base.Awake runs. The Google Play
 * button's look comes from a PlayerPrefs entry, both in Awake and whenever GooglePlayManager
 * reports a state change, and OnDestroy drops that subscription.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogSettings : Dialog
{
    public Button OKButton;
    public Button CancelButton;

    public ToggleButton tglMusic;
    public ToggleButton tglSFX;
    public ToggleButton tglDialogs;
    public ToggleButton tglNotifications;
    public ToggleButton tglVibration;

    private SFXManager sfxMana;
    private AudioSource Music;

    public Button btnInstagram;
    public Button btnTelegram;
    public Button btnWebSite;
    public Button btnAbout;
    public Button btnSupport;
    public Button btnRank;

    public Sprite redButton;
    public Sprite greenButton;
    public Button btnGooglePlay;

    private void Awake()
    {
        btnInstagram.onClick.AddListener(btnInstagram_Click);
        btnTelegram.onClick.AddListener(btnTelegram_Click);
        btnWebSite.onClick.AddListener(btnWebSite_Click);
        btnAbout.onClick.AddListener(btnAbout_Click);
        btnSupport.onClick.AddListener(btnSupport_Click);

        btnGooglePlay.onClick.AddListener(btnGooglePlay_Click);
        btnRank.onClick.AddListener(btnRank_Click);

        // "Music1" is optional: when no object has that name, Music simply stays null.
        GameObject music = GameObject.Find("Music1");
        if (music != null)
        {
            Music = music.GetComponent<AudioSource>();
        }
        // Unlike the music lookup, this one needs an object named "SFX" with an SFXManager in the
        // scene; without it Awake throws and nothing after this line runs.
        sfxMana = GameObject.Find("SFX").GetComponent<SFXManager>();

        // Each toggle starts from the stored setting, and DefaultValue records that same starting
        // value on the toggle.
        tglMusic.IsOn = SharedInfo.settings.PlayMusic;
        tglSFX.IsOn = SharedInfo.settings.PlaySFX;
        tglDialogs.IsOn = SharedInfo.settings.PlayDialogs;
        tglNotifications.IsOn = SharedInfo.settings.ActiveNotifications;
        tglVibration.IsOn = SharedInfo.settings.ActiveVibration;

        tglMusic.DefaultValue = SharedInfo.settings.PlayMusic;
        tglSFX.DefaultValue = SharedInfo.settings.PlaySFX;
        tglDialogs.DefaultValue = SharedInfo.settings.PlayDialogs;
        tglNotifications.DefaultValue = SharedInfo.settings.ActiveNotifications;
        tglVibration.DefaultValue = SharedInfo.settings.ActiveVibration;

        // Each handler copies the toggle's current IsOn into settings rather than inverting the
        // stored value.
        tglMusic.Click = tglMusic_Click;
        tglSFX.Click = tglSFX_Click;
        tglDialogs.Click = tglDialogs_Click;
        tglNotifications.Click = tglNotifications_Click;
        tglVibration.Click = tglVibration_Click;

        // The inherited CloseButton is routed to CancelButton_Click, so dismissing the dialog
        // counts as a cancel.
        CloseButton.onClick.AddListener(CancelButton_Click);

        // Signed in means the GoogleLoggedIn key exists and holds non-blank text after trimming;
        // message 59 goes with the green sprite, 60 with the red one.
        if (PlayerPrefs.HasKey(PlayerPrefKeys.GoogleLoggedIn) && PlayerPrefs.GetString(PlayerPrefKeys.GoogleLoggedIn).Trim() != "")
        {
            btnGooglePlay.image.sprite = greenButton;
            btnGooglePlay.GetComponentInChildren<Text>().text = MessaageManager.GetMessage(59);
        }
        else
        {
            btnGooglePlay.image.sprite = redButton;
            btnGooglePlay.GetComponentInChildren<Text>().text = MessaageManager.GetMessage(60);
        }

        // This is an assignment, not an addition, so it replaces whatever handler was set before.
        // The button is then refreshed whenever sign-in state changes, until OnDestroy removes it.
        GooglePlayManager.instance.ChangeState = GooglePlayChangeState;
        // The base dialog's Awake runs only after all listeners and toggle values above are in
        // place.
        base.Awake();
    }

    /// <summary>
    /// Builds an Android ACTION_EDIT intent for this package's store page and starts it from
    /// Unity's current activity. Any exception along the way is caught and discarded, so a failed
    /// launch does nothing visible.
    /// </summary>
    private void btnRank_Click()
    {
        try
        {
            AndroidJavaObject intentObj = new AndroidJavaObject("android.content.Intent");
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");

            intentObj.Call<AndroidJavaObject>("setAction", intentObj.GetStatic<string>("ACTION_EDIT"));
            intentObj.Call<AndroidJavaObject>("setData", uriClass.CallStatic<AndroidJavaObject>("parse",
                                    "bazaar://details?id=" + SharedInfo.settings.CafeBazaarPackageName));
            // setPackage limits the intent to the named store app instead of letting Android
            // choose a handler.
            intentObj.Call<AndroidJavaObject>("setPackage", "com.farsitel.bazaar");

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObj);
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        }
        catch (Exception ex)
        {
        }
    }

    /// <summary>
    /// Repaints the Google Play button with the same PlayerPrefs test as Awake. The signedIn
    /// argument is not consulted, so the button follows whatever GoogleLoggedIn holds when the
    /// callback fires.
    /// </summary>
    private void GooglePlayChangeState(bool signedIn)
    {
        if (PlayerPrefs.HasKey(PlayerPrefKeys.GoogleLoggedIn) && PlayerPrefs.GetString(PlayerPrefKeys.GoogleLoggedIn).Trim() != "")
        {
            btnGooglePlay.image.sprite = greenButton;
            btnGooglePlay.GetComponentInChildren<Text>().text = MessaageManager.GetMessage(59);
        }
        else
        {
            btnGooglePlay.image.sprite = redButton;
            btnGooglePlay.GetComponentInChildren<Text>().text = MessaageManager.GetMessage(60);
        }
    }

    /// <summary>
    /// Picks sign-in or sign-out by the same PlayerPrefs test; the button is repainted later
    /// through GooglePlayChangeState, not here.
    /// </summary>
    private void btnGooglePlay_Click()
    {
        if (PlayerPrefs.HasKey(PlayerPrefKeys.GoogleLoggedIn) && PlayerPrefs.GetString(PlayerPrefKeys.GoogleLoggedIn).Trim() != "")
        {
            GooglePlayManager.instance.SignOut();
        }
        else
        {
            GooglePlayManager.instance.SignIn();
        }
    }

    private void btnSupport_Click()
    {
        Application.OpenURL(SharedInfo.settings.SupportTelegramAddress);
    }

    /// <summary>
    /// Notifications and vibration are only stored in settings; no other system is told here.
    /// </summary>
    private void tglNotifications_Click()
    {
        SharedInfo.settings.ActiveNotifications = tglNotifications.IsOn;
    }

    private void tglVibration_Click()
    {
        SharedInfo.settings.ActiveVibration = tglVibration.IsOn;
    }

    private void btnAbout_Click()
    {
        // The resource bar is hidden before LoadScene replaces the current scene.
        ResourceBarController.instance.Hide();
        SceneManager.LoadScene("AboutScene");
    }

    private void btnWebSite_Click()
    {
        Application.OpenURL(SharedInfo.settings.WebsiteAddress);
    }

    private void btnInstagram_Click()
    {
        Application.OpenURL(SharedInfo.settings.InstagramAddress);
    }

    private void btnTelegram_Click()
    {
        Application.OpenURL(SharedInfo.settings.TelegramAddress);
    }

    /// <summary>
    /// Mute is the inverse of the toggle: on means audible, so SetDialogMute gets false. The SFX
    /// and music handlers below follow the same pattern.
    /// </summary>
    private void tglDialogs_Click()
    {
        SharedInfo.settings.PlayDialogs = tglDialogs.IsOn;
        AudioSettings.instance.SetDialogMute(!tglDialogs.IsOn);
    }

    private void tglSFX_Click()
    {
        SharedInfo.settings.PlaySFX = tglSFX.IsOn;
        AudioSettings.instance.SetSFXMute(!tglSFX.IsOn);
    }

    private void tglMusic_Click()
    {
        SharedInfo.settings.PlayMusic = tglMusic.IsOn;
        AudioSettings.instance.SetMusicMute(!tglMusic.IsOn);
    }

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Close is called before CancelAction, so the caller is notified after the dialog has started
    /// closing.
    /// </summary>
    private void CancelButton_Click()
    {
        Close();
        CancelAction(this);
    }

    /// <summary>
    /// Unsubscribes so GooglePlayManager stops calling into this destroyed dialog. Awake assigned
    /// this handler as the whole delegate, so unless other handlers were added afterwards,
    /// ChangeState becomes null.
    /// </summary>
    private void OnDestroy()
    {
        GooglePlayManager.instance.ChangeState -= GooglePlayChangeState;
    }
}
