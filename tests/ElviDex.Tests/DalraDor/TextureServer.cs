/*
 * Serves one fixed PNG over TLS on a loopback port, whatever the request path. The constructor
 * finds the repository root, turns the build's server certificate and key into a PKCS#12 file with
 * the openssl tool, loads and deletes that file, renders the 16x16 image once, and starts the
 * accept loop. Each connection gets a TLS 1.2 handshake, has its request line and User-Agent
 * recorded, and is sent the image before it closes.
 */
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace ElviDex.Tests.DalraDor
{
    /// <summary>
    /// A web server for texture images on 127.0.0.1: the components download textures from https URLs only, so it serves
    /// TLS with the backend stand-in's certificate (trusted by stubs/Backend/trust-cert.sh). Every path answers a 16x16
    /// PNG of one colour; the requests are recorded.
    /// </summary>
    internal sealed class TextureServer : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly X509Certificate2 certificate;
        private readonly byte[] png;

        public TextureServer(Color colour)
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries' directory until the solution file is found; if none
            // exists, GetDirectoryName reaches null and Path.Combine throws.
            while (!File.Exists(Path.Combine(root, "ElviDex.sln")))
                root = Path.GetDirectoryName(root);
            var cert = Path.Combine(root, "build", "Backend", "cert");
            var pfx = Path.Combine(Path.GetTempPath(), "elvidex-texture-server-" + Guid.NewGuid().ToString("N") + ".pfx");
            // Mono reads PKCS#12 with the older ciphers only
            using (var openssl = Process.Start(new ProcessStartInfo("openssl", $"pkcs12 -export -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -in \"{cert}/server.crt\" -inkey \"{cert}/server.key\" -out \"{pfx}\" -passout pass:") { UseShellExecute = false }))
                openssl.WaitForExit();
            // The empty password matches -passout pass: above, and the temporary file is deleted
            // once loaded.
            certificate = new X509Certificate2(pfx, "");
            File.Delete(pfx);
            using (var bitmap = new Bitmap(16, 16))
            using (var stream = new MemoryStream())
            {
                using (var g = Graphics.FromImage(bitmap))
                    g.Clear(colour);
                bitmap.Save(stream, ImageFormat.Png);
                png = stream.ToArray();
            }
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>
        /// The port is read from the listener, which took a free one from port 0 when started.
        /// </summary>
        public string Url(string path) => $"https://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/{path}";

        /// <summary>The request lines and user agents received.</summary>
        public List<(string request, string userAgent)> Requests { get; } = new List<(string, string)>();

        private async Task Serve()
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (ObjectDisposedException) { return; }
                catch (SocketException) { return; }
                using (client)
                using (var tls = new SslStream(client.GetStream()))
                {
                    // Only TLS 1.2 is offered, and no client certificate is asked for.
                    tls.AuthenticateAsServer(certificate, false, SslProtocols.Tls12, false);
                    var reader = new StreamReader(tls, Encoding.ASCII);
                    var request = reader.ReadLine();
                    string line, agent = null;
                    // Reads headers up to the blank line that ends them; 11 is the length of
                    // "User-Agent:".
                    while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                        if (line.StartsWith("User-Agent:", StringComparison.OrdinalIgnoreCase))
                            agent = line.Substring(11).Trim();
                    // Locked because tests read Requests from another thread while this loop
                    // appends to it.
                    lock (Requests)
                        Requests.Add((request, agent));
                    // A fixed Content-Length with Connection: close lets the client read the whole
                    // image before the using blocks close the connection.
                    var head = Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Type: image/png\r\nContent-Length: {png.Length}\r\nConnection: close\r\n\r\n");
                    tls.Write(head, 0, head.Length);
                    tls.Write(png, 0, png.Length);
                    tls.Flush();
                }
            }
        }

        public void Dispose() => listener.Stop();
    }
}
