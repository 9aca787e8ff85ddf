/*
 * Passes any string value through as parameter data, whatever the parameter type, with priority 5
 * against the numeric, color and list builders' 10.
 */
using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
    public class StringValueParameterDataBuilderSingleton : IParameterDataBuilder
    {
        public int Priority { get => 5; }

        public IParameterData Create(GeometryBackendParameterDto parameter, object data)
        {
            if (!IsSupported(parameter, data))
                throw new ArgumentException("Builder does not support the given data.");

            string info = $"{$"Parameter {parameter.Name} (Id: {parameter.Id}, Type: {parameter.Type})"}";
            string val = data.ToString()!;

            // Only String parameters get a length limit. When Max is null the lifted comparison is
            // false, so no limit applies.
            if (parameter.Type == ParameterTypeEnum.String && val.Length > parameter.Max)
                throw new ArgumentException($"{info}: Maximum length of {parameter.Max} characters exceeded.");

            return new ParameterData(parameter.Id!, val);
        }

        public bool IsSupported(GeometryBackendParameterDto parameter, object data) => data.GetType() == typeof(string);
    }
}
