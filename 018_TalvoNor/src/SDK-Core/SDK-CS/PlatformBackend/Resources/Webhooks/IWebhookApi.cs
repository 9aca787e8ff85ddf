using ElviDex.SDK.GeometryBackend.DTO;
using System.Threading.Tasks;

namespace ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces
{
    public interface IWebhookApi
    {
        /// <summary>
        /// Trigger models computation by webhooks. 
        /// Will send a POST request to '{geometry_backend}/api/v2/webhook/{identifier}/{secret}/{model_slug}'
        /// with the provided body as data payload.
        /// </summary>
        Task<GeometryBackendResultDto> Computation(string identifier, string secret, string modelSlug, object body);
        /// <summary>
        /// Trigger models export by webhooks. 
        /// Will send a POST request to '{geometry_backend}/api/v2/webhook/{identifier}/{secret}/{model_slug}/{exportId}'
        /// with the provided body as data payload.
        /// </summary>
        Task<GeometryBackendResultDto> Export(string identifier, string secret, string modelSlug, string exportId, object body);
    }
}
