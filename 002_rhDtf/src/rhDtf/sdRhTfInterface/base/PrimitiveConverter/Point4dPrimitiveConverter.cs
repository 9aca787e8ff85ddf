/*
 * Converts a Rhino Point4d to a four-element JSON array [X, Y, Z, W] and back, and FromJson
 * returns null when the token fails the four-component point check.
 */
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ElviDex.Public.SdDtf.PrimitiveConverter;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
    public class Point4dPrimitiveConverter : RhPrimitiveConverter<Point4d>
    {
        public override JToken ToJson(object rhinoObject)
        {
            Point4d p = (Point4d) rhinoObject;

            // W is written as its own element alongside X, Y and Z, and FromJson passes all four
            // values unchanged to the Point4d constructor.
            return new JArray(p.X, p.Y, p.Z, p.W);
        }

        private bool Validate(JToken token)
        {
            return ValidatePoint(token, 4);
        }
 
        public override object FromJson(JToken data_token)
        {
            if (!Validate(data_token)) return null;

            var v1 = data_token.ToObject<List<double>>();

            return new Point4d(v1[0], v1[1], v1[2], v1[3]);
        }

        public override IEnumerable<string> SupportedTypeHintNames => new List<string>
        {
            "geometry.point4d"
        };
    }
}
