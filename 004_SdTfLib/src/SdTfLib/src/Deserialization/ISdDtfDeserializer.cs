/*
 * Creates a component of the given type from its JSON object and the deserialization context.
 */
using System;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.SdDtf.Reader
{
  public interface ISdDtfDeserializer
  {
    ISdDtfBase CreateComponent(Type type, JObject jObject, ISdDtfDeserializationContext context);
  }
}
