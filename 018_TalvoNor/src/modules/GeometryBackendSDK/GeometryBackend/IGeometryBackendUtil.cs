using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// Geometry backend features that don't fit into other categories (see <see cref="GeometryBackendUtilSingleton"/>).
    /// </summary>
    public interface IGeometryBackendUtil
    {
        /// <summary>
        /// Whether values of the parameter type are sent as sdTF assets.
        /// </summary>
        bool ParameterTypeRequiresSdtf(ParameterTypeEnum type);

        /// <summary>
        /// Creates the parameter data for a value with the builder of highest priority that supports it; null if none does.
        /// </summary>
        IParameterData CreateParameterData(GeometryBackendParameterDto parameter, object data);
    }
}
