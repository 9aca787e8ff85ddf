/*
 * Serves in-memory bodies over plain HTTP on the loopback address. The constructor picks a port
 * and starts an HttpListener and a background loop, and Add registers a body under a path. The
 * loop answers each request from that table, or with 404, until Dispose closes the listener.
 */
using System.Net;
using System.Net.Sockets;

namespace ElviDex.Tests.DalraDor
{
    /// <summary>
    /// Serves files from memory on 127.0.0.1 (a free port) with the content type given for each, as a web server would.
    /// </summary>
    internal sealed class LocalHttpServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, (string contentType, byte[] body)> files = new Dictionary<string, (string, byte[])>();

        public LocalHttpServer()
        {
            // Binding to port 0 lets the OS pick a free port, which is released here and then
            // claimed by the HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Serve);
        }

        public string Url { get; }

        /// <summary>Serves the file under this name; returns its URL.</summary>
        public string Add(string name, string contentType, byte[] body)
        {
            lock (files) files[name] = (contentType, body);
            return Url + name;
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // Closing the listener makes GetContextAsync throw, which ends the loop.
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                (string contentType, byte[] body) file;
                bool found;
                // The leading slash is trimmed so that a name added as "a.png" matches the request
                // path "/a.png". The table is locked because Add may run on another thread.
                lock (files) found = files.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out file);
                context.Response.StatusCode = found ? 200 : 404;
                if (found)
                {
                    context.Response.ContentType = file.contentType;
                    context.Response.ContentLength64 = file.body.Length;
                    context.Response.OutputStream.Write(file.body, 0, file.body.Length);
                }
                context.Response.Close();
            }
        }

        public void Dispose() => listener.Close();
    }
}
