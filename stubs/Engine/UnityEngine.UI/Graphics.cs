// Stands in for UnityEngine.UI's graphics: Graphic, Image, Text (with the text-generator members RtlText2 uses): plain state.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        Color colorValue = Color.white;
        Material materialValue;

        public virtual Color color { get { return colorValue; } set { colorValue = value; } }
        public virtual Material material { get { return materialValue; } set { materialValue = value; } }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite { get; set; }
        /// <summary>
        /// Only an alias for sprite here, so setting it replaces sprite; Unity keeps a separate
        /// override that is drawn in place of sprite while set.
        /// </summary>
        public Sprite overrideSprite { get { return sprite; } set { sprite = value; } }
        public Type type { get; set; }
        public float fillAmount { get; set; } = 1f;
        public bool preserveAspect { get; set; }
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public Vector2 generationExtents;
        public HorizontalWrapMode horizontalOverflow;
    }

    public struct UICharInfo
    {
        public Vector2 cursorPos;
        public float charWidth;
    }

    /// <summary>Lays text out as one glyph per character of fontSize/2 pixels; nothing is drawn.</summary>
    public class TextGenerator
    {
        readonly List<UICharInfo> characters = new List<UICharInfo>();

        public int characterCount { get { return characters.Count; } }

        public bool Populate(string str, TextGenerationSettings settings)
        {
            characters.Clear();
            // Only fontSize counts and nothing wraps: fontSize 15 gives an advance of 7, putting
            // "abc" at x 0, 7 and 14.
            float advance = Math.Max(1, settings.fontSize / 2), x = 0f;
            foreach (char c in str ?? "")
            {
                characters.Add(new UICharInfo { cursorPos = new Vector2(x, 0f), charWidth = advance });
                x += advance;
            }
            return true;
        }

        public UICharInfo[] GetCharactersArray() { return characters.ToArray(); }
    }

    public class Text : Graphic
    {
        string textValue = "";
        readonly TextGenerator generator = new TextGenerator();

        public virtual string text { get { return textValue; } set { textValue = value ?? ""; } }
        public Font font { get; set; } = new Font();
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public bool supportRichText { get; set; } = true;

        public TextGenerator cachedTextGenerator { get { return generator; } }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings { font = font, fontSize = fontSize, fontStyle = fontStyle, generationExtents = extents, horizontalOverflow = horizontalOverflow };
        }
    }

    public class GraphicRaycaster : Behaviour { }
}
