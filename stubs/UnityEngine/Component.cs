// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: lookups, messages, coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_go;

        public GameObject gameObject { get { return m_go; } }
        public Transform transform { get { return (object)m_go == null ? null : m_go.m_transform; } }
        public override string name { get { return m_go.name; } set { m_go.name = value; } }  // the object's name
        public string tag { get { return m_go.tag; } set { m_go.tag = value; } }
        public bool CompareTag(string tag) { return m_go.CompareTag(tag); }

        public T GetComponent<T>() { return m_go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return m_go.GetComponentInParent<T>(); }

        public Rigidbody rigidbody { get { return m_go.rigidbody; } }
        public Renderer renderer { get { return m_go.renderer; } }
        public Collider collider { get { return m_go.collider; } }
        public Camera camera { get { return m_go.camera; } }
        public AudioSource audio { get { return m_go.audio; } }
        public Animation animation { get { return m_go.animation; } }
        public GUITexture guiTexture { get { return m_go.guiTexture; } }

        /// <summary>
        /// Only the name-and-options form; Unity's Component also has BroadcastMessage forms taking
        /// a parameter value.
        /// </summary>
        public void BroadcastMessage(string methodName, SendMessageOptions options) { m_go.BroadcastMessage(methodName, options); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                EngineHost.RefreshComponent(this);
            }
        }
    }

    /// <summary>
    /// Only print and StartCoroutine are offered here; Unity's MonoBehaviour also has
    /// StopCoroutine, Invoke, CancelInvoke and more.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_live, m_started, m_startQueued;
        internal int m_coroutines;  // running coroutines

        public static void print(object message) { Debug.Log(message); }

        // The routine runs at once up to its first yield, then as the frame loop resumes it.
        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }
    }
}
