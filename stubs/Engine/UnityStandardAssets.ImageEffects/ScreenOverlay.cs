// Stands in for Unity Standard Assets' ScreenOverlay image effect (UnityStandardAssets.ImageEffects): its settings only.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ScreenOverlay : MonoBehaviour
    {
        public float intensity = 1f;
        public Texture2D texture;
    }
}
