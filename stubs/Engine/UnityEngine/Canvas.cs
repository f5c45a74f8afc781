// Stands in for UnityEngine.Canvas and UnityEngine.CanvasGroup: plain state.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        /// <summary>
        /// This value is only stored: unlike Unity, false does not let raycasts pass through the
        /// group.
        /// </summary>
        public bool blocksRaycasts { get; set; } = true;
    }
}
