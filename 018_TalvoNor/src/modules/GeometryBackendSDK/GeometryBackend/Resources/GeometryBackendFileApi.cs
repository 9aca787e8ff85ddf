using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using ElviDex.SDK.GeometryBackend.Resources.Interfaces;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources
{
    /// <summary>
    /// Api specific implementation for file operations on the geometry backend.
    /// </summary>
    public class GeometryBackendFileApi : IGeometryBackendFileApi
    {
        // Using base API implementation to make REST API calls and handle authentication.
        private GeometryBackendBaseApi api;

        #region methods

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="api">API implementation to use for the Geometry Backend REST API calls.</param>
        internal GeometryBackendFileApi(GeometryBackendBaseApi api)
        {
            this.api = api;
        }
        #endregion

        /// <inheritdocs/>
        public Task<GeometryBackendResultDto> List(string sessionId, string paramId, string offset = null)
        {
            var offsetString = string.IsNullOrEmpty(offset) ? "" : $"?offset={offset}";
            return api.Get<GeometryBackendResultDto>($"session/{sessionId}/file/{paramId}/list{offsetString}");
        }

        /// <inheritdocs/>
        public Task<GeometryBackendResultDto> Get(string sessionId, string paramId, string fileId)
        {
            return api.Get<GeometryBackendResultDto>($"session/{sessionId}/file/{paramId}/{fileId}");
        }

        /// <inheritdocs/>
        public Task<GeometryBackendResultDto> Delete(string sessionId, string paramId, string fileId)
        {
            return api.Delete<GeometryBackendResultDto>($"session/{sessionId}/file/{paramId}/{fileId}");
        }

        /// <inheritdocs/>
        public Task<GeometryBackendResultDto> RequestUpload(string sessionId, RequestFileUploadDto body)
        {
            return api.Post<GeometryBackendResultDto, RequestFileUploadDto>($"session/{sessionId}/file/upload", null, body);
        }
    }
}
