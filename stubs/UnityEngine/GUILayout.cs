// Stand-in for the Unity engine's GUILayout: a simple one-pass layout (areas, rows, columns, size options) over the GUI stand-in.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal enum Kind { MinWidth, MaxWidth, MinHeight, MaxHeight }
        internal readonly Kind kind;
        internal readonly float value;
        internal GUILayoutOption(Kind kind, float value) { this.kind = kind; this.value = value; }
    }

    public static class GUILayout
    {
        // A row or column being filled: controls go at the cursor, which moves along the group's axis.
        sealed class Group
        {
            public bool horizontal, area;
            public float x, y, width, height, cx, cy, extent;

            public float Available { get { return horizontal ? Math.Max(0f, x + width - cx) : width; } }

            public void Advance(float w, float h)
            {
                if (horizontal) { cx += w; extent = Math.Max(extent, h); }
                else { cy += h; extent = Math.Max(extent, w); }
            }
        }

        static readonly Stack<Group> s_groups = new Stack<Group>();

        internal static void Reset() { s_groups.Clear(); }

        static Group Top
        {
            get
            {
                if (s_groups.Count == 0) s_groups.Push(new Group { width = Screen.width, height = Screen.height });
                return s_groups.Peek();
            }
        }

        public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(GUILayoutOption.Kind.MinWidth, minWidth); }
        public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(GUILayoutOption.Kind.MaxWidth, maxWidth); }
        public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(GUILayoutOption.Kind.MinHeight, minHeight); }
        public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(GUILayoutOption.Kind.MaxHeight, maxHeight); }

        public static void BeginArea(Rect screenRect)
        {
            GUI.BeginGroup(screenRect);
            s_groups.Push(new Group { area = true, width = screenRect.width, height = screenRect.height });
        }

        public static void EndArea()
        {
            while (s_groups.Count > 0 && !s_groups.Peek().area) s_groups.Pop();
            if (s_groups.Count > 0) s_groups.Pop();
            GUI.EndGroup();
        }

        /// <summary>
        /// The options are ignored here, unlike Unity, where they size the row or column
        /// (BeginVertical does the same).
        /// </summary>
        public static void BeginHorizontal(params GUILayoutOption[] options) { Begin(true); }
        public static void EndHorizontal() { End(); }
        public static void BeginVertical(params GUILayoutOption[] options) { Begin(false); }
        public static void EndVertical() { End(); }

        static void Begin(bool horizontal)
        {
            Group p = Top;
            float w = p.Available;
            s_groups.Push(new Group { horizontal = horizontal, x = p.cx, y = p.cy, width = w, height = p.height, cx = p.cx, cy = p.cy });
        }

        static void End()
        {
            if (s_groups.Count == 0 || s_groups.Peek().area) { Debug.LogError("GUILayout: End without Begin"); return; }
            Group g = s_groups.Pop();
            if (g.horizontal) Top.Advance(g.cx - g.x, g.extent);
            else Top.Advance(g.extent, g.cy - g.y);
        }

        public static void Space(float pixels)
        {
            Group g = Top;
            if (g.horizontal) g.cx += pixels; else g.cy += pixels;
        }

        // The rect of the next control: its natural size (from the style) within the options' limits;
        // with no width limit it takes the width left in its row or column.
        static Rect Place(GUIContent content, GUIStyle style, GUILayoutOption[] options)
        {
            Group g = Top;
            Vector2 nat = (style ?? GUI.skin.label).CalcSize(content);
            float minW = 0f, maxW = float.MaxValue, minH = 0f, maxH = float.MaxValue;
            bool widthSet = false;
            if (options != null)
                foreach (GUILayoutOption o in options)
                {
                    if (o == null) continue;
                    switch (o.kind)
                    {
                        case GUILayoutOption.Kind.MinWidth: minW = o.value; widthSet = true; break;
                        case GUILayoutOption.Kind.MaxWidth: maxW = o.value; widthSet = true; break;
                        case GUILayoutOption.Kind.MinHeight: minH = o.value; break;
                        case GUILayoutOption.Kind.MaxHeight: maxH = o.value; break;
                    }
                }
            // Sizes come in one pass from the running cursor, so a control with no width option
            // takes all the width still free in its group, and in a row the next control starts
            // past it. Unity instead measures in a separate layout pass and shares a row among its
            // stretching controls.
            float w = widthSet ? Math.Max(minW, Math.Min(maxW, Math.Max(nat.x, minW))) : Math.Max(nat.x, g.Available);
            float h = Math.Max(minH, Math.Min(maxH, nat.y));
            Rect r = new Rect(g.cx, g.cy, w, h);
            g.Advance(w, h);
            return r;
        }

        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Box(Place(new GUIContent(text), style, options), text, style); }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(Place(new GUIContent(text), GUI.skin.label, options), text); }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Button(Place(new GUIContent(text), style, options), text, style); }
    }
}
