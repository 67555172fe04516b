// Stand-in for the Unity engine's physics, rendering, audio, animation and effect components and assets: they hold their data; nothing is simulated, drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Physics: no simulation runs; forces change nothing.
    public class Rigidbody : Component
    {
        Vector3 m_velocity, m_angularVelocity, m_centerOfMass;
        float m_mass = 1f, m_drag, m_maxAngularVelocity = 7f;
        bool m_isKinematic, m_useGravity = true;
        RigidbodyConstraints m_constraints;

        public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; } }
        public Vector3 angularVelocity { get { return m_angularVelocity; } set { m_angularVelocity = value; } }
        public Vector3 centerOfMass { get { return m_centerOfMass; } set { m_centerOfMass = value; } }
        public float mass { get { return m_mass; } set { m_mass = value; } }
        public float drag { get { return m_drag; } set { m_drag = value; } }
        public bool isKinematic { get { return m_isKinematic; } set { m_isKinematic = value; } }
        public bool useGravity { get { return m_useGravity; } set { m_useGravity = value; } }
        public RigidbodyConstraints constraints { get { return m_constraints; } set { m_constraints = value; } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        /// <summary>
        /// Only stored: nothing here clamps angularVelocity to it, which Unity's physics does while
        /// simulating.
        /// </summary>
        public void SetMaxAngularVelocity(float a) { m_maxAngularVelocity = a; }
        /// <summary>
        /// Moves the transform at once; Unity moves the body during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void AddForce(Vector3 force) { }
        public void AddForce(Vector3 force, ForceMode mode) { }
        public void AddForceAtPosition(Vector3 force, Vector3 position) { }
        public void AddTorque(Vector3 torque) { }
        public void AddRelativeTorque(Vector3 torque) { }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }

        // The velocity of a point of the body: linear plus angular (angularVelocity x r).
        public Vector3 GetPointVelocity(Vector3 worldPoint)
        {
            Vector3 r = worldPoint - transform.TransformPoint(m_centerOfMass);
            return m_velocity + Vector3.Cross(m_angularVelocity, r);
        }
    }

    public class Collider : Component
    {
        bool m_enabled = true, m_isTrigger;
        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }
    }

    public class BoxCollider : Collider
    {
        Vector3 m_size = new Vector3(1f, 1f, 1f);
        public Vector3 size { get { return m_size; } set { m_size = value; } }
    }

    public class SphereCollider : Collider
    {
        float m_radius = 0.5f;
        public float radius { get { return m_radius; } set { m_radius = value; } }
    }

    public class CapsuleCollider : Collider
    {
        float m_height = 2f;
        public float height { get { return m_height; } set { m_height = value; } }
    }

    public struct WheelFrictionCurve
    {
        public float stiffness { get; set; }
    }

    public class WheelCollider : Collider
    {
        float m_radius = 0.5f;
        WheelFrictionCurve m_sideways = new WheelFrictionCurve { stiffness = 1f };
        public float radius { get { return m_radius; } set { m_radius = value; } }
        public WheelFrictionCurve sidewaysFriction { get { return m_sideways; } set { m_sideways = value; } }
        // No physics: a wheel touches nothing.
        public bool isGrounded { get { return false; } }
    }

    // Rendering: nothing is drawn, so nothing is visible.
    public class Renderer : Component
    {
        bool m_enabled = true;
        Material[] m_materials = new Material[0];
        [NonSerialized] bool m_ownMaterials;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        public bool isVisible { get { return false; } }

        // As in the engine, reading material/materials gives this renderer its own copies of the shared ones.
        public Material material
        {
            get { OwnMaterials(); return m_materials[0]; }
            set { m_materials = new Material[] { value }; m_ownMaterials = true; }
        }

        public Material[] materials
        {
            get { OwnMaterials(); return (Material[])m_materials.Clone(); }
            set { m_materials = (Material[])value.Clone(); m_ownMaterials = true; }
        }

        void OwnMaterials()
        {
            if (m_materials.Length == 0) { m_materials = new Material[] { new Material() }; m_ownMaterials = true; }
            if (m_ownMaterials) return;
            for (int i = 0; i < m_materials.Length; i++)
                if (m_materials[i] != null) m_materials[i] = (Material)Object.Instantiate(m_materials[i]);
            m_ownMaterials = true;
        }
    }


    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];
        float m_startWidth = 1f, m_endWidth = 1f;
        public void SetVertexCount(int count) { Array.Resize(ref m_positions, Math.Max(0, count)); }
        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
        public void SetWidth(float start, float end) { m_startWidth = start; m_endWidth = end; }
    }

    public class TrailRenderer : Renderer
    {
        float m_time = 5f, m_startWidth = 1f, m_endWidth = 1f;
        public float time { get { return m_time; } set { m_time = value; } }
        public float startWidth { get { return m_startWidth; } set { m_startWidth = value; } }
        public float endWidth { get { return m_endWidth; } set { m_endWidth = value; } }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        /// <summary>
        /// Any name gives a shader, made and cached on first request; Unity's Shader.Find returns
        /// null for a shader it can't find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!s_shaders.TryGetValue(name, out s) || s == null) { s = new Shader(); s.name = name; s_shaders[name] = s; }
            return s;
        }
    }

    public class Material : Object
    {
        Texture m_mainTexture;

        internal Material() { }

        public Texture mainTexture { get { return m_mainTexture; } set { m_mainTexture = value; } }
    }

    public class Texture : Object
    {
        /// <summary>
        /// A texture not made with a size reports 64 x 64 here; in Unity the size comes from the
        /// texture's actual image.
        /// </summary>
        internal int m_width = 64, m_height = 64;
        public int width { get { return m_width; } }
        public int height { get { return m_height; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { m_width = width; m_height = height; }
    }

    public class Font : Object { }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];

        public void RecalculateBounds() { }

        // Per-vertex normals: the sum of the face normals of the triangles that use the vertex, normalized.
        public void RecalculateNormals()
        {
            Vector3[] v = vertices, n = new Vector3[v.Length];
            int[] t = triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 f = Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]);
                n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }
    }

    public class TextMesh : Component
    {
        string m_text = string.Empty;
        Color m_color = new Color(1f, 1f, 1f, 1f);
        FontStyle m_fontStyle;
        public string text { get { return m_text; } set { m_text = value; } }
        public Color color { get { return m_color; } set { m_color = value; } }
        public FontStyle fontStyle { get { return m_fontStyle; } set { m_fontStyle = value; } }
    }

    public class GUITexture : Behaviour
    {
        Texture m_texture;
        Rect m_pixelInset;
        public Texture texture { get { return m_texture; } set { m_texture = value; } }
        public Rect pixelInset { get { return m_pixelInset; } set { m_pixelInset = value; } }
    }

    // Audio: nothing is heard; a source plays from Play until Stop.
    public class AudioClip : Object
    {
        internal float m_length;
        public float length { get { return m_length; } }
    }

    public class AudioSource : Behaviour
    {
        AudioClip m_clip;
        float m_volume = 1f;
        bool m_mute;
        [NonSerialized] bool m_playing;

        public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
        public float volume { get { return m_volume; } set { m_volume = Math.Max(0f, Math.Min(1f, value)); } }
        public bool mute { get { return m_mute; } set { m_mute = value; } }
        public bool isPlaying { get { return m_playing; } }
        public void Play() { m_playing = m_clip != null; }
        public void Stop() { m_playing = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    // Animation: Play and CrossFade record the clip asked for; nothing moves, so nothing is playing.
    public class AnimationClip : Object
    {
        internal float m_length;
        internal AnimationClip() { }
        // Host side: a prefab builder makes the clips its Animation holds, with their lengths.
        public AnimationClip(string name, float length) { this.name = name; m_length = length; }
        public float length { get { return m_length; } }
    }

    public sealed class AnimationState
    {
        public float speed { get; set; } = 1f;
        public float normalizedTime { get; set; }
    }

    public class Animation : Behaviour
    {
        List<AnimationClip> m_clips = new List<AnimationClip>();
        List<string> m_names = new List<string>();
        [NonSerialized] Dictionary<string, AnimationState> m_states;
        [NonSerialized] string m_last;

        public bool isPlaying { get { return false; } }
        public string lastPlayed { get { return m_last; } }

        public void AddClip(AnimationClip clip, string newName)
        {
            int i = m_names.IndexOf(newName);
            if (i >= 0) { m_clips[i] = clip; States().Remove(newName); }
            else { m_names.Add(newName); m_clips.Add(clip); }
        }

        public AnimationClip GetClip(string name)
        {
            int i = m_names.IndexOf(name);
            return i >= 0 ? m_clips[i] : null;
        }

        // The state of a clip this animation holds; null for a name it doesn't hold.
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (States().TryGetValue(name, out s)) return s;
                AnimationClip c = GetClip(name);
                if (c == null) return null;
                s = new AnimationState();
                States()[name] = s;
                return s;
            }
        }

        Dictionary<string, AnimationState> States() { return m_states ?? (m_states = new Dictionary<string, AnimationState>()); }

        public bool Play(string animation) { if (GetClip(animation) == null) return false; m_last = animation; return true; }
        public void CrossFade(string animation) { if (GetClip(animation) != null) m_last = animation; }
        public void CrossFade(string animation, float fadeLength) { CrossFade(animation); }
        /// <summary>
        /// Returns the clip's own state, or null for an unknown name; Unity's CrossFadeQueued
        /// returns a new duplicate state for the queued play.
        /// </summary>
        public AnimationState CrossFadeQueued(string animation) { if (GetClip(animation) != null) m_last = animation; return this[animation]; }
    }

    // Particles: nothing is emitted or drawn.
    public class ParticleSystem : Component
    {
        bool m_enableEmission = true;
        public bool enableEmission { get { return m_enableEmission; } set { m_enableEmission = value; } }
        public void Play() { }
    }

    public class ParticleEmitter : Component
    {
        public void Emit() { }
    }

    // Camera: main is the first enabled camera tagged "MainCamera"; rays follow its pose and field of view.
    public class Camera : Behaviour
    {
        internal static readonly List<Camera> s_cameras = new List<Camera>();
        float m_fieldOfView = 60f, m_far = 1000f;

        internal Camera() { s_cameras.Add(this); }

        public static Camera main
        {
            get
            {
                foreach (Camera c in s_cameras)
                    if (Alive(c) && (object)c.m_go != null && !c.m_go.m_isAsset && c.m_enabled && c.m_go.activeInHierarchy && c.m_go.tag == "MainCamera") return c;
                return null;
            }
        }

        public float fieldOfView { get { return m_fieldOfView; } set { m_fieldOfView = value; } }
        public float far { get { return m_far; } set { m_far = value; } }

        // A perspective ray from the camera through a screen point (pixels, origin bottom left).
        public Ray ScreenPointToRay(Vector3 position)
        {
            // The viewport is the whole screen, with its aspect (1136 / 640 here); Unity uses the
            // camera's own pixel rect and aspect.
            float h = (float)Math.Tan(m_fieldOfView * 0.5f * Math.PI / 180.0);
            float aspect = (float)Screen.width / Screen.height;
            float nx = (position.x / Screen.width) * 2f - 1f, ny = (position.y / Screen.height) * 2f - 1f;
            Vector3 local = new Vector3(nx * h * aspect, ny * h, 1f);
            Transform t = transform;
            return new Ray(t.position, t.TransformDirection(local).normalized);
        }
    }
}
