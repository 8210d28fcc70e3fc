namespace Dorbetor
{
    using System;
    using System.Collections;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using UnityEngine;

    /// <summary>
    /// HTTP over System.Net.Http. The request runs off the main thread; a coroutine waits for it
    /// and calls loaded or error on the main thread, during a frame.
    /// </summary>
    public class UniWebConnector : HttpConnector
    {
        /// <summary>
        /// The shared client never times out by itself; each request gets its own limit from the
        /// token made in fetch, so requests with different timeouts can share one client.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        /// <summary>
        /// Used when hdl.timeout is zero or less.
        /// </summary>
        private static readonly TimeSpan defaultTimeout = TimeSpan.FromSeconds(100);

        private string base_url;

        public static HttpConnector Factory()
        {
            GameObject go = new GameObject("UniWebConnector");
            Scene.DontDestroyOnLoad(go);
            UniWebConnector con = go.AddComponent<UniWebConnector>();
            con.base_url = Http.base_url;
            return con;
        }

        public override void connect(HttpHandler hdl)
        {
            StartCoroutine(send(hdl));
        }

        private IEnumerator send(HttpHandler hdl)
        {
            if (hdl.delayTime > 0)
            {
                // delayTime is in milliseconds; 1500 waits 1.5 seconds before the request starts.
                yield return new WaitForSeconds(hdl.delayTime / 1000f);
            }
            Task<Tuple<int, byte[]>> task = fetch(UnityEngine.WWW.Resolve(base_url + hdl.url), hdl);
            // Polled once per frame, so loaded and error are always called from this coroutine on
            // the main thread.
            while (!task.IsCompleted)
            {
                yield return null;
            }
            if (task.IsFaulted || task.IsCanceled)
            {
                // A cancelled token means the time limit ran out. That case passes 200 to error,
                // and any other failure passes 0, so a timeout can be told apart from a network
                // failure.
                bool timedOut = task.IsCanceled || task.Exception.GetBaseException() is OperationCanceledException;
                if (hdl.error != null) hdl.error(timedOut ? 200 : 0, hdl);
            }
            else if (task.Result.Item1 >= 200 && task.Result.Item1 < 300)
            {
                if (hdl.loaded != null) hdl.loaded(task.Result.Item2);
            }
            else
            {
                if (hdl.error != null) hdl.error(task.Result.Item1, hdl);
            }
        }

        private static async Task<Tuple<int, byte[]>> fetch(string url, HttpHandler hdl)
        {
            HttpRequestMessage req = new HttpRequestMessage(hdl.method == HttpHandler.Method.POST ? HttpMethod.Post : HttpMethod.Get, url);
            // A POST always gets a body, empty when none was given. A GET gets one only if a body
            // was set.
            if (hdl.body != null || hdl.method == HttpHandler.Method.POST)
            {
                req.Content = new ByteArrayContent(hdl.body ?? new byte[0]);
            }
            if (hdl.headers != null)
            {
                // Header names that belong on the content, such as Content-Type, are not added to
                // the request headers and are dropped without an error.
                foreach (var h in hdl.headers) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            // hdl.timeout is in seconds here. The same token covers sending and reading the body,
            // so the limit applies to the whole exchange.
            using (CancellationTokenSource cts = new CancellationTokenSource(hdl.timeout > 0 ? TimeSpan.FromSeconds(hdl.timeout) : defaultTimeout))
            using (HttpResponseMessage res = await client.SendAsync(req, cts.Token))
            {
                // Any status code is returned as it is; send treats only 200 to 299 as success.
                return Tuple.Create((int)res.StatusCode, await res.Content.ReadAsByteArrayAsync(cts.Token));
            }
        }
    }
}
