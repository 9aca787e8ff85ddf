/*
 * Converts a Rhino Rectangle3d to a JSON object with its plane and its X and Y intervals, and
 * back. FromJson requires all three properties and checks the plane and both intervals before
 * building the rectangle, returning null if any check fails.
 */
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ElviDex.Public.SdDtf.PrimitiveConverter;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
    public class Rectangle3dPrimitiveConverter : RhPrimitiveConverter<Rectangle3d>
    {
        public override JToken ToJson(object rhinoObject)
        {
            Rectangle3d rec = (Rectangle3d) rhinoObject;

            // The output looks like {"plane": [[...],[...],[...]], "x": [0, 4], "y": [0, 2]}, with
            // each interval written as [Min, Max] by WriteInterval.
            return JObject.FromObject(new
            {
                plane = WritePlane(rec.Plane),
                x = WriteInterval(rec.X),
                y = WriteInterval(rec.Y)
            });
        }
        
        
        private static string[] Properties = {"plane", "x", "y"};
        private bool Validate(JToken token)
        {
            if (!ValidateHasProperties(token, Properties)) return false;
            var data_obj = (JObject) token;
            if (!ValidatePlane(data_obj["plane"])) return false;
            // Intervals are checked with the two-component point check, the same check
            // IntervalPrimitiveConverter uses.
            if (!ValidatePoint(data_obj["x"], 2)) return false;
            if (!ValidatePoint(data_obj["y"], 2)) return false;
            return true;
        }
        
        public override object FromJson(JToken data_token)
        {
            if (!Validate(data_token)) return null;

            var plane = ReadPlane(data_token["plane"]);
            var x = ReadInterval(data_token["x"]);
            var y = ReadInterval(data_token["y"]);

            return new Rectangle3d(plane, x, y);
        }
        
        public override IEnumerable<string> SupportedTypeHintNames => new List<string>
        {
            "geometry.rectangle"
        };
    }
}
