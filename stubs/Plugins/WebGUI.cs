// Stand-in for the WebGUI web view plug-in: no view is shown; Init loads the page (http(s) over System.Net.Http, its server name pointed as WWW.Hosts says, or a file URL or path) so ready, error and the network state follow the real load.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public static class WebGUI
{
    private static readonly HttpClient http = new HttpClient();
    private static CancellationTokenSource load;
    private static volatile bool ready, error;
    private static volatile int netState;
    private static float timeoutSeconds = 30f;

    public static void setSelfTimeout(float seconds) { timeoutSeconds = seconds; }
    public static void setScroll(bool enable) { }
    public static void removeURLCache() { }

    public static bool isReady() { return ready; }
    public static bool isError() { return error; }

    // The HTTP status of the last load, -1 when no answer came.
    public static int getNetState() { return netState; }

    public static void Init(string url, Rect rect)
    {
        Destroy();
        var cancel = load = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
        Task.Run(() => Load(url, cancel));
    }

    private static async Task Load(string url, CancellationTokenSource cancel)
    {
        int state;
        try
        {
            Uri uri;
            if (Uri.TryCreate(WWW.Resolve(url), UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                using (HttpResponseMessage res = await http.GetAsync(uri, cancel.Token))
                {
                    state = (int)res.StatusCode;
                    await res.Content.ReadAsStringAsync(cancel.Token);
                }
            }
            else
            {
                File.ReadAllText(uri != null && uri.IsFile ? uri.LocalPath : url);
                state = 200;
            }
        }
        catch (Exception)
        {
            state = -1;
        }
        // A load replaced by Destroy or a later Init reports nothing.
        if (load != cancel) return;
        netState = state;
        if (state >= 200 && state < 300) ready = true; else error = true;
    }

    public static void Destroy()
    {
        if (load != null) load.Cancel();
        load = null;
        ready = error = false;
        netState = 0;
    }
}
