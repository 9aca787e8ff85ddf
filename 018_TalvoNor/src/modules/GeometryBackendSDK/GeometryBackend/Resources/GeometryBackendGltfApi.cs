using ElviDex.SDK.Client;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.Resources.Interfaces;
using ElviDex.SDK.Util;
using System.IO;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources
{
    /// <summary>
    /// Api specific implementation for gltf operations on the geometry backend.
    /// </summary>
    internal class GeometryBackendGltfApi : IGeometryBackendGltfApi
    {
        // Using base API implementation to make REST API calls and handle authentication.
        private GeometryBackendBaseApi api;

        #region methods

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="api">API implementation to use for the Geometry Backend REST API calls.</param>
        internal GeometryBackendGltfApi(GeometryBackendBaseApi api)
        {
            this.api = api;
        }
        #endregion

        /// <inheritdocs/>
        public async Task<GeometryBackendResultDto> Upload(string sessionId, Stream data, GltfContentType type = GltfContentType.Binary, RequestGltfUploadQueryConversion queryConvert = RequestGltfUploadQueryConversion.NONE)
        {
            var headers = new HttpHeadersType();
            headers.Add("Content-Type", type.GetEnumMemberValue(), HttpHeaderTypeEnum.Content);
            return await api.Post<GeometryBackendResultDto>($"session/{sessionId}/gltf?conversion={queryConvert.GetEnumMemberValue()}", headers, data);
        }
    }
}
