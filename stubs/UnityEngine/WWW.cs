// Stand-in for the Unity engine: WWW, handed on to System.Net.Http (local paths and file:// URLs are read from disk).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient s_client = new HttpClient();
        readonly Task m_task;
        byte[] m_bytes;
        AssetBundle m_bundle;

        // Server names pointed at another address (the host points a debug scene's server name at this machine), as a hosts
        // file does; such a server is reached over plain http.
        public static readonly Dictionary<string, string> Hosts = new Dictionary<string, string>();
        public static string Resolve(string url) =>
            Uri.TryCreate(url, UriKind.Absolute, out var u) && Hosts.TryGetValue(u.Host, out var to) ? "http://" + to + u.PathAndQuery : url;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = Resolve(url);
            m_task = Task.Run(() => Fetch(postData, headers));
        }

        async Task Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (!url.Contains("://") || url.StartsWith("file://"))
                {
                    string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
                    if (File.Exists(path)) m_bytes = File.ReadAllBytes(path);
                    else error = "Couldn't open file " + path;
                    return;
                }
                using var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
                if (postData != null) req.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using var res = await s_client.SendAsync(req);
                m_bytes = await res.Content.ReadAsByteArrayAsync();
                if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
            }
            catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
        }

        /// <summary>
        /// The version is ignored and nothing is cached, unlike Unity, which keeps downloads per
        /// version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        public string url { get; }
        public bool isDone => m_task.IsCompleted;
        public string error { get; private set; }
        public byte[] bytes { get { m_task.Wait(); return m_bytes ?? new byte[0]; } }
        public AssetBundle assetBundle => m_bundle ??= error == null ? new AssetBundle(Path.GetFileNameWithoutExtension(url)) : null;
        /// <summary>
        /// Does nothing here; Unity's aborts the transfer and frees its data.
        /// </summary>
        public void Dispose() { }
    }
}
