using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's texts by number, read from Messages.txt beside the game (one "id TAB text" a line),
/// and a short notice on screen. Names of ammo, chests, arenas and resources sit at fixed
/// offsets in the same table.
/// </summary>
public class MessaageManager : MonoBehaviour
{
    const int BulletNameBase = 3000;
    const int BulletDescriptionBase = 3100;
    const int ChestNameBase = 3200;
    const int ChestDescriptionBase = 3210;
    const int ArenaNameBase = 3220;
    const int BulletTypeNameBase = 3240;
    const int AmmoResourceNameBase = 3250;
    const int AmmoResourceTypeNameBase = 3270;
    const float ShowSeconds = 3f;

    static Dictionary<int, string> messages;
    static MessaageManager _instance;

    public Text txtMessage;

    /// <summary>
    /// The scene's notice; one is made (and kept across scenes) when no scene has one.
    /// </summary>
    public static MessaageManager instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("MessaageManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<MessaageManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// The text of an id, or "#id" when the table has none.
    /// </summary>
    public static string GetMessage(int id)
    {
        if (messages == null)
            messages = Load(Path.Combine(AppContext.BaseDirectory, "Messages.txt"));
        string text;
        return messages.TryGetValue(id, out text) ? text : "#" + id;
    }

    public static string GetMessage(msg id) { return GetMessage((int)id); }
    public static string GetMessage(MessageId id) { return GetMessage((int)id); }

    public static string GetTankName(int tankId) { return GetMessage(2099 + tankId); }
    public static string GetBulletName(int bulletId) { return GetMessage(BulletNameBase + bulletId); }
    public static string GetBulletDiscription(int bulletId) { return GetMessage(BulletDescriptionBase + bulletId); }
    public static string GetBulletTypeName(BulletType type) { return GetMessage(BulletTypeNameBase + (int)type); }
    public static string GetChestName(int chestIndex) { return GetMessage(ChestNameBase + chestIndex); }
    public static string GetChestDescription(int chestIndex) { return GetMessage(ChestDescriptionBase + chestIndex); }
    public static string GetArenaName(int arenaIndex) { return GetMessage(ArenaNameBase + arenaIndex); }
    public static string GetAmmoResourceName(int resourceId) { return GetMessage(AmmoResourceNameBase + resourceId); }
    public static string GetAmmoResourceTypeName(AmmoResourceType type) { return GetMessage(AmmoResourceTypeNameBase + (int)type); }

    static Dictionary<int, string> Load(string path)
    {
        var table = new Dictionary<int, string>();
        foreach (string line in File.ReadAllLines(path))
        {
            int tab = line.IndexOf('\t');
            if (tab > 0)
                table[int.Parse(line.Substring(0, tab))] = line.Substring(tab + 1);
        }
        return table;
    }

    public void Show(int id) { Show(GetMessage(id)); }
    public void Show(int id, Color color) { Show(GetMessage(id), color); }
    public void Show(msg id) { Show((int)id); }
    public void Show(MessageId id) { Show((int)id); }
    public void Show(string text) { Show(text, Color.red); }

    /// <summary>
    /// Shows the text for a few seconds; a new notice replaces the one on screen.
    /// </summary>
    public void Show(string text, Color color)
    {
        if (txtMessage == null)
        {
            GameObject go = new GameObject("txtMessage");
            go.transform.SetParent(transform);
            txtMessage = go.AddComponent<Text>();
        }
        txtMessage.text = text;
        txtMessage.color = color;
        txtMessage.gameObject.SetActive(true);
        CancelInvoke("Hide");
        Invoke("Hide", ShowSeconds);
    }

    void Hide()
    {
        txtMessage.gameObject.SetActive(false);
    }
}
