// Stand-in for the Unity engine's Resources, TextAsset and AssetBundle: registered prefabs, else blank placeholders named after their path.
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) { return EngineHost.LoadAsset(path, null); }

        // A folder holds no art here: it answers the one placeholder named after the folder.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            Object o = EngineHost.LoadAsset(path, systemTypeInstance == typeof(Object) ? null : systemTypeInstance);
            return (object)o == null ? new Object[0] : new Object[] { o };
        }

        // The blank asset a missing path stands for: the requested type, else the kind its folder holds.
        internal static Object Placeholder(string path, Type type)
        {
            if (type == null || type == typeof(Object))
            {
                string p = path.Replace('\\', '/');
                if (p.StartsWith("Textures/") || p.StartsWith("TankTextures/")) type = typeof(Texture2D);
                else if (p.StartsWith("Materials/")) type = typeof(Material);
                else if (p.StartsWith("Sounds/")) type = typeof(AudioClip);
                else if (p.StartsWith("Fonts/")) type = typeof(Font);
                else type = typeof(GameObject);
            }
            if (type == typeof(Texture)) type = typeof(Texture2D);
            Object o;
            if (type == typeof(GameObject))
            {
                EngineHost.AssetScope(true);
                try { o = new GameObject(path); }
                finally { EngineHost.AssetScope(false); }
            }
            else if (type == typeof(Texture2D)) o = new Texture2D(64, 64);
            else if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)) return null;
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = path;
            return o;
        }
    }

    public class TextAsset : Object
    {
        readonly string m_text;
        // Host side: a scene builder makes the TextAssets it sets on inspector fields from data files.
        public TextAsset(string text) { m_text = text ?? string.Empty; }
        public string text { get { return m_text; } }
    }

    public sealed class AssetBundle : Object
    {
        // Holds nothing: no bundle content can be had here.
        public Object mainAsset { get { return null; } }
        public Object Load(string name) { return null; }
        public Object[] LoadAll() { return new Object[0]; }
        public void Unload(bool unloadAllLoadedObjects) { m_destroyed = true; }
    }
}
