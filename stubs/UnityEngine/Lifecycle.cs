// Stand-in for the Unity engine's script messaging and coroutines (with their yield instructions).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // What StartCoroutine returns; yielding it waits until that coroutine ends.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal int m_resumeFrame;       // resume no earlier than this frame
        internal float m_resumeTime = -1f;  // WaitForSeconds: resume when Time.time reaches it
        internal bool m_endOfFrame;
        internal object m_waitOn;         // WWW, AsyncOperation or Coroutine
        internal readonly List<Coroutine> m_waiters = new List<Coroutine>();

        internal Coroutine() { }
    }

    // Finds script methods by name (public or private, declared on the type or a base) and calls them.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> s_cache = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // All instance methods of that name, most derived first (the engine's own base classes excluded).
        internal static MethodInfo[] Methods(Type type, string name)
        {
            (Type, string) key = (type, name);
            MethodInfo[] r;
            if (s_cache.TryGetValue(key, out r)) return r;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add(m);
            r = list.ToArray();
            s_cache[key] = r;
            return r;
        }

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            foreach (MethodInfo m in Methods(type, name))
                if (m.GetParameters().Length == argCount) return m;
            return null;
        }

        // Picks the overload that takes the value, else one with no parameter; null when there is none.
        static MethodInfo Pick(Type type, string name, object value, out bool withArg)
        {
            withArg = false;
            MethodInfo none = null;
            foreach (MethodInfo m in Methods(type, name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    if (value == null ? !pt.IsValueType : pt.IsInstanceOfType(value)) { withArg = true; return m; }
                }
                else if (ps.Length == 0 && none == null) none = m;
            }
            return none;
        }

        internal static bool Send(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool got = false;
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || mb.m_destroyed) continue;
                bool withArg;
                MethodInfo m = Pick(mb.GetType(), name, value, out withArg);
                if (m == null) continue;
                got = true;
                object r = Call(mb, m, withArg ? new object[] { value } : null);
                if (r is IEnumerator) mb.StartCoroutine((IEnumerator)r);
            }
            return got;
        }

        // Calls a lifecycle method if the script has one (no arguments, or the given ones).
        internal static object Lifecycle(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Find(mb.GetType(), name, args.Length);
            return m == null ? null : Call(mb, m, args.Length == 0 ? null : args);
        }

        internal static bool Has(MonoBehaviour mb, string name) { return Find(mb.GetType(), name, 0) != null; }

        // Exceptions thrown by scripts are logged and the frame goes on, as in the engine.
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { EngineHost.ReportException(e.InnerException ?? e); }
            catch (Exception e) { EngineHost.ReportException(e); }
            return null;
        }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> s_all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { m_owner = owner };
            if (routine == null) { c.m_done = true; return c; }
            if (!owner.m_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.m_done = true;
                return c;
            }
            c.m_stack.Push(routine);
            s_all.Add(c);
            owner.m_coroutines++;
            Step(c);
            return c;
        }

        // Runs the coroutine to its next yield and records what it waits for.
        internal static void Step(Coroutine c)
        {
            while (!c.m_done)
            {
                c.m_waitOn = null; c.m_resumeTime = -1f; c.m_endOfFrame = false;
                if (c.m_stack.Count == 0) { Finish(c); return; }
                IEnumerator e = c.m_stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { EngineHost.ReportException(ex); Finish(c); return; }
                if (c.m_done) return;
                if (!more) { c.m_stack.Pop(); continue; }
                object y = e.Current;
                c.m_resumeFrame = EngineHost.Frame + 1;
                if (y is WaitForSeconds) c.m_resumeTime = Time.time + ((WaitForSeconds)y).m_seconds;
                else if (y is WaitForEndOfFrame) { c.m_endOfFrame = true; c.m_resumeFrame = EngineHost.Frame; }
                else if (y is WWW) { ((WWW)y).WaitDone(); }
                else if (y is AsyncOperation) c.m_waitOn = y;
                else if (y is Coroutine)
                {
                    Coroutine other = (Coroutine)y;
                    if (!other.m_done) { c.m_waitOn = other; other.m_waiters.Add(c); }
                }
                else if (y is IEnumerator) { c.m_stack.Push((IEnumerator)y); continue; }
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            if (c.m_done) return;
            Kill(c);
            foreach (Coroutine w in c.m_waiters.ToArray())
                if (!w.m_done && w.m_waitOn == c) Step(w);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.m_done || c.m_endOfFrame != endOfFrame || EngineHost.Frame < c.m_resumeFrame) return false;
            if (c.m_resumeTime >= 0f && !Time.Reached(c.m_resumeTime)) return false;
            if (c.m_waitOn is Coroutine) return false;
            if (c.m_waitOn is AsyncOperation && !((AsyncOperation)c.m_waitOn).isDone) return false;
            return true;
        }

        // Resumes every coroutine whose wait is over (the frame loop's coroutine and end-of-frame phases).
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in s_all.ToArray())
            {
                if (!Object.Alive(c.m_owner)) { Kill(c); continue; }
                if (Ready(c, endOfFrame)) Step(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            if (owner.m_coroutines == 0) return;
            foreach (Coroutine c in s_all.ToArray())
                if ((object)c.m_owner == owner && which(c)) Kill(c);
        }

        static void Kill(Coroutine c)
        {
            if (c.m_done) return;
            c.m_done = true;
            c.m_stack.Clear();
            if (s_all.Remove(c)) c.m_owner.m_coroutines--;
        }

        internal static void Clear() { s_all.Clear(); }
    }
}
