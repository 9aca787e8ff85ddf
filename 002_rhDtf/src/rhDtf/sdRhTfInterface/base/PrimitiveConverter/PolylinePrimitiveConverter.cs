/*
 * Converts a Rhino Polyline to a JSON array of [x, y, z] vertex arrays and back. FromJson checks
 * every element with the three-component point check and returns null if any check fails, then
 * rebuilds the polyline vertex by vertex in array order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ElviDex.Public.SdDtf.PrimitiveConverter;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
    public class PolylinePrimitiveConverter : RhPrimitiveConverter<Polyline>
    {
        public override JToken ToJson(object rhinoObject)
        {
            // A Polyline enumerates its Point3d vertices, so a two-vertex polyline becomes
            // [[0,0,0],[1,2,3]].
            var data = new JArray(((Polyline) rhinoObject).Select(p => new JArray(new List<double>
            {
                p.X, p.Y, p.Z
            })));

            return data;
        }

        private bool Validate(JToken token)
        {
            // validate array
            if (token.Type != JTokenType.Array) return false;
            var array = (JArray) token;

            // validate points
            for (int i = 0, l = array.Count; i < l; i++)
            {
                if (!ValidatePoint(array[i], 3)) return false;
            }

            return true;
        }
        
        public override object FromJson(JToken data_token)
        {
            // An empty array passes validation and yields a Polyline with no vertices.
            if (!Validate(data_token)) return null;

            var jarr = data_token as JArray;
            // The count is passed only as the initial capacity; the vertices are appended below.
            var v1 = new Polyline(jarr.Count());
            foreach (var token in jarr)
            {
                var arr = token.Select(d => d.Value<double>()).ToList();
                v1.Add(new Point3d(arr[0], arr[1], arr[2]));
            }

            return v1;
        }

        public override IEnumerable<string> SupportedTypeHintNames => new List<string>
        {
            "geometry.polyline"
        };
    }
}
