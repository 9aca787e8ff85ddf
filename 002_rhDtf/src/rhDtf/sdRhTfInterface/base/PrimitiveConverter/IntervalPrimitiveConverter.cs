/*
 * Converts a Rhino Interval to a two-element JSON array [Min, Max] and back, and FromJson returns
 * null when the token fails validation.
 */
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ElviDex.Public.SdDtf.PrimitiveConverter;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
    public class IntervalPrimitiveConverter : RhPrimitiveConverter<Interval>
    {
        public override JToken ToJson(object rhinoObject)
        {
            Interval intv = (Interval) rhinoObject;

            // WriteInterval stores Min and Max, not T0 and T1, so an interval with T0 = 5 and T1 =
            // 2 is written as [2, 5] and read back as increasing.
            return WriteInterval(intv);
        }

        private bool Validate(JToken token)
        {
            return ValidatePoint(token, 2);
        }
 
        public override object FromJson(JToken data_token)
        {
            if (!Validate(data_token)) return null;

            return ReadInterval(data_token);
        }

        public override IEnumerable<string> SupportedTypeHintNames => new List<string>
        {
            "geometry.interval"
        };
    }
}
