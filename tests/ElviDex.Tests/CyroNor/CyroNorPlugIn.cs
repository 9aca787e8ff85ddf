using CyroNor;
using CyroNor.Service.Interfaces;
using ElviDex.SDK;
using ElviDex.Tests.TalvoNor;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Host;

namespace ElviDex.Tests.CyroNor
{
    /// <summary>
    /// CyroNor.gha loaded as the host loads it, its services as its components resolve them, and its sign-in: the
    /// plug-in signs in with the refresh token the SDK keeps for its client id (Grasshopper's), which a sign-in with
    /// user and password under that client id stores.
    /// </summary>
    internal static class CyroNorPlugIn
    {
        internal static readonly LoadedPlugIn Loaded = PlugIns.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyroNor.gha"));

        /// <summary>
        /// Resolving only after Loaded has been read makes sure the .gha is loaded before its
        /// container is used; when loading gives nothing, this is null.
        /// </summary>
        internal static ISdGhExternalServicesFacade Facade => Loaded != null ? CyroNorContainer.Container.Resolve<ISdGhExternalServicesFacade>() : null;

        internal static async Task<ITalvoNor> SignIn(BackendFixture backend)
        {
            // Resolved with the plug-in's own client id, so the refresh token this sign-in stores
            // is the one the plug-in signs in with.
            var sdk = backend.Container.Resolve<ITalvoNor>(new[] { new KeyValuePair<string, object>("clientId", Facade.AuthenticationClient.ClientId) });
            await sdk.AuthenticationClient.Authenticate(BackendFixture.User, BackendFixture.Password);
            return sdk;
        }

        internal static IGH_Component Add(Canvas canvas, string name) => (IGH_Component)canvas.Add(name);

        internal static List<IGH_Goo> Data(IGH_Component component, string output) =>
            Canvas.Output(component, output).VolatileData.AllData(true).ToList();
    }
}
