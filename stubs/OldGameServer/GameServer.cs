// Stand-in for the older version's game server: the TCP listener. Each message either way is 4 bytes of length
// (high byte first), then a JSON command line or a binary command (first byte its code); each command gets one reply, in order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace OldGameServer
{
    public sealed class GameServer : IDisposable
    {
        private readonly CommandHandler _handler;
        private readonly List<TcpClient> _clients = new List<TcpClient>();
        private TcpListener _listener;

        public GameServer(GameContent content)
        {
            _handler = new CommandHandler(content);
        }

        public int Port { get; private set; }

        // Listens on 127.0.0.1; port 0 takes a free one (see Port).
        public void Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                lock (_clients)
                {
                    _clients.Add(client);
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            var session = new Session();
            try
            {
                using (NetworkStream stream = client.GetStream())
                {
                    byte[] request;
                    while ((request = ReadMessage(stream)) != null)
                    {
                        byte[] reply = _handler.Handle(session, request);
                        byte[] length = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(reply.Length));
                        stream.Write(length, 0, 4);
                        stream.Write(reply, 0, reply.Length);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                // the client left, or the server stops
            }
            finally
            {
                client.Close();
            }
        }

        private static byte[] ReadMessage(Stream stream)
        {
            byte[] length = ReadExactly(stream, 4);
            if (length == null)
            {
                return null;
            }
            return ReadExactly(stream, IPAddress.NetworkToHostOrder(BitConverter.ToInt32(length, 0)));
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            int done = 0;
            while (done < count)
            {
                int read = stream.Read(buffer, done, count - done);
                if (read == 0)
                {
                    return null;
                }
                done += read;
            }
            return buffer;
        }

        public void Dispose()
        {
            if (_listener != null)
            {
                _listener.Stop();
            }
            lock (_clients)
            {
                foreach (TcpClient client in _clients)
                {
                    client.Close();
                }
            }
        }
    }
}
