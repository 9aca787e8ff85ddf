/*
 * Converts a Rhino Point3d to a JSON array [X, Y, Z] and back using the shared WritePoint and
 * ReadPoint helpers, and FromJson returns null when the three-component check fails.
 */
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ElviDex.Public.SdDtf.PrimitiveConverter;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
    public class Point3dPrimitiveConverter : RhPrimitiveConverter<Point3d>
    {
        public override JToken ToJson(object rhinoObject)
        {
            Point3d p = (Point3d) rhinoObject;

            return WritePoint(p);
        }

        private bool Validate(JToken token)
        {
            return ValidatePoint(token, 3);
        }
 
        public override object FromJson(JToken data_token)
        {
            if (!Validate(data_token)) return null;

            return ReadPoint(data_token);
        }

        /// <summary>
        /// Both hint names map to this same converter, so data tagged with either one is read by
        /// the same FromJson.
        /// </summary>
        public override IEnumerable<string> SupportedTypeHintNames => new List<string>
        {
            "geometry.point3d",
            // leave 'point' type for backwards compatibility
            "geometry.point"
        };
    }
}
