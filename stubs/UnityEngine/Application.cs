// Stand-in for the Unity engine's Application, Screen, AsyncOperation and device facts (an Android phone, no network identity).
using System;

namespace UnityEngine
{
    public static class Application
    {
        internal static int s_loadedLevel = -1;

        public static int loadedLevel { get { return s_loadedLevel; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static int targetFrameRate { get; set; } = -1;

        // The load happens at the end of the current frame (at once when called between frames).
        public static void LoadLevel(int index) { EngineHost.RequestLevel(index, null); }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            AsyncOperation op = new AsyncOperation();
            EngineHost.RequestLevel(index, op);
            return op;
        }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static void Quit() { EngineHost.Quit(); }

        internal static void Reset() { s_loadedLevel = -1; targetFrameRate = -1; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        public bool isDone { get { return m_done; } }
        public float progress { get { return m_done ? 1f : 0f; } }
    }

    public static class Screen
    {
        public static int width { get { return 1136; } }
        public static int height { get { return 640; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        // Made once per PlayerPrefs file (kept in it) or, without a file, once per process.
        public static string deviceUniqueIdentifier { get { return PlayerPrefs.DeviceId(); } }
        public static string operatingSystem { get { return "Android OS 4.4.2 / API-19 (KOT49H/1234567)"; } }
    }

    public static class QualitySettings
    {
        static int s_level = 2;
        public static string[] names { get { return new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
        public static int GetQualityLevel() { return s_level; }
        public static void SetQualityLevel(int index) { s_level = Math.Max(0, Math.Min(names.Length - 1, index)); }
    }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Debug.Log("Handheld.PlayFullScreenMovie: " + path);
            return true;
        }
    }

    public struct NetworkPlayer
    {
        // Without a network identity the engine answers "UNASSIGNED_SYSTEM_ADDRESS".
        public string externalIP { get { return "UNASSIGNED_SYSTEM_ADDRESS"; } }
    }

    public static class Network
    {
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
    }

    public static class iPhoneSettings
    {
        // Online (through the local network) only when the host gives WWW a proxy to send through.
        public static iPhoneNetworkReachability internetReachability
        {
            get { return WWW.ProxyUri() != null ? iPhoneNetworkReachability.ReachableViaLocalAreaNetwork : iPhoneNetworkReachability.NotReachable; }
        }
    }

    public sealed class Ping
    {
        // No ICMP goes out from here: a ping never completes.
        public bool isDone { get { return false; } }
    }
}
