// Stand-in for the product's servers: one local process on 127.0.0.1 that answers as the sign-in service
// (OAuth token grants), the platform REST API (/api/v1, webhooks), the geometry backend (/api/v2) and the
// Stargate websocket service. Start: dotnet Backend.dll <port> [--tls-port <port>] [--exit-on-stdin-eof]
// HTTP is served on <port>; the same routes and the Stargate websocket are served with TLS on the TLS port
// (default <port>+1) when the certificate made by stubs/Backend/trust-cert.sh exists (build/Backend/cert).
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Backend;

if (args.Length < 1 || !int.TryParse(args[0], out var port))
{
    Console.Error.WriteLine("usage: dotnet Backend.dll <port> [--tls-port <port>] [--exit-on-stdin-eof]");
    return 2;
}
var tlsPort = port + 1;
var tlsIndex = Array.IndexOf(args, "--tls-port");
if (tlsIndex > 0 && tlsIndex + 1 < args.Length)
    tlsPort = int.Parse(args[tlsIndex + 1]);

var certDir = Path.Combine(AppContext.BaseDirectory, "cert");
X509Certificate2 certificate = null;
if (File.Exists(Path.Combine(certDir, "server.crt")) && File.Exists(Path.Combine(certDir, "server.key")))
{
    var pem = X509Certificate2.CreateFromPemFile(Path.Combine(certDir, "server.crt"), Path.Combine(certDir, "server.key"));
    certificate = X509CertificateLoader.LoadPkcs12(pem.Export(X509ContentType.Pkcs12), null);
}
else
    Console.Error.WriteLine("No certificate in " + certDir + ": run stubs/Backend/trust-cert.sh; serving HTTP only (no Stargate over wss).");

var store = new Store(tlsPort);
var builder = WebApplication.CreateSlimBuilder();
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.WebHost.ConfigureKestrel(options =>
{
    options.Limits.MaxRequestBodySize = null;
    options.Listen(IPAddress.Loopback, port);
    if (certificate != null)
        options.Listen(IPAddress.Loopback, tlsPort, listen => listen.UseHttps(certificate));
});
var app = builder.Build();
app.UseWebSockets();
app.Use(async (context, next) =>
{
    try { await next(); }
    catch (HttpError e) { await Http.Write(context, e.Status, e.Body); }
    catch (Exception e) when (!context.Response.HasStarted)
    {
        Console.Error.WriteLine(e);
        await Http.Write(context, 500, HttpError.Platform(500, "Internal error", e.Message).Body);
    }
});

Auth.Map(app, store);
Platform.Map(app, store);
Geometry.Map(app, store);
Stargate.Map(app, store);

if (args.Contains("--exit-on-stdin-eof"))
    _ = Task.Run(() => { while (Console.In.ReadLine() != null) { } app.Lifetime.StopApplication(); });

Console.WriteLine($"ElviDex backend stand-in: http://127.0.0.1:{port}" + (certificate != null ? $", https/wss://127.0.0.1:{tlsPort}" : ""));
app.Run();
return 0;
