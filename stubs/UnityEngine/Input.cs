// Stand-in for the Unity engine's Input: touches, mouse, keys and tilt, all scripted by the host through EngineHost.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // A scripted touch (also the mouse): down from frame 'start' for 'frames' frames, up the frame after.
        internal sealed class Pointer
        {
            public int start, frames, fingerId;
            public Vector2 from, to;   // GUI coordinates, origin top left

            public int Index(int frame) { return frame - start; }
            public bool Down(int frame) { int i = Index(frame); return i >= 0 && i < frames; }
            public bool Began(int frame) { return Index(frame) == 0; }
            public bool Ended(int frame) { return Index(frame) == frames; }

            public Vector2 At(int frame)
            {
                int i = Math.Max(0, Math.Min(frames - 1, Index(frame)));
                float k = frames <= 1 ? 1f : (float)i / (frames - 1);
                return new Vector2(from.x + (to.x - from.x) * k, from.y + (to.y - from.y) * k);
            }
        }

        sealed class KeyPress { public KeyCode key; public int start, frames; }

        static readonly List<Pointer> s_pointers = new List<Pointer>();
        static readonly List<KeyPress> s_keys = new List<KeyPress>();
        static int s_frame;
        static Vector3 s_acceleration = new Vector3(0f, 0f, -1f);
        static Vector2 s_lastMouse;

        internal static void BeginFrame(int frame)
        {
            s_frame = frame;
            s_pointers.RemoveAll(p => p.Index(frame) > p.frames);
            s_keys.RemoveAll(k => frame - k.start > k.frames);
            Pointer last = null;
            foreach (Pointer p in s_pointers) if (p.Index(frame) >= 0) last = p;
            if (last != null) s_lastMouse = last.At(frame);
        }

        internal static void Reset()
        {
            s_pointers.Clear(); s_keys.Clear(); s_frame = 0;
            s_acceleration = new Vector3(0f, 0f, -1f);
            s_lastMouse = new Vector2(0f, 0f);
        }

        internal static void AddPointer(Vector2 from, Vector2 to, int frames)
        {
            int finger = 0;
            while (s_pointers.Exists(p => p.fingerId == finger)) finger++;
            s_pointers.Add(new Pointer { start = EngineHost.Frame + 1, frames = Math.Max(1, frames), from = from, to = to, fingerId = finger });
        }

        internal static void AddKey(KeyCode key, int frames)
        {
            s_keys.Add(new KeyPress { key = key, start = EngineHost.Frame + 1, frames = Math.Max(1, frames) });
        }

        internal static void SetAcceleration(Vector3 a) { s_acceleration = a; }

        // The pointers the GUI sees this frame (down, or just going up).
        internal static List<Pointer> Pointers()
        {
            List<Pointer> r = new List<Pointer>();
            foreach (Pointer p in s_pointers) if (p.Down(s_frame) || p.Ended(s_frame)) r.Add(p);
            return r;
        }

        internal static int CurrentFrame { get { return s_frame; } }

        static Vector3 ToScreen(Vector2 gui) { return new Vector3(gui.x, Screen.height - gui.y, 0f); }

        // Keys
        public static bool GetKey(KeyCode key)
        {
            foreach (KeyPress k in s_keys) if (k.key == key && s_frame >= k.start && s_frame < k.start + k.frames) return true;
            return false;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            foreach (KeyPress k in s_keys) if (k.key == key && s_frame == k.start) return true;
            return false;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            foreach (KeyPress k in s_keys) if (k.key == key && s_frame == k.start + k.frames) return true;
            return false;
        }

        // Horizontal: arrows left/right (or A/D); Vertical: arrows up/down (or W/S). No smoothing.
        public static float GetAxis(string axisName)
        {
            if (axisName == "Horizontal") return Axis(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A);
            if (axisName == "Vertical") return Axis(KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S);
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        static float Axis(KeyCode pos1, KeyCode pos2, KeyCode neg1, KeyCode neg2)
        {
            return (GetKey(pos1) || GetKey(pos2) ? 1f : 0f) - (GetKey(neg1) || GetKey(neg2) ? 1f : 0f);
        }

        // Mouse: button 0 follows the scripted pointers.
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_pointers.Exists(p => p.Began(s_frame)); }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_pointers.Exists(p => p.Ended(s_frame)); }
        public static Vector3 mousePosition { get { return ToScreen(s_lastMouse); } }

        // Touches
        public static int touchCount { get { return touches.Length; } }

        public static Touch[] touches
        {
            get
            {
                List<Touch> r = new List<Touch>();
                foreach (Pointer p in s_pointers)
                {
                    int i = p.Index(s_frame);
                    if (i < 0 || i > p.frames) continue;
                    Vector3 pos = ToScreen(p.At(s_frame));
                    Vector3 prev = ToScreen(p.At(s_frame - 1));
                    Vector2 delta = i == 0 ? new Vector2(0f, 0f) : new Vector2(pos.x - prev.x, pos.y - prev.y);
                    TouchPhase phase = i == 0 ? TouchPhase.Began : i == p.frames ? TouchPhase.Ended
                        : (delta.x != 0f || delta.y != 0f) ? TouchPhase.Moved : TouchPhase.Stationary;
                    r.Add(new Touch
                    {
                        fingerId = p.fingerId,
                        position = new Vector2(pos.x, pos.y),
                        deltaPosition = delta,
                        deltaTime = i == 0 ? 0f : EngineHost.FrameTime,
                        phase = phase,
                    });
                }
                return r.ToArray();
            }
        }


        public static Vector3 acceleration { get { return s_acceleration; } }
    }

    public static partial class EngineHost
    {
        // A tap at a GUI point (origin top left): down in the next frame, up in the frame after.
        public static void Click(float guiX, float guiY) { Input.AddPointer(new Vector2(guiX, guiY), new Vector2(guiX, guiY), 1); }

        // A touch held still at a GUI point for 'frames' frames (from the next frame), then lifted.
        public static void Hold(float guiX, float guiY, int frames) { Input.AddPointer(new Vector2(guiX, guiY), new Vector2(guiX, guiY), frames); }

        // A touch moving from one GUI point to another over 'frames' frames, then lifted.
        public static void Swipe(float x1, float y1, float x2, float y2, int frames) { Input.AddPointer(new Vector2(x1, y1), new Vector2(x2, y2), frames); }

        // A key down in the next frame and up in the frame after. KeyCode.Escape is the phone's back key.
        public static void Key(KeyCode key) { Input.AddKey(key, 1); }
        public static void HoldKey(KeyCode key, int frames) { Input.AddKey(key, frames); }

        // The device's tilt (Input.acceleration).
        public static void Tilt(Vector3 acceleration) { Input.SetAcceleration(acceleration); }
    }
}
