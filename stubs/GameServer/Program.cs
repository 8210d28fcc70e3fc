// Stand-in for the game server: console entry, `dotnet run --project stubs/GameServer -- <port> [contents folder] [--error CODE[:api]]...`.
using System;
using System.Linq;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // --error CODE[:api] (repeatable): answers that request once with that error (Faults.cs).
            var errors = args.Select((a, i) => a == "--error" && i + 1 < args.Length ? args[i + 1] : null).Where(e => e != null).ToList();
            args = args.Where((a, i) => a != "--error" && (i == 0 || args[i - 1] != "--error")).ToArray();
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            using (var server = Server.Start(port, args.Length > 1 ? args[1] : null))
            {
                errors.ForEach(server.Faults.Add);
                server.Log = Console.WriteLine;
                Console.WriteLine("game server stand-in on http://127.0.0.1:" + server.Port + "/symfony/web/ (contents: " + server.Contents + ")");
                var quit = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
                quit.Wait();
            }
            return 0;
        }
    }
}
