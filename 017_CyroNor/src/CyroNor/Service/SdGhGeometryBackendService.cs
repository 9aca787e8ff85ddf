/*
 * Selects which geometry backend parameters appear as inputs on the GH canvas. One predicate
 * splits a model's parameters into an included set and an excluded set, each sorted by Order. The
 * async overload first loads the backend context for the model and then applies the same
 * selection.
 */
#region namespaces

using CyroNor.Models;
using CyroNor.Service.Interfaces;

using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.GeometryBackend.DTO;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

#endregion namespaces

namespace CyroNor.Service
{
    /// <summary>
    /// Implementation of <see cref="ISdGhGeometryBackendService"/>
    /// </summary>
    public class SdGhGeometryBackendService : ISdGhGeometryBackendService
    {
        private readonly ISdGhExternalServicesFacade facade;

        /// <summary>
        /// Indicates during processing whether a parameter should be included for input on the GH canvas.
        /// </summary>
        private Func<GeometryBackendParameterDto, bool> ParameterIncludedFilter => (dto) =>
        {
            // Button parameters are the only type left out; every other type passes.
            return dto.Type != ParameterTypeEnum.Button;
        };

        public SdGhGeometryBackendService(ISdGhExternalServicesFacade facade)
        {
            this.facade = facade;
        }

        public async Task<IEnumerable<GeometryBackendParameterDto>> GetParametersToIncludeOnGhCanvasAsync(ElviDexModel model)
        {
            var context = await this.facade.GeometryBackendContextService.GetContextAsync(model.PlatformBackendModelId, true);
            return this.GetParametersToIncludeOnGhCanvas(context);
        }

        public IEnumerable<GeometryBackendParameterDto> GetParametersToIncludeOnGhCanvas(IGeometryBackendContext sessionContext)
        {
            // A missing Order sorts as 0, so orders null, -1 and 2 come out as -1, null, 2;
            // OrderBy is stable, so ties keep the dictionary's enumeration order.
            return sessionContext.ModelData.Parameters.Select(x => x.Value).Where(ParameterIncludedFilter).OrderBy(x => x.Order ?? 0);
        }

        public IEnumerable<GeometryBackendParameterDto> GetParametersToExcludeFromGhCanvas(IGeometryBackendContext sessionContext)
        {
            // Negates the same predicate, so this set and the included set never overlap.
            return sessionContext.ModelData.Parameters.Select(x => x.Value).Where(x => !this.ParameterIncludedFilter(x)).OrderBy(x => x.Order ?? 0);
        }
    }
}
