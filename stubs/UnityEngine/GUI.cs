// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUIUtility): records what each frame draws and answers scripted clicks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // One drawn control, in screen (GUI) coordinates after GUI.matrix, groups, scroll views and windows.
    public sealed class GuiEntry
    {
        public string Kind;     // Label, Box, Button, RepeatButton, Texture, TextField, Slider, SelectionGrid, Window
        public Rect Rect;
        public string Text;
        public string Texture;  // the texture's name (a placeholder's is its Resources path)
        public int Depth;       // GUI.depth when drawn (lower is on top)
        public int Layer;       // 0 plain, 1 inside a window, 2 inside a modal window
        public int Order;       // draw order within the frame
        internal Rect m_hit;    // the clickable part (the rect cut by groups and scroll views)
        internal bool m_interactive;
        internal string m_key;  // kind, rect and occurrence: how a control is found again next frame

        public override string ToString()
        {
            return string.Format("{0} [{1:0},{2:0} {3:0}x{4:0}]{5}{6}", Kind, Rect.x, Rect.y, Rect.width, Rect.height,
                string.IsNullOrEmpty(Text) ? "" : " \"" + Text + "\"", string.IsNullOrEmpty(Texture) ? "" : " <" + Texture + ">");
        }
    }

    public static partial class EngineHost
    {
        // What the last complete frame drew.
        public static IList<GuiEntry> GuiRecord { get { return GUI.s_last.AsReadOnly(); } }

        // Text typed into the focused TextField (the one last clicked), taken by its next draw.
        public static void Type(string text) { GUI.s_typed += text; }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static GUISkin s_skin;
        public static GUISkin skin { get { return s_skin ?? (s_skin = new GUISkin()); } set { s_skin = value; } }
        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public static int depth { get; set; }

        // A 2D affine map (GUI.matrix as RotateAroundPivot builds it): screen = M * local.
        internal struct Affine
        {
            public float a, b, c, d, tx, ty;
            public static Affine Identity { get { return new Affine { a = 1f, d = 1f }; } }
            public Vector2 Apply(Vector2 p) { return new Vector2(a * p.x + b * p.y + tx, c * p.x + d * p.y + ty); }
            public static Affine operator *(Affine m, Affine n)
            {
                return new Affine
                {
                    a = m.a * n.a + m.b * n.c, b = m.a * n.b + m.b * n.d,
                    c = m.c * n.a + m.d * n.c, d = m.c * n.b + m.d * n.d,
                    tx = m.a * n.tx + m.b * n.ty + m.tx, ty = m.c * n.tx + m.d * n.ty + m.ty,
                };
            }
            public Rect Bounds(Rect r)
            {
                Vector2 p0 = Apply(new Vector2(r.x, r.y)), p1 = Apply(new Vector2(r.xMax, r.y));
                Vector2 p2 = Apply(new Vector2(r.x, r.yMax)), p3 = Apply(new Vector2(r.xMax, r.yMax));
                float x0 = Math.Min(Math.Min(p0.x, p1.x), Math.Min(p2.x, p3.x)), x1 = Math.Max(Math.Max(p0.x, p1.x), Math.Max(p2.x, p3.x));
                float y0 = Math.Min(Math.Min(p0.y, p1.y), Math.Min(p2.y, p3.y)), y1 = Math.Max(Math.Max(p0.y, p1.y), Math.Max(p2.y, p3.y));
                return new Rect(x0, y0, x1 - x0, y1 - y0);
            }
        }

        struct Frame { public Vector2 offset; public Rect clip; public int layer; }

        internal static List<GuiEntry> s_last = new List<GuiEntry>();
        static List<GuiEntry> s_cur = new List<GuiEntry>();
        static readonly Dictionary<string, int> s_seen = new Dictionary<string, int>();
        static readonly Stack<Frame> s_stack = new Stack<Frame>();
        internal static Affine s_matrix = Affine.Identity;
        static Vector2 s_offset;
        internal static Vector2 Offset { get { return s_offset; } }
        static Rect s_clip;
        static int s_layer;
        internal static string s_typed = string.Empty;
        static string s_focus;

        // Click resolution. A pointer's control is picked from the previous frame's record: among the controls
        // that contain the point, the one in the highest layer (modal window > window > plain), then the lowest
        // GUI.depth, then the last drawn; while a modal window is up, only its controls can be hit. In this frame
        // that control (same kind, rect and occurrence) answers. A pointer the previous record can't place
        // (a screen drawn for the first time) goes to the first control of this frame that contains it.
        // A pointer answers one control a frame.
        sealed class Hit
        {
            public Vector2 pos;
            public bool began, down;
            public string target;
            public bool blocked, used;
        }

        static readonly List<Hit> s_hits = new List<Hit>();

        internal static void BeginFrame()
        {
            s_cur = new List<GuiEntry>();
            s_seen.Clear();
            s_hits.Clear();
            int frame = Input.CurrentFrame;
            bool modal = s_last.Exists(e => e.Layer == 2);
            foreach (Input.Pointer p in Input.Pointers())
            {
                Hit h = new Hit { pos = p.At(frame), began = p.Began(frame), down = p.Down(frame) };
                GuiEntry best = null;
                foreach (GuiEntry e in s_last)
                {
                    if (!e.m_interactive || !e.m_hit.Contains(h.pos) || (modal && e.Layer != 2)) continue;
                    if (best == null || e.Layer > best.Layer || (e.Layer == best.Layer && (e.Depth < best.Depth || (e.Depth == best.Depth && e.Order > best.Order))))
                        best = e;
                }
                if (best != null) h.target = best.m_key;
                else h.blocked = modal;
                s_hits.Add(h);
            }
            BeginScript();
        }

        internal static void EndFrame()
        {
            s_last = s_cur;
            if (s_typed.Length > 0 && s_focus == null) s_typed = string.Empty;
        }

        // Each script's OnGUI starts with the identity matrix, white color, depth 0 and no open groups.
        internal static void BeginScript()
        {
            s_matrix = Affine.Identity;
            color = new Color(1f, 1f, 1f, 1f);
            depth = 0;
            s_stack.Clear();
            s_offset = new Vector2(0f, 0f);
            s_clip = new Rect(0f, 0f, Screen.width, Screen.height);
            s_layer = 0;
            GUILayout.Reset();
        }

        internal static void Reset()
        {
            s_last = new List<GuiEntry>();
            s_cur = new List<GuiEntry>();
            s_hits.Clear();
            s_typed = string.Empty;
            s_focus = null;
            s_skin = null;
            BeginScript();
        }

        // Records a control; the rect is in the current group's coordinates.
        internal static GuiEntry Record(string kind, Rect r, string text, Texture tex, bool interactive)
        {
            Rect local = new Rect(r.x + s_offset.x, r.y + s_offset.y, r.width, r.height);
            GuiEntry e = new GuiEntry
            {
                Kind = kind, Rect = s_matrix.Bounds(local), Text = text,
                Texture = (object)tex == null ? null : tex.name,
                Depth = depth, Layer = s_layer, Order = s_cur.Count, m_interactive = interactive,
            };
            e.m_hit = Intersect(e.Rect, s_matrix.Bounds(s_clip));
            string key = kind + "|" + e.Rect.x + "," + e.Rect.y + "," + e.Rect.width + "," + e.Rect.height + "|" + e.Layer;
            int n;
            s_seen.TryGetValue(key, out n);
            s_seen[key] = n + 1;
            e.m_key = key + "#" + n;
            s_cur.Add(e);
            return e;
        }

        static Rect Intersect(Rect a, Rect b)
        {
            float x0 = Math.Max(a.x, b.x), y0 = Math.Max(a.y, b.y), x1 = Math.Min(a.xMax, b.xMax), y1 = Math.Min(a.yMax, b.yMax);
            return new Rect(x0, y0, Math.Max(0f, x1 - x0), Math.Max(0f, y1 - y0));
        }

        // The pointer (if any) that this control takes: 'held' for controls that answer while pressed.
        static Hit Take(GuiEntry e, bool held)
        {
            foreach (Hit h in s_hits)
            {
                if (h.used || !(held ? h.down : h.began)) continue;
                bool mine = h.target != null ? h.target == e.m_key
                    : !h.blocked && e.m_hit.Contains(h.pos) && (e.Layer == 2 || !s_cur.Exists(x => x.Layer == 2));
                if (!mine) continue;
                h.used = true;
                return h;
            }
            return null;
        }

        // A point in screen coordinates back into the current group's coordinates.
        static Vector2 ToLocal(Vector2 screen)
        {
            Affine m = s_matrix;
            float det = m.a * m.d - m.b * m.c;
            if (Math.Abs(det) < 1e-9f) return screen;
            float x = screen.x - m.tx, y = screen.y - m.ty;
            return new Vector2((m.d * x - m.b * y) / det - s_offset.x, (-m.c * x + m.a * y) / det - s_offset.y);
        }

        static string Text(GUIContent c) { return c == null ? null : c.text; }
        static Texture Image(GUIContent c) { return c == null ? null : c.image; }

        // Labels and boxes (style doesn't change what is recorded)
        public static void Label(Rect position, string text) { Record("Label", position, text, null, false); }
        public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text, null, false); }

        public static void Box(Rect position, string text) { Record("Box", position, text, null, false); }
        public static void Box(Rect position, string text, GUIStyle style) { Record("Box", position, text, null, false); }

        // Buttons: Button answers once, in the frame the click goes down; RepeatButton every frame it is held.
        public static bool Button(Rect position, string text) { return Press("Button", position, text, null, false); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Press("Button", position, text, null, false); }
        public static bool Button(Rect position, Texture image) { return Press("Button", position, null, image, false); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return Press("Button", position, null, image, false); }

        public static bool RepeatButton(Rect position, string text, GUIStyle style) { return Press("RepeatButton", position, text, null, true); }

        static bool Press(string kind, Rect position, string text, Texture image, bool held)
        {
            return Take(Record(kind, position, text, image, true), held) != null;
        }


        // Textures
        public static void DrawTexture(Rect position, Texture image) { Record("Texture", position, null, image, false); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { Record("Texture", position, null, image, false); }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { Record("Texture", position, null, image, false); }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend) { Record("Texture", position, null, image, false); }

        // Text entry: a click focuses the field; text given to EngineHost.Type goes into the focused one.
        public static string TextField(Rect position, string text)
        {
            text = text ?? string.Empty;
            GuiEntry e = Record("TextField", position, text, null, true);
            if (Take(e, false) != null) s_focus = e.m_key;
            if (s_focus == e.m_key && s_typed.Length > 0)
            {
                text += s_typed;
                s_typed = string.Empty;
                e.Text = text;
            }
            return text;
        }

        // A slider follows a pointer held on it.
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
        {
            GuiEntry e = Record("Slider", position, null, null, true);
            Hit h = Take(e, true);
            if (h != null && position.width > 0f)
            {
                float k = Math.Max(0f, Math.Min(1f, (ToLocal(h.pos).x - position.x) / position.width));
                value = leftValue + (rightValue - leftValue) * k;
            }
            e.Text = value.ToString("0.##");
            return value;
        }

        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
        {
            int n = texts == null ? 0 : texts.Length;
            GuiEntry e = Record("SelectionGrid", position, n > 0 && selected >= 0 && selected < n ? texts[selected] : null, null, true);
            Hit h = Take(e, false);
            if (h != null && n > 0)
            {
                int cols = Math.Max(1, xCount), rows = (n + cols - 1) / cols;
                Vector2 p = ToLocal(h.pos);
                int cx = (int)((p.x - position.x) / (position.width / cols)), cy = (int)((p.y - position.y) / (position.height / rows));
                int i = Math.Max(0, Math.Min(rows - 1, cy)) * cols + Math.Max(0, Math.Min(cols - 1, cx));
                if (i < n) selected = i;
            }
            return selected;
        }

        // Groups and scroll views shift and clip what is drawn inside them.
        static void Push(Rect r, Vector2 contentOffset)
        {
            s_stack.Push(new Frame { offset = s_offset, clip = s_clip, layer = s_layer });
            Rect abs = new Rect(r.x + s_offset.x, r.y + s_offset.y, r.width, r.height);
            s_clip = Intersect(s_clip, abs);
            s_offset = new Vector2(abs.x + contentOffset.x, abs.y + contentOffset.y);
        }

        static void Pop()
        {
            if (s_stack.Count == 0) { Debug.LogError("GUI: EndGroup/EndScrollView without a Begin"); return; }
            Frame f = s_stack.Pop();
            s_offset = f.offset; s_clip = f.clip; s_layer = f.layer;
        }

        public static void BeginGroup(Rect position) { Push(position, new Vector2(0f, 0f)); }
        public static void BeginGroup(Rect position, GUIStyle style) { Push(position, new Vector2(0f, 0f)); }
        public static void EndGroup() { Pop(); }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            return BeginScrollView(position, scrollPosition, viewRect, null, null);
        }

        // The view shows viewRect scrolled by scrollPosition (kept within range) through the position rect.
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
        {
            float maxX = Math.Max(0f, viewRect.width - position.width), maxY = Math.Max(0f, viewRect.height - position.height);
            scrollPosition = new Vector2(Math.Max(0f, Math.Min(maxX, scrollPosition.x)), Math.Max(0f, Math.Min(maxY, scrollPosition.y)));
            Push(position, new Vector2(viewRect.x - scrollPosition.x, viewRect.y - scrollPosition.y));
            return scrollPosition;
        }

        public static void EndScrollView() { Pop(); }

        // Windows: the window function runs at once, inside the window's rect; modal ones take the clicks.
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { return DoWindow(id, clientRect, func, text, 1); }
        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { return DoWindow(id, clientRect, func, text, 2); }

        static Rect DoWindow(int id, Rect r, WindowFunction func, string text, int layer)
        {
            int saved = s_layer;
            s_layer = Math.Max(s_layer, layer);
            Record("Window", r, text, null, false);
            Push(r, new Vector2(0f, 0f));
            int depthAtOpen = s_stack.Count;
            try { if (func != null) func(id); }
            finally
            {
                while (s_stack.Count > depthAtOpen) Pop();
                Pop();
                s_layer = saved;
            }
            return r;
        }
    }

    public static class GUIUtility
    {
        // Rotates what is drawn next by 'angle' degrees (clockwise on screen) about a point of the current group.
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            GUI.Affine m = GUI.s_matrix;
            Vector2 p = new Vector2(pivotPoint.x + GUI.Offset.x, pivotPoint.y + GUI.Offset.y);
            double rad = angle * Math.PI / 180.0;
            float cos = (float)Math.Cos(rad), sin = (float)Math.Sin(rad);
            GUI.Affine rot = new GUI.Affine { a = cos, b = -sin, c = sin, d = cos, tx = p.x - cos * p.x + sin * p.y, ty = p.y - sin * p.x - cos * p.y };
            GUI.s_matrix = rot * m;
        }
    }
}
