using ElviDex.Common.Container;
using ElviDex.SDK.GeometryBackend.DTO;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// Utility singleton implementation for geometry backend features that don't fit into other categories.
    /// </summary>
    public class GeometryBackendUtilSingleton : IGeometryBackendUtil, INeedsLateDependencyResolving
    {
        /// <inheritdoc/>
        public bool ParameterTypeRequiresSdtf(ParameterTypeEnum type)
        {
            return ParameterTypeRequiresSdtf(type.ToString());
        }

        private bool ParameterTypeRequiresSdtf(string type)
        {
            if (type == null || type.Length < 2)
                return false;

            // Only types starting with lower-case 's' and then upper-case letters are considered as requiring SDTF uploads
            if (type[0] is 's')
            {
                if (char.IsUpper(type[1]))
                    return true;
            }

            return false;
        }

        private IEnumerable<IParameterDataBuilder> ParameterDataBuilders { get; set; }

        /// <summary>
        /// Finds a supported builder.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        /// <param name="data">Data.</param>
        /// <param name="foundBuilder">Found builder.</param>
        /// <returns>True if builder found.</returns>
        private bool TryGetSupportedBuilder(GeometryBackendParameterDto parameter, object data, out IParameterDataBuilder foundBuilder)
        {
            foundBuilder = ParameterDataBuilders.Where(db => db.IsSupported(parameter, data)).FirstOrDefault();
            return foundBuilder != null;
        }

        /// <inheritdocs/>
        public void ResolveLateDependencies(IIocContainer container)
        {
            ParameterDataBuilders = container.ResolveAll<IParameterDataBuilder>().OrderByDescending(b => b.Priority);
        }

        /// <inheritdocs/>
        public IParameterData CreateParameterData(GeometryBackendParameterDto parameter, object data)
        {
            if (TryGetSupportedBuilder(parameter, data, out var parameterDataBuilder))
                return parameterDataBuilder.Create(parameter, data);
            else if (data.GetType() != typeof(string) && TryGetSupportedBuilder(parameter, data.ToString(), out var parameterDataBuilderForString))
                return parameterDataBuilderForString.Create(parameter, data.ToString());

            return null;
        }
    }
}
