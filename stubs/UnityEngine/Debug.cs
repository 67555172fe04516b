// Stand-in for the Unity engine's Debug (log lines to stderr), UnityException and Physics (rays are cast against the
// scene's box colliders; nothing is simulated).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }

        static void Write(string kind, object message) { Console.Error.WriteLine(kind + (message == null ? "Null" : message.ToString())); }

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void Break() { }
    }

    // The engine's own exception type (what it throws for misuse of its API).
    public class UnityException : Exception { }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static int solverIterationCount { get; set; } = 6;

        // With no mask given, a ray sees every layer but Ignore Raycast (2).
        const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { RaycastHit hit; return Raycast(origin, direction, out hit, distance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }

        // The nearest hit within the distance on an enabled, non-trigger box collider of an active object on a layer
        // of the mask. A box is its size in its object's own space, placed by the object's position, rotation and
        // scale; a ray that starts inside a box does not hit it.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0f) return false;
            bool found = false;
            foreach (Object o in Object.FindObjectsOfType(typeof(BoxCollider)))
            {
                BoxCollider box = (BoxCollider)o;
                if (!box.enabled || box.isTrigger || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                Transform t = box.transform;
                Vector3 from = t.InverseTransformPoint(origin), to = t.InverseTransformPoint(origin + dir);
                float[] start = { from.x, from.y, from.z }, step = { to.x - from.x, to.y - from.y, to.z - from.z };
                float[] half = { box.size.x * 0.5f, box.size.y * 0.5f, box.size.z * 0.5f };
                // The ray's distances at which it enters and leaves each pair of faces (slabs).
                float enter = 0f, exit = found ? hitInfo.distance : distance;
                int face = -1;
                for (int i = 0; i < 3 && enter <= exit; i++)
                {
                    if (Math.Abs(step[i]) < 1e-9f)
                    {
                        if (Math.Abs(start[i]) > half[i]) exit = -1f;
                        continue;
                    }
                    float near = (-Math.Sign(step[i]) * half[i] - start[i]) / step[i], far = (Math.Sign(step[i]) * half[i] - start[i]) / step[i];
                    if (near >= enter) { enter = near; face = i; }
                    exit = Math.Min(exit, far);
                }
                if (face < 0 || enter > exit) continue;
                Vector3 normal = new Vector3(face == 0 ? 1f : 0f, face == 1 ? 1f : 0f, face == 2 ? 1f : 0f) * -Math.Sign(step[face]);
                hitInfo = new RaycastHit { point = origin + dir * enter, normal = t.TransformDirection(normal).normalized, distance = enter, collider = box };
                found = true;
            }
            return found;
        }
    }
}
