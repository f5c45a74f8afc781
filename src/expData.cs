using UnityEngine;

/// <summary>
/// One explosion to cut into the terrain: where, and the four sizes passed to the cut.
/// </summary>
public class expData
{
    public Vector3 pos;
    public int radiusX;
    public int radiusY;
    public int minHeight;
    public int depth;
}
