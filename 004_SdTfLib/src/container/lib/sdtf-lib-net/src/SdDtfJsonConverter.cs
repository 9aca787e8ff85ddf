/*
 * Bridges Newtonsoft.Json and the ISdDtf component model for every type assignable to ISdDtfBase.
 * Reading loads the current JSON object and passes it, with the requested type and the stored
 * deserialization context, to the deserializer. Writing asks the value for its own JSON using the
 * stored serialization context and writes that token out. Both contexts and the deserializer are
 * fixed at construction and reused for every conversion this instance makes.
 */
using System;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;

namespace ElviDex.Public.SdDtf
{
    /// <summary>
    /// This class is used to help deserializing JSON trees describing hierarchies of ISdDtf components
    /// into these components.
    /// </summary>
    internal class SdDtfJsonConverter : JsonConverter
    {
        private ISdDtfDeserializationContext DeserializationContext;
        private Writer.ISdDtfSerializationContext SerializationContext;
        private ISdDtfDeserializer Deserializer;

        public SdDtfJsonConverter(ISdDtfDeserializer deserializer, ISdDtfDeserializationContext deserializationContext, Writer.ISdDtfSerializationContext serializationContext)
        {
            DeserializationContext = deserializationContext;
            SerializationContext = serializationContext;
            Deserializer = deserializer;
        }

        public override bool CanConvert(Type objectType)
        {
            // IsAssignableFrom lets interfaces and implementing classes match. Newtonsoft
            // therefore routes whole ISdDtf subtrees through this converter.
            return typeof(ISdDtfBase).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // JObject.Load consumes the whole object at the reader's position. A token that is not
            // an object makes Newtonsoft throw.
            JObject jObj = JObject.Load(reader);
            return Deserializer.CreateComponent(objectType, jObj, DeserializationContext);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A value Newtonsoft routed here that is not an ISdDtfBase causes a plain Exception
            // rather than any output.
            var baseValue = value as ISdDtfBase;
            if (baseValue != null)
                baseValue.GetJson(SerializationContext).WriteTo(writer);
            else
                throw new Exception("Not an ISdDtfBase?!");
        }
    }
}
