// Stands in for Unity UI Extensions' HorizontalScrollSnap (UnityEngine.UI.Extensions): keeps the current page.
namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public int StartingScreen;

        public int CurrentPage { get; private set; }

        void Start() { CurrentPage = StartingScreen; }

        public void GoToScreen(int screenIndex) { CurrentPage = screenIndex; }
    }
}
