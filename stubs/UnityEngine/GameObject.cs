// Stand-in for the Unity engine's GameObject: components, tags, active state, Find, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_isAsset;      // built as a prefab asset: outside the scene, no lifecycle
        internal bool m_dontDestroy;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            m_isAsset = EngineHost.AssetMode;
            m_transform = new Transform();
            m_transform.m_go = this;
            m_components.Add(m_transform);
            EngineHost.Register(this);
        }

        public Transform transform { get { return m_transform; } }
        /// <summary>
        /// Any string is kept as the tag here, and null becomes "Untagged"; Unity accepts only tags
        /// defined in the project's tag manager and reports an error for any other.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value ?? "Untagged"; } }
        public int layer { get; set; }
        internal bool CompareTag(string tag) { return m_tag == tag; }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; (object)t != null; t = t.m_parent)
                    if (!t.m_go.m_activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            EngineHost.Refresh(this);
        }

        // Components
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_transform;
            // RequireComponent attributes on the new type are not honoured here, so no required
            // components are added alongside it; Unity adds them along with the requested
            // component.
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_go = this;
            m_components.Add(c);
            EngineHost.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() { return Cast<T>(Collect(typeof(T), this, false, true)); }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

        // Self first, then children depth first; only active objects, as the engine does.
        Component GetComponentInChildren(Type type)
        {
            List<Component> all = Collect(type, this, true, false);
            return all.Count > 0 ? all[0] : null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(Collect(typeof(T), this, true, includeInactive)); }

        internal T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        Component GetComponentInParent(Type type)
        {
            for (Transform t = m_transform; (object)t != null; t = t.m_parent)
            {
                if (!t.m_go.activeInHierarchy) continue;
                Component c = t.m_go.GetComponent(type);
                if ((object)c != null) return c;
            }
            return null;
        }

        internal static List<Component> Collect(Type type, GameObject root, bool children, bool includeInactive)
        {
            List<Component> r = new List<Component>();
            Walk(root, type, children, includeInactive, r);
            return r;
        }

        static void Walk(GameObject go, Type type, bool children, bool includeInactive, List<Component> r)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) r.Add(c);
            if (!children) return;
            foreach (Transform child in go.m_transform.m_children.ToArray())
                Walk(child.m_go, type, true, includeInactive, r);
        }

        static T[] Cast<T>(List<Component> list)
        {
            T[] r = new T[list.Count];
            for (int i = 0; i < r.Length; i++) r[i] = (T)(object)list[i];
            return r;
        }

        // Unity 4 shortcut properties.
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        internal Collider collider { get { return GetComponent<Collider>(); } }
        internal Camera camera { get { return GetComponent<Camera>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        internal Animation animation { get { return GetComponent<Animation>(); } }
        internal GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

        // Find: active scene objects only; "A/B" is a path (a leading '/' means from a root).
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.m_transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.m_parent;
                    ok = (object)t != null && t.m_go.name == parts[i];
                }
                if (ok && rooted && (object)t.m_parent != null) ok = false;
                if (ok) return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// A tag that is not defined just matches nothing here and gives an empty array, unlike
        /// Unity, which throws for a tag missing from the tag manager.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> r = new List<GameObject>();
            foreach (GameObject go in EngineHost.SceneObjects())
                if (go.m_tag == tag && go.activeInHierarchy) r.Add(go);
            return r.ToArray();
        }

        // Messages: every MonoBehaviour of an active object that has a method of that name.
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool got = Messages.Send(this, methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            object parameter = null;
            bool got = false;
            foreach (Transform t in SubtreeOf(this)) got |= Messages.Send(t.m_go, methodName, parameter);
            if (!got && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver on " + name);
        }

        // The object and its descendants, parents before children.
        internal static List<Transform> SubtreeOf(GameObject go)
        {
            List<Transform> r = new List<Transform>();
            Stack<Transform> st = new Stack<Transform>();
            st.Push(go.m_transform);
            while (st.Count > 0)
            {
                Transform t = st.Pop();
                r.Add(t);
                for (int i = t.m_children.Count - 1; i >= 0; i--) st.Push(t.m_children[i]);
            }
            return r;
        }
    }
}
