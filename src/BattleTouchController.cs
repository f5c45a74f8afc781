using System;
using UnityEngine;

/// <summary>
/// The battle's touch surface, on the collider "screenCollisionChecker" that covers the view.
/// While the screen is touched (or the mouse held) touchAction gets the screen point with true
/// every frame, and once with false on release.
/// </summary>
public class BattleTouchController : MonoBehaviour
{
    public Action<Vector2, bool> touchAction;

    /// <summary>
    /// Fits the collider to the view: size in world units, from (0, 0).
    /// </summary>
    public void SetTouchSize(Vector2 size)
    {
        GetComponent<BoxCollider2D>().size = size;
        transform.position = new Vector3(size.x / 2, size.y / 2, transform.position.z);
    }

    void Update()
    {
        if (touchAction == null)
            return;
        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
            touchAction(touch.position, touch.phase != TouchPhase.Ended);
        }
        else if (Input.GetMouseButton(0))
        {
            touchAction(Input.mousePosition, true);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            touchAction(Input.mousePosition, false);
        }
    }
}
