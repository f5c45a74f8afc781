/*
 * Keeps a single SignalR hub connection for the game and turns the server's messages into
 * callbacks on Unity's main thread. Connect builds the HubConnection and registers one handler per
 * message. Each handler only wraps the matching public Action field in a closure and posts it to
 * the arrived queue, because the library runs handlers off the main thread. Update moves that
 * queue into ready and runs it a frame later, so callbacks may touch Unity objects. Requests go
 * the other way through Send, which drops them while the hub is not connected. ServerUrl must be
 * set before Start calls Connect, or nothing connects.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using UnityEngine;

/// <summary>
/// The connection to the game server's SignalR hub. It lives on the persistent object
/// "SignalRConnection". Each request method is a hub call of the same name and returns true when
/// it was sent (false, sending nothing, while not connected). Each server message of a callback's
/// name is queued and raised in Update on the main thread, one frame after it arrived at the
/// earliest, so a reply never runs inside the call that asked for it.
/// </summary>
public class SignalRConnectionController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake, and cleared in OnDestroy only by that same object.
    /// </summary>
    public static SignalRConnectionController instance;

    /// <summary>
    /// The hub's address (for example http://127.0.0.1:5000/game), set by the scene from the host's
    /// setting.
    /// </summary>
    public string ServerUrl;

    /// <summary>
    /// Null until Connect has run.
    /// </summary>
    public HubSocket socket;

    /// <summary>
    /// Wraps the hub so that IsConnected reads its live state. Connecting and Reconnecting both
    /// count as not connected, so Send refuses requests while the connection is in either state.
    /// </summary>
    public class HubSocket
    {
        /// <summary>
        /// Built once by Connect and kept for the life of this object; a restart reuses it rather
        /// than making a new one.
        /// </summary>
        public HubConnection hub;

        /// <summary>
        /// Reads hub directly, so calling this while hub is null throws; Send reaches it only after
        /// checking that socket is not null.
        /// </summary>
        public bool IsConnected
        {
            get { return hub.State == HubConnectionState.Connected; }
        }
    }

    /// <summary>
    /// Filled from hub handler threads and task continuations, which is why it is a concurrent
    /// queue; only Update takes items out of it.
    /// </summary>
    readonly ConcurrentQueue<Action> arrived = new ConcurrentQueue<Action>();
    /// <summary>
    /// Touched only by Update on the main thread. It holds what Update moved in during the previous
    /// frame.
    /// </summary>
    readonly List<Action> ready = new List<Action>();

    #region callbacks
    /// <summary>
    /// Each field is assigned by whichever code wants that reply. The posted closure reads the
    /// field only when Update runs it, so the listener in place at that moment gets the message. If
    /// the field is null then, the message is dropped without notice. Assigning with = replaces any
    /// earlier listener, while += adds another.
    /// </summary>
    public Action<int> getPong;
    public Action<Dictionary<string, string>> getGameTablesComplete;
    public Action DoLogin;
    public Action WaitForServerUpdate;
    public Action QuestAchive;
    public Action<string, string> signUpComplete;
    public Action<string> RequestAccountComplete;
    public Action<C_PlayerInfo> getPlayerDetailsComplete;
    public Action<List<C_DeferredUpdate>> getDeferredUBuildingComplete;
    public Action<C_ShopDetail> getShopComplete;
    public Action<C_ArenaBundle[], C_ArenaBundle[]> getBundlesComplete;
    public Action<C_PlayerTank[]> RequestPlayerTankComplete;
    public Action<C_PlayerAmmo[], int> requestPlayerAmmoComplete;
    public Action<int> requestMetalColectComplete;
    public Action<int> requestOilColectComplete;
    public Action<int> BuyTankComplete;
    public Action<C_PlayerTank> changePlayerTankComplete;
    public Action<int, C_ChestDetail> orderChestComplete;
    public Action<C_OrderGem> orderGemComplete;
    public Action<C_BundleDetails> orderBundleComplete;
    public Action<int, int> BuyAmmoComplete;
    public Action<AmmoUpdateResult> updateAmmoComplete;
    public Action<C_ResetGift> getResetGiftsComplete;
    public Action<C_Profile> requestProfileComplete;
    public Action<C_Quest[]> getPlayerQuestComplete;
    public Action<C_GetQuestCompleteData, C_GetAchivementsData> getQuestsComplete;
    public Action<int, int, int> openQuestComplete;
    public Action<int, int, int, int> openMainQuestComplete;
    public Action<bool, C_ChestDetail> openCoinsChestComplete;
    public Action<C_DailyGift> openDailyGiftComplete;
    public Action<string, C_PlayerState[], int, int, List<C_PlayerAmmo>> joinBattleComplete;
    public Action joinBattleError;
    public Action<int> leftSearchComplete;
    public Action<C_ChestPreview> requestChestPreviewComplete;
    public Action<C_ChestPreview> requestSpecialChestPreviewComplete;
    public Action<int> changeChestTypeComplete;
    public Action startBattle;
    public Action<string, float> getTankPositionFromServer;
    public Action<C_Position[]> getLastPosition;
    public Action requestTargetModeComplete;
    public Action<string, float> getTankTargetFromServer;
    public Action<C_Target[]> getLastTarget;
    public Action requestFireModeComplete;
    public Action<C_PlayerHealth[]> getLastHealth;
    public Action<byte, float[], List<C_Bomb>> requestNextTurnComplete;
    public Action<GameStatus> GameMode;
    public Action<C_GameResult> getGameResultComplete;
    public Action<string, int> getSendBattleMSG;
    public Action<int, bool> getAIPong;
    public Action AIRequestNextTurnComplete;
    #endregion

    /// <summary>
    /// The first connection object becomes the instance and outlives scene loads. A copy that a
    /// reloaded scene brings is hidden at once, so finding "SignalRConnection" by name reaches the
    /// first; CheckNetwordState destroys the copy.
    /// </summary>
    void Awake()
    {
        // A copy is deactivated instead of becoming the instance, and it returns before touching
        // instance. Its Start and Update therefore never run, it never connects, and the first
        // object's socket stays the only one.
        if (instance != null && instance != this)
        {
            gameObject.SetActive(false);
            return;
        }
        instance = this;
        // DontDestroyOnLoad is applied only to a root object. When this object has a parent, it
        // stays in its scene and is destroyed with it, and OnDestroy then clears instance.
        if (transform.parent == null)
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    void Start()
    {
        // The socket check keeps Start from building a second hub when another script has already
        // called Connect.
        if (instance == this && socket == null)
        {
            Connect();
        }
    }

    /// <summary>
    /// Opens the hub connection with the player's id (PlayerPrefs "playerid", "" before sign-up)
    /// in the query string, or starts a stopped one again. It connects in the background;
    /// socket.IsConnected tells when it is up.
    /// </summary>
    public void Connect()
    {
        // When a hub already exists, a call restarts it only when it is fully Disconnected. In the
        // Connecting, Reconnecting and Connected states the call does nothing, because StartAsync
        // on a hub that is not Disconnected throws.
        if (socket != null)
        {
            if (socket.hub.State == HubConnectionState.Disconnected)
            {
                StartHub(socket.hub);
            }
            return;
        }
        // With no address, socket stays null, so every request returns false; a later Connect
        // call, after ServerUrl is set, can still connect.
        if (string.IsNullOrEmpty(ServerUrl))
        {
            Debug.LogError("SignalRConnection: no server address set");
            return;
        }
        string url = ServerUrl + (ServerUrl.Contains("?") ? "&" : "?") + "playerid=" + Uri.EscapeDataString(PlayerPrefs.GetString("playerid", ""));
        // The JSON options are the same ones SetJsonOptions describes, so payloads match the
        // server's. After a dropped connection, automatic reconnect retries with the library's
        // default delays. Once those retries give up, the state becomes Disconnected, which
        // Connect can then restart.
        HubConnection hub = new HubConnectionBuilder()
            .WithUrl(url)
            .AddJsonProtocol(o => SetJsonOptions(o.PayloadSerializerOptions))
            .WithAutomaticReconnect()
            .Build();

        // The type arguments set how many arguments each message carries and how each one is
        // parsed, so they must match what the server sends under that name. The arguments are
        // captured when the message arrives, while the callback field is read later, on the main
        // thread.
        hub.On<int>("getPong", a => Post(() => getPong?.Invoke(a)));
        hub.On<Dictionary<string, string>>("getGameTablesComplete", a => Post(() => getGameTablesComplete?.Invoke(a)));
        hub.On("DoLogin", () => Post(() => DoLogin?.Invoke()));
        hub.On("WaitForServerUpdate", () => Post(() => WaitForServerUpdate?.Invoke()));
        hub.On("QuestAchive", () => Post(() => QuestAchive?.Invoke()));
        hub.On<string, string>("signUpComplete", (a, b) => Post(() => signUpComplete?.Invoke(a, b)));
        hub.On<string>("RequestAccountComplete", a => Post(() => RequestAccountComplete?.Invoke(a)));
        hub.On<C_PlayerInfo>("getPlayerDetailsComplete", a => Post(() => getPlayerDetailsComplete?.Invoke(a)));
        hub.On<List<C_DeferredUpdate>>("getDeferredUBuildingComplete", a => Post(() => getDeferredUBuildingComplete?.Invoke(a)));
        hub.On<C_ShopDetail>("getShopComplete", a => Post(() => getShopComplete?.Invoke(a)));
        hub.On<C_ArenaBundle[], C_ArenaBundle[]>("getBundlesComplete", (a, b) => Post(() => getBundlesComplete?.Invoke(a, b)));
        hub.On<C_PlayerTank[]>("RequestPlayerTankComplete", a => Post(() => RequestPlayerTankComplete?.Invoke(a)));
        hub.On<C_PlayerAmmo[], int>("requestPlayerAmmoComplete", (a, b) => Post(() => requestPlayerAmmoComplete?.Invoke(a, b)));
        hub.On<int>("requestMetalColectComplete", a => Post(() => requestMetalColectComplete?.Invoke(a)));
        hub.On<int>("requestOilColectComplete", a => Post(() => requestOilColectComplete?.Invoke(a)));
        hub.On<int>("BuyTankComplete", a => Post(() => BuyTankComplete?.Invoke(a)));
        hub.On<C_PlayerTank>("changePlayerTankComplete", a => Post(() => changePlayerTankComplete?.Invoke(a)));
        hub.On<int, C_ChestDetail>("orderChestComplete", (a, b) => Post(() => orderChestComplete?.Invoke(a, b)));
        hub.On<C_OrderGem>("orderGemComplete", a => Post(() => orderGemComplete?.Invoke(a)));
        hub.On<C_BundleDetails>("orderBundleComplete", a => Post(() => orderBundleComplete?.Invoke(a)));
        hub.On<int, int>("BuyAmmoComplete", (a, b) => Post(() => BuyAmmoComplete?.Invoke(a, b)));
        hub.On<AmmoUpdateResult>("updateAmmoComplete", a => Post(() => updateAmmoComplete?.Invoke(a)));
        hub.On<C_ResetGift>("getResetGiftsComplete", a => Post(() => getResetGiftsComplete?.Invoke(a)));
        hub.On<C_Profile>("requestProfileComplete", a => Post(() => requestProfileComplete?.Invoke(a)));
        hub.On<C_Quest[]>("getPlayerQuestComplete", a => Post(() => getPlayerQuestComplete?.Invoke(a)));
        hub.On<C_GetQuestCompleteData, C_GetAchivementsData>("getQuestsComplete", (a, b) => Post(() => getQuestsComplete?.Invoke(a, b)));
        hub.On<int, int, int>("openQuestComplete", (a, b, c) => Post(() => openQuestComplete?.Invoke(a, b, c)));
        hub.On<int, int, int, int>("openMainQuestComplete", (a, b, c, d) => Post(() => openMainQuestComplete?.Invoke(a, b, c, d)));
        hub.On<bool, C_ChestDetail>("openCoinsChestComplete", (a, b) => Post(() => openCoinsChestComplete?.Invoke(a, b)));
        hub.On<C_DailyGift>("openDailyGiftComplete", a => Post(() => openDailyGiftComplete?.Invoke(a)));
        // The join reply carries five values, which are passed to joinBattleComplete in the order
        // the server sends them.
        hub.On<string, C_PlayerState[], int, int, List<C_PlayerAmmo>>("joinBattleComplete", (a, b, c, d, e) => Post(() => joinBattleComplete?.Invoke(a, b, c, d, e)));
        hub.On("joinBattleError", () => Post(() => joinBattleError?.Invoke()));
        hub.On<int>("leftSearchComplete", a => Post(() => leftSearchComplete?.Invoke(a)));
        hub.On<C_ChestPreview>("requestChestPreviewComplete", a => Post(() => requestChestPreviewComplete?.Invoke(a)));
        hub.On<C_ChestPreview>("requestSpecialChestPreviewComplete", a => Post(() => requestSpecialChestPreviewComplete?.Invoke(a)));
        hub.On<int>("changeChestTypeComplete", a => Post(() => changeChestTypeComplete?.Invoke(a)));
        hub.On("startBattle", () => Post(() => startBattle?.Invoke()));
        hub.On<string, float>("getTankPositionFromServer", (a, b) => Post(() => getTankPositionFromServer?.Invoke(a, b)));
        hub.On<C_Position[]>("getLastPosition", a => Post(() => getLastPosition?.Invoke(a)));
        hub.On("requestTargetModeComplete", () => Post(() => requestTargetModeComplete?.Invoke()));
        hub.On<string, float>("getTankTargetFromServer", (a, b) => Post(() => getTankTargetFromServer?.Invoke(a, b)));
        hub.On<C_Target[]>("getLastTarget", a => Post(() => getLastTarget?.Invoke(a)));
        hub.On("requestFireModeComplete", () => Post(() => requestFireModeComplete?.Invoke()));
        hub.On<C_PlayerHealth[]>("getLastHealth", a => Post(() => getLastHealth?.Invoke(a)));
        hub.On<byte, float[], List<C_Bomb>>("requestNextTurnComplete", (a, b, c) => Post(() => requestNextTurnComplete?.Invoke(a, b, c)));
        hub.On<GameStatus>("GameMode", a => Post(() => GameMode?.Invoke(a)));
        hub.On<C_GameResult>("getGameResultComplete", a => Post(() => getGameResultComplete?.Invoke(a)));
        hub.On<string, int>("getSendBattleMSG", (a, b) => Post(() => getSendBattleMSG?.Invoke(a, b)));
        hub.On<int, bool>("getAIPong", (a, b) => Post(() => getAIPong?.Invoke(a, b)));
        hub.On("AIRequestNextTurnComplete", () => Post(() => AIRequestNextTurnComplete?.Invoke()));

        // socket is set before the start finishes, so a second Connect during startup builds no
        // new hub, and Send returns false until the state reaches Connected.
        socket = new HubSocket { hub = hub };
        StartHub(hub);
    }

    void StartHub(HubConnection hub)
    {
        // The start is not awaited. Automatic reconnect does not retry a failed first start, so
        // after a failure the hub stays Disconnected until Connect is called again.
        hub.StartAsync().ContinueWith(t =>
        {
            if (t.IsFaulted)
            {
                // GetBaseException unwraps the task's AggregateException so the log shows the
                // underlying message; the log is posted so that it runs on the main thread.
                Post(() => Debug.Log("SignalRConnection: " + t.Exception.GetBaseException().Message));
            }
        });
    }

    void Post(Action action)
    {
        // Can be called from any thread. The action waits in arrived until an Update moves it into
        // ready.
        arrived.Enqueue(action);
    }

    /// <summary>
    /// Runs what arrived before the previous frame's Update, then takes in what has arrived since.
    /// A reply therefore runs at least one frame after the frame it arrived in.
    /// </summary>
    void Update()
    {
        if (ready.Count > 0)
        {
            // The list is copied and cleared before running, and each action has its own try, so
            // one callback that throws is logged without stopping the rest or leaving them to run
            // again next frame.
            Action[] due = ready.ToArray();
            ready.Clear();
            foreach (Action action in due)
            {
                try
                {
                    action();
                }
                catch (Exception exp)
                {
                    Debug.LogException(exp);
                }
            }
        }
        Action next;
        // The queue is drained only after ready has run, so anything posted during this frame,
        // including posts made by the callbacks above, waits for the next Update. For example, a
        // message that arrives after frame 10's Update is moved in frame 11 and runs in frame 12.
        while (arrived.TryDequeue(out next))
        {
            ready.Add(next);
        }
    }

    void OnDestroy()
    {
        // Destroying a hidden copy leaves the static pointing at the first object.
        if (instance == this)
        {
            instance = null;
        }
        // A hidden copy never connected, so its socket is null and nothing is disposed. Disposal
        // is not awaited, and socket is cleared so that later requests return false.
        if (socket != null)
        {
            socket.hub.DisposeAsync();
            socket = null;
        }
    }

    /// <summary>
    /// Sends one hub call without waiting for it. False, and nothing sent, while not connected.
    /// </summary>
    bool Send(string method, params object[] args)
    {
        // Also returns false while the hub is Connecting or Reconnecting, and before Connect has
        // run.
        if (socket == null || !socket.IsConnected)
        {
            return false;
        }
        // SendCoreAsync does not wait for a reply from the server. True means only that the call
        // was handed to the connection. A failed send is logged later on the main thread, and the
        // caller is never told.
        socket.hub.SendCoreAsync(method, args).ContinueWith(t =>
        {
            if (t.IsFaulted)
            {
                Post(() => Debug.Log("SignalRConnection: " + method + ": " + t.Exception.GetBaseException().Message));
            }
        });
        return true;
    }

    #region requests
    /// <summary>
    /// Each method passes the hub method name and its arguments positionally, in the order listed,
    /// so the server must expect exactly these names and this argument order.
    /// </summary>
    public bool SendPing(int value) { return Send("SendPing", value); }
    public bool GetGameTables() { return Send("GetGameTables"); }
    public bool SignUp(string gmail, string displayName, int avatarId, int majorVersion) { return Send("SignUp", gmail, displayName, avatarId, majorVersion); }
    public bool RequestAccount(string gmail) { return Send("RequestAccount", gmail); }
    public bool NextTutorialStep(int step) { return Send("NextTutorialStep", step); }
    public bool GetPlayerDetails() { return Send("GetPlayerDetails"); }
    public bool GetDeferredUBuilding() { return Send("GetDeferredUBuilding"); }
    public bool GetShop() { return Send("GetShop"); }
    public bool GetBundles() { return Send("GetBundles"); }
    public bool RequestPlayerTank() { return Send("RequestPlayerTank"); }
    public bool RequestPlayerAmmo() { return Send("RequestPlayerAmmo"); }
    /// <summary>
    /// The building upgrades send viaGem first and then the level.
    /// </summary>
    public bool RequestUpdateTankShop(bool viaGem, int level) { return Send("RequestUpdateTankShop", viaGem, level); }
    public bool RequestUpdateMetalColector(bool viaGem, int level) { return Send("RequestUpdateMetalColector", viaGem, level); }
    public bool RequestUpdateStorage(bool viaGem, int level) { return Send("RequestUpdateStorage", viaGem, level); }
    public bool RequestUpdateOilColector(bool viaGem, int level) { return Send("RequestUpdateOilColector", viaGem, level); }
    public bool RequestUpdateAmmoShop(bool viaGem, int level) { return Send("RequestUpdateAmmoShop", viaGem, level); }
    public bool RequestUpdateComplete(string building) { return Send("RequestUpdateComplete", building); }
    public bool RequestBuyUpdateTime(string building) { return Send("RequestBuyUpdateTime", building); }
    public bool RequestMetalColect() { return Send("RequestMetalColect"); }
    public bool RequestOilColect() { return Send("RequestOilColect"); }
    public bool BuyTank(int tankId, bool viaGem) { return Send("BuyTank", tankId, viaGem); }
    /// <summary>
    /// Unlike the building upgrades, this sends the level before viaGem, and BuyTank sends the id
    /// before viaGem.
    /// </summary>
    public bool RequestUpdateTank(int tankId, int level, bool viaGem) { return Send("RequestUpdateTank", tankId, level, viaGem); }
    public bool ChangePlayerTank(int tankId) { return Send("ChangePlayerTank", tankId); }
    public bool OrderChest(int chestId) { return Send("OrderChest", chestId); }
    public bool OrderHalfPriceChest(int chestId) { return Send("OrderHalfPriceChest", chestId); }
    public bool OrderVideoChest() { return Send("OrderVideoChest"); }
    public bool OrderPack(int packId) { return Send("OrderPack", packId); }
    /// <summary>
    /// A gem pack or bundle bought through the store; the store's purchase token goes with it.
    /// </summary>
    public bool OrderGem(int packId, string purchaseToken) { return Send("OrderGem", packId, purchaseToken); }
    public bool OrderBundle(string bundleId, string purchaseToken) { return Send("OrderBundle", bundleId, purchaseToken); }
    public bool BuyAmmo(int bulletId, int countViaOil, int countViaGem) { return Send("BuyAmmo", bulletId, countViaOil, countViaGem); }
    public bool OrderDOT(int bulletId) { return Send("OrderDOT", bulletId); }
    public bool OrderVideoAmmo(int bulletId) { return Send("OrderVideoAmmo", bulletId); }
    public bool UpdateAmmo(int bulletId, int level) { return Send("UpdateAmmo", bulletId, level); }
    public bool GetResetGifts() { return Send("GetResetGifts"); }
    public bool RequestProfile() { return Send("RequestProfile"); }
    public bool ChangePlayerAvatar(int avatarId) { return Send("ChangePlayerAvatar", avatarId); }
    public bool BuyAvatar(int avatarId, bool viaGem) { return Send("BuyAvatar", avatarId, viaGem); }
    public bool GetPlayerQuest() { return Send("GetPlayerQuest"); }
    public bool GetQuests() { return Send("GetQuests"); }
    public bool OpenQuest(string questName, int count, string arg1, string arg2) { return Send("OpenQuest", questName, count, arg1, arg2); }
    public bool OpenCoinsChest() { return Send("OpenCoinsChest"); }
    public bool OpenDailyGift() { return Send("OpenDailyGift"); }
    public bool OpenMainQuest(string achivementId) { return Send("OpenMainQuest", achivementId); }

    public bool JoinBattle(byte callCount, int[] lightIds, int[] mediumIds, int[] heavyIds) { return Send("JoinBattle", callCount, lightIds, mediumIds, heavyIds); }
    public bool LeftSearch() { return Send("LeftSearch"); }
    public bool RequestChestPerview() { return Send("RequestChestPerview"); }
    public bool RequestSpecialChestPerview() { return Send("RequestSpecialChestPerview"); }

    public bool ReadyForBattle() { return Send("ReadyForBattle"); }
    public bool SendTankPositionToServer(float x) { return Send("SendTankPositionToServer", x); }
    public bool TimeUpMove(float x, float y, float rotation) { return Send("TimeUpMove", x, y, rotation); }
    public bool FuelDone(float x, float y, float rotation) { return Send("FuelDone", x, y, rotation); }
    public bool RequestTargetMode() { return Send("RequestTargetMode"); }
    public bool SendTankTargetToServer(float angle) { return Send("SendTankTargetToServer", angle); }
    public bool TimeUpTarget(float power, float angle, bool fired, int bulletId, bool isSpecial) { return Send("TimeUpTarget", power, angle, fired, bulletId, isSpecial); }
    public bool TargetDone(float power, float angle, bool fired, int bulletId, bool isSpecial) { return Send("TargetDone", power, angle, fired, bulletId, isSpecial); }
    public bool RequestFireMode() { return Send("RequestFireMode"); }
    public bool HealthDone(float health, int rage) { return Send("HealthDone", health, rage); }
    /// <summary>
    /// Each Vector2 goes out as an [x, y] array through Vector2Converter.
    /// </summary>
    public bool RequestNextTurn(Vector2[] vertices, int mapWidth) { return Send("RequestNextTurn", vertices, mapWidth); }
    public bool RequestGameResult() { return Send("RequestGameResult"); }
    public bool SendBattleMSG(int msgId) { return Send("SendBattleMSG", msgId); }
    /// <summary>
    /// Leaving an online battle; no healths go with it (-1).
    /// </summary>
    public bool LeftBattle() { return Send("LeftBattle", -1, -1); }
    /// <summary>
    /// Sends the given healths under the same hub method name as the overload above.
    /// </summary>
    public bool LeftBattle(int playerHealth, int botHealth) { return Send("LeftBattle", playerHealth, botHealth); }
    public bool SendAllDataForTestToServer(float[] heights, string playerId, float playerX, float playerY, float playerRotation, float playerGunX, float playerGunY,
        float botX, float botY, float botRotation, float botGunX, float botGunY)
    {
        // Twelve positional values: the heights, then the player's id, position, rotation and gun
        // point, then the bot's position, rotation and gun point.
        return Send("SendAllDataForTestToServer", heights, playerId, playerX, playerY, playerRotation, playerGunX, playerGunY, botX, botY, botRotation, botGunX, botGunY);
    }

    public bool SendAIPing(int mode, bool isTutorialStep10) { return Send("SendAIPing", mode, isTutorialStep10); }
    public bool AIRequestNextTurn(int turn) { return Send("AIRequestNextTurn", turn); }
    public bool AIHealthDone(int playerHealth, int botHealth, int[] availableAmmo) { return Send("AIHealthDone", playerHealth, botHealth, availableAmmo); }
    #endregion

    #region wire format
    /// <summary>
    /// The JSON both ends of the hub use: public fields as well as properties, names as declared,
    /// enums by name, SafeInt as a plain number and Vector2 as [x, y]. The server sets the same.
    /// </summary>
    public static void SetJsonOptions(JsonSerializerOptions options)
    {
        // System.Text.Json ignores public fields by default, and types such as C_PlayerInfo hold
        // their data only in fields.
        options.IncludeFields = true;
        // A null naming policy writes names exactly as declared, for example "DisplayName".
        options.PropertyNamingPolicy = null;
        // Reading ignores letter case, so "coin" and "Coin" both fill the same member.
        options.PropertyNameCaseInsensitive = true;
        // Enums are written by name. When reading, this converter also accepts plain numbers.
        options.Converters.Add(new JsonStringEnumConverter());
        options.Converters.Add(new SafeIntConverter());
        options.Converters.Add(new Vector2Converter());
    }

    class SafeIntConverter : JsonConverter<SafeInt>
    {
        public override SafeInt Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // The int is returned as a SafeInt. A fractional, non-numeric or out-of-range JSON
            // value throws here.
            return reader.GetInt32();
        }

        public override void Write(Utf8JsonWriter writer, SafeInt value, JsonSerializerOptions options)
        {
            // Writes the value that Get returns as a plain JSON number.
            writer.WriteNumberValue(value.Get());
        }
    }

    class Vector2Converter : JsonConverter<Vector2>
    {
        public override Vector2 Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // The JSON must be an array of at least two numbers: [1.5, -2] gives (1.5, -2), extra
            // elements are ignored, and fewer than two throws.
            float[] xy = JsonSerializer.Deserialize<float[]>(ref reader);
            return new Vector2(xy[0], xy[1]);
        }

        public override void Write(Utf8JsonWriter writer, Vector2 value, JsonSerializerOptions options)
        {
            // Writes only x and y, for example [1.5, -2].
            writer.WriteStartArray();
            writer.WriteNumberValue(value.x);
            writer.WriteNumberValue(value.y);
            writer.WriteEndArray();
        }
    }
    #endregion
}
