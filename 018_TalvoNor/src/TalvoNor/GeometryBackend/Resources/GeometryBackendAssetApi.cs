using ElviDex.SDK.GeometryBackend.Resources.Interfaces;
using System.IO;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources
{
    /// <summary>
    /// Api specific implementation for asset resources of the geometry backend.
    /// </summary>
    internal class GeometryBackendAssetApi : IGeometryBackendAssetApi
    {
        // Using base API implementation to make REST API calls and handle authentication.
        private GeometryBackendBaseApi api;

        #region methods

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="api">API implementation to use for the Geometry Backend REST API calls.</param>
        internal GeometryBackendAssetApi(GeometryBackendBaseApi api)
        {
            this.api = api;
        }

        #endregion

        /// <inheritdocs/>
        public Task<Stream> GetAsset(string url)
        {
            return api.GetStream(url);
        }
    }
}
