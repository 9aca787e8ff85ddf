using System;
using ElviDex.Newtonsoft.Json;

namespace ElviDex.Public.Model
{
    /// <summary>
    /// Writes a <see cref="ParamDataStructure"/> as its lower-case name ("item", "list", "tree") and reads it back from
    /// its name or number.
    /// </summary>
    public class ParamDataStructureConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(ParamDataStructure);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString().ToLowerInvariant());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Integer)
                return (ParamDataStructure)Convert.ToInt32(reader.Value);
            return reader.Value is string name && Enum.TryParse(name, true, out ParamDataStructure structure)
                ? structure
                : ParamDataStructure.Unknown;
        }
    }
}
