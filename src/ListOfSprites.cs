using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of sprites set in the inspector, read by index (bullet ids, avatar ids, ammo
/// resources).
/// </summary>
public class ListOfSprites : MonoBehaviour
{
    public List<Sprite> sprites = new List<Sprite>();
}
