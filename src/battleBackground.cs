using UnityEngine;

/// <summary>
/// The battle scene's background; the battle centres and scales it to the map's width.
/// </summary>
public class battleBackground : MonoBehaviour
{
    public static battleBackground instance;

    void Awake()
    {
        instance = this;
    }
}
