/*
 * Shows what each of six chest types holds in one arena. Initialize binds each chest button to
 * open a DialogBoxChestInfo popup at that chest's position, filled with the chest's contents for
 * the given arena. It also writes the ammo and resource counts under each chest. Contents come
 * from SharedInfo.cache.allChests, matched first by chest type and then by arena id.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DialogArenaChestInfo : Dialog
{
    public Button btnChest1;
    public Button btnChest2;
    public Button btnChest3;
    public Button btnChest4;
    public Button btnChest5;
    public Button btnChest6;

    public Transform trsChest1;
    public Transform trsChest2;
    public Transform trsChest3;
    public Transform trsChest4;
    public Transform trsChest5;
    public Transform trsChest6;

    public Text txtBlt1;
    public Text txtBlt2;
    public Text txtBlt3;
    public Text txtBlt4;
    public Text txtBlt5;
    public Text txtBlt6;

    public Text txtRes1;
    public Text txtRes2;
    public Text txtRes3;
    public Text txtRes4;
    public Text txtRes5;
    public Text txtRes6;

    /// <summary>
    /// Call once per dialog: each call adds one more listener per button, so a second call makes a
    /// click open two popups.
    /// </summary>
    public void Initialize(int arenaId)
    {
        // The lookup runs at click time, against the cache as it is then. First throws
        // InvalidOperationException if there is no chest of this type or no contents entry for
        // arenaId.
        btnChest1.onClick.AddListener(() => {
            // The popup opens at the chest's world position; the cast assumes the named prefab
            // carries a DialogBoxChestInfo.
            var dlg = (DialogBoxChestInfo)DialogManager.instance.Show("DialogBoxChestInfo", "", MessaageManager.GetMessage(125), null, null, trsChest1.position);

            dlg.Initialize(SharedInfo.cache.allChests.First(x=>x.chestType == ChestType.AmmoPack).contents.First(x=>x.arena == arenaId));
        });

        btnChest2.onClick.AddListener(() => {
            var dlg = (DialogBoxChestInfo)DialogManager.instance.Show("DialogBoxChestInfo", "", MessaageManager.GetMessage(126), null, null, trsChest2.position);

            dlg.Initialize(SharedInfo.cache.allChests.First(x => x.chestType == ChestType.WarPack).contents.First(x => x.arena == arenaId)); ;
        });

        btnChest3.onClick.AddListener(() => {
            var dlg = (DialogBoxChestInfo)DialogManager.instance.Show("DialogBoxChestInfo", "", MessaageManager.GetMessage(127), null, null, trsChest3.position);

            dlg.Initialize(SharedInfo.cache.allChests.First(x => x.chestType == ChestType.ManoeuvrePack).contents.First(x => x.arena == arenaId)); ;
        });

        btnChest4.onClick.AddListener(() => {
            var dlg = (DialogBoxChestInfo)DialogManager.instance.Show("DialogBoxChestInfo", "", MessaageManager.GetMessage(128), null, null, trsChest4.position);

            dlg.Initialize(SharedInfo.cache.allChests.First(x => x.chestType == ChestType.LogisticsPack).contents.First(x => x.arena == arenaId));
        });

        // Same pattern as the buttons above, for the RoyalPack chest.
        btnChest5.onClick.AddListener(() => {
            var dlg = (DialogBoxChestInfo)DialogManager.instance.Show("DialogBoxChestInfo", "", MessaageManager.GetMessage(128), null, null, trsChest5.position);

            dlg.Initialize(SharedInfo.cache.allChests.First(x => x.chestType == ChestType.RoyalPack).contents.First(x => x.arena == arenaId));
        });

        // Same pattern, for the MissionPack chest.
        btnChest6.onClick.AddListener(() => {
            var dlg = (DialogBoxChestInfo)DialogManager.instance.Show("DialogBoxChestInfo", "", MessaageManager.GetMessage(128), null, null, trsChest6.position);

            dlg.Initialize(SharedInfo.cache.allChests.First(x => x.chestType == ChestType.MissionPack).contents.First(x => x.arena == arenaId));
        });

        // Labels are filled only when the cache holds chests; otherwise they keep their scene
        // text.
        if (SharedInfo.cache.allChests != null && SharedInfo.cache.allChests.Count > 0)
        {
            foreach (var chest in SharedInfo.cache.allChests)
            {
                // Each chest type maps to one label pair. Types outside these six are skipped, and
                // a later chest of the same type overwrites an earlier one.
                switch (chest.chestType)
                {
                    case ChestType.AmmoPack:
                        // For arenaId 2 and an AmmoPack entry with ammoCount 30 and resCount 5,
                        // the labels read X30 and X5.
                        txtBlt1.text = "X" + chest.contents.First(x => x.arena == arenaId).ammoCount.ToString();
                        txtRes1.text = "X" + chest.contents.First(x => x.arena == arenaId).resCount.ToString();
                        break;
                    case ChestType.WarPack:
                        txtBlt2.text = "X" + chest.contents.First(x => x.arena == arenaId).ammoCount.ToString();
                        txtRes2.text = "X" + chest.contents.First(x => x.arena == arenaId).resCount.ToString();
                        break;
                    case ChestType.ManoeuvrePack:
                        txtBlt3.text = "X" + chest.contents.First(x => x.arena == arenaId).ammoCount.ToString();
                        txtRes3.text = "X" + chest.contents.First(x => x.arena == arenaId).resCount.ToString();
                        break;
                    case ChestType.LogisticsPack:
                        txtBlt4.text = "X" + chest.contents.First(x => x.arena == arenaId).ammoCount.ToString();
                        txtRes4.text = "X" + chest.contents.First(x => x.arena == arenaId).resCount.ToString();
                        break;
                    case ChestType.RoyalPack:
                        txtBlt5.text = "X" + chest.contents.First(x => x.arena == arenaId).ammoCount.ToString();
                        txtRes5.text = "X" + chest.contents.First(x => x.arena == arenaId).resCount.ToString();
                        break;
                    // MissionPack fills the sixth label pair, matching btnChest6.
                    case ChestType.MissionPack:
                        txtBlt6.text = "X" + chest.contents.First(x => x.arena == arenaId).ammoCount.ToString();
                        txtRes6.text = "X" + chest.contents.First(x => x.arena == arenaId).resCount.ToString();
                        break;
                }
            }
        }
    }
}
