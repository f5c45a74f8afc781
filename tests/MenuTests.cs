using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the menu's tests share: the player's hands are the host's typed commands, and a screen
/// part is found by its path as look lists it.
/// </summary>
public abstract class MenuTests : GameTest
{
    /// <summary>
    /// Runs a command as it is typed into the host; it must find what it names.
    /// </summary>
    protected static void Do(string command)
    {
        StringWriter output = new StringWriter();
        Commands.Execute(command, output);
        Assert.True(output.ToString() == "", output + Commands.Look());
    }

    protected static bool Shows(string path)
    {
        return GameObject.Find(path) != null;
    }

    /// <summary>
    /// Runs frames until the text at the path reads so.
    /// </summary>
    protected static void UntilText(string path, string text)
    {
        FramesUntil(() => Shows(path) && TextOf(path) == text);
    }

    protected static Sprite SpriteOf(string path)
    {
        return GameObject.Find(path).GetComponent<Image>().sprite;
    }
}
