// Stand-in for the services' web servers: a plain HTTP server on 127.0.0.1 (a free port) that hands each GET request to its subclass.
using System;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LoopbackHttp
{
    public abstract class LoopbackHttpServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private Thread _thread;

        // The server's address, e.g. http://127.0.0.1:50123 (no slash at the end).
        public string Address { get; private set; }

        public int Port { get; private set; }

        public string Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + Port;
            _listener.Prefixes.Add(Address + "/");
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true, Name = GetType().Name };
            _thread.Start();
            return Address;
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                var response = context.Response;
                try
                {
                    string contentType;
                    byte[] body = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString, out contentType);
                    if (body == null)
                    {
                        response.StatusCode = 404;
                        body = Encoding.UTF8.GetBytes("Not found");
                        contentType = "text/plain";
                    }
                    response.ContentType = contentType;
                    response.ContentLength64 = body.Length;
                    response.OutputStream.Write(body, 0, body.Length);
                }
                catch (Exception e)
                {
                    response.StatusCode = 500;
                    Console.WriteLine(GetType().Name + ": " + e.Message);
                }
                finally
                {
                    response.Close();
                }
            }
        }

        // The answer to a GET of this path with these query values; null when there is nothing at the path.
        protected abstract byte[] Answer(string path, NameValueCollection query, out string contentType);

        protected static byte[] Json(string json, out string contentType)
        {
            contentType = "application/json";
            return Encoding.UTF8.GetBytes(json);
        }

        public void Dispose()
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
            }
            _listener.Close();
        }
    }
}
