// Stand-in for the Unity engine's Object: names, destroyed-equals-null semantics, Destroy, Instantiate, FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        internal int m_id = ++s_nextId;
        internal bool m_destroyed;
        string m_name;

        public virtual string name { get { return m_name ?? string.Empty; } set { m_name = value; } }

        // A copy of an asset (material, texture...) with its own identity.
        internal Object CopyAsset()
        {
            Object o = (Object)MemberwiseClone();
            o.m_id = ++s_nextId;
            o.m_destroyed = false;
            return o;
        }

        internal static bool Alive(Object o) { return (object)o != null && !o.m_destroyed; }

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool na = !Alive(a), nb = !Alive(b);
            if (na || nb) return na && nb;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return Alive(o); }

        public override bool Equals(object other)
        {
            if (other == null) return m_destroyed;
            Object o = other as Object;
            if ((object)o == null) return false;
            return this == o;
        }

        public override int GetHashCode() { return m_id; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // Destroy takes effect at the end of the frame.
        public static void Destroy(Object obj) { EngineHost.ScheduleDestroy(obj, 0f); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { EngineHost.DestroyNow(obj, allowDestroyingAssets); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component) go = ((Component)target).m_go;
            if ((object)go != null) go.m_dontDestroy = true;
        }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }

        // Live scene objects on active GameObjects (not prefab assets), as the engine does.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                // When the type is Object itself, this adds only the GameObjects and never their
                // components, unlike Unity, where FindObjectsOfType(typeof(Object)) also lists the
                // components of active objects.
                if (type.IsAssignableFrom(typeof(GameObject))) { found.Add(go); continue; }
                foreach (Component c in go.m_components)
                    if (!c.m_destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }
    }
}
