// Stand-in for the older version's game server: answers the game's commands (NetworkController) on 127.0.0.1.
using System;
using System.IO;
using System.Threading;

namespace OldGameServer
{
    public static class Program
    {
        // OldGameServer <port> [content.json]: serves until stdin closes or Ctrl+C.
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: OldGameServer <port> [content.json]");
                return 1;
            }
            string content = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "content.json");
            using (var server = new GameServer(GameContent.Load(content)))
            {
                server.Start(port);
                Console.WriteLine("Old game server listening on 127.0.0.1:" + server.Port);
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                new Thread(() => { while (Console.In.ReadLine() != null) { } stop.Set(); }) { IsBackground = true }.Start();
                stop.Wait();
            }
            return 0;
        }
    }
}
