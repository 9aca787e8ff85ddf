using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// Creates <see cref="IParameterData"/> from a value for a parameter.
    /// </summary>
    public interface IParameterDataBuilder
    {
        /// <summary>
        /// Builders of higher priority are asked first.
        /// </summary>
        int Priority { get; }

        IParameterData Create(GeometryBackendParameterDto parameter, object data);

        bool IsSupported(GeometryBackendParameterDto parameter, object data);
    }
}
