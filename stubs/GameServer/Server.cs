// Stand-in for the game server: a plain HTTP/1.1 loop on 127.0.0.1 serving the API under /symfony/web/ and blank placeholders under /contents/asset/.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        public const string ApiBase = "/symfony/web/", AssetBase = "/contents/asset/";
        readonly TcpListener listener;
        public int Port { get; }
        public string Contents { get; }
        public World World { get; }
        // Error answers asked for at the start (Faults.cs).
        public Faults Faults { get; } = new Faults();
        // Where each request is reported (the console program prints them).
        public Action<string> Log { get => router.Log; set => router.Log = value; }
        readonly Router router;

        Server(int port, string contents, IWire wire)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Contents = Path.GetFullPath(contents ?? Path.Combine(Path.GetTempPath(), "gameserver-contents-" + Port));
            World = new World(Contents);
            router = new Router(World, wire ?? Wire.Client);
            _ = AcceptLoop();
        }

        // Starts listening on 127.0.0.1 (port 0 picks a free one).
        public static Server Start(int port = 0, string contents = null, IWire wire = null) => new Server(port, contents, wire);

        public string BaseUrl => "http://127.0.0.1:" + Port + ApiBase;

        public void Dispose() => listener.Stop();

        async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient c;
                try { c = await listener.AcceptTcpClientAsync(); } catch (Exception) { return; }
                _ = Task.Run(() => Serve(c));
            }
        }

        async Task Serve(TcpClient c)
        {
            using (c)
            using (var s = c.GetStream())
            {
                try
                {
                    while (true)
                    {
                        string head = await ReadHead(s);
                        if (head == null) return;
                        string[] lines = head.Split("\r\n");
                        string[] req = lines[0].Split(' ');
                        string host = null; int length = 0; bool close = req.Length > 2 && req[2] == "HTTP/1.0";
                        var headers = new System.Collections.Generic.Dictionary<string, string>();
                        for (int i = 1; i < lines.Length; i++)
                        {
                            int colon = lines[i].IndexOf(':');
                            if (colon <= 0) continue;
                            string name = lines[i].Substring(0, colon).Trim().ToLowerInvariant(), value = lines[i].Substring(colon + 1).Trim();
                            headers[name] = value;
                            if (name == "host") host = value;
                            else if (name == "content-length") length = int.Parse(value);
                            else if (name == "connection") close = value.ToLowerInvariant() == "close";
                        }
                        var body = new byte[length];
                        for (int got = 0; got < length;) { int n = await s.ReadAsync(body, got, length - got); if (n <= 0) return; got += n; }
                        var (status, reply) = Handle(req.Length > 1 ? req[1] : "/", host ?? "127.0.0.1:" + Port, headers);
                        string text = status == 200 ? "OK" : status == 404 ? "Not Found" : "Internal Server Error";
                        byte[] top = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + text + "\r\nContent-Type: " + (status == 200 ? "application/octet-stream" : "text/plain")
                            + "\r\nContent-Length: " + reply.Length + "\r\nConnection: " + (close ? "close" : "keep-alive") + "\r\n\r\n");
                        await s.WriteAsync(top, 0, top.Length);
                        if (req[0] != "HEAD") await s.WriteAsync(reply, 0, reply.Length);
                        if (close) return;
                    }
                }
                catch (IOException) { }
            }
        }

        static async Task<string> ReadHead(NetworkStream s)
        {
            var sb = new StringBuilder();
            var one = new byte[1];
            while (sb.Length < 4 || sb[sb.Length - 1] != '\n' || sb[sb.Length - 2] != '\r' || sb[sb.Length - 3] != '\n' || sb[sb.Length - 4] != '\r')
            {
                if (await s.ReadAsync(one, 0, 1) <= 0) return null;
                sb.Append((char)one[0]);
            }
            return sb.ToString(0, sb.Length - 4);
        }

        (int, byte[]) Handle(string target, string host, System.Collections.Generic.IDictionary<string, string> headers)
        {
            int q = target.IndexOf('?');
            string path = Uri.UnescapeDataString(q < 0 ? target : target.Substring(0, q));
            if (path.StartsWith(ApiBase))
            {
                string api = path.Substring(ApiBase.Length).TrimStart('/');
                int fault = Faults.Take(api);
                if (fault > 0 && fault < 1000) { Log?.Invoke(fault + " " + path); return (fault, Array.Empty<byte>()); }
                try
                {
                    byte[] reply = router.Handle(api, host, q < 0 ? "" : target.Substring(q + 1), headers, fault > 0 ? Faults.Error(fault) : null);
                    return reply == null ? (404, Array.Empty<byte>()) : (200, reply);
                }
                catch (Exception e)
                {
                    Log?.Invoke("500 " + path + ": " + e);
                    return (500, Array.Empty<byte>());
                }
            }
            if (path.StartsWith(AssetBase))
            {
                string file = Path.GetFullPath(Path.Combine(Contents, path.Substring(AssetBase.Length)));
                if (file.StartsWith(Contents + Path.DirectorySeparatorChar) && File.Exists(file)) return (200, File.ReadAllBytes(file));
            }
            Log?.Invoke("404 " + path);
            return (404, Array.Empty<byte>());
        }
    }
}
