/*
 * Rhino plug-in object. Its constructor builds the container, publishes itself as the static
 * Instance and then resolves the services facade, so commands can reach Instance.Facade. It also
 * keeps the single active Stargate client and its id.
 */
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.PlugIns;
using Rhino.UI;
using System;
using SdRhinoStargateClient.Service.Interfaces;
using ElviDex.SDK.Stargate;
using ElviDex.SDK;

namespace SdRhinoStargateClient
{
    public class SdRhinoStargateClient : PlugIn
    {
        public SdRhinoStargateClient()
        {
            SdRhStargateIocContainer.Install();
            Instance = this;
            Instance.Facade = SdRhStargateIocContainer.Container.Resolve<ISdRhStargateClientServicesFacade>();
        }

        public ISdRhStargateClientServicesFacade Facade { get; private set; }

        public IStargateClient StargateClient { get; private set; }
        public String StargateClientId { get; private set; }
        /// <summary>
        /// A different client, null included, disposes the current one first. Passing the same
        /// client again keeps it alive and only updates the id.
        /// </summary>
        public void SetStargateClient(IStargateClient client, String id)
        {
            if (StargateClient != null && StargateClient != client)
                StargateClient.Dispose();
            StargateClient = client;
            StargateClientId = id;
        }

        public static SdRhinoStargateClient Instance { get; private set; }
    }
}
