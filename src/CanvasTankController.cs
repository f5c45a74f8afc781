using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tank drawn with UI images (tank cards and tank dialogs), the canvas form of
/// InMenuTankController. level is the model stage, which the callers have already halved from the
/// tank level; below 1 it shows stage 1.
/// </summary>
public class CanvasTankController : MonoBehaviour
{
    public int TankId;
    public int level;
    public List<InMenuTankPartController> parts;
    public Material GrayMaterial;

    void Update()
    {
        foreach (InMenuTankPartController part in parts)
        {
            part.ReDraw(Mathf.Max(level, 1));
        }
    }

    /// <summary>
    /// Draws every image of the tank, hidden parts included, with the grey material (a tank the
    /// tank shop's level does not allow yet).
    /// </summary>
    public void SetGrayMaterial()
    {
        foreach (Image image in GetComponentsInChildren<Image>(true))
        {
            image.material = GrayMaterial;
        }
    }
}
