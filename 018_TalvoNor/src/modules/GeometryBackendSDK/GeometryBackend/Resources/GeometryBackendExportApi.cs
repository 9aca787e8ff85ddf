using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using ElviDex.SDK.GeometryBackend.Resources.Interfaces;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources
{
    /// <summary>
    /// Api specific implementation for export operations on the geometry backend.
    /// </summary>
    public class GeometryBackendExportApi : IGeometryBackendExportApi
    {
        // Using base API implementation to make REST API calls and handle authentication.
        private GeometryBackendBaseApi api;

        #region methods

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="api">API implementation to use for the Geometry Backend REST API calls.</param>
        internal GeometryBackendExportApi(GeometryBackendBaseApi api)
        {
            this.api = api;
        }
        #endregion

        /// <inheritdocs/>
        public Task<GeometryBackendResultDto> Compute(string sessionId, RequestExportDto body)
        {
            return api.Put<GeometryBackendResultDto, RequestExportDto>($"session/{sessionId}/export", null, body);
        }

        /// <inheritdocs/>
        public Task<GeometryBackendResultDto> Compute(string sessionId, RequestExportsAndOutputsDto body)
        {
            return api.Put<GeometryBackendResultDto, RequestExportsAndOutputsDto>($"session/{sessionId}/export", null, body);
        }

        /// <inheritdocs/>
        public Task<GeometryBackendResultDto> GetCache(string sessionId, RequestCacheDto body)
        {
            return api.Put<GeometryBackendResultDto, RequestCacheDto>($"session/{sessionId}/export/cache", null, body);
        }

        /// <inheritdocs/>
        public Task<GeometryBackendResultDto> GetCache(string sessionId, RequestExportsAndOutputsDto body)
        {
            return api.Put<GeometryBackendResultDto, RequestExportsAndOutputsDto>($"session/{sessionId}/export/cache", null, body);
        }

        /// <inheritdocs/>
        public Task<GeometryBackendResultDto> UpdateDefinitions(string modelId, RequestExportDefinitionDto body)
        {
            return api.Patch<GeometryBackendResultDto, RequestExportDefinitionDto>($"model/{modelId}/export", null, body);
        }
    }
}
