/*
 * Converts a Rhino Point3f to a JSON array [X, Y, Z] and back, and FromJson returns null when the
 * token fails the three-component point check.
 */
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ElviDex.Public.SdDtf.PrimitiveConverter;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
    public class Point3fPrimitiveConverter : RhPrimitiveConverter<Point3f>
    {
        public override JToken ToJson(object rhinoObject)
        {
            Point3f p = (Point3f) rhinoObject;

            return new JArray(p.X, p.Y, p.Z);
        }

        private bool Validate(JToken token)
        {
            return ValidatePoint(token, 3);
        }
 
        public override object FromJson(JToken data_token)
        {
            if (!Validate(data_token)) return null;

            // Values are read as float, so a double such as 0.1 is rounded to the nearest
            // single-precision value rather than kept exactly.
            var v1 = data_token.ToObject<List<float>>();

            return new Point3f(v1[0], v1[1], v1[2]);
        }

        public override IEnumerable<string> SupportedTypeHintNames => new List<string>
        {
            "geometry.point3f"
        };
    }
}
