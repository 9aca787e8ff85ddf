/*
 * Converts Rhino cylinders to and from a JSON object with a "baseCircle" (plane plus radius, built
 * by the base class circle helpers) and a "height". ToJson writes the circle at Height1 and the
 * total height. FromJson runs Validate first and returns null if it fails; otherwise it builds a
 * cylinder from that circle and height.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ElviDex.Public.SdDtf.PrimitiveConverter;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
    public class CylinderPrimitiveConverter : RhPrimitiveConverter<Cylinder>
    {
        public override JToken ToJson(object rhinoObject)
        {
            Cylinder cylinder = (Cylinder) rhinoObject;

            // The circle is taken at Height1, so any start offset along the axis is stored in the
            // circle's plane and not as a separate value.
            var json = JObject.FromObject(new
            {
                baseCircle = WriteCircle(cylinder.CircleAt(cylinder.Height1)),
                height = cylinder.TotalHeight
            });

            return json;
        }

        private static string[] Properties = {"baseCircle", "height"};
        private bool Validate(JToken token)
        {
            if (!ValidateHasProperties(token, Properties)) return false;
            var data_obj = (JObject) token;
            // check height type
            var heightToken = data_obj["height"];
            // Only JSON numbers pass: 3 and 3.5 are accepted, but the string "3" is rejected.
            if (heightToken.Type != JTokenType.Float && heightToken.Type != JTokenType.Integer)
                return false;
            // check baseCircle
            if (!ValidateCircle(data_obj["baseCircle"])) return false;
            return true;
        }
 
        public override object FromJson(JToken data_token)
        {
            if (!Validate(data_token)) return null;

            // height
            double height = data_token.Value<double>("height");
            
            // baseCircle
            var baseCircle = ReadCircle(data_token["baseCircle"]);

            return new Cylinder(baseCircle, height);
        }
        
        public override IEnumerable<string> SupportedTypeHintNames => new List<string>
        {
            "geometry.cylinder"
        };
    }
}
