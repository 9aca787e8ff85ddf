using System;
using System.Collections.Generic;
using System.Drawing;
using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// A <see cref="IParameterDataBuilder"/> for color parameters of the <see cref="ParameterTypeEnum.STRING"/> type.
    /// </summary>
    public class ColorStringValueParameterDataBuilderSingleton : ParameterDataBuilderBase
    {
        private IGeometryBackendUtil GeometryBackendUtil { get; set; }

        /// <summary>
        /// Create this builder for color parameters that are no ElviDexTypeFormat
        /// </summary>
        /// <param name="geometryBackendUtil"></param>
        public ColorStringValueParameterDataBuilderSingleton(IGeometryBackendUtil geometryBackendUtil)
        {
            this.GeometryBackendUtil = geometryBackendUtil;
        }

        /// <summary>
        /// Priority should be lower than type-specific implementations
        /// </summary>
        public override int Priority { get => 10; }

        /// <summary>
        /// Transform the color object to a hex string.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private string HexConverter(Color c)
        {
            string hex = "0x" +
               c.R.ToString("X2") +
               c.G.ToString("X2") +
               c.B.ToString("X2") +
               c.A.ToString("X2");
            return hex.ToLower();
        }

        /// <inheritdoc/>
        public override IParameterData Create(string id, object data, IDictionary<string, object> attributes)
        {
            var input = (Color)data;
            string output = HexConverter(input);

            return new ParameterData(id, output);
        }

        /// <inheritdoc/>
        public override bool IsSupported(object data, ParameterTypeEnum parameterType)
        {
            bool result = data is Color;
            result = result & !this.GeometryBackendUtil.ParameterTypeRequiresSdtf(parameterType);

            return result;
        }
    }
}
