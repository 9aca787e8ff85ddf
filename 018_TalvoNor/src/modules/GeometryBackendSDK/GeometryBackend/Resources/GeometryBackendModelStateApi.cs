using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.Resources.Interfaces;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources
{
    /// <summary>
    /// Api specific implementation for model state operations on the geometry backend.
    /// </summary>
    public class GeometryBackendModelStateApi : IGeometryBackendModelStateApi
    {
        // Using base API implementation to make REST API calls and handle authentication.
        private GeometryBackendBaseApi api;

        #region methods

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="api">API implementation to use for the Geometry Backend REST API calls.</param>
        internal GeometryBackendModelStateApi(GeometryBackendBaseApi api)
        {
            this.api = api;
        }
        #endregion
        /// <inheritdocs/>
        public Task<GeometryBackendResultDto> Get(string modelStateId)
        {
            return api.Get<GeometryBackendResultDto>($"model-state/{modelStateId}");
        }
    }
}
