using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.GeometryBackend.DTO;
using CyroNor.Models;
using CyroNor.Service.Interfaces;

namespace CyroNor.Service
{
    /// <summary>
    /// Singleton service for interacting with geometry backends.
    /// </summary>
    public class SdGhGeometryBackendServiceSingleton : ISdGhGeometryBackendService
    {
        private readonly ISdGhExternalServicesFacade facade;

        /// <summary>
        /// Initializes a new instance of the <see cref="SdGhGeometryBackendServiceSingleton"/> class.
        /// </summary>
        /// <param name="facade"> A <see cref="ISdGhExternalServicesFacade"/> instance.</param>
        public SdGhGeometryBackendServiceSingleton(
            ISdGhExternalServicesFacade facade)
        {
            this.facade = facade;
        }

        /// <inheritdoc />
        public async Task<IEnumerable<GeometryBackendParameterDto>> GetParametersToIncludeOnGhCanvasAsync(
            ElviDexModel model)
        {
            var sessionContext = await facade.GeometryBackendContextCache.GetContextAsync(model.PlatformBackendModelId, true, null);
            return GetParametersToIncludeOnGhCanvas(sessionContext);
        }

        /// <inheritdoc />
        public IEnumerable<GeometryBackendParameterDto> GetParametersToIncludeOnGhCanvas(
            IGeometryBackendContext sessionContext)
        {
            return sessionContext.ModelData.Parameters
                .Select(x => x.Value)
                .Where(ParameterIncludedFilter)
                .Where(x => !x.Hidden)
                .OrderBy(x => x.Order ?? 0);
        }

        /// <inheritdoc />
        public IEnumerable<GeometryBackendParameterDto> GetParametersToExcludeFromGhCanvas(
            IGeometryBackendContext sessionContext)
        {
            return sessionContext.ModelData.Parameters
                .Select(x => x.Value)
                .Where(x => !ParameterIncludedFilter.Invoke(x))
                .OrderBy(x => x.Order ?? 0);
        }

        /// <summary>
        /// Func which determines whether parameters should be included on the GH canvas as components or excluded.
        /// </summary>
        private readonly Func<GeometryBackendParameterDto, bool> ParameterIncludedFilter = dto =>
        {
            if (dto.Type == ParameterTypeEnum.Bool ||
                dto.Type == ParameterTypeEnum.Event ||
                dto.Type == ParameterTypeEnum.Download ||
                dto.Type == ParameterTypeEnum.Color)
                return false;

            return true;
        };
    }
}
