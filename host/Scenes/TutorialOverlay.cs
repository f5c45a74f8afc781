using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial's overlay as each scene that has one holds it: the speaking characters, the dark
/// panels (full, transparent, circle, square, bullet bar, health bars), the fingers and the
/// hint dialogs by the names the steps show them by; and the aim target of the first battle.
/// </summary>
public static class TutorialOverlay
{
    static readonly string[] dialogNames = { "dlgMessage", "DlgBlueTank", "DlgLightAmmo", "DlgMediumAmmo", "DlgHeavyAmmo", "DlgResources", "dlgTimerInfo" };

    public static TutorialManager Build()
    {
        GameObject root = SceneBuilder.Root("TutorialManager");
        TutorialManager tutorial = SceneBuilder.Add<TutorialManager>(root);
        tutorial.CharLeft = Character(root, "CharLeft");
        tutorial.CharRight = Character(root, "CharRight");
        tutorial.CharEnemy = Character(root, "CharEnemy");
        tutorial.CharDep = Character(root, "CharDep");
        tutorial.EnemyDep = Character(root, "EnemyDep");
        tutorial.btnFullBackPanel = SceneBuilder.Button(root, "btnFullBackPanel", false);
        tutorial.btnTransparentPanel = SceneBuilder.Button(root, "btnTransparentPanel", false);
        tutorial.circle = Panel(root, "circle");
        tutorial.square = Panel(root, "square");
        tutorial.bullets = Panel(root, "bullets");
        tutorial.healthes = Panel(root, "healthes");
        tutorial.FingerTap = SceneBuilder.Child(root, "FingerTap", false);
        tutorial.FingerChangeTank = SceneBuilder.Child(root, "FingerChangeTank", false);
        tutorial.FingerTarget = SceneBuilder.Child(root, "FingerTarget", false);
        tutorial.FingerTapUp = SceneBuilder.Child(root, "FingerTapUp", false);
        tutorial.FingerHoldLeft = SceneBuilder.Child(root, "FingerHoldLeft", false);
        tutorial.FingerHoldRight = SceneBuilder.Child(root, "FingerHoldRight", false);
        tutorial.dialogs = new List<TutorialDialog>();
        foreach (string name in dialogNames)
            tutorial.dialogs.Add(Dialog(root, name));
        return tutorial;
    }

    static TutorialCharacter Character(GameObject parent, string name)
    {
        GameObject go = SceneBuilder.Child(parent, name, false);
        SceneBuilder.Add<Animator>(go);
        TutorialCharacter character = SceneBuilder.Add<TutorialCharacter>(go);
        character.lips = SceneBuilder.Child(go, "lips");
        character.lipsStop = SceneBuilder.Child(go, "lipsStop");
        character.characterDialogAnim = SceneBuilder.Add<Animator>(SceneBuilder.Child(go, "characterDialogAnim", false));
        return character;
    }

    static DarkPanel Panel(GameObject parent, string name)
    {
        return SceneBuilder.Add<DarkPanel>(SceneBuilder.Child(parent, name, false));
    }

    /// <summary>
    /// A hint dialog: the message box shows its step's text; the others show their own art. Its
    /// hide animation ends with the dialog off the screen.
    /// </summary>
    static TutorialDialog Dialog(GameObject parent, string name)
    {
        GameObject go = SceneBuilder.Child(parent, name, false);
        TutorialDialog dialog = SceneBuilder.Add<TutorialDialog>(go);
        dialog.dialogName = name;
        dialog.anim = SceneBuilder.Add<Animator>(go);
        SceneBuilder.Add<HiddenAfter>(go).state = "DialogHide";
        if (name == "dlgMessage")
            dialog.txt = SceneBuilder.Label(go, "txt", "").GetComponent<Text>();
        else
            dialog.dialogId = -1;
        return dialog;
    }

    /// <summary>
    /// The sign-up dialog at the first battle's end: the free avatars to pick from (in a panel
    /// that the add-avatar button opens), and no way out but signing up.
    /// </summary>
    public static void SignUpDialog(DialogManager dialogs)
    {
        DialogSignUp signUp = (DialogSignUp)dialogs.dialogs.Find(x => x is DialogSignUp);
        signUp.AvatarsPanel.SetActive(false);
        signUp.avatarSprites.sprites = SceneBuilder.Sprites("Avatar", FreeAvatars);
        signUp.avatarSprites.gameObject.SetActive(false);
        signUp.avatars = new List<SelectAvatarButton>();
        for (int id = 1; id <= FreeAvatars; id++)
        {
            SelectAvatarButton avatar = SceneBuilder.Add<SelectAvatarButton>(SceneBuilder.Button(signUp.AvatarsPanel, "Avatar" + id).gameObject);
            avatar.AvatarId = id;
            avatar.avatars = signUp.avatarSprites;
            SceneBuilder.Fill(avatar);
            avatar.SelectedSign.SetActive(false);
            signUp.avatars.Add(avatar);
        }
        signUp.CloseButton.gameObject.SetActive(false);
        signUp.CloseButton = null;
    }

    /// <summary>
    /// The avatars every new player owns.
    /// </summary>
    const int FreeAvatars = 4;

    /// <summary>
    /// The first battle's aim target: a cone mesh outlined by three dashed lines, shown when the
    /// battle asks for it.
    /// </summary>
    public static void AimTarget(HadafOutline target)
    {
        target.gameObject.SetActive(false);
        SceneBuilder.Add<MeshRenderer>(target.gameObject);
        SceneBuilder.Add<MeshFilter>(target.gameObject);
        foreach (DashedLine line in new[] { target.line1, target.line2, target.line3 })
            SceneBuilder.Add<LineRenderer>(line.gameObject);
    }
}

/// <summary>
/// Stands in for an animation clip that ends with its object switched off: once the animator
/// plays that state, the object goes off.
/// </summary>
public class HiddenAfter : MonoBehaviour
{
    public string state;

    void Update()
    {
        Animator anim = GetComponent<Animator>();
        if (anim.CurrentState == state)
            gameObject.SetActive(false);
    }
}
