using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The typed commands that stand in for the player's hands and eyes: click, press/release, key,
/// type, wait, look, pause/resume (the app sent to the background and back), quit.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Game time run after each command, so that what it set off (and the server's replies) can
    /// happen.
    /// </summary>
    public const float SettleTime = 0.2f;

    /// <summary>
    /// Runs one command line; false when the line was quit.
    /// </summary>
    public static bool Execute(string line, TextWriter output)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return true;
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        try
        {
            switch (parts[0].ToLower())
            {
                case "click":
                    Click(arg, output);
                    break;
                case "press":
                    string[] xy = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    EngineHost.Touch(new Vector2(ParseFloat(xy[0]), ParseFloat(xy[1])));
                    break;
                case "release":
                    EngineHost.Release();
                    break;
                case "key":
                    EngineHost.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                    break;
                case "type":
                    string[] nameText = arg.Split(new[] { ' ' }, 2);
                    TypeText(nameText[0], nameText.Length > 1 ? nameText[1] : "", output);
                    break;
                case "wait":
                    GameHost.Run(ParseFloat(arg));
                    return true;
                case "look":
                    output.Write(Look());
                    return true;
                case "pause":
                case "resume":
                    Background(parts[0].ToLower() == "pause");
                    break;
                case "quit":
                    return false;
                default:
                    output.WriteLine("unknown command: " + parts[0] + " (click NAME, press X Y, release, key NAME, type NAME TEXT, wait SECONDS, look, pause, resume, quit)");
                    return true;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            output.WriteLine("bad command: " + line.Trim());
            return true;
        }
        GameHost.Run(SettleTime);
        return true;
    }

    /// <summary>
    /// The app going to the background (pause) or coming back (resume), as the device tells every
    /// active script.
    /// </summary>
    static void Background(bool paused)
    {
        foreach (GameObject go in EngineHost.SceneObjects.Where(x => x.activeInHierarchy).ToArray())
        {
            go.SendMessage("OnApplicationPause", paused);
            go.SendMessage("OnApplicationFocus", !paused);
        }
    }

    static float ParseFloat(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The active button of that name (the last one found, i.e. the one on top), else the active
    /// pointer handlers of that name. A name may be a path ending, such as "DialogSettings/btnAbout",
    /// and may end in #N for the Nth of the objects of that name, in the order look lists them
    /// (the tiles a list makes from one prefab share their name).
    /// </summary>
    static void Click(string name, TextWriter output)
    {
        List<GameObject> found = ActiveObjects().Where(go => Matches(go, name.Split('#')[0])).ToList();
        if (name.Contains("#"))
            found = found.Skip(int.Parse(name.Split('#')[1]) - 1).Take(1).ToList();
        GameObject target = found.LastOrDefault(go => go.GetComponent<Button>() != null)
            ?? found.LastOrDefault(go => go.GetComponents<MonoBehaviour>().Any(IsPointerHandler));
        if (target == null)
        {
            output.WriteLine("nothing to click named " + name);
            return;
        }
        if (!Interactable(target))
        {
            output.WriteLine(name + " is not interactable");
            return;
        }
        Button button = target.GetComponent<Button>();
        if (button != null)
        {
            InNextFrame(button, button.onClick.Invoke);
            return;
        }
        PointerEventData data = new PointerEventData(null);
        foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>().Where(IsPointerHandler))
        {
            InNextFrame(mb, () =>
            {
                (mb as IPointerDownHandler)?.OnPointerDown(data);
                (mb as IPointerUpHandler)?.OnPointerUp(data);
                (mb as IPointerClickHandler)?.OnPointerClick(data);
            });
        }
    }

    /// <summary>
    /// Input reaches the game's handlers during a frame, as the event system delivers it (so a
    /// scene load or Destroy it asks for happens at the frame's end): the handler runs in the next
    /// frame, and what it throws is logged as the engine logs it.
    /// </summary>
    static void InNextFrame(MonoBehaviour on, Action handler)
    {
        on.StartCoroutine(NextFrame(handler));
    }

    static IEnumerator NextFrame(Action handler)
    {
        yield return null;
        handler();
    }

    static bool IsPointerHandler(MonoBehaviour mb)
    {
        return mb is IPointerClickHandler || mb is IPointerDownHandler || mb is IPointerUpHandler;
    }

    /// <summary>
    /// As the event system sees it: a disabled selectable, or a canvas group above it that is not
    /// interactable or lets no clicks through, takes no click.
    /// </summary>
    static bool Interactable(GameObject go)
    {
        Selectable s = go.GetComponent<Selectable>();
        if (s != null && (!s.enabled || !s.IsInteractable()))
            return false;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            CanvasGroup g = t.GetComponent<CanvasGroup>();
            if (g != null && g.enabled && !g.blocksRaycasts)
                return false;
        }
        return true;
    }

    static void TypeText(string name, string text, TextWriter output)
    {
        InputField field = ActiveObjects().Where(go => Matches(go, name)).Select(go => go.GetComponent<InputField>()).LastOrDefault(f => f != null);
        if (field == null)
        {
            output.WriteLine("no input field named " + name);
            return;
        }
        InNextFrame(field, () => field.text = text);
    }

    static bool Matches(GameObject go, string name)
    {
        if (!name.Contains("/"))
            return go.name == name;
        return Path(go).EndsWith("/" + name) || Path(go) == name;
    }

    static string Path(GameObject go)
    {
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent)
            path = t.name + "/" + path;
        return path;
    }

    static IEnumerable<GameObject> Roots()
    {
        return EngineHost.SceneObjects.Where(go => go != null && go.transform.parent == null);
    }

    static IEnumerable<GameObject> ActiveObjects()
    {
        foreach (GameObject root in Roots())
            foreach (GameObject go in ActiveTree(root))
                yield return go;
    }

    static IEnumerable<GameObject> ActiveTree(GameObject go)
    {
        if (!go.activeSelf)
            yield break;
        yield return go;
        foreach (Transform child in go.transform)
            foreach (GameObject c in ActiveTree(child.gameObject))
                yield return c;
    }

    /// <summary>
    /// The screen, in words: each active object indented by its depth, with what it shows (its
    /// text, its image's sprite, colour and fill, its button's state), then the addresses the game
    /// has opened.
    /// </summary>
    public static string Look()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("scene " + EngineHost.ActiveScene);
        foreach (GameObject root in Roots())
            Describe(root, 0, sb);
        // What the device would have opened outside the game (a browser, another app).
        foreach (string url in Application.OpenedUrls)
            sb.AppendLine("opened " + url);
        return sb.ToString();
    }

    static void Describe(GameObject go, int depth, StringBuilder sb)
    {
        if (!go.activeSelf)
            return;
        sb.Append(' ', depth * 2).Append(go.name);
        Text text = go.GetComponent<Text>();
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
            sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
        // Things standing in the world (tanks, shells) show where they are.
        if (go.GetComponent<SpriteRenderer>() != null && go.transform.parent == null)
            sb.Append(string.Format(CultureInfo.InvariantCulture, " at ({0:0}, {1:0})", go.transform.position.x, go.transform.position.y));
        TextMesh mesh = go.GetComponent<TextMesh>();
        if (mesh != null && !string.IsNullOrEmpty(mesh.text))
            sb.Append(" \"").Append(mesh.text).Append('"');
        // A voiced tutorial line is heard, not seen: its id is shown while it plays.
        AudioDialogManager voice = go.GetComponent<AudioDialogManager>();
        if (voice != null && voice.playing != null && voice.playing != "-1")
            sb.Append(" (voice line ").Append(voice.playing).Append(')');
        InputField input = go.GetComponent<InputField>();
        if (input != null)
            sb.Append(" [input \"").Append(input.text).Append("\"]");
        Image image = go.GetComponent<Image>();
        if (image != null && image.enabled)
        {
            List<string> looks = new List<string>();
            if (image.sprite != null && !string.IsNullOrEmpty(image.sprite.name))
                looks.Add("sprite " + image.sprite.name);
            if (image.color != Color.white)
                looks.Add("colour " + ColourText(image.color));
            if (image.fillAmount < 1)
                looks.Add("fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
            if (looks.Count > 0)
                sb.Append(" (").Append(string.Join(", ", looks)).Append(')');
        }
        // A button's label (its child "Text") is shown on the button's line.
        Transform label = null;
        Button button = go.GetComponent<Button>();
        if (button != null)
        {
            label = go.transform.Find("Text");
            if (label != null && label.GetComponent<Text>() != null && label.childCount == 0 && label.gameObject.activeSelf)
            {
                string caption = label.GetComponent<Text>().text;
                if (!string.IsNullOrEmpty(caption))
                    sb.Append(" \"").Append(caption).Append('"');
            }
            else
                label = null;
            sb.Append(Interactable(go) ? " [button]" : " [button, disabled]");
        }
        sb.AppendLine();
        foreach (Transform child in go.transform)
        {
            if (child != label)
                Describe(child.gameObject, depth + 1, sb);
        }
    }

    static string ColourText(Color c)
    {
        return string.Format(CultureInfo.InvariantCulture, "{0:0.##},{1:0.##},{2:0.##},{3:0.##}", c.r, c.g, c.b, c.a);
    }
}
