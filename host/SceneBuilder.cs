using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What a scene file holds, built in code: objects under the names the game finds them by, the
/// game's components on them, and their inspector fields. The engine wakes a scene's scripts once
/// its builder is done (in the order they were added), so every field is set before any Awake.
/// </summary>
public static class SceneBuilder
{
    static readonly Assembly gameAssembly = typeof(SharedInfo).Assembly;
    static readonly List<Component> built = new List<Component>();

    /// <summary>
    /// Call first in each builder: forgets the components of the last scene built.
    /// </summary>
    public static void Begin()
    {
        built.Clear();
    }

    public static GameObject Root(string name)
    {
        return NewObject(name);
    }

    public static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject go = NewObject(name);
        go.transform.SetParent(parent.transform, false);
        if (!active)
            go.SetActive(false);
        return go;
    }

    static GameObject NewObject(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        return go;
    }

    /// <summary>
    /// A child showing a fixed text (the scene's own wording).
    /// </summary>
    public static GameObject Label(GameObject parent, string name, string text, bool active = true)
    {
        GameObject go = Child(parent, name, active);
        go.AddComponent<Text>().text = text;
        return go;
    }

    /// <summary>
    /// A button as Unity makes one: an image, the button, and its label in a child "Text".
    /// </summary>
    public static Button Button(GameObject parent, string name, bool active = true)
    {
        GameObject go = Child(parent, name, active);
        Button button = (Button)Add(go, typeof(Button));
        Label(go, "Text", "");
        return button;
    }

    /// <summary>
    /// An object in no scene, for the code to instantiate.
    /// </summary>
    public static GameObject Prefab(string name)
    {
        GameObject go = EngineHost.CreatePrefab(name);
        go.AddComponent<RectTransform>();
        return go;
    }

    /// <summary>
    /// A prefab holding one of the game's components, its inspector fields filled.
    /// </summary>
    public static Component Prefab(Type type, string name)
    {
        Component c = Add(Prefab(name), type);
        Fill(c);
        return c;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return (T)Add(go, typeof(T));
    }

    public static Component Add(GameObject go, Type type)
    {
        if (type == typeof(Button) && go.GetComponent<Image>() == null)
            go.AddComponent<Image>();
        Component c = go.AddComponent(type);
        built.Add(c);
        return c;
    }

    /// <summary>
    /// The names the code opens dialogs by that are not their class's name; the last three have no
    /// class of their own.
    /// </summary>
    static readonly Dictionary<string, Type> dialogAliases = new Dictionary<string, Type>
    {
        { "DialogTankUpgrade", typeof(DialogUpgradeTank) },
        { "DialogOilCollector", typeof(DialogOilShop) },
        { "DialogUpdateFeatures1011", typeof(DialogUpdateFeatures) },
        { "DialogUpdateFeatures1013", typeof(DialogUpdateFeatures) },
        { "DialogBoxLeftDown", typeof(Dialog) },
        { "DialogServerUpdating", typeof(Dialog) },
        { "DialogTutorialAiming", typeof(Dialog) },
    };

    /// <summary>
    /// A scene's dialog manager: its dimmed back panel, and a prefab of every dialog of the game
    /// under the name the code opens it by.
    /// </summary>
    public static void FillDialogManager(DialogManager manager)
    {
        manager.BackPanel = Button(manager.gameObject, "BackPanel").GetComponent<Image>();
        manager.dialogs = new List<Dialog>();
        foreach (Type type in gameAssembly.GetTypes())
        {
            if (type.IsSubclassOf(typeof(Dialog)) && !type.IsAbstract)
                manager.dialogs.Add((Dialog)Prefab(type, type.Name));
        }
        foreach (KeyValuePair<string, Type> alias in dialogAliases)
            manager.dialogs.Add((Dialog)Prefab(alias.Value, alias.Key));
        CompleteShopDialogs(manager.dialogs);
    }

    /// <summary>
    /// The crafting materials, ids 1 to 19 (GameBullet.GetAmmoResId).
    /// </summary>
    public const int AmmoResourceCount = 19;

    /// <summary>
    /// The art and prefabs the shops' dialogs pick by id: ammo icons, material icons, the card that
    /// flies off for each round bought, a picture of each chest kind and a drawing of each tank.
    /// The cancel buttons that the tank upgrade's and the restore's code never wires are left out.
    /// </summary>
    static void CompleteShopDialogs(List<Dialog> dialogs)
    {
        GameObject flyingCard = Prefab(typeof(BulletIconChanger), "BulletIconBuy").gameObject;
        List<GameObject> chests = new List<GameObject>();
        foreach (ChestType chest in Enum.GetValues(typeof(ChestType)))
            chests.Add(Prefab("Chest" + chest));
        foreach (Dialog dialog in dialogs)
        {
            if (dialog is DialogBuyAmmo buy)
            {
                buy.bulletSprites.sprites = BulletSprites();
                buy.sprAmmoResources.sprites = Sprites("AmmoResource", AmmoResourceCount);
                buy.BulletIconBuyPrefab = flyingCard;
            }
            else if (dialog is DialogHalfPriceAmmo deal)
            {
                deal.bulletSprites.sprites = BulletSprites();
                deal.BulletIconBuyPrefab = flyingCard;
            }
            else if (dialog is DialogVideoAmmo video)
            {
                video.bulletSprites.sprites = BulletSprites();
                video.BulletIconBuyPrefab = flyingCard;
            }
            else if (dialog is DialogShopChestPreview preview)
                preview.prevChests = chests;
            else if (dialog is DialogBuyHalfPriceChest halfPrice)
                halfPrice.prevChests = chests;
            else if (dialog is DialogUpgradeTank upgrade)
            {
                upgrade.tanks = CanvasTanks(upgrade.gameObject);
                UnityEngine.Object.DestroyImmediate(upgrade.CancelButton.gameObject);
                upgrade.CancelButton = null;
            }
            else if (dialog is DialogRestoreAccount restore)
            {
                UnityEngine.Object.DestroyImmediate(restore.CancelButton.gameObject);
                restore.CancelButton = null;
            }
            else if (dialog is DialogTankInfo info)
                info.tanks = CanvasTanks(info.gameObject);
        }
    }

    /// <summary>
    /// The ammo icons, at the index of each ammo id of the game's table (named "Ammo" + id).
    /// </summary>
    public static List<Sprite> BulletSprites()
    {
        List<Sprite> list = new List<Sprite>();
        int count = SharedInfo.cache.AllBulletsInfo.Length == 0 ? 0 : SharedInfo.cache.AllBulletsInfo.Max(x => x.bltID.Get()) + 1;
        for (int id = 0; id < count; id++)
            list.Add(new Sprite { name = "Ammo" + id });
        return list;
    }

    /// <summary>
    /// A hidden drawing of each tank of the game's table, for a card or dialog to show its own.
    /// </summary>
    public static CanvasTankController[] CanvasTanks(GameObject parent)
    {
        List<CanvasTankController> tanks = new List<CanvasTankController>();
        foreach (int id in SharedInfo.cache.AllTanks.Select(x => x.Id).Distinct())
        {
            CanvasTankController tank = Add<CanvasTankController>(Child(parent, "CanvasTank" + id, false));
            tank.TankId = id;
            Fill(tank);
            tanks.Add(tank);
        }
        return tanks.ToArray();
    }

    /// <summary>
    /// Blank sprites named prefix1, prefix2, ... (art the code picks by index).
    /// </summary>
    public static List<Sprite> Sprites(string prefix, int count)
    {
        List<Sprite> list = new List<Sprite>();
        for (int i = 1; i <= count; i++)
            list.Add(new Sprite { name = prefix + i });
        return list;
    }

    /// <summary>
    /// Fills each inspector field of c that is still empty, as an unassigned field of a scene
    /// would read: strings "", arrays and lists empty, serialisable classes new, and each engine
    /// object (GameObject, Transform, Text, Image, Button, Sprite, ...) a blank placeholder child
    /// named after the field. A field of one of the game's components gets a child holding that
    /// component, filled in turn (to a bounded depth); a singleton's field points at the one the
    /// scene already has.
    /// </summary>
    public static void Fill(Component c, int depth = 3)
    {
        FillFields(c, c.GetType(), c.gameObject, depth);
    }

    static void FillFields(object target, Type type, GameObject owner, int depth)
    {
        for (Type t = type; t != null && t.Assembly == gameAssembly; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!IsInspectorField(f))
                    continue;
                object value = Placeholder(f.FieldType, f.Name, owner, f.GetValue(target), depth);
                if (value != null)
                    f.SetValue(target, value);
            }
        }
    }

    static bool IsInspectorField(FieldInfo f)
    {
        if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute)))
            return false;
        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)))
            return false;
        return !typeof(Delegate).IsAssignableFrom(f.FieldType);
    }

    static object Placeholder(Type type, string name, GameObject owner, object current, int depth)
    {
        if (type == typeof(string))
            return current == null ? "" : null;
        if (type.IsArray)
            return current == null ? Array.CreateInstance(type.GetElementType(), 0) : null;
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            return current == null ? Activator.CreateInstance(type) : null;
        if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            return (current as UnityEngine.Object) == null ? EngineObject(type, name, owner, depth) : null;
        if (current == null && type.IsClass && type.IsDefined(typeof(SerializableAttribute)) && type.GetConstructor(Type.EmptyTypes) != null)
        {
            object value = Activator.CreateInstance(type);
            if (depth > 0)
                FillFields(value, type, owner, depth - 1);
            return value;
        }
        return null;
    }

    static UnityEngine.Object EngineObject(Type type, string name, GameObject owner, int depth)
    {
        if (type == typeof(GameObject))
            return Child(owner, name);
        if (type == typeof(Transform) || type == typeof(RectTransform))
            return Child(owner, name).transform;
        if (typeof(Component).IsAssignableFrom(type))
        {
            if (type.IsAbstract)
                return null;
            if (type == typeof(Button))
                return Button(owner, name);
            if (type.Assembly != gameAssembly)
                return Add(Child(owner, name), type);
            if (IsSingleton(type))
                return Existing(type);
            if (depth <= 0)
                return null;
            // The game's "...Button" scripts sit on buttons.
            GameObject go = type.Name.EndsWith("Button") ? Button(owner, name).gameObject : Child(owner, name);
            Component c = Add(go, type);
            Fill(c, depth - 1);
            return c;
        }
        // Art and sound (Sprite, AudioClip, Material, ...): a blank one named after the field.
        if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            return null;
        UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
        asset.name = name;
        return asset;
    }

    /// <summary>
    /// A type with a static instance of itself is one per scene (or per game).
    /// </summary>
    static bool IsSingleton(Type type)
    {
        foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            if (f.FieldType == type && f.Name.ToLower() == "instance")
                return true;
        foreach (PropertyInfo p in type.GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            if (p.PropertyType == type && p.Name.ToLower() == "instance")
                return true;
        return false;
    }

    static Component Existing(Type type)
    {
        for (int i = built.Count - 1; i >= 0; i--)
            if (type.IsInstanceOfType(built[i]) && built[i] != null)
                return built[i];
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(type))
            return (Component)o;
        return null;
    }
}
