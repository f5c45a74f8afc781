using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start scene ("SignUp"). It connects the persistent SignalRConnection object, starts the
/// outside services, loads the game's tables from the server into the PlayerPrefs caches and from
/// there into SharedInfo, then goes on by the saved "playerid": none starts the first tutorial
/// battle (step 10); a known player goes to the main menu. An app older than the version the
/// server names goes nowhere: it asks for the update.
/// </summary>
public class SignUpSceneController : MonoBehaviour
{
    SignalRConnectionController socket;

    static JsonSerializerOptions jsonOptions;

    void Start()
    {
        // The first connection object is the one kept across loads (a reloaded scene's copy
        // stands aside). It connects itself when it starts; a connection that is up, or on its
        // way, is kept.
        socket = SignalRConnectionController.instance;
        StartServices();
        if (socket.socket == null)
        {
            socket.Connect();
        }
        socket.getGameTablesComplete = getGameTablesComplete;
        // Asked every second until the reply comes.
        InvokeRepeating("GetGameTables", 0, 1);
    }

    void StartServices()
    {
        GameAnalytics.Initialize();
        GooglePlayManager.instance.SignIn();
        LocalNotification.ClearNotifications();
    }

    void GetGameTables()
    {
        socket.GetGameTables();
    }

    /// <summary>
    /// Each table comes as JSON under its PlayerPrefs cache key; the cache keeps it in the form
    /// Utility serialises, and SharedInfo is filled from the cache.
    /// </summary>
    void getGameTablesComplete(Dictionary<string, string> tables)
    {
        CancelInvoke("GetGameTables");
        SaveTable<List<C_AmmoInfo>>(tables, PlayerPrefKeys.CacheAmmo);
        SaveTable<List<C_TankInfo>>(tables, PlayerPrefKeys.CacheTank);
        SaveTable<BuildingLevels>(tables, PlayerPrefKeys.CacheLevels);
        SaveTable<List<TutorialGift>>(tables, PlayerPrefKeys.CacheTutorialGifts);
        SaveTable<List<UpdateAmmoValue>>(tables, PlayerPrefKeys.CacheUpdateAmmoValue);
        SaveTable<List<C_Arena>>(tables, PlayerPrefKeys.CacheArena);
        SaveTable<List<C_ArenaChest>>(tables, PlayerPrefKeys.CacheChests);
        SaveTable<List<C_RageLevel>>(tables, PlayerPrefKeys.CacheRageLevels);
        SaveTable<List<C_MainQuestDetails>>(tables, PlayerPrefKeys.CacheMainQuests);
        LoadTables();
        if (IsOutdated(tables))
        {
            DialogManager.instance.disableBackPanelClick = true;
            DialogManager.instance.Show("DialogUpdate");
            return;
        }
        GoOn();
    }

    /// <summary>
    /// The server sends the game's current version with the tables, under the version keys; a
    /// version code is major * 1000 + minor, as the menu's release notes count it.
    /// </summary>
    static bool IsOutdated(Dictionary<string, string> tables)
    {
        string major, minor;
        if (!tables.TryGetValue(PlayerPrefKeys.VersionMajor, out major) || !tables.TryGetValue(PlayerPrefKeys.VersionMinor, out minor))
        {
            return false;
        }
        string[] app = Application.version.Split('.');
        return int.Parse(major) * 1000 + int.Parse(minor) > int.Parse(app[0]) * 1000 + int.Parse(app[1]);
    }

    static void SaveTable<T>(Dictionary<string, string> tables, string key)
    {
        if (jsonOptions == null)
        {
            // The tables' JSON is written as the hub writes its messages.
            jsonOptions = new JsonSerializerOptions();
            SignalRConnectionController.SetJsonOptions(jsonOptions);
        }
        string json;
        if (tables.TryGetValue(key, out json))
        {
            PlayerPrefs.SetString(key, JsonSerializer.Deserialize<T>(json, jsonOptions).Serialize());
        }
    }

    static T LoadTable<T>(string key) where T : new()
    {
        return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key).Deserialize<T>() : new T();
    }

    static void LoadTables()
    {
        SharedInfo.cache.AllBulletsInfo = LoadTable<List<C_AmmoInfo>>(PlayerPrefKeys.CacheAmmo).Select(ToGameBullet).ToArray();
        SharedInfo.cache.AllTanks = LoadTable<List<C_TankInfo>>(PlayerPrefKeys.CacheTank).ToArray();
        SharedInfo.cache.biuldingLevels = LoadTable<BuildingLevels>(PlayerPrefKeys.CacheLevels);
        SharedInfo.TutorialGifts = LoadTable<List<TutorialGift>>(PlayerPrefKeys.CacheTutorialGifts);
        SharedInfo.cache.updateAmmoValues = LoadTable<List<UpdateAmmoValue>>(PlayerPrefKeys.CacheUpdateAmmoValue);
        SharedInfo.cache.arenas = LoadTable<List<C_Arena>>(PlayerPrefKeys.CacheArena);
        SharedInfo.cache.allChests = LoadTable<List<C_ArenaChest>>(PlayerPrefKeys.CacheChests);
        SharedInfo.cache.rageLevels = LoadTable<List<C_RageLevel>>(PlayerPrefKeys.CacheRageLevels);
    }

    /// <summary>
    /// The ammo table's row as the game's bullet: its id, class, costs, damage by level and
    /// upgrades.
    /// </summary>
    static GameBullet ToGameBullet(C_AmmoInfo a)
    {
        return new GameBullet()
        {
            bltID = a.Id,
            Name = a.Name,
            type = (BulletType)a.PowerType,
            subType = (BulletType)a.subType,
            IsInfinit = a.Unlimited,
            Damage = a.Damage,
            RemainingTime = a.RemainingTime,
            LevelRequire = a.LevelRequire,
            MetalRequire = a.MetalRequire,
            OilRequire = a.OilRequire,
            GemRequire = a.GemRequire,
            Updates = a.Updates
        };
    }

    void GoOn()
    {
        string playerId = PlayerPrefs.GetString("playerid");
        SharedInfo.playerInfo.PlayerID = playerId;
        string gmail = PlayerPrefs.GetString(PlayerPrefKeys.GoogleLoggedIn).ToLower().Trim();
        if (string.IsNullOrEmpty(playerId) && gmail != "")
        {
            socket.RequestAccountComplete = RequestAccountComplete;
            socket.RequestAccount(gmail);
        }
        else if (string.IsNullOrEmpty(playerId))
        {
            StartFirstBattle();
        }
        else
        {
            SceneManager.LoadScene("mainMenuScene");
        }
    }

    /// <summary>
    /// A player signed in to Google (the gmail saved under GoogleLoggedIn) whose gmail has an
    /// account is offered it: OK adopts its id and starts again as that player; cancel starts as a
    /// new player.
    /// </summary>
    void RequestAccountComplete(string list)
    {
        if (list == "")
        {
            StartFirstBattle();
            return;
        }
        DialogRestoreAccount dialog = DialogManager.instance.Show("DialogRestoreAccount", "", "", res =>
        {
            // The connection carries the player's id from when it opened: the game starts again
            // as a reconnect does, and the SignUp scene opens one with the adopted id.
            PlayerPrefs.SetString("playerid", list.Split(':')[0]);
            CheckNetwordState.instance.DestroyAllObjects();
            SceneManager.LoadScene("SignUp");
        }, res => StartFirstBattle()) as DialogRestoreAccount;
        dialog.list = list;
        dialog.Init();
    }

    /// <summary>
    /// A new player starts with the tutorial's first battle, against the bot; it signs the player
    /// up at its end.
    /// </summary>
    void StartFirstBattle()
    {
        TutorialManager.StepNumber = 10;
        TutorialManager.SubStepNumber = 0;
        SharedInfo.battleData = new BattleDatas();
        SharedInfo.battleData.playersCount = SharedInfo.battleData.players.Length;
        SharedInfo.battleData.players[0].Id = SharedInfo.playerInfo.PlayerID;
        SceneManager.LoadScene("battleSceneBack" + SharedInfo.battleData.BackgroundId);
    }
}
