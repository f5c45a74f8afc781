// Stands in for UnityEngine.Camera: an orthographic camera whose screen/world maps are plain linear maps.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The first enabled camera tagged "MainCamera" on an active scene object.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Runtime.SceneObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        Rect PixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }

        /// <summary>Units per pixel: the view is 2 * orthographicSize high.</summary>
        float UnitsPerPixel { get { return 2f * orthographicSize / PixelRect.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Camera rotation and the orthographic flag are ignored; Unity maps through the
            // rotation, and through a perspective projection when orthographic is false.
            Rect px = PixelRect;
            Vector3 cam = transform.position;
            return new Vector3(
                cam.x + (position.x - px.center.x) * UnitsPerPixel,
                cam.y + (position.y - px.center.y) * UnitsPerPixel,
                cam.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Rect px = PixelRect;
            Vector3 cam = transform.position;
            return new Vector3(
                px.center.x + (position.x - cam.x) / UnitsPerPixel,
                px.center.y + (position.y - cam.y) / UnitsPerPixel,
                position.z - cam.z);
        }
    }
}
