/*
 * Contract for obtaining a geometry backend session context for a platform model id.
 */
using System.Threading.Tasks;
using ElviDex.SDK.GeometryBackend;

namespace SdRhinoStargateClient.Services.Interfaces
{
    public interface IGeometryBackendContextService
    {
        Task<IGeometryBackendContext> GetContextAsync(string platformModelId);
    }
}
