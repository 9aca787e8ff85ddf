using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources
{
    /// <summary>
    /// Analytic capabilities of the geometry backend.
    /// </summary>
    public interface IGeometryBackendAnalyticsApi
    {
        /// <summary>
        /// Queries credit metrics (PUT analytics/credit-metrics).
        /// </summary>
        Task<GeometryBackendResultDto> CreditMetrics(RequestAnalyticsCreditMetricsDto request_dto);
    }
}
