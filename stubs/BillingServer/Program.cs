// Stand-in for the game's billing verification server: starts it on 127.0.0.1 (port from the first argument, 5070 by default).
using System;
using System.Threading;

namespace BillingServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var server = new VerificationServer(args.Length > 0 ? int.Parse(args[0]) : 5070))
            {
                Console.WriteLine("Billing server on 127.0.0.1:" + server.Port);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
