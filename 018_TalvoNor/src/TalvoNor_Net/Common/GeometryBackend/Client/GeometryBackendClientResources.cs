using ElviDex.SDK.GeometryBackend.Resources;
using ElviDex.SDK.GeometryBackend.Resources.Interfaces;
using System;

namespace ElviDex.SDK.GeometryBackend.Client
{
    /// <summary>
    /// Bundles all geometry backend API resources sharing one base API.
    /// </summary>
    public class GeometryBackendClientResources : IGeometryBackendClientResources, IDisposable
    {
        private GeometryBackendBaseApi api;

        /// <summary>
        /// Constructs the resources for the given model view URL and token.
        /// </summary>
        /// <param name="modelViewUrl"></param>
        /// <param name="token"></param>
        public GeometryBackendClientResources(string modelViewUrl, string token)
        {
            api = new GeometryBackendBaseApi(modelViewUrl, token);
            Analytics = new GeometryBackendAnalyticsApi(api);
            Asset = new GeometryBackendAssetApi(api);
            Export = new GeometryBackendExportApi(api);
            Output = new GeometryBackendOutputApi(api);
            Session = new GeometryBackendSessionApi(api);
            File = new GeometryBackendFileApi(api);
            Gltf = new GeometryBackendGltfApi(api);
            Model = new GeometryBackendModelApi(api);
            ModelState = new GeometryBackendModelStateApi(api);
            Sdtf = new GeometryBackendSdtfApi(api);
            this.System = new GeometryBackendSystemApi(api);
        }

        /// <summary>
        /// The analytics API.
        /// </summary>
        public IGeometryBackendAnalyticsApi Analytics { get; }

        /// <summary>
        /// The asset API.
        /// </summary>
        public IGeometryBackendAssetApi Asset { get; }

        /// <summary>
        /// The export API.
        /// </summary>
        public IGeometryBackendExportApi Export { get; }

        /// <summary>
        /// The output API.
        /// </summary>
        public IGeometryBackendOutputApi Output { get; }

        /// <summary>
        /// The session API.
        /// </summary>
        public IGeometryBackendSessionApi Session { get; }

        /// <summary>
        /// The file API.
        /// </summary>
        public IGeometryBackendFileApi File { get; }

        /// <summary>
        /// The glTF API.
        /// </summary>
        public IGeometryBackendGltfApi Gltf { get; }

        /// <summary>
        /// The model API.
        /// </summary>
        public IGeometryBackendModelApi Model { get; }

        /// <summary>
        /// The model state API.
        /// </summary>
        public IGeometryBackendModelStateApi ModelState { get; }

        /// <summary>
        /// The SDTF API.
        /// </summary>
        public IGeometryBackendSdtfApi Sdtf { get; }

        /// <summary>
        /// The system API.
        /// </summary>
        public IGeometryBackendSystemApi System { get; }

        /// <summary>
        /// Disposes the underlying base API.
        /// </summary>
        public void Dispose()
        {
            api.Dispose();
        }
    }
}
