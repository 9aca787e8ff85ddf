/*
 * Converts a Rhino Point2d to a JSON array [X, Y] and back, and FromJson returns null when the
 * token fails the two-component point check.
 */
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ElviDex.Public.SdDtf.PrimitiveConverter;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
    public class Point2dPrimitiveConverter : RhPrimitiveConverter<Point2d>
    {
        public override JToken ToJson(object rhinoObject)
        {
            Point2d p = (Point2d) rhinoObject;

            return new JArray(p.X, p.Y);
        }

        private bool Validate(JToken token)
        {
            return ValidatePoint(token, 2);
        }
 
        public override object FromJson(JToken data_token)
        {
            if (!Validate(data_token)) return null;

            var v1 = data_token.ToObject<List<double>>();

            // Only the first two values are used, so after validation [1.5, -2] yields
            // Point2d(1.5, -2).
            return new Point2d(v1[0], v1[1]);
        }

        public override IEnumerable<string> SupportedTypeHintNames => new List<string>
        {
            "geometry.point2d"
        };
    }
}
