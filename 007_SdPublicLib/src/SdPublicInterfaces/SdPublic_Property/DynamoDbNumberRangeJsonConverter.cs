using System;
using System.Globalization;
using ElviDex.Newtonsoft.Json;

namespace ElviDex.Public.Misc
{
    public class DynamoDbNumberRangeJsonConverter : JsonConverter
    {
        private const string PositiveMinString = "1e-130";
        private const string PositiveMaxString = "9.99999999999999E+125";
        private const string NegativeMinString = "-9.99999999999999E+125";
        private const string NegativeMaxString = "-1e-130";
        private static CultureInfo CultureInfoUs = CultureInfo.CreateSpecificCulture("en-US");

        private double PositiveMin = double.Parse(PositiveMinString, CultureInfoUs);
        private double PositiveMax = double.Parse(PositiveMaxString, CultureInfoUs);
        private double NegativeMin = double.Parse(NegativeMinString, CultureInfoUs);
        private double NegativeMax = double.Parse(NegativeMaxString, CultureInfoUs);

        public static JsonSerializerSettings JsonSerializerSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, Formatting = Formatting.None, Converters = { new DynamoDbNumberRangeJsonConverter() } };

        // Specialised reading behaviour
        public override bool CanRead { get { return false; } }

        // Specialised writing behaviour
        public override bool CanWrite { get { return true; } }

        // This converter is only implemented for double types
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(double);
        }

        // This implementation only supports WRITING, it does not support reading JSON
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException($"{nameof(DynamoDbNumberRangeJsonConverter)} does not support reading JSON, only writing.");
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Type switch for readability
            if (value is double doubleValue)
            {
                WriteDouble(writer, doubleValue);
                return;
            }

            // Throw an exception on unrecognized type as we do not expect any
            throw new JsonSerializationException($"Unsupported type '{value?.GetType().FullName}' in {nameof(DynamoDbNumberRangeJsonConverter)}.");
        }

        public double ClampDouble(double d)
        {
            // Fix rounding issues & ensure range is within DynamoDB spec
            // The allowed positive range is 1E-127..9.99999999999999E+125 so we use 1E-130 and 9.99999999999999E+125
            // The allowed negative range is -9.99999999999999E+125..-1E-127 so we use -9.99999999999999E+125 and -1E-130
            if (d > 0)
            {
                if (d < PositiveMin)
                    return 0;
                else if (d > PositiveMax)
                    return PositiveMax;
            }
            else if (d < 0)
            {
                if (d > NegativeMax)
                    return 0;
                else if (d < NegativeMin)
                    return NegativeMin;
            }
            return d;

        }

        void WriteDouble(JsonWriter writer, double d)
        {
            d = ClampDouble(d);
            writer.WriteValue(d);
        }
    }
}
