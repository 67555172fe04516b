// Stand-in for the Unity engine's WWW and WWWForm: real HTTP through the host's proxy only (none: "no network").
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public sealed class WWW : IDisposable
    {
        const int TimeoutMs = 5000;
        static HttpClient s_client;
        static string s_clientProxy;

        readonly int m_frame;
        Task m_task;
        bool m_done;
        string m_error;
        byte[] m_bytes = new byte[0];
        Texture2D m_texture;
        AssetBundle m_bundle;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            m_frame = EngineHost.Frame;
            Uri proxy = ProxyUri();
            if (proxy == null) { m_done = true; m_error = "no network"; return; }
            HttpClient client = Client(proxy);
            HttpRequestMessage req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (form != null) req.Content = new FormUrlEncodedContent(form.m_fields);
            m_task = Task.Run(async () =>
            {
                using (HttpResponseMessage resp = await client.SendAsync(req).ConfigureAwait(false))
                {
                    m_bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!resp.IsSuccessStatusCode) m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            });
        }

        /// <summary>
        /// The version is ignored and nothing is cached: unlike Unity's, every call makes a fresh
        /// request.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public string url { get; private set; }

        // Not done in the frame that made it; polled in any later frame (or yielded) it waits for the reply,
        // so a run repeats exactly whatever the network's timing.
        public bool isDone
        {
            get
            {
                if (!m_done && EngineHost.Frame != m_frame) WaitDone();
                return m_done;
            }
        }

        /// <summary>
        /// Progress jumps from 0 to 1, where Unity's WWW reports the fraction downloaded so far.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return m_done ? m_error : null; } }

        public string text
        {
            get
            {
                if (!m_done) return string.Empty;
                string s = Encoding.UTF8.GetString(m_bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        // No image decoding here: a placeholder texture named after the URL.
        public Texture2D texture
        {
            get
            {
                if (m_texture == null) { m_texture = new Texture2D(64, 64); m_texture.name = url; }
                return m_texture;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (!m_done || m_error != null) return null;
                if (m_bundle == null) { m_bundle = new AssetBundle(); m_bundle.name = url; }
                return m_bundle;
            }
        }

        /// <summary>
        /// An empty body: Unity's Dispose aborts a running download and frees its data, while here
        /// the request runs on.
        /// </summary>
        public void Dispose() { }

        internal void WaitDone()
        {
            if (m_done) return;
            try
            {
                if (!m_task.Wait(TimeoutMs)) m_error = "timed out";
            }
            catch (AggregateException e)
            {
                Exception inner = e.InnerException ?? e;
                m_error = inner.InnerException != null ? inner.InnerException.Message : inner.Message;
                m_bytes = new byte[0];
            }
            m_done = true;
        }

        // EngineHost.HttpProxy, which the start and the tests point at the backend stand-in; none means no
        // request leaves (the machine's own http_proxy is not used, so no request reaches another address).
        internal static Uri ProxyUri()
        {
            string p = EngineHost.HttpProxy;
            if (string.IsNullOrEmpty(p)) return null;
            if (!p.Contains("://")) p = "http://" + p;
            Uri u;
            return Uri.TryCreate(p, UriKind.Absolute, out u) ? u : null;
        }

        static HttpClient Client(Uri proxy)
        {
            if (s_client != null && s_clientProxy == proxy.ToString()) return s_client;
            HttpClientHandler h = new HttpClientHandler
            {
                Proxy = new WebProxy(proxy) { BypassProxyOnLocal = false },
                UseProxy = true,
                AllowAutoRedirect = true,
            };
            s_client = new HttpClient(h) { Timeout = TimeSpan.FromMilliseconds(TimeoutMs) };
            s_clientProxy = proxy.ToString();
            return s_client;
        }
    }
}
