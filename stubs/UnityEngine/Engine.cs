// Stand-in for the Unity engine's player loop: the host's control of frames, scenes, prefabs and the script lifecycle.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        // Host settings and state.
        public static int Frame { get; private set; }
        public static bool QuitRequested { get; internal set; }
        public static float FrameTime = 0.02f;
        public static string HttpProxy;
        public static readonly List<Exception> Exceptions = new List<Exception>();

        static readonly Dictionary<int, Action> s_scenes = new Dictionary<int, Action>();
        static readonly Dictionary<string, Func<GameObject>> s_prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        static readonly List<GameObject> s_objects = new List<GameObject>();          // scene objects, creation order
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>(); // scene scripts, creation order
        static readonly List<MonoBehaviour> s_startQueue = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<GameObject> s_deferred = new List<GameObject>();
        static int s_suspend, s_assetDepth;
        static bool s_inFrame, s_inFixed, s_resetting, s_loading, s_focusSent;
        static int s_pendingLevel = -1;
        static readonly List<AsyncOperation> s_pendingOps = new List<AsyncOperation>();
        static float s_fixedAccum;

        public static void RegisterScene(int index, Action build) { s_scenes[index] = build; }

        // A prefab at a Resources path, built (as an asset, outside the scene) on its first load.
        public static void RegisterPrefab(string path, Func<GameObject> build) { s_prefabs[path] = build; s_assets.Remove(path); }

        // Runs one frame: Start, FixedUpdate (per fixed step of game time), Update, coroutines, task continuations, LateUpdate, OnGUI,
        // then the end of the frame: WaitForEndOfFrame coroutines, destroys, a scene load, the PlayerPrefs file.
        public static void Step() { OnFrameScheduler(StepFrame); }

        static void StepFrame()
        {
            if (s_inFrame) throw new InvalidOperationException("EngineHost.Step called inside a frame");
            s_inFrame = true;
            try
            {
                Frame++;
                Time.Advance(FrameTime);
                Input.BeginFrame(Frame);
                RunStarts();
                if (!s_focusSent) { s_focusSent = true; Focus(true); }
                s_fixedAccum += FrameTime * Time.timeScale;
                // At most ten fixed steps run in one frame, unlike Unity, which instead limits the
                // time a frame can add through Time.maximumDeltaTime; any leftover time stays in
                // s_fixedAccum for later frames.
                for (int n = 0; n < 10 && Time.fixedDeltaTime > 0f && s_fixedAccum >= Time.fixedDeltaTime - 1e-6f; n++)
                {
                    s_fixedAccum -= Time.fixedDeltaTime;
                    s_inFixed = true;
                    Phase("FixedUpdate");
                    s_inFixed = false;
                }
                Phase("Update");
                Coroutines.Resume(false);
                s_tasks.RunQueued();
                Phase("LateUpdate");
                GUI.BeginFrame();
                // OnGUI is called once per script per frame here, unlike Unity, which calls it for
                // every GUI event, so at least once for layout and once for repaint.
                Phase("OnGUI");
                GUI.EndFrame();
                Coroutines.Resume(true);
                RunDestroys();
                LoadPendingLevels();
                PlayerPrefs.Flush(false);
            }
            finally { s_inFrame = false; s_inFixed = false; }
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n && !QuitRequested; i++) Step();
        }

        // For tests: destroys every object (also DontDestroyOnLoad ones and built prefabs) and clears
        // time, input, the GUI record, the scheduled work, the random sequence and, unless a file backs them, PlayerPrefs.
        // Scene and prefab registrations stay.
        public static void Reset()
        {
            s_resetting = true;
            try
            {
                foreach (GameObject go in s_objects.ToArray())
                    if ((object)go.m_transform.m_parent == null) DestroyNow(go);
                foreach (Object o in s_assets.Values) o.m_destroyed = true;
            }
            finally { s_resetting = false; }
            s_objects.Clear(); s_behaviours.Clear(); s_startQueue.Clear(); s_destroys.Clear(); s_deferred.Clear();
            s_assets.Clear(); s_pendingOps.Clear();
            s_suspend = 0; s_assetDepth = 0; s_pendingLevel = -1; s_fixedAccum = 0f; s_loading = false;
            Coroutines.Clear(); s_tasks.Clear();
            Frame = 0; QuitRequested = false; Exceptions.Clear(); s_focusSent = false;
            Time.Reset(); Input.Reset(); GUI.Reset(); Application.Reset(); Camera.s_cameras.Clear();
            PlayerPrefs.ResetMemory(); Random.seed = 0;
        }

        internal static void ReportException(Exception e)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        internal static bool InFixedUpdate { get { return s_inFixed; } }

        // Calls one lifecycle method on every live, started script, in creation order.
        static void Phase(string method)
        {
            bool gui = method == "OnGUI";
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (mb.m_live && mb.m_started && !mb.m_destroyed && Messages.Has(mb, method))
                {
                    if (gui) GUI.BeginScript();
                    Messages.Lifecycle(mb, method);
                }
        }

        // Start runs before a script's first Update, once it is enabled on an active object.
        static void RunStarts()
        {
            for (int guard = 0; guard < 100 && s_startQueue.Count > 0; guard++)
            {
                bool ran = false;
                foreach (MonoBehaviour mb in s_startQueue.ToArray())
                {
                    if (mb.m_destroyed) { s_startQueue.Remove(mb); continue; }
                    if (!mb.m_live) continue;
                    s_startQueue.Remove(mb);
                    mb.m_started = true;
                    ran = true;
                    RunStart(mb);
                }
                if (!ran) break;
            }
        }

        static void RunStart(MonoBehaviour mb)
        {
            object r = Messages.Lifecycle(mb, "Start");
            if (r is System.Collections.IEnumerator && !mb.m_destroyed && mb.m_go.activeInHierarchy)
                mb.StartCoroutine((System.Collections.IEnumerator)r);
        }

        // Object registry
        internal static bool AssetMode { get { return s_assetDepth > 0; } }

        internal static void AssetScope(bool enter) { if (enter) s_assetDepth++; else s_assetDepth--; }

        internal static void Register(GameObject go)
        {
            if (!go.m_isAsset) s_objects.Add(go);
        }

        internal static List<GameObject> SceneObjects() { return s_objects; }

        internal static void Suspend() { s_suspend++; }

        // Ends a suspension: Awake and OnEnable for the objects made meanwhile, in creation order.
        internal static void Resume()
        {
            if (--s_suspend > 0) return;
            while (s_deferred.Count > 0)
            {
                GameObject[] batch = s_deferred.ToArray();
                s_deferred.Clear();
                Array.Sort(batch, (a, b) => a.m_id.CompareTo(b.m_id));
                foreach (GameObject go in batch)
                    if (!go.m_destroyed)
                        foreach (Component c in go.m_components.ToArray()) RefreshComponent(c);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.m_go.m_isAsset) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null) s_behaviours.Add(mb);
            RefreshComponent(c);
        }

        // Brings the scripts of an object and its children in line with their active/enabled state.
        internal static void Refresh(GameObject go)
        {
            if (go.m_isAsset || go.m_destroyed) return;
            if (s_suspend > 0) { Defer(go); return; }
            foreach (Transform t in GameObject.SubtreeOf(go))
                foreach (Component c in t.m_go.m_components.ToArray()) RefreshComponent(c);
        }

        static void Defer(GameObject go)
        {
            if (!s_deferred.Contains(go)) s_deferred.Add(go);
        }

        // Awake when the object is first active; OnEnable/OnDisable as the script goes live or not.
        internal static void RefreshComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb == null || mb.m_destroyed || c.m_go.m_isAsset || c.m_go.m_destroyed) return;
            if (s_suspend > 0) { Defer(c.m_go); return; }
            bool active = c.m_go.activeInHierarchy;
            if (active && !mb.m_awoken)
            {
                mb.m_awoken = true;
                Messages.Lifecycle(mb, "Awake");
                if (mb.m_destroyed) return;
                active = c.m_go.activeInHierarchy;
            }
            bool live = active && mb.m_enabled;
            if (live && !mb.m_live)
            {
                mb.m_live = true;
                if (!mb.m_started && !mb.m_startQueued) { mb.m_startQueued = true; s_startQueue.Add(mb); }
                Messages.Lifecycle(mb, "OnEnable");
            }
            else if (!live && mb.m_live)
            {
                mb.m_live = false;
                Messages.Lifecycle(mb, "OnDisable");
            }
            if (!c.m_go.activeInHierarchy) Coroutines.Stop(mb, x => true);
        }

        // Destroy
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!Object.Alive(obj)) return;
            foreach (KeyValuePair<Object, float> d in s_destroys) if ((object)d.Key == obj) return;
            s_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                List<Object> due = new List<Object>();
                for (int i = 0; i < s_destroys.Count; i++)
                    if (Time.Reached(s_destroys[i].Value)) { due.Add(s_destroys[i].Key); s_destroys.RemoveAt(i--); }
                if (due.Count == 0) return;
                foreach (Object o in due) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj) { DestroyNow(obj, false); }

        internal static void DestroyNow(Object obj, bool allowDestroyingAssets)
        {
            if (!Object.Alive(obj)) return;
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                if (go.m_isAsset && !s_resetting && !AssetMode && !allowDestroyingAssets) { Debug.LogError("Destroying assets is not permitted: " + go.name); return; }
                List<Transform> tree = GameObject.SubtreeOf(go);
                foreach (Transform t in tree)
                    foreach (Component c in t.m_go.m_components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if ((object)mb != null && mb.m_live) { mb.m_live = false; Messages.Lifecycle(mb, "OnDisable"); }
                    }
                foreach (Transform t in tree)
                {
                    foreach (Component c in t.m_go.m_components.ToArray()) ComponentGone(c);
                    t.m_go.m_destroyed = true;
                    s_objects.Remove(t.m_go);
                }
                Transform p = go.m_transform.m_parent;
                if ((object)p != null) p.m_children.Remove(go.m_transform);
                return;
            }
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of " + obj.name); return; }
            Component comp = obj as Component;
            if ((object)comp != null)
            {
                MonoBehaviour mb = comp as MonoBehaviour;
                if ((object)mb != null && mb.m_live) { mb.m_live = false; Messages.Lifecycle(mb, "OnDisable"); }
                ComponentGone(comp);
                comp.m_go.m_components.Remove(comp);
                return;
            }
            obj.m_destroyed = true;
        }

        static void ComponentGone(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                if (mb.m_awoken) Messages.Lifecycle(mb, "OnDestroy");
                Coroutines.Stop(mb, x => true);
                s_behaviours.Remove(mb);
                s_startQueue.Remove(mb);
            }
            if (c is Camera) Camera.s_cameras.Remove((Camera)c);
            c.m_destroyed = true;
        }

        // Scenes: a load runs at the end of the frame that asked for it (at once between frames); a load asked
        // for while one is running follows it.
        internal static void RequestLevel(int index, AsyncOperation op)
        {
            if (op != null) s_pendingOps.Add(op);
            s_pendingLevel = index;
            if (!s_inFrame) LoadPendingLevels();
        }

        static void LoadPendingLevels()
        {
            if (s_loading) return;
            s_loading = true;
            try { for (int n = 0; n < 10 && s_pendingLevel >= 0; n++) LoadLevelNow(s_pendingLevel); }
            finally { s_loading = false; }
        }

        static void LoadLevelNow(int index)
        {
            s_pendingLevel = -1;
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && (object)go.m_transform.m_parent == null && !go.m_dontDestroy) DestroyNow(go);
            s_destroys.RemoveAll(d => !Object.Alive(d.Key));
            Application.s_loadedLevel = index;
            Time.LevelLoaded();
            Action build;
            s_scenes.TryGetValue(index, out build);
            Suspend();
            try { if (build != null) build(); }
            catch (Exception e) { ReportException(e); }
            finally { Resume(); }
            SendToActive("OnLevelWasLoaded", index);
            if (s_pendingLevel < 0)
            {
                foreach (AsyncOperation op in s_pendingOps) op.m_done = true;
                s_pendingOps.Clear();
            }
        }

        // Resources: a registered prefab (built once, as an asset) or a blank placeholder named after the path.
        internal static Object LoadAsset(string path, Type type)
        {
            Object o;
            if (s_assets.TryGetValue(path, out o) && Object.Alive(o) && (type == null || type.IsInstanceOfType(o))) return o;
            Func<GameObject> build;
            if (s_prefabs.TryGetValue(path, out build) && (type == null || type.IsAssignableFrom(typeof(GameObject))))
            {
                s_assetDepth++;
                try { o = build(); }
                catch (Exception e) { ReportException(e); o = null; }
                finally { s_assetDepth--; }
                if ((object)o == null) return null;
            }
            else o = Resources.Placeholder(path, type);
            // A path with no registered prefab takes its object from Resources.Placeholder, and
            // that object is cached like a real asset, where Unity's Resources.Load returns null
            // for a missing resource.
            s_assets[path] = o;
            return o;
        }

        // The app gains or loses the focus (the phone's home key, and the return to the app): OnApplicationFocus to
        // every script on an active object. It is sent (true) once the first scene has started.
        public static void Focus(bool focused) { SendToActive("OnApplicationFocus", focused); }

        // A message with one argument to every awoken script on an active object.
        static void SendToActive(string method, object arg)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (!mb.m_destroyed && mb.m_awoken && mb.m_go.activeInHierarchy) Messages.Lifecycle(mb, method, arg);
        }

        internal static void Quit()
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (!mb.m_destroyed && mb.m_awoken) Messages.Lifecycle(mb, "OnApplicationQuit");
            QuitRequested = true;
            PlayerPrefs.Flush(true);
        }
    }
}
