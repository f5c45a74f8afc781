// Stands in for UnityEngine's rendering types (renderers, sprites, materials, meshes, textures, fonts, Graphics/Gizmos/GUI): plain state, nothing draws.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool enabledValue = true;
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public Material material { get; set; } = new Material((Shader)null);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        /// <summary>
        /// Reads and writes the same field as mesh here, whereas in Unity reading mesh gives the
        /// filter its own copy of the shared mesh.
        /// </summary>
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float widthMultiplier { get; set; } = 1f;

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= positions.Length) Array.Resize(ref positions, index + 1);
            positions[index] = position;
        }

        public void SetPositions(Vector3[] newPositions) { positions = (Vector3[])newPositions.Clone(); }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; set; } = new Rect(0f, 0f, 100f, 100f);
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) { pixels = new Color[width * height]; }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        public void Apply() { }
    }

    public class RenderTexture : Texture { }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;

        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
        }

        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Copies nothing in this stub, while Unity's Blit renders the source texture into dest.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public enum HorizontalWrapMode { Wrap, Overflow }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    /// <summary>Unity's glyph metrics; here every glyph is fontSize/2 pixels wide.</summary>
    public struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;
        public int advance { get; set; }
    }

    public class Font : Object
    {
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }

        /// <summary>
        /// Always returns true here, whereas Unity returns false for a character not yet requested
        /// into the font's texture.
        /// </summary>
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            info = new CharacterInfo { index = ch, size = size, style = style, advance = Math.Max(1, size / 2) };
            return true;
        }
    }

    public class TextAsset : Object { }

    public static class Resources
    {
        /// <summary>No assets ship with the stand-in: always null.</summary>
        public static Object Load(string path) { return null; }
    }
}
