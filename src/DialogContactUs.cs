/*
 * Contact dialog whose three buttons each open a support address from SharedInfo.settings with
 * Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogContactUs : Dialog
{
    public Button btnInstagram;
    public Button btnTelegram;
    public Button btnWhatsapp;
    // Start is called before the first frame update
    void Start()
    {
        // The address is read at click time, so changes to settings made after Start still apply.
        btnInstagram.onClick.AddListener(() =>
        {
            Application.OpenURL(SharedInfo.settings.InstagramAddress);
        }
        );
        btnTelegram.onClick.AddListener(() =>
        {
            Application.OpenURL(SharedInfo.settings.SupportTelegramAddress);
        }
        );
        btnWhatsapp.onClick.AddListener(() =>
        {
            Application.OpenURL(SharedInfo.settings.SupportWhatsapp);
        }
        );
    }
}
