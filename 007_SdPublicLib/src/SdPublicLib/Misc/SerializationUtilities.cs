/*
 * Converts values to JSON tokens and back. A Color is written as {"type":"color","data":[r,g,b]},
 * and that is the only shape Deserialize turns back into an object; any other input yields null.
 * Other values are written as JSON values, cloned tokens or parsed text.
 */
using ElviDex.Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ElviDex.Public.Misc
{
    public class SerializationUtilities : ISerializationUtilities
    {

        public virtual object Deserialize(JToken token)
        {

            if (!(token is JObject))
                return null;

            JObject obj = token as JObject;

            JToken typeToken;
            JToken dataToken;

            // Both "type" and "data" must be present; otherwise the result is null.
            if (!obj.TryGetValue("type", out typeToken))
                return null;
            if (!obj.TryGetValue("data", out dataToken))
                return null;

            try {

                var type = typeToken.Value<String>();
                if (type == "color") {
                    // No alpha is stored, so FromArgb(r, g, b) yields an opaque color: data [255,
                    // 128, 0] reads back as opaque orange. Fewer than three entries, or a value
                    // outside 0 to 255, throws and is caught, and null is returned.
                    List<byte> colorList = dataToken.Select(d => d.Value<byte>()).ToList();
                    return Color.FromArgb(colorList[0], colorList[1], colorList[2]);                     
                }
            }
            catch {
                return null;
            }

            // only colors are supported as of today
            return null;

        } // Deserialization()

        public virtual JToken Serialize(object elem)
        {
            if (elem == null)
                return null;

            if (elem is String)
                return new JValue(elem);

            // Color support
            if (elem is System.Drawing.Color) {
                var c = (System.Drawing.Color)elem;
                // Alpha is dropped and only R, G and B are written.
                return JObject.FromObject(new { type = "color", data = new uint[] { c.R, c.G, c.B } });
            }

            if (elem is System.Guid)
                return new JValue(elem.ToString());

            if (elem is JProperty)
                return new JObject(elem as JProperty);

            // Deep-cloned so the result can be attached to another parent without moving the
            // caller's token.
            if (elem is JToken)
                return (elem as JToken).DeepClone();

            if (elem is System.ValueType) {
                try {
                    // JValue throws for value types it cannot hold, such as arbitrary structs, and
                    // those fall through to the text route below.
                    return new JValue(elem);
                }
                catch {

                }
            }

            // convert to string and try to parse
            try {
                string str = elem.ToString();
                // Text starting with a quote is wrapped in braces, so "\"a\":1" parses as {"a":1}.
                // Text that is not JSON ends with a null result.
                if (str.StartsWith("\""))
                    str = "{" + str + "}";
                return JToken.Parse(str);
            }
            catch {

            }

            return null;
        } // Serialize()

    } // SerializationUtilities
} // ns
