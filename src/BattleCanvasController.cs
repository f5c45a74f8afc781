using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle's HUD canvas; at the end of a battle its panels are hidden for the result.
/// </summary>
public class BattleCanvasController : MonoBehaviour
{
    public List<GameObject> panels;

    public void HideAll()
    {
        foreach (GameObject panel in panels)
            panel.SetActive(false);
    }
}
