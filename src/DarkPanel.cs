using UnityEngine;

/// <summary>
/// A tutorial overlay that darkens the screen around a hole (a circle or a square) over the thing
/// the player should tap.
/// </summary>
public class DarkPanel : MonoBehaviour
{
    /// <summary>
    /// Shows the panel with its hole at position, measured from the left edge and from the top,
    /// the middle or the bottom of the screen as anchor says. A zero size keeps the panel's own.
    /// </summary>
    public void Set(Vector2 position, AnchorType anchor, Vector2 size)
    {
        gameObject.active = true;
        RectTransform rt = GetComponent<RectTransform>();
        switch (anchor)
        {
            case AnchorType.Top:
                rt.anchorMin = new Vector2(0, 1);
                rt.anchorMax = new Vector2(0, 1);
                break;
            case AnchorType.Center:
                rt.anchorMin = new Vector2(0, 0.5f);
                rt.anchorMax = new Vector2(0, 0.5f);
                break;
            case AnchorType.Bottom:
                rt.anchorMin = new Vector2(0, 0);
                rt.anchorMax = new Vector2(0, 0);
                break;
        }
        rt.anchoredPosition = position;
        if (size.x != 0 || size.y != 0)
            rt.sizeDelta = size;
    }

    public void Hide()
    {
        gameObject.active = false;
    }
}
