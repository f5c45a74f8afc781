/*
 * Shows this part when the one-based flag showLevels[level - 1] is true, and hides it when the
 * level exceeds the list length.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class InMenuTankPartController : MonoBehaviour
{
    public List<bool> showLevels = new List<bool>();

    public void ReDraw(int level)
    {
        if (level > showLevels.Count)
        {
            gameObject.active = false;
            return;
        }

        if (showLevels[level - 1])
        {
            gameObject.active = true;
        }
        else
        {
            gameObject.active = false;
        }
    }
}
