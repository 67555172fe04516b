// Stand-in for the Unity engine's GUISkin, GUIStyle, GUIStyleState and GUIContent: style data, and text sizes estimated from length and font size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIContent
    {
        internal string text;
        internal Texture image;
        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = new Color(0f, 0f, 0f, 1f);
    }

    public class GUIStyle
    {
        const int DefaultFontSize = 14;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name;
            normal = Copy(other.normal); hover = Copy(other.hover); active = Copy(other.active);
            fontSize = other.fontSize; fontStyle = other.fontStyle; font = other.font;
            alignment = other.alignment; wordWrap = other.wordWrap; clipping = other.clipping;
            fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
            margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
        }

        static GUIStyleState Copy(GUIStyleState s) { return new GUIStyleState { background = s.background, textColor = s.textColor }; }

        public static GUIStyle none { get { return new GUIStyle { name = "none" }; } }

        internal string name = string.Empty;
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public Font font { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public TextClipping clipping { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public RectOffset margin { get; set; } = new RectOffset(0, 0, 0, 0);
        public RectOffset padding { get; set; } = new RectOffset(0, 0, 0, 0);

        /// <summary>
        /// Text size is estimated from the character count and the font size (0.55 and 1.2 times
        /// it, 14 when unset), not measured with the font as Unity does.
        /// </summary>
        float CharWidth { get { return (fontSize > 0 ? fontSize : DefaultFontSize) * 0.55f; } }
        float LineHeight { get { return (fontSize > 0 ? fontSize : DefaultFontSize) * 1.2f; } }

        // Width and height of the content on one line (an image: its own size), plus padding.
        public Vector2 CalcSize(GUIContent content)
        {
            string text = content == null ? null : content.text;
            float w, h;
            // An image is measured only when the text is empty. With both an image and text, only
            // the text counts here, while Unity sizes the two together.
            if (content != null && (object)content.image != null && string.IsNullOrEmpty(text)) { w = content.image.width; h = content.image.height; }
            else
            {
                string[] lines = (text ?? string.Empty).Split('\n');
                int longest = 0;
                foreach (string l in lines) longest = Math.Max(longest, l.Length);
                w = longest * CharWidth;
                h = lines.Length * LineHeight;
            }
            w += padding.left + padding.right;
            h += padding.top + padding.bottom;
            return new Vector2(fixedWidth > 0f ? fixedWidth : w, fixedHeight > 0f ? fixedHeight : h);
        }

        // Height of the content laid out in the given width (wrapping when wordWrap is on).
        public float CalcHeight(GUIContent content, float width)
        {
            if (fixedHeight > 0f) return fixedHeight;
            string text = content == null ? string.Empty : (content.text ?? string.Empty);
            float inner = Math.Max(1f, width - padding.left - padding.right);
            int perLine = Math.Max(1, (int)(inner / CharWidth));
            int lines = 0;
            foreach (string l in text.Split('\n'))
                lines += wordWrap ? Math.Max(1, (l.Length + perLine - 1) / perLine) : 1;
            return lines * LineHeight + padding.top + padding.bottom;
        }
    }

    // A skin: the built-in styles plus named custom ones (GetStyle makes a style on its first ask).
    public class GUISkin : Object
    {
        readonly Dictionary<string, GUIStyle> m_custom = new Dictionary<string, GUIStyle>();

        public GUISkin() { name = "GUISkin"; }

        public GUIStyle label { get; set; } = new GUIStyle { name = "label", wordWrap = true };
        public GUIStyle button { get; set; } = new GUIStyle { name = "button", alignment = TextAnchor.MiddleCenter };
        public GUIStyle window { get; set; } = new GUIStyle { name = "window", alignment = TextAnchor.UpperCenter };
        public GUIStyle horizontalSlider { get; set; } = new GUIStyle { name = "horizontalslider" };
        public GUIStyle horizontalSliderThumb { get; set; } = new GUIStyle { name = "horizontalsliderthumb" };
        public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle { name = "horizontalscrollbar" };
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle { name = "verticalscrollbar" };
        public GUIStyle verticalScrollbarThumb { get; set; } = new GUIStyle { name = "verticalscrollbarthumb" };

        public GUIStyle GetStyle(string styleName)
        {
            foreach (GUIStyle b in new GUIStyle[] { label, button, window, horizontalSlider, horizontalSliderThumb, horizontalScrollbar, verticalScrollbar, verticalScrollbarThumb })
                if (string.Equals(b.name, styleName, StringComparison.OrdinalIgnoreCase)) return b;
            GUIStyle s;
            // An unknown name gets a new empty style, which is kept for later asks. Unity instead
            // logs a warning and returns its error style.
            if (!m_custom.TryGetValue(styleName, out s)) { s = new GUIStyle { name = styleName }; m_custom[styleName] = s; }
            return s;
        }
    }
}
