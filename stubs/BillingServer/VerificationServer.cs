// Stand-in for the game's billing verification server: checks each purchase token against the store's public key.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BillingServer
{
    /// <summary>
    /// Listens on 127.0.0.1; each connection sends one JSON line (app, productId, token, account) and gets
    /// {"result":"Success"} when the store signed the token for that product and it was not used before,
    /// {"result":"Refused"} otherwise.
    /// </summary>
    public sealed class VerificationServer : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly RSA _storeKey = RSA.Create();
        private readonly HashSet<string> _usedOrders = new HashSet<string>();
        private int _requests;

        public VerificationServer(int port)
        {
            using (var stream = typeof(VerificationServer).Assembly.GetManifestResourceStream("StorePublicKey.pem"))
            using (var reader = new StreamReader(stream))
            {
                _storeKey.ImportFromPem(reader.ReadToEnd());
            }
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        public int Requests
        {
            get { return _requests; }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    using (var client = _listener.AcceptTcpClient())
                    {
                        var stream = client.GetStream();
                        var line = new StreamReader(stream).ReadLine();
                        Interlocked.Increment(ref _requests);
                        var writer = new StreamWriter(stream) { AutoFlush = true };
                        writer.WriteLine(JsonConvert.SerializeObject(new { result = Verify(line) ? "Success" : "Refused" }));
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
                // Stopped before the first client came.
            }
        }

        private bool Verify(string line)
        {
            try
            {
                var request = JObject.Parse(line);
                var parts = ((string)request["token"]).Split('.');
                var data = Convert.FromBase64String(parts[0]);
                if (!_storeKey.VerifyData(data, Convert.FromBase64String(parts[1]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                {
                    return false;
                }
                var purchase = JObject.Parse(Encoding.UTF8.GetString(data));
                lock (_usedOrders)
                {
                    return (string)purchase["productId"] == (string)request["productId"] && _usedOrders.Add((string)purchase["orderId"]);
                }
            }
            catch (Exception e) when (e is FormatException || e is JsonException || e is IndexOutOfRangeException || e is NullReferenceException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            _listener.Stop();
            _storeKey.Dispose();
        }
    }
}
