using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "weaponSelect", the loadout before a battle (SelectBullet): the selected tank and its stats,
/// the arenas, a bar of slots for each ammo class (built by the code from the slot prefab), the
/// start and close buttons, and the door that closes over the screen while the server looks for
/// an opponent (it stays over the battle scene until that opens it). BuildLegacy builds the older
/// 11-slot screen (scriptWeaponSelect), which no scene name leads to.
/// </summary>
public static class WeaponSelectScene
{
    public static void Build()
    {
        SceneBuilder.Begin();
        SceneBuilder.Add<SFXManager>(SceneBuilder.Root("SFX"));
        DialogManager dialogs = SceneBuilder.Add<DialogManager>(SceneBuilder.Root("DialogManager"));
        SceneBuilder.FillDialogManager(dialogs);
        FillBulletPicker(dialogs);
        TutorialOverlay.Build();
        DoorCanvaseController door = Door();

        GameObject screen = SceneBuilder.Root("SelectBullet");
        SelectBullet select = SceneBuilder.Add<SelectBullet>(screen);
        select.doorCanvas = door;
        select.btnCancelJoinBattle = Button(door.gameObject, "btnCancelJoinBattle", "Cancel");
        select.txtTips = SceneBuilder.Label(door.gameObject, "txtTips", "").GetComponent<Text>();
        select.Loading = SceneBuilder.Label(screen, "Loading", "Loading...");
        select.btnStartBattle = Button(screen, "btnStartBattle", "Battle");
        select.btnClose = Button(screen, "btnClose", "Close");
        select.arenaThumbs = Enumerable.Range(1, 3).Select(i => SceneBuilder.Add<Image>(SceneBuilder.Child(screen, "arena" + i))).ToArray();
        select.arenaSprites = SceneBuilder.Sprites("Arena", Mathf.Max(5, SharedInfo.cache.arenas.Count + 1)).ToArray();
        select.tanks = SceneBuilder.CanvasTanks(screen);
        select.Bar1 = SceneBuilder.Child(screen, "Bar1");
        select.Bar2 = SceneBuilder.Child(screen, "Bar2");
        select.Bar3 = SceneBuilder.Child(screen, "Bar3");
        select.Bar4 = SceneBuilder.Child(screen, "Bar4");
        select.bulletIcons = SceneBuilder.Add<ListOfSprites>(screen);
        select.bulletIcons.sprites = SceneBuilder.BulletSprites();
        select.prefabBtnSelect = Slot();
        SceneBuilder.Fill(select);
    }

    static Button Button(GameObject parent, string name, string caption)
    {
        Button button = SceneBuilder.Button(parent, name);
        button.GetComponentInChildren<Text>(true).text = caption;
        return button;
    }

    /// <summary>
    /// "DoorCanvas", shut while the server looks for an opponent; it keeps itself across the scene
    /// load, and the battle finds it by name and opens it.
    /// </summary>
    static DoorCanvaseController Door()
    {
        GameObject go = SceneBuilder.Root("DoorCanvas");
        SceneBuilder.Add<Canvas>(go);
        SceneBuilder.Add<Animator>(go);
        DoorCanvaseController door = SceneBuilder.Add<DoorCanvaseController>(go);
        SceneBuilder.Label(go, "txtSearching", "Looking for an opponent...");
        go.SetActive(false);
        return door;
    }

    /// <summary>
    /// The slot the code puts on each bar: empty (bltID -1) until a bullet is picked for it.
    /// </summary>
    static SelectBullet_Button Slot()
    {
        GameObject go = SceneBuilder.Prefab("Slot");
        SelectBullet_Button slot = SceneBuilder.Add<SelectBullet_Button>(go);
        slot.button = SceneBuilder.Add<Button>(go);
        slot.icon = SceneBuilder.Add<Image>(SceneBuilder.Child(go, "icon"));
        slot.border = SceneBuilder.Add<Image>(SceneBuilder.Child(go, "border", false));
        slot.lockMark = SceneBuilder.Label(go, "locked", "locked", false);
        slot.animator = SceneBuilder.Add<Animator>(go);
        SceneBuilder.Fill(slot);
        return slot;
    }

    /// <summary>
    /// The ammo picker lists a button for each bullet, from a prefab of its own, with the bullets'
    /// icons.
    /// </summary>
    static void FillBulletPicker(DialogManager dialogs)
    {
        DialogSelectBullet picker = dialogs.dialogs.OfType<DialogSelectBullet>().First();
        picker.sprites.sprites = SceneBuilder.BulletSprites();
        picker.SelectBulletButtonPrefab.gameObject.SetActive(false);
        GameObject go = SceneBuilder.Prefab("Bullet");
        SceneBuilder.Add<Button>(go);
        picker.SelectBulletButtonPrefab = SceneBuilder.Add<SelectBulletButton>(go);
        SceneBuilder.Fill(picker.SelectBulletButtonPrefab);
    }

    /// <summary>
    /// The older loadout (scriptWeaponSelect): five light, four medium and two heavy slot buttons
    /// found by name, a picker panel listing the player's ammo, start, and the same door.
    /// </summary>
    public static void BuildLegacy()
    {
        SceneBuilder.Begin();
        SceneBuilder.Add<SFXManager>(SceneBuilder.Root("SFX"));
        DoorCanvaseController door = Door();
        GameObject screen = SceneBuilder.Root("WeaponSelect");
        SceneBuilder.Add<Animator>(screen);
        foreach (string slot in new[] { "L1", "L2", "L3", "L4", "L5", "M1", "M2", "M3", "M4", "H1", "H2" })
            SceneBuilder.Button(screen, "btnwpn" + slot);
        Button(screen, "btnStartBattle", "Battle");
        scriptWeaponSelect select = SceneBuilder.Add<scriptWeaponSelect>(screen);
        select.doorCanvas = door;
        select.PanelBulletes = SceneBuilder.Child(screen, "PanelBulletes", false);
        Button(select.PanelBulletes, "btnClose", "Close");
        select.scrollablePanel = SceneBuilder.Child(select.PanelBulletes, "scrollablePanel");
        select.BulletTextures = SceneBuilder.BulletSprites();
        // Each picker button shows the ammo's count on its label.
        GameObject button = SceneBuilder.Prefab("BulletButton");
        SceneBuilder.Add<Button>(button);
        SceneBuilder.Label(button, "Text", "");
        SceneBuilder.Add<ButtonTextController>(button);
        select.BulletButtonPrefab = button;
        SceneBuilder.Fill(select);
    }
}
