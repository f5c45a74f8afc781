using UnityEngine;

/// <summary>
/// One explosion to cut into the terrain: where, and the four sizes passed to the cut.
/// </summary>
public class expData
{
    public Vector3 pos;
    public int i1;
    public int i2;
    public int i3;
    public int i4;
}
