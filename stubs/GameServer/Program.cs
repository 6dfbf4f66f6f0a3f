// Stand-in for the game's server: starts it on 127.0.0.1 at the port given on the command line.
using System;
using System.Threading;
using Networking;

namespace GameServer
{
    public static class Program
    {
        // GameServer <port> [protocol version] [clock offset in seconds]
        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: GameServer <port> [protocol version] [clock offset in seconds]");
                Environment.Exit(2);
            }

            short version = args.Length > 1 ? short.Parse(args[1]) : NetworkManager.Version;
            var clockOffset = TimeSpan.FromSeconds(args.Length > 2 ? double.Parse(args[2]) : 0);
            var server = new Server(version, clockOffset);
            server.Start(int.Parse(args[0]));
            Console.WriteLine($"Game server (protocol version {version}) listening on 127.0.0.1:{server.Port}");
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            stop.Wait();
            server.Stop();
        }
    }
}
