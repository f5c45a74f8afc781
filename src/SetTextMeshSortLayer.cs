using UnityEngine;

/// <summary>
/// Sits beside a TextMesh (a bundle item's count) to choose the sorting layer it draws on. Nothing
/// is drawn here, so it holds nothing.
/// </summary>
public class SetTextMeshSortLayer : MonoBehaviour
{
}
