using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// "AboutScene": the credits, one line after another, and the script that goes back to the menu
/// when their time is up, on the back key or on a touch. (The scene's script is named AboutScene,
/// hence this builder's name.)
/// </summary>
public static class AboutSceneBuilder
{
    public static void Build()
    {
        SceneBuilder.Begin();
        GameObject about = SceneBuilder.Root("AboutScene");
        SceneBuilder.Add<AboutScene>(about);
        CastTitle cast = SceneBuilder.Add<CastTitle>(SceneBuilder.Child(about, "Credits"));
        cast.casts = new List<GameObject>();
        foreach (string line in new[] { "Design", "Programming", "Art", "Music and sound", "Thanks for playing" })
            cast.casts.Add(SceneBuilder.Label(cast.gameObject, line.Replace(" ", ""), line));
    }
}
