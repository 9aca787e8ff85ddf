/*
 * Forwards the parameter-DTO overloads of Create and IsSupported to abstract overloads that take
 * the id, raw data and parameter type, so subclasses only implement those plus Priority.
 */
using System.Collections.Generic;
using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
    /// <inheritdoc cref="IParameterDataBuilder"/>
    public abstract class ParameterDataBuilderBase : IParameterDataBuilder
    {
        /// <inheritdoc />
        public abstract int Priority { get; }

        /// <inheritdoc />
        public IParameterData Create(GeometryBackendParameterDto parameter, object data)
        {
            // The only attribute passed on is the parameter's name under the key "Name"; a
            // subclass may ignore it.
            var attributes = new Dictionary<string, object>() { { "Name", parameter.Name } };
            // Resolves to the subclass's abstract Create override.
            return this.Create(parameter.Id, data, attributes);
        }

        /// <inheritdoc />
        public abstract IParameterData Create(string id, object data, IDictionary<string, object> attributes);

        /// <inheritdoc />
        public abstract bool IsSupported(object data, ParameterTypeEnum parameterType);

        /// <inheritdoc />
        public bool IsSupported(GeometryBackendParameterDto parameter, object data) => IsSupported(data, parameter.Type);
    }
}
