using CyroNor.Models;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.GeometryBackend.DTO;

namespace CyroNor.Service.Interfaces
{
    /// <summary>
    /// Which parameters of a model's geometry backend session the components show on the canvas.
    /// </summary>
    public interface ISdGhGeometryBackendService
    {
        Task<IEnumerable<GeometryBackendParameterDto>> GetParametersToIncludeOnGhCanvasAsync(ElviDexModel model);

        IEnumerable<GeometryBackendParameterDto> GetParametersToIncludeOnGhCanvas(IGeometryBackendContext sessionContext);

        IEnumerable<GeometryBackendParameterDto> GetParametersToExcludeFromGhCanvas(IGeometryBackendContext sessionContext);
    }
}
