/*
 * Validates and normalises values for Int, Float, Even and Odd parameters. It converts the value
 * to decimal, rounds it to the parameter's decimal places, then checks the Min/Max range and the
 * parity. The value is sent as an invariant-culture string such as 3.14, whatever the current
 * culture.
 */
using System.Globalization;
using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
    public class NumberParameterDataBuilderSingleton : IParameterDataBuilder
    {
        public int Priority { get => 10; }

        public IParameterData Create(GeometryBackendParameterDto parameter, object data)
        {
            if (!IsSupported(parameter, data))
                throw new ArgumentException("Builder does not support the given data.");

            string info = $"Parameter {parameter.Name} (Id: {parameter.Id}, Type: {parameter.Type})";

            decimal num;
            try
            {
                num = Convert.ToDecimal(data);
            }
            catch (Exception e)
            {
                throw new ArgumentException(info + ": Could not convert value to decimal.", e);
            }

            // decimal.Round uses banker's rounding, so with 0 places 2.5 becomes 2 and 3.5 becomes
            // 4. The range and parity checks below see the rounded value.
            num = decimal.Round(num, parameter.DecimalPlaces!.Value);

            if (num < Convert.ToDecimal(parameter.Min!.Value) || num > Convert.ToDecimal(parameter.Max!.Value))
                throw new ArgumentOutOfRangeException($"{info}: Value must be between {parameter.Min} and {parameter.Max}.");

            // Math.Abs is needed because the C# remainder keeps the sign: -3 % 2 is -1, which the
            // odd test would otherwise reject.
            if (parameter.Type == ParameterTypeEnum.Even && (Math.Abs((int)Math.Round(num)) % 2 != 0))
                throw new ArgumentOutOfRangeException(info + ": Value must be even.");
            else if (parameter.Type == ParameterTypeEnum.Odd && (Math.Abs((int)Math.Round(num)) % 2 != 1))
                throw new ArgumentOutOfRangeException(info + ": Value must be odd.");

            return new ParameterData(parameter.Id!, num.ToString(CultureInfo.InvariantCulture));
        }

        public bool IsSupported(GeometryBackendParameterDto parameter, object data) =>
            parameter.Type == ParameterTypeEnum.Even || parameter.Type == ParameterTypeEnum.Float ||
            parameter.Type == ParameterTypeEnum.Int || parameter.Type == ParameterTypeEnum.Odd;
    }
}
