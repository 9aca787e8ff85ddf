/*
 * Turns a value for a color-typed parameter into parameter data. Strings pass through unchanged
 * and System.Drawing colors become a lowercase hex string. Anything else is rejected with an
 * ArgumentException naming the parameter.
 */
using System.Drawing;
using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
    public class ColorParameterDataBuilderSingleton : IParameterDataBuilder
    {
        public int Priority { get => 10; }

        private string HexConverter(Color c)
        {
            // Writes the channels in RGBA order with alpha last, two hex digits each: R=16, G=32,
            // B=48, A=255 gives 0x102030ff.
            return $"0x{c.R:X2}{c.G:X2}{c.B:X2}{c.A:X2}".ToLower();
        }

        public IParameterData Create(GeometryBackendParameterDto parameter, object data)
        {
            if (!IsSupported(parameter, data))
                throw new ArgumentException("Builder does not support the given data.");

            string info = $"Parameter {parameter.Name} (Id: {parameter.Id}, Type: {parameter.Type})";

            if (data is string stringVal)
                return new ParameterData(parameter.Id!, stringVal);

            if (data is Color colorVal)
            {
                var hex = HexConverter(colorVal);
                return new ParameterData(parameter.Id!, hex);
            }

            throw new ArgumentException($"{info}: Expected data of type {typeof(string)} or {typeof(Color)}");
        }

        public bool IsSupported(GeometryBackendParameterDto parameter, object data) =>
            parameter.Type == ParameterTypeEnum.Color;
    }
}
