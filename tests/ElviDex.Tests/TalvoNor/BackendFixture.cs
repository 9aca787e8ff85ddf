using System.Net.Http;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using ElviDex.Common.Container;
using ElviDex.SDK;
using ElviDex.SDK.Util;
using Xunit;

namespace ElviDex.Tests.TalvoNor
{
    // one process and one SDK setting for all tests that use the stand-in; the plug-ins' tests also use the host's canvas
    // (global state), so the collection runs apart from the other collections
    [CollectionDefinition("Backend", DisableParallelization = true)]
    public class BackendCollection : ICollectionFixture<BackendFixture> { }

    /// <summary>
    /// Starts the stand-in of the product's servers (stubs/Backend) on free ports, points the SDK at it by its own
    /// settings (sdkconfig.json beside TalvoNor.dll) and resolves the SDK from the container as the plug-ins do.
    /// </summary>
    public class BackendFixture : IDisposable
    {
        public const string User = "user@example.com", Password = "password", WebhookSecret = "webhook-secret";

        private readonly Process process;
        private readonly string sdkConfig;
        private readonly IIocContainer container;
        private readonly List<ITalvoNor> sdks = new List<ITalvoNor>();

        public BackendFixture()
        {
            // Walks up from the test output folder to the folder holding ElviDex.sln; the Backend
            // is started from build/Backend under it.
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "ElviDex.sln")))
                root = Path.GetDirectoryName(root);
            Port = FreePortPair();
            BaseUrl = "http://127.0.0.1:" + Port;
            // Standard input is redirected and never written, so it stays open while this process
            // holds it; --exit-on-stdin-eof ties the Backend's lifetime to that pipe.
            process = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(root, "build", "Backend", "Backend.dll")}\" {Port} --exit-on-stdin-eof")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true,
            });
            // Output is drained so the Backend never blocks writing to a full pipe.
            process.OutputDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            // Polls the root until it answers: 101 tries 200 ms apart, about 20 seconds; the last
            // failure escapes and fails the fixture.
            using (var http = new HttpClient())
                for (var i = 0; ; i++)
                {
                    try { http.GetStringAsync(BaseUrl + "/").Wait(); break; }
                    catch (AggregateException) when (i < 100) { Thread.Sleep(200); }
                }

            sdkConfig = Path.Combine(PathUtil.GetAssemblyPath(typeof(ElviDex.SDK.TalvoNor)), "sdkconfig.json");
            // Written before the container is built and any SDK resolved; deleted again in
            // Dispose.
            File.WriteAllText(sdkConfig, $"{{\"PlatformApiEndpoint\": \"{BaseUrl}\", \"AuthenticationApiEndpoint\": \"{BaseUrl}\"}}");
            // the assemblies the Stargate plug-in (010) names (those not built here are skipped), from the test's folder
            // (xunit runs a shadow copy of the test assembly)
            container = Initializer.InitializeContainer(typeof(BackendFixture).Assembly,
                new[] { "SdCommonLib", "SdPublicLib", "SdTfLib", "TalvoNor", "TalvoNor.SdTf" }, AppDomain.CurrentDomain.BaseDirectory);
        }

        public int Port { get; }

        public string BaseUrl { get; }

        public IIocContainer Container => container;

        /// <summary>A new SDK (its own sign-in state), resolved as 017 resolves it; the tests run one after the other
        /// and share one client id, so one entry of the SDK environment holds their refresh token.</summary>
        public ITalvoNor NewSdk()
        {
            var sdk = container.Resolve<ITalvoNor>(new[] { new KeyValuePair<string, object>("clientId", "elvidex-tests") });
            // Kept so Dispose can log every SDK out.
            sdks.Add(sdk);
            return sdk;
        }

        public async Task<ITalvoNor> SignedIn()
        {
            var sdk = NewSdk();
            await sdk.AuthenticationClient.Authenticate(User, Password);
            return sdk;
        }

        /// <summary>
        /// Returns a port p with p and p + 1 both bindable on loopback at the time of the check; if
        /// p + 1 is taken, a new p is drawn. Both are released again, so they are only known to
        /// have been free then.
        /// </summary>
        private static int FreePortPair()
        {
            while (true)
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                var port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                try
                {
                    var next = new TcpListener(IPAddress.Loopback, port + 1);
                    next.Start();
                    next.Stop();
                    return port;
                }
                catch (SocketException) { }
            }
        }

        public void Dispose()
        {
            // signing out forgets the persisted refresh tokens of the test clients
            foreach (var sdk in sdks)
                sdk.Logout();
            // The Backend is stopped last, after every SDK has logged out.
            File.Delete(sdkConfig);
            if (!process.HasExited)
                process.Kill();
            process.Dispose();
        }
    }
}
