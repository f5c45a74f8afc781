using UnityEngine;

/// <summary>
/// The terrain's collider, on the object "Terrain": the polygon under TerrainManager.vertices down
/// to y 0. It is rebuilt on Refresh and whenever a crater replaces the vertices.
/// </summary>
public class PolygonTester : MonoBehaviour
{
    PolygonCollider2D coll;
    Vector2[] builtFrom;

    public void Init()
    {
        coll = GetComponent<PolygonCollider2D>();
    }

    public void Refresh()
    {
        Vector2[] v = TerrainManager.vertices;
        Vector2[] points = new Vector2[v.Length + 2];
        v.CopyTo(points, 0);
        points[v.Length] = new Vector2(v[v.Length - 1].x, 0);
        points[v.Length + 1] = new Vector2(v[0].x, 0);
        coll.SetPath(0, points);
        builtFrom = v;
    }

    void Update()
    {
        if (coll != null && TerrainManager.vertices != builtFrom)
            Refresh();
    }
}
