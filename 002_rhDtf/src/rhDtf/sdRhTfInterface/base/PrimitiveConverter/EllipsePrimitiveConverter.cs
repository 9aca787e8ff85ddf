/*
 * Converts a Rhino Ellipse to a JSON object holding its plane and two radii, and back. FromJson
 * checks the token's shape first and returns null instead of an Ellipse when any check fails, so
 * callers must handle null.
 */
using System;
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ElviDex.Public.SdDtf.PrimitiveConverter;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
    public class EllipsePrimitiveConverter : RhPrimitiveConverter<Ellipse>
    {
        public override JToken ToJson(object rhinoObject)
        {
            // Unboxing cast: any object that is not a boxed Ellipse throws InvalidCastException
            // here.
            Ellipse ellipse = (Ellipse) rhinoObject;

            // The result looks like {"plane": [[ox,oy,oz],[xx,xy,xz],[yx,yy,yz]], "r1": 3, "r2":
            // 1.5}, with the plane's nested arrays produced by WritePlane.
            var json = JObject.FromObject(new
            {
                plane = WritePlane(ellipse.Plane),
                r1 = ellipse.Radius1,
                r2 = ellipse.Radius2,
            });

            return json;
        }

        private static string[] Properties = {"plane", "r1", "r2"};
        private bool Validate(JToken token)
        {
            if (!ValidateHasProperties(token, Properties)) return false;
            var data_obj = (JObject) token;
            // check r1 r2 types
            {
                var token_val = data_obj["r1"];
                // Integer tokens are accepted as well as Float, so "r1": 3 passes and is read as
                // 3.0, while a string such as "3" is rejected.
                if (token_val.Type != JTokenType.Float && token_val.Type != JTokenType.Integer)
                    return false;
            }
            {
                var token_val = data_obj["r2"];
                if (token_val.Type != JTokenType.Float && token_val.Type != JTokenType.Integer)
                    return false;
            }
            
            if (!ValidatePlane(data_obj["plane"])) return false;
            return true;
        }

        public override object FromJson(JToken data_token)
        {
            if (!Validate(data_token)) return null;

            var plane = ReadPlane(data_token["plane"]);
            var r1 = data_token.Value<double>("r1");
            var r2 = data_token.Value<double>("r2");

            return new Ellipse(plane, r1, r2);
        }
        
        public override IEnumerable<string> SupportedTypeHintNames => new List<string>
        {
            "geometry.ellipse"
        };
    }
}
