/*
 * Converts a Rhino Ray3d to a 2×3 JSON array of start position and direction and back, and
 * FromJson returns null when the token is not that shape.
 */
using System.Collections.Generic;
using System.Linq;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ElviDex.Public.SdDtf.PrimitiveConverter;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
    public class RayPrimitiveConverter : RhPrimitiveConverter<Ray3d>
    {
        public override JToken ToJson(object rhinoObject)
        {
            Ray3d ray = (Ray3d) rhinoObject;

            Point3d p1 = ray.Position;
            Vector3d d = ray.Direction;

            // Row 0 is the position and row 1 the direction, e.g. [[0,0,0],[0,0,5]]; the direction
            // is stored with its length.
            JArray data = new JArray(new JArray(p1.X, p1.Y, p1.Z), new JArray(d.X, d.Y, d.Z));

            return data;
        }

        private bool Validate(JToken token)
        {
            return ValidateMatrix(token, 2, 3);
        }
        
        public override object FromJson(JToken data_token)
        {
            if (!Validate(data_token)) return null;

            // Each row's values are converted to doubles, and only the first three are used.
            var v1 = data_token[0].Select(d => d.Value<double>()).ToList();
            var v2 = data_token[1].Select(d => d.Value<double>()).ToList();

            return new Ray3d(new Point3d(v1[0], v1[1], v1[2]), new Vector3d(v2[0], v2[1], v2[2]));
        }
        
        public override IEnumerable<string> SupportedTypeHintNames => new List<string>
        {
            "geometry.ray"
        };
    }
}
