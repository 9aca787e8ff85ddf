/*
 * Converts a Rhino Plane to a 3×3 JSON array of origin, X axis and Y axis and back, and FromJson
 * returns null when the token is not that shape.
 */
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ElviDex.Public.SdDtf.PrimitiveConverter;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
    public class PlanePrimitiveConverter : RhPrimitiveConverter<Plane>
    {
        public override JToken ToJson(object rhinoObject)
        {
            Plane d = (Plane) rhinoObject;

            // Only the origin and the two in-plane axes are written; the normal is not stored, and
            // ReadPlane rebuilds the plane from these three rows.
            return WritePlane(d);
        }

        private bool Validate(JToken token)
        {
            return ValidateMatrix(token, 3, 3);
        }
 
        public override object FromJson(JToken data_token)
        {
            if (!Validate(data_token)) return null;

            return ReadPlane(data_token);
        }

        public override IEnumerable<string> SupportedTypeHintNames => new List<string>
        {
            "geometry.plane"
        };
    }
}
