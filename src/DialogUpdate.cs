/*
 * Prompts for an app update. Start drops any cancel callback and wires the Yes button, which opens
 * this package's page in the store app through an Android ACTION_VIEW intent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DialogUpdate : Dialog
{
    public Button YesButton;

    private void Start()
    {
        // Setting CancelAction to null discards whatever cancel handler was assigned before Start.
        CancelAction = null;
        YesButton.onClick.AddListener(YesButton_Click);
    }

    private void YesButton_Click()
    {
        #region [-- Direct call intent code --]

        // Any exception from building or starting the intent is swallowed, and this handler leaves
        // the dialog open either way.
        try
        {
            AndroidJavaObject intentObj = new AndroidJavaObject("android.content.Intent");
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");

            intentObj.Call<AndroidJavaObject>("setAction", intentObj.GetStatic<string>("ACTION_VIEW"));
            intentObj.Call<AndroidJavaObject>("setData", uriClass.CallStatic<AndroidJavaObject>("parse",
                                    "bazaar://details?id=" + SharedInfo.settings.CafeBazaarPackageName));
            intentObj.Call<AndroidJavaObject>("setPackage", "com.farsitel.bazaar");

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObj);
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        }
        catch (Exception ex)
        {
        }

        #endregion [-- Direct call intent code --]
    }
}
