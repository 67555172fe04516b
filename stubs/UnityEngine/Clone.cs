// Stand-in for the Unity engine's Instantiate: copies an object tree and its components' serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        // New component instances (so field initializers run), then the serialized fields copied; references to
        // objects inside the copied tree point to their copies. Awake/OnEnable run once the whole tree is copied.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if ((object)src == null && original is Component) src = ((Component)original).m_go;
            if ((object)src == null)
            {
                Object copy = original.CopyAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            EngineHost.Suspend();
            try
            {
                GameObject root = CopyTree(src, null, map);
                root.name = src.name + "(Clone)";
                Transform rt = root.m_transform, st = src.m_transform;
                rt.localPosition = position ?? st.position;
                rt.localRotation = rotation ?? st.rotation;
                rt.localScale = st.localScale;
                foreach (KeyValuePair<Object, Object> p in map)
                    if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, p.Key.GetType(), map, 0);
                return map[original];
            }
            finally { EngineHost.Resume(); }
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name);
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_activeSelf = src.m_activeSelf;
            map[src] = go;
            map[src.m_transform] = go.m_transform;
            Transform t = go.m_transform, st = src.m_transform;
            if ((object)parent != null) { t.m_parent = parent; parent.m_children.Add(t); }
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_go = go;
                go.m_components.Add(nc);
                map[c] = nc;
                if (nc is Behaviour) ((Behaviour)nc).m_enabled = ((Behaviour)c).m_enabled;
                EngineHost.ComponentAdded(nc);
            }
            foreach (Transform child in st.m_children) CopyTree(child.m_go, t, map);
            return go;
        }

        static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly && t.Namespace == "UnityEngine"; }

        // Fields the engine would serialize: public or [SerializeField], not static/readonly/[NonSerialized].
        // The engine's own data-holding components keep all their fields.
        static FieldInfo[] Serialized(Type type)
        {
            FieldInfo[] r;
            if (s_fields.TryGetValue(type, out r)) return r;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (f.IsDefined(typeof(CompilerGeneratedAttribute), false) && !engine) continue;
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!engine && !Serializable(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            r = list.ToArray();
            s_fields[type] = r;
            return r;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (IsEngineType(t)) return t.IsValueType || t == typeof(GUIStyle) || t == typeof(GUIStyleState) || t == typeof(RectOffset) || t == typeof(GUIContent);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return CustomSerializable(t);
        }

        static bool CustomSerializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && !t.IsGenericType
                && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Serialized(type))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null field of a [Serializable] class type stays null in the copy; Unity's
            // serializer gives such a field a new instance of its declared class.
            if (v == null) return null;
            Object o = v as Object;
            if ((object)o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            // Values nested deeper than 8 levels copy as null, a limit of this stub's own; Unity
            // stops at its own serialization depth limit and logs a warning.
            if (depth > 8) return null;
            Array arr = v as Array;
            if (arr != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (t.IsValueType && !CustomSerializable(t)) return v;
            // The copy keeps the value's runtime type; Unity's serializer stores a plain
            // [Serializable] field as its declared type, so a derived instance would come back as
            // the base class.
            object n = t.IsValueType ? Activator.CreateInstance(t) : New(t);
            if (IsEngineType(t)) { foreach (FieldInfo f in AllFields(t)) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1)); }
            else CopyFields(v, n, t, map, depth + 1);
            return n;
        }

        static object New(Type t)
        {
            ConstructorInfo ci = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ci != null ? ci.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                    if (!f.IsInitOnly && !f.IsLiteral) yield return f;
        }
    }
}
