using UnityEngine;

/// <summary>
/// The tank's hull ("Badane") in battle: the parts' level and team colour, and gray once the tank
/// is destroyed.
/// </summary>
public class InBattleTankPartController : MonoBehaviour
{
    public int level = 1;
    public TankColor color;
    public bool isGray;

    /// <summary>
    /// Grays every sprite of the tank's parts.
    /// </summary>
    public void Gray()
    {
        isGray = true;
        foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>())
            sr.color = Color.gray;
    }
}
