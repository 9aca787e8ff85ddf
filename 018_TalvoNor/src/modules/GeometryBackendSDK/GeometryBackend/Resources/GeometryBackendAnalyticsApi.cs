using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources
{
    /// <summary>
    /// Api specific implementation for analytic capabilities of the geometry backend.
    /// </summary>
    internal class GeometryBackendAnalyticsApi : IGeometryBackendAnalyticsApi
    {
        // Using base API implementation to make REST API calls and handle authentication.
        private GeometryBackendBaseApi api;

        #region methods

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="api">API implementation to use for the Geometry Backend REST API calls.</param>
        internal GeometryBackendAnalyticsApi(GeometryBackendBaseApi api)
        {
            this.api = api;
        }
        #endregion

        /// <inheritdocs/>
        public Task<GeometryBackendResultDto> CreditMetrics(RequestAnalyticsCreditMetricsDto request_dto)
        {
            return api.Put<GeometryBackendResultDto, RequestAnalyticsCreditMetricsDto>("analytics/credit-metrics", null, request_dto);
        }
    }
}
