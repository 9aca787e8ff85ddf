/*
 * Rhino command that connects the plug-in to the Stargate service. LaunchStargate logs in through
 * the facade's SDK object. In a continuation it fetches the service config, then creates and
 * initializes a client against the first endpoint. It registers this host, attaches event handlers
 * and adds five command types. Finally it hands the client to the plug-in, which disposes any
 * earlier one. RunCommand returns before any of this finishes, and all results and errors appear
 * only on the Rhino command line.
 */
using System.Runtime.InteropServices;
using Rhino;
using Rhino.Commands;
using ElviDex.Public.Logging;
using ElviDex.Public.Rhino.Ui;
using ElviDex.SDK.Stargate.Client.Interfaces;
using ElviDex.SDK.Stargate.Commands.Interfaces;
using ElviDex.SDK.Stargate.Dto.Commands;
using SdRhinoStargateClient;
using ElviDex.SDK.Stargate;
using ElviDex.Common.Rhino.Logging;
using System.Reflection;
using System.Net;
using System;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK;
using System.Linq;

namespace SdRhinoStargateClient
{
    [Guid("336942E6-FD00-4B2B-A116-D208725C9C57")]
    public class StargateCommand : Command
    {
        public StargateCommand()
        {
            Instance = this;
        }

        public static StargateCommand Instance { get; private set; }

        public override string EnglishName => "ElviDex";

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            RhinoApp.WriteLine("Launching connection to Stargate");

            // Does not wait. Login and connection run in the background after the command has
            // already returned.
            LaunchStargate();

            return Result.Success;
        }

        public void LaunchStargate()
        {
            IPlatformClient platformClient = SdRhinoStargateClient.Instance.Facade.PlatformClient;
            ITalvoNor sdk = SdRhinoStargateClient.Instance.Facade.TalvoNor;

            // Log messages to the console
            ILogMessageReporterRhinoConsolePublic logMessageConsole = SdRhStargateIocContainer.Container.Resolve<ILogMessageReporterRhinoConsolePublic>();
            // Lets Trace-level messages reach the Rhino console.
            logMessageConsole.MinLevel = LogMessageLevel.Trace;

            // Login
            sdk.Login()
            .ContinueWith(async task =>
            {
                // Only a faulted login stops here, and its exception is not printed.
                if (task.IsFaulted)
                {
                    RhinoApp.WriteLine("ElviDex login failed.");
                    return;
                }

                // Covers everything after login. StargateException gets its own message, and any
                // other exception gets the generic one.
                try
                {
                    // Get the endpoint of the Stargate service
                    var config = await platformClient.StargateApi.GetConfig();
                    // Takes the first value of the endpoint collection. An empty collection gives
                    // null and ends in the StargateException message below.
                    string endpoint = config.Endpoint.Values.FirstOrDefault();
                    if (endpoint == null)
                        throw new StargateException("Could not determine endpoint of Stargate service.");

                    // Create the Stargate client
                    var client = new StargateClient(endpoint, platformClient.AuthenticationClient);
                    // The client is initialized before it registers.
                    await client.InitAsync();

                    // Collect information to register with stargate
                    // These will get displayed in the user interface (Dashboard)
                    var clientName = "Rhino 8";
                    // If the assembly has no informational version attribute, this throws and the
                    // generic catch reports it.
                    var clientVersion = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
                    var hostOs = Environment.OSVersion.VersionString;
                    var hostName = System.Net.Dns.GetHostName();
                    var userName = Environment.UserName;
                    // The Id returned by registration is printed and stored along with the client.
                    var ipv = await client.RegisterAsync(clientName, clientVersion, hostOs, hostName, userName);
                    string clientId = ipv.Id;
                    RhinoApp.WriteLine($"Registered with ElviDex Stargate as {clientName} {clientVersion}, host OS {hostOs}, hostname {hostName}, username {userName}.");
                    RhinoApp.WriteLine("Stargate client id: " + ipv.Id + ".");

                    // Define some handlers for events send by stargate
                    client.OnDisconnect += (cl, ev) =>
                    {
                        RhinoApp.WriteLine(ev.ToString());
                        RhinoApp.WriteLine("Try re-connecting using command \"" + EnglishName + "\"");
                    };
                    client.OnError += (cl, ev) =>
                    {
                        RhinoApp.WriteLine("StargateErrorEvent: " + ev.Message);
                    };
                    client.OnMessageReceived += (cl, ev) =>
                    {
                        RhinoApp.WriteLine(ev.ToString());
                    };

                    // Add commands
                    client.AddCommand<IBakeDataCommand>(SdRhStargateIocContainer.Container);
                    client.AddCommand<IGetDataCommand>(SdRhStargateIocContainer.Container);
                    client.AddCommand<IGetSupportedDataCommand>(SdRhStargateIocContainer.Container);
                    client.AddCommand<IStatusCommand>(SdRhStargateIocContainer.Container);
                    client.AddCommand<IPrepareModelCommand>(SdRhStargateIocContainer.Container);

                    // Store the client
                    SdRhinoStargateClient.Instance.SetStargateClient(client,clientId);
                }
                catch (StargateException ex1)
                {
                    RhinoApp.WriteLine("A ElviDex Stargate exception happened in command " + EnglishName + ": " + ex1.Message);
                }
                catch (Exception ex2)
                {
                    RhinoApp.WriteLine("An exception happened in command " + EnglishName + ": " + ex2.Message);
                }
            });
        }
    }
}
