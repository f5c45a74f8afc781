using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "SignUp", the first scene: the connection object (with the host's server address), the
/// network-state panel that keeps it, the dialogs and the start controller.
/// </summary>
public static class SignUpScene
{
    public static void Build()
    {
        SceneBuilder.Begin();
        SignalRConnectionController connection = SceneBuilder.Add<SignalRConnectionController>(SceneBuilder.Root("SignalRConnection"));
        connection.ServerUrl = GameHost.HubUrl;

        // The panel shows "Connecting" until the connection is up; the script then hides it, or
        // shows the other states.
        GameObject stateObject = SceneBuilder.Root("CheckNetwordState");
        CheckNetwordState state = SceneBuilder.Add<CheckNetwordState>(stateObject);
        state.SignalRConnection = connection;
        state.panel = SceneBuilder.Child(stateObject, "panel");
        state.Connecting = SceneBuilder.Label(state.panel, "Connecting", "Connecting...");
        state.Reconneting = SceneBuilder.Label(state.panel, "Reconneting", "Reconnecting...", false);
        state.Disconnected = SceneBuilder.Label(state.panel, "Disconnected", "Not connected", false);
        state.ReconnectButton = SceneBuilder.Button(state.Disconnected, "ReconnectButton");
        state.ReconnectButton.GetComponentInChildren<Text>(true).text = "Try again";
        state.LowSpeed = SceneBuilder.Label(state.panel, "LowSpeed", "Slow connection", false);
        state.Disconnected2 = SceneBuilder.Child(state.panel, "Disconnected2", false);
        state.BattleBackGround = SceneBuilder.Child(stateObject, "BattleBackGround", false);

        // The update prompt, when the server asks for a newer app, has no way out but the store.
        DialogManager dialogs = SceneBuilder.Add<DialogManager>(SceneBuilder.Root("DialogManager"));
        SceneBuilder.FillDialogManager(dialogs);
        DialogUpdate update = (DialogUpdate)dialogs.dialogs.Find(x => x is DialogUpdate);
        update.CloseButton.gameObject.SetActive(false);
        update.CloseButton = null;
        update.YesButton.GetComponentInChildren<Text>().text = "Update";
        // Its caption and text are the prefab's own, not the ones it is opened with.
        update.Caption.text = "New version";
        update.Caption = null;
        update.Text.text = "A new version of the game is out: update it to play on.";
        update.Text = null;

        SceneBuilder.Add<SignUpSceneController>(SceneBuilder.Root("SignUp"));
    }
}
