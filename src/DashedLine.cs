using UnityEngine;

/// <summary>
/// One dashed edge of the tutorial's aim cone, drawn by a LineRenderer between two local points.
/// </summary>
public class DashedLine : MonoBehaviour
{
    public void Init(Vector3 from, Vector3 to, string sortingLayer, int sortingOrder)
    {
        LineRenderer lr = GetComponent<LineRenderer>();
        lr.SetPositions(new Vector3[] { from, to });
        lr.sortingLayerName = sortingLayer;
        lr.sortingOrder = sortingOrder;
    }

    public void SetColor(Color color)
    {
        LineRenderer lr = GetComponent<LineRenderer>();
        lr.startColor = color;
        lr.endColor = color;
    }
}
