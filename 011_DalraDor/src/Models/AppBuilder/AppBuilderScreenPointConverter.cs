/*
 * Writes a screen point as a JSON array of two strings [X, Y], or as JSON null for a null point,
 * and reads it back from such an array.
 */
using ElviDex.Newtonsoft.Json;
using System;

namespace DalraDor.Models.AppBuilder
{
    /// <summary>
    /// Converter for <see cref="AppBuilderScreenPoint"/>
    /// </summary>
    public class AppBuilderScreenPointConverter : JsonConverter<AppBuilderScreenPoint>
    {
        public override void WriteJson(JsonWriter writer, AppBuilderScreenPoint value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value == null ? null : new string[] {value.X, value.Y});
        }

        public override AppBuilderScreenPoint ReadJson(JsonReader reader, Type objectType, AppBuilderScreenPoint existingValue, 
            bool hasExistingValue, JsonSerializer serializer)
        {
            var list = serializer.Deserialize<string[]>(reader);
            // A null or empty array gives a null point. One element sets only X, so ["5"] gives X
            // "5" and Y null, and elements past the second are ignored.
            if (list == null || list.Length == 0)
                return null;
            return new AppBuilderScreenPoint
            {
                X = list[0],
                Y = list.Length > 1 ? list[1] : null,
            };
        }
    }
}
