using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The battle's terrain: the surface line, one vertex every pixelsDistance units from x 0 to
/// mapWidth, and the tanks standing on it. Maps are read from Maps/&lt;id&gt;.txt beside the game.
/// </summary>
public static class TerrainManager
{
    public static Vector2[] vertices;
    public static int mapWidth;
    public static float pixelsDistance = 10;
    public static float[] tankPositionsLeft;
    public static float[] tankPositionRight;
    public static List<TankController> tanks = new List<TankController>();
    /// <summary>
    /// The tanks the last Explode dug under, to be set back on the ground.
    /// </summary>
    public static List<TankController> MustBeSetPosition = new List<TankController>();

    /// <summary>
    /// Reads a map: its width, the spawn x of each position index (team 1 on the left, team 2 on
    /// the right) and the terrain heights, and puts the walls at the map's two edges. A map file
    /// holds one "key values..." line each for width, left, right and heights. The maps place no
    /// map objects, so objectPrefabs is not used.
    /// </summary>
    public static Vector2[] LoadMap(string mapId, List<GameObject> objectPrefabs, Transform wall1, Transform wall2)
    {
        float[] heights = null;
        foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Maps", mapId + ".txt")))
        {
            string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
                continue;
            float[] values = new float[parts.Length - 1];
            for (int i = 1; i < parts.Length; i++)
                values[i - 1] = float.Parse(parts[i], CultureInfo.InvariantCulture);
            switch (parts[0])
            {
                case "width":
                    mapWidth = (int)values[0];
                    break;
                case "left":
                    tankPositionsLeft = values;
                    break;
                case "right":
                    tankPositionRight = values;
                    break;
                case "heights":
                    heights = values;
                    break;
            }
        }
        pixelsDistance = (float)mapWidth / (heights.Length - 1);

        Vector2[] result = new Vector2[heights.Length];
        for (int i = 0; i < heights.Length; i++)
            result[i] = new Vector2(i * pixelsDistance, heights[i]);

        wall1.position = new Vector3(0, wall1.position.y, wall1.position.z);
        wall2.position = new Vector3(mapWidth, wall2.position.y, wall2.position.z);
        return result;
    }

    /// <summary>
    /// Cuts a crater: the ground inside the ellipse of half-width radiusX and half-height radiusY
    /// around pos is removed, and with it everything above (the terrain is a height line), but no
    /// vertex drops by more than depth or below minHeight. Returns the new vertices and lists the
    /// tanks standing over the crater in MustBeSetPosition.
    /// </summary>
    public static Vector2[] Explode(Vector2[] v, Vector2 pos, int radiusX, int radiusY, int minHeight, int depth)
    {
        Vector2[] result = (Vector2[])v.Clone();
        for (int i = 0; i < result.Length; i++)
        {
            float dx = result[i].x - pos.x;
            if (Mathf.Abs(dx) >= radiusX)
                continue;
            float bottom = pos.y - radiusY * Mathf.Sqrt(1 - (dx * dx) / (radiusX * radiusX));
            float y = result[i].y;
            if (y <= bottom)
                continue;
            float newY = Mathf.Max(bottom, y - depth);
            if (newY < minHeight)
                newY = Mathf.Min(y, minHeight);
            result[i] = new Vector2(result[i].x, newY);
        }

        MustBeSetPosition = tanks.FindAll(t => t != null && Mathf.Abs(t.transform.position.x - pos.x) < radiusX + pixelsDistance);
        return result;
    }
}
